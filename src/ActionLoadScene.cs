using UnityEngine;

/// <summary>
/// Loads another scene.
/// </summary>
public class ActionLoadScene : ActionBase
{
	// Do we want to load the main menu scene?
	// if so then the level name will go unused.
	public bool m_loadMainMenuScene;

	/// <summary>
	/// The level to load.
	/// </summary>
	public string m_sceneName;

	public bool m_loadScene = true;

	private LoadingScreen m_loadingScene;
	private FadeClips m_fadeAudioClips;

	/// <summary>
	/// Execute this instance.
	/// </summary>
	public override void Execute()
	{
		// Are we meant to load the scene?
		if(!m_loadScene)
		{
			return;
		}

		// Always disable hud before loading another scene.
		HudGameItems hudItems = GameObject.FindObjectOfType<HudGameItems>();
		if(hudItems != null)
		{
			hudItems.SetActiveHudItems(false);
		}

		// If we are loading the main menu then we also need to end the game.
		if(m_loadMainMenuScene || UtilsText.CompareStrings(m_sceneName, UtilsGame.GetMainSceneName()))
		{
			// Destroy music object.
			PersistentMusic music = GameObject.FindObjectOfType<PersistentMusic>();
			if(music != null)
			{
				music.FadeAndDestroy();
			}
			
			// Restart all score.
			ScoreManager.ResetAllScore();
		}

		// Fade audio.
		if(m_fadeAudioClips != null)
		{
			m_fadeAudioClips.Fade(FadeClips.FadeType.FadeDown);
		}
		
		if(m_loadingScene == null)
		{
			// This means that there's no loading screen, so we'll have to just
			// do this the short way.
			UtilsMenu.LoadScene(name, m_sceneName);
		}
		else
		{
			GameCursor.SetEnabled(false);

			// Levels with no base info are treated as having no enemy waves.
			LevelInfoBase baseInfo = UtilsGame.GetLevelBaseInfo(m_sceneName);
			bool hasEnemyWaves = baseInfo == null ? false : baseInfo.m_hasEnemyWaves;
			m_loadingScene.Load(m_sceneName, hasEnemyWaves);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Get component.
		m_loadingScene = GameObject.FindObjectOfType<LoadingScreen>();
		if(m_loadingScene == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Loading Scene script", name);
		}


		if(m_loadMainMenuScene)
		{
			// The main menu flag overrides any scene name set in the Inspector.
			m_sceneName = UtilsGame.GetMainSceneName();
		}
		else if(string.IsNullOrEmpty(m_sceneName))
		{
			UtilsErrors.ThrowError(GetType().Name, "Invalid scene name.", name);
		}

		// Get component (this one is optional).
		m_fadeAudioClips = GameObject.FindObjectOfType<FadeClips>();
		if(m_fadeAudioClips == null)
		{
			Debug.LogWarning(name + " doesn't have access to the expected instance of FadeClips in this scene. This may represent a bug.");
		}
	}
}
