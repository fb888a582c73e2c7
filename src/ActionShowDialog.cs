using UnityEngine;

/// <summary>
/// Action that shows a one or two button prompt dialog with configured title, message and button
/// actions.
/// </summary>
public class ActionShowDialog : ActionBase 
{
	public PromptDialog.DialogType	m_dialogType		= PromptDialog.DialogType.TwoButtons;
	/// <summary>
	/// Used only for two-button dialogs and only when the dialog uses console menus.
	/// </summary>
	public int						m_buttonIndexToHighlight;
	public PromptDialog				m_dialog;
	public string					m_message;
	public string					m_title;
	public DialogButtonInfo			m_firstButton		= new DialogButtonInfo();
	public DialogButtonInfo			m_secondButton		= new DialogButtonInfo();

	public override void Execute()
	{
		// -- If the dialog is null return.
		if(null == m_dialog)
		{
			return;
		}

		// -- Display the prompt box.
		if(PromptDialog.DialogType.OneButton == m_dialogType)
		{
			// -- Show the dialog, execute actions from this class.
			m_dialog.ShowDialog(m_title, m_message, m_firstButton);
		}		
		else
		{
			// -- Show the dialog, execute actions from this class.
			m_dialog.ShowDialog(m_title, m_message, m_firstButton, m_secondButton);

			// -- Highlight the default index, must be done slightly later.
			Invoke("HighlightIndex", 0.01f);
		}
	}

	void OnDestroy()
	{		
		// Cancels a pending highlight if this object is destroyed first.
		CancelInvoke();
	}

	private void Awake()
	{		
		if(null == m_dialog)
		{
			// Falls back to the first PromptDialog in the scene when none is assigned.
			m_dialog = GameObject.FindObjectOfType<PromptDialog>();

			if(null == m_dialog)
			{
				UtilsErrors.ThrowNullRefException(GetType().Name, "Prompt Dialog script", name);
			}
		}

		if(null == m_firstButton.m_actions || 0 == m_firstButton.m_actions.Length)
		{
			UtilsErrors.ThrowError(GetType().Name, "First button actions list is empty", name);
		}

		// -- Make sure we have actions to execut.
		if(PromptDialog.DialogType.OneButton != m_dialogType)
		{
			if(null == m_secondButton.m_actions || 0 == m_secondButton.m_actions.Length)
			{
				UtilsErrors.ThrowError(GetType().Name, "Second button actions list is empty", name);
			}
		}
	}

	private void HighlightIndex()
	{
		// -- Highlight the default index.
		if(null != m_dialog && true == m_dialog.m_useMenuOnConsole )
		{
			m_dialog.HighlightIndex(m_buttonIndexToHighlight);
		}
	}
}
