/*
 * Executing shows the configured message in the assigned dialog; with no dialog assigned it does
 * nothing.
 */
using UnityEngine;

public class ActionShowInfoDialog : ActionBase
{
    public InfoDialog m_dialog;
    public string m_message;

    public override void Execute()
    {
        if (m_dialog == null)
            return;

        m_dialog.ShowDialog(m_message);
    }
}
