using UnityEngine;

public class ActionPauseGame : ActionBase
{
	public bool m_pauseGame = false;
	public bool m_checkPauseButtonInUpdate = true;

	public delegate void OnGamePaused(bool paused);
	public event OnGamePaused m_onGamePausedEvent;
	
	private HudGameItems m_hudItems;

	/// <summary>
	/// Static, so the 0.5 s debounce is shared by every instance and one press toggles once.
	/// </summary>
	private static float m_timer = 0;
	private static bool m_enabledTimer = false;

	public override void Execute()
	{
		PauseGame(m_pauseGame);
	}

	public void PauseGame(bool pause)
	{
		if(GameManager.IsInGamePlay())
		{
			if(!pause)
			{
				// Input is held off for 0.1 s after unpausing so the unpause press does not act in
				// gameplay.
				GameInput.Enabled = false;
				Invoke("ResetGameInput", 0.1f);
			}

			if(m_hudItems != null)
			{
				m_hudItems.SetActiveHudItems(!pause);
			}

			UtilsMenu.HandlePauseGame(pause);

			if(pause)
			{
				GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_Pause, null);
			}
			else
			{
				GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_GameFromPause, null);
			}
			
			if(m_onGamePausedEvent != null)
			{
				m_onGamePausedEvent(pause);
			}
		}
	}

	void Awake()
	{
		m_hudItems = GameObject.FindObjectOfType<HudGameItems>();
	}

	void Update()
	{
		// Ignore if we're waiting for the game to react.
		if(m_enabledTimer)
		{
			float timerDiff = Time.time - m_timer;
			if(timerDiff >= 0.5f)
			{
				m_enabledTimer = false;
			}
		}
		else if(m_checkPauseButtonInUpdate &&
		        GameInput.GetInput_PauseGame())
		{
			bool bCurrentlyPaused = UtilsMenu.IsGamePaused();
			// Each instance handles the button only toward its own target state.
			if (bCurrentlyPaused == m_pauseGame)
			{
				return; // we are already in the appropriate state - a cutscene most likely just pauses the Hud rather than the game
			}
			PauseGame(!bCurrentlyPaused);
			m_enabledTimer = true;
			m_timer = Time.time;
		}
	}

	private void ResetGameInput()
	{
		GameInput.Enabled = true;
	}
}
