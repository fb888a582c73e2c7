using UnityEngine;

public class ActionOpenPopupBox : ActionBase
{
	public float m_delay = 0.0f;
	public string m_message;
	public PopupBox m_popupBox;
	public ActionBase m_onPopupBoxClosedAction;

	public override void Execute()
	{
		GameInput.GameplayControlsDisable();
		
		// Any nonzero delay, even a negative one, goes through Invoke.
		if(m_delay == 0.0f)
		{
			ShowMessage();
		}
		else // Wait until the delay has finished to show the message.
		{
			Invoke("ShowMessage", m_delay);
		}
	}

	void OnDestroy()
	{
		CancelInvoke();
	}

	void Awake()
	{
		// get dependencies.
		if(m_popupBox == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "PopupBox script", name );
			return;
		}
		
		// register for events.
		m_popupBox.m_onPopupClosedEvent += HandleOnPopupClosedEvent;
	}

	private void HandleOnPopupClosedEvent(GameMenuItem menuItem)
	{
		// Gameplay controls come back on any popup close, not only this message's.
		GameInput.GameplayControlsEnable();

		if(m_onPopupBoxClosedAction == null)
		{
			return;
		}
		
		if(m_popupBox == null)
		{
			return;
		}

		if(UtilsText.CompareStrings(m_popupBox.m_localisedText.TextID, m_message))
		{
			m_onPopupBoxClosedAction.Execute();
		}
	}

	private void ShowMessage()
	{
		if(m_popupBox == null)
		{
			return;
		}

		m_popupBox.Show(m_message);
	}
}
