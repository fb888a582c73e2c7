using UnityEngine;

public class Action_ActivePadReEngage_Hide : ActionBase
{
    public ActivePadReEngageDialog m_dialog = null;

    public override void Execute()
    {
        // A missing dialog is already reported in Awake; here it just makes the action a no-op.
        if (m_dialog == null)
        {
            return;
        }

        m_dialog.HideDialog();
    }

    // Use this for initialization
    void Awake()
    {
        if (m_dialog == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Prompt Dialog script", this.name);
        }
    }
}
