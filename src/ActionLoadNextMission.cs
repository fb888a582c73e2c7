using UnityEngine;

public class ActionLoadNextMission:ActionBase
{
	private string m_nextSceneName;

	private LoadingScreen m_loadingScene;
	private FadeClips m_fadeAudioClips;
	private bool m_canShowEnemyWaveHint = false;

	public override void Execute()
	{
		// Always disable hud before loading next scene.
		HudGameItems hudItems = GameObject.FindObjectOfType<HudGameItems>();
		if(hudItems != null)
		{
			hudItems.SetActiveHudItems(false);
		}

		// Destroy music object.
		PersistentMusic music = GameObject.FindObjectOfType<PersistentMusic>();
		if(music != null)
		{
			music.FadeAndDestroy();
		}
		
		// Make sure total score isn't updated further because we've completed the mission.
		ScoreManager.ResetAllScore();

		// Fade out audio.
		if(m_fadeAudioClips != null)
		{
			m_fadeAudioClips.Fade(FadeClips.FadeType.FadeDown);
		}

		// Just-in-time initialise, if m_nextSceneName is not valid.
		if(string.IsNullOrEmpty(m_nextSceneName))
		{
			Initialise();
		}

		// Did the loading screen script work?
		if(m_loadingScene == null)
		{
			// This means that there's no loading screen, so we'll have to just
			// do this the short way.
			UtilsMenu.LoadScene(name, m_nextSceneName);
		}
		else
		{
			GameCursor.SetEnabled(false);
			m_loadingScene.Load(m_nextSceneName, m_canShowEnemyWaveHint);
		}
	}

	void Start()
	{
		Initialise();
	}

	/// <summary>
	/// Initialise this instance.
	/// </summary>
	void Initialise()
	{
		// Get component.
		m_loadingScene = GameObject.FindObjectOfType<LoadingScreen>();
		if(m_loadingScene == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Loading Scene script", name);
		}
		
		// Get component.
		m_fadeAudioClips = GameObject.FindObjectOfType<FadeClips>();
		if(m_fadeAudioClips == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Fade Audio Clips script", name);
		}

		// Advances the current level immediately, so running Initialise twice skips a level.
		LevelInfo levelInfo = UtilsGame.GetNextLevelInfo(GameManager.CurrentLevel);
		if(levelInfo != null)
		{
			GameManager.CurrentLevel = levelInfo.m_sceneFilename;
			GameManager.CurrentlyPlayingLevel = levelInfo.m_sceneFilename;

			// Cutscene may or may not be possible.
			if(string.IsNullOrEmpty(levelInfo.m_cutsceneLevel))
			{
				// Make sure we don't try to load a non-existant scene.
				if(string.IsNullOrEmpty(levelInfo.m_sceneFilename))
				{
					UtilsErrors.ThrowError(GetType().Name, "Invalid next scene filename.", name);
				}
				else
				{
					m_nextSceneName = levelInfo.m_sceneFilename;
				}
			}
			else
			{
				m_nextSceneName = levelInfo.m_cutsceneLevel;
			}

			m_canShowEnemyWaveHint = levelInfo.m_hasEnemyWaves;
		}
	}
}
