using UnityEngine;

/// <summary>
/// Two phases. The first trigger loads the credits; after EndCutscene, the next trigger loads the
/// main menu.
/// </summary>
public class FinalCutsceneScript : CutsceneEnded 
{
    private enum State
    {
        Cutscene,
        Credits
    };

    private State m_currentState = State.Cutscene;
    
    protected override void TriggerNextLevel()
	{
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
        if (m_currentState == State.Cutscene)
        {
            m_loadingScreen.Load(UtilsGame.GetCreditsSceneName(), false);
        }
        else
        {
            m_loadingScreen.Load(UtilsGame.GetMainSceneName(), false);
        }
        
        // Notify we are triggering the next level.
        m_hasTriggeredLevel = true;
	}

    private void OnDestroy ()
    {
        // Inherited function.
        CallOnDestroy();
    }

    private void Awake() 
    {
        // Inherited function.
		InitialiseOnAwake();

		// Workaround:
		// Alter call to action text as we are going to Credits instead of main menu.
		if (m_nextButton != null)
		{
			// Overrides the main-menu text the base may set, since the first step goes to the
			// credits.
			m_nextButton.SetText("LEVEL_NAME_CREDITS");
		}
    }
    
    /// <summary>
    /// Switches to the Credits phase. It hides the button and restarts the base timer, which blocks
    /// the end-state and input checks for 15 s.
    /// </summary>
    private void EndCutscene()
    {
        if (m_nextButton == null)
        {
            return;
        }

		m_nextButton.SetVisible(false);
		m_nextButton.SetText("NAV_MAIN_MENU");


        m_currentState = State.Credits;

        // Start timer.
        m_timerEnabled = true;
        m_timer = Time.time;

        // Reduce delay to skip.
        m_skipButtonVisibilityDelay = 15;
    }
}
