using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Action that restarts the current level, first closing the pause or retry screen matching the
/// camera type.
/// </summary>
public class ActionRestartLevel : ActionBase
{
	public UtilsCamera.CameraType		m_cameraType;
	public GameObject					m_retryMenu;									// -- This should be the content.
	private LoadingScreen				m_loadingScreen;
	public List<AudioSource>			m_levelAudio			= new List<AudioSource>();
	
	public override void Execute()
	{
		// -- If the loading screen is null return.
		if(null == m_loadingScreen)
		{
			return;
		}

		// -- Is the Camera Type the Pause camera.
		if(UtilsCamera.CameraType.Pause == m_cameraType)
		{
			UtilsMenu.HandlePauseGame(false);
		}
		else if (UtilsCamera.CameraType.Score == m_cameraType)
		{
			UtilsMenu.HideRetryMenu();
		}

		// -- Hide the cursor.
		GameCursor.SetEnabled(false);

		// -- Mute the audio.
		foreach(AudioSource item in m_levelAudio)
		{
			if(null == item)
			{
				continue;
			}

			item.mute = true;
		}

		GameManager.ResetLevel(m_loadingScreen);

		// -- Disable the retry menu.
		if(null != m_retryMenu)
		{
			m_retryMenu.gameObject.SetActive(false);
		}
	}

	private void Awake()
	{
		// Looked up at runtime rather than assigned, so one LoadingScreen must exist in the scene.
		m_loadingScreen = GameObject.FindObjectOfType<LoadingScreen>();

		if(null == m_loadingScreen)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Loading Scene script", name);
		}

		// An empty audio list is only logged, not thrown; restart still works but nothing is
		// muted.
		if(m_levelAudio.Count == 0)
		{
			Debug.LogError(string.Format("{0}::Error: no audio sources have been added to the list - {1}", GetType().Name, name));
		}
	}
}
