using UnityEngine;

/// <summary>
/// Leaves the cutscene when the animator reaches the End state, on quit or Space, or when the next
/// button is selected.
/// </summary>
public class CutsceneEnded : MonoBehaviour 
{
	public bool m_goToMainMenuOnCutsceneEnded;
	public float m_skipButtonVisibilityDelay = 0;
	public Animator m_animator;
	public GameMenuItem m_nextButton;
    public AudioSource m_cutsceneAudio;

    protected bool m_hasTriggeredLevel;

    /// <summary>
    /// Hash of the full path "Base Layer.End". Renaming the layer or the state means the end is
    /// never detected.
    /// </summary>
    protected static readonly int m_endState = Animator.StringToHash("Base Layer.End");

    protected bool m_timerEnabled;
    protected float m_timer;

    protected LoadingScreen m_loadingScreen;
	private bool m_bIsAppPaused;

	protected void InitialiseOnAwake()
	{
        GameInput.Enabled = true;

        if (m_cutsceneAudio == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Cutscene Audio Source", name);
        }

		if (m_animator == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Animator", name);
		}

		m_loadingScreen = FindObjectOfType<LoadingScreen>();
		if (m_loadingScreen == null)
		{
            UtilsErrors.ThrowNullRefException(GetType().Name, "Loading Screen", name);
		}
	
		if (m_nextButton != null)
		{
			m_nextButton.m_onSelected += Handle_OnSelected;

			// Workaround:
			// Update naming of button when going to the main menu.
			if (m_goToMainMenuOnCutsceneEnded)
			{
				m_nextButton.SetText("NAV_MAIN_MENU");
			}

			// If there is a delay for visibility of button, there might not be a need for this object
			// to be enabled in the scene right now.
			if (m_skipButtonVisibilityDelay > 0)
			{
				// Disable button.
				m_nextButton.SetVisible(false);

				// Start timer.
				m_timer = Time.time;
				m_timerEnabled = true;
			}
		}
	}

	protected void CallOnDestroy ()
    {
		if (m_nextButton != null)
		{
			m_nextButton.m_onSelected -= Handle_OnSelected;
		}
	}

	protected void CallOnUpdate () 
	{
		if (m_timerEnabled)
		{
			// Check if we should show the button.
			float timeDiff = Time.time - m_timer;
			if (timeDiff >= m_skipButtonVisibilityDelay && m_nextButton != null)
			{
				// Activate button.
				m_nextButton.SetVisible(true);

				// Done with timer, button can be skipped.
				m_timerEnabled = false;
			}
		}
		else
		{
	        int currentState = m_animator.GetCurrentAnimatorStateInfo(0).nameHash;
	        // This fires on every frame spent in End. The m_hasTriggeredLevel guard turns the
	        // repeats into no-ops.
	        if (currentState == m_endState)
	        {
	            TriggerNextLevel();
	        }

			if (GameInput.GetInput_Quit() || Input.GetKeyUp(KeyCode.Space))
	        {
	            TriggerNextLevel();
	        }
		}

		// An app pause always pauses audio. Otherwise audio follows the game pause, and is written
		// only when the two differ.
		if (m_bIsAppPaused)
			{
			AudioListener.pause = true;
			}
		else if (UtilsMenu.IsGamePaused() != AudioListener.pause)
		{
			AudioListener.pause = UtilsMenu.IsGamePaused();
		}
	}

	protected virtual void TriggerNextLevel()
	{
        // The flag is set only when a loading screen exists. Without one, every call repeats the
        // stop and hide steps.
        if (m_hasTriggeredLevel)
        {
            return;
        }

		// Stop cutscene audio.
		if (m_cutsceneAudio != null)
		{
			m_cutsceneAudio.Stop();
		}

		// Hide button to reduce spamming.
		if (m_nextButton != null)
		{
			m_nextButton.SetVisible(false);
		}

		// Load next level.
		if (m_loadingScreen != null)
		{
			// Notify we are triggering the next level.
            m_hasTriggeredLevel = true;

			if (m_goToMainMenuOnCutsceneEnded)
			{
				m_loadingScreen.Load(UtilsGame.GetMainSceneName(), false);
			}
			else
			{
                LevelInfoBase info = UtilsGame.GetLevelBaseInfo(GameManager.CurrentlyPlayingLevel);
                // Missing level info loads the level without enemy waves.
                bool hasEnemyWaves = (info == null) ? false : info.m_hasEnemyWaves;
				m_loadingScreen.Load(GameManager.CurrentlyPlayingLevel, hasEnemyWaves);
			}
		}
	}
	private void OnApplicationPause(bool bNewPauseState)
	{
		m_bIsAppPaused = bNewPauseState;
	}

	private void Awake () 
	{
		InitialiseOnAwake();
	}

	private void OnDestroy ()
	{
		CallOnDestroy();
	}

	private void Update () 
	{
		CallOnUpdate();
	}

	private void Handle_OnSelected(GameMenuItem menuItem) 
	{
		TriggerNextLevel();
	}
}
