using UnityEngine;

public class Action_ActivePadReEngage_Show : ActionBase
{
    public ActivePadReEngageDialog m_dialog = null;
    public DialogButtonInfo m_engageButton = new DialogButtonInfo();

    public override void Execute()
    {
        if (m_dialog == null)
        {
            return;
        }

        // The engage button info is passed on every show.
        m_dialog.ShowDialog(m_engageButton);
    }
}
