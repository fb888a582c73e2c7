using UnityEngine;

/// <summary>
/// Wraps up a level: destruction score, weapon carry-over, audio fade, GUI camera, then the next
/// level.
/// </summary>
public class EndOfLevel : MonoBehaviour 
{
	public HudGameItems m_hudItemsToDisable;

	public FadeClips m_fadeClips;

	private LoadingScreen m_loadingScreen;

    private PlayerManager m_playerManager;

    public void OnLevelCompleted()
	{
		// Disable hud.
		if (m_hudItemsToDisable != null)
		{
			m_hudItemsToDisable.SetActiveHudItems(false);
		}

		TriggerEndOfLevel();
	}

    public void TriggerEndOfLevel()
    {
        // Calculate level score for destructibles.
        Door[] gates = Object.FindObjectsOfType <Door>();
        DestructibleMeshSwap[] destructiblesMeshSwap = FindObjectsOfType<DestructibleMeshSwap>();
        FracturedObject[] fracturedObjects = FindObjectsOfType<FracturedObject>();
        
        // Calculate, update and set level destruction in ScoreManager
        ScoreManager.SetLevelDestruction(gates.Length, destructiblesMeshSwap, fracturedObjects);

        // Save weapons that should be saved across levels.
        bool isLastLevel = GameManager.IsAtLastLevelSection();
        // Weapons carry over only when another section follows.
        if (!isLastLevel && m_playerManager != null)
        {
            m_playerManager.SavePlayerWeapons();
        }

		// Fade audio
		if (m_fadeClips != null)
		{
			// Stop audio going across scenes.
			if (isLastLevel)
			{
				PersistentMusic persistentMusic = FindObjectOfType<PersistentMusic>();
				if (persistentMusic != null)
				{
					persistentMusic.FadeAndDestroy();
				}
			}

			// Fade level audio.
			m_fadeClips.Fade(FadeClips.FadeType.FadeDown);
		}

        // Disable camera
        UtilsCamera.EnableCamera(false, UtilsCamera.CameraType.Gui);

		// Call level completed on game manager.
		GameManager.TriggerNextLevel(m_loadingScreen);
    }
    
    private void Awake()
	{
		m_loadingScreen = FindObjectOfType<LoadingScreen>();
		if (m_loadingScreen == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Loading Screen script", name);
		}

		// Fade clips
		if (m_fadeClips == null)
		{
            UtilsErrors.ThrowNullRefException(GetType().Name, "Fade Clips", name);
		}

		if (m_hudItemsToDisable == null)
		{
			Debug.LogWarning(string.Format("{0}: Hud Items GameObject to disable. - {1}", GetType().Name, name));
		}

        // The player manager is optional. Without it, weapons are simply not saved.
        m_playerManager = FindObjectOfType<PlayerManager>();
	}
}
