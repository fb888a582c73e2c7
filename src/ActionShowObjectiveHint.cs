/*
 * Executing shows an input hint for one action in a hint box that all instances share, and for
 * some actions also locks the cursor and melee input.
 */
using UnityEngine;

public class ActionShowObjectiveHint : ActionBase
{
    /// <summary>
    /// Static, so the first Awake that finds the box fills it in for every instance.
    /// </summary>
    private static ObjectiveInputBox m_hintBox;
    public UtilsInput.Action m_action;

    public override void Execute()
    {
        if (m_hintBox == null)
            return;

        m_hintBox.Show(m_action);

        // ChangeCop and Pickup hints hide the cursor, flag it as tutorial-disabled and turn off
        // melee; any other hint only clears that flag and does not turn the cursor or melee back
        // on.
        if (m_action == UtilsInput.Action.ChangeCop || m_action == UtilsInput.Action.Pickup)
        {
            GameCursor.SetEnabled(false);
            GameCursor.m_tutorialDisabledCursor = true;

            GameInput.SetMeleeEnabled(false);
        }
        else
        {
            GameCursor.m_tutorialDisabledCursor = false;
        }
    }

    void Awake()
    {
        if (m_hintBox == null)
            m_hintBox = FindObjectOfType<ObjectiveInputBox>();

        if (m_hintBox == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Hint Box", name);
    }
}
