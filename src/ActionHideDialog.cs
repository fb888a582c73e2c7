using UnityEngine;

public class ActionHideDialog:ActionBase
{
	public PromptDialog m_dialog;
	
	public override void Execute()
	{
		if(m_dialog == null)
		{
			return;
		}

		// Skipped silently when no dialog is assigned.
		m_dialog.HideDialog();
	}

	void Awake()
	{
		if(m_dialog == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Prompt Dialog script", name);
		}
	}
}
