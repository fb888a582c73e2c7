using UnityEngine;

public class ActionHideInfoDialog:ActionBase
{
	public InfoDialog m_dialog;

	public override void Execute()
	{
		if(m_dialog == null)
		{
			return;
		}
		
		// Skipped silently when no dialog is assigned.
		m_dialog.HideDialog();
	}
}
