using UnityEngine;

public class ActionNotifyPopupBoxGamePause : ActionBase
{
	public PopupBox m_popupBox;
	public ActionPauseGame m_pauseGameAction;

	public override void Execute()
	{
		// Just register that we have registered the Pause Game action.
		// That's all.
	}

	void OnDestroy()
	{
		if(m_pauseGameAction != null)
		{
			m_pauseGameAction.m_onGamePausedEvent -= HandleOnGamePausedEvent;
		}
	}

	void Awake()
	{
		if(m_popupBox == null)
		{
			Debug.Log("No reference to PopupBoxScript - " + name);
		}

		if(m_pauseGameAction == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Pause Action script", name );
		}
		else
		{
			// Unsubscribed in OnDestroy so the pause action does not call a destroyed object.
			m_pauseGameAction.m_onGamePausedEvent += HandleOnGamePausedEvent;
		}
	}

	private void HandleOnGamePausedEvent (bool paused)
	{
		if(m_popupBox == null)
		{
			return;
		}

		// On unpause with the popup still open, the cursor is restored for the popup.
		if(!paused )
		{
			if(m_popupBox.IsOpened)
			{
				GameCursor.SetCursorType(Enums.CursorType.Normal);
				GameCursor.SetEnabled(true);
			}
		}
	}
}
