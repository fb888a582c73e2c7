/*
 * Shows one objective row on the HUD: a localised text and a tick mark that scales up when ticked.
 * Awake reports missing references, then resets the row to unticked with empty text.
 */
using UnityEngine;

public class Objective_HUD_Item : MonoBehaviour
{
    public LocalisedText m_text;
    public ScaleUpDown m_tick;

    public void SetTicked(bool ticked)
    {
        if (m_tick == null)
        {
            return;
        }

        // Unticking only hides the tick. The scale-up animation plays only when ticking.
        m_tick.gameObject.SetActive(ticked);

        if (ticked)
        {
            m_tick.TriggerScaleUp();
        }
    }

    public void SetObjectiveText(string text)
    {
        if (m_text == null)
        {
            return;
        }

        // Text goes through LocalisedText.FormatText rather than being assigned directly.
        m_text.FormatText(text);
    }

    private void Awake()
    {
        if (m_text == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Text", name); }
        if (m_tick == null) { UtilsErrors.ThrowNullRefException(GetType().Name, "Tick", name); }

        // Reset runs after the checks. Both setters return early on a missing reference, so a null
        // field does not stop the reset.
        SetTicked(false);
        SetObjectiveText(string.Empty);
    }
}
