/*
 * Pauses the game or an active cutscene and mutes audio when the application loses focus, and
 * reverses both when focus returns. Pausing and unpausing happen only while GameManager reports a
 * pausable state. The define keeps the Conditional DEBUGLog calls compiled in.
 */
#define PC_APPMINIMISE_DEBUG

using System.Diagnostics;
using UnityEngine;

public class PC_AppMinimiseHandler : MonoBehaviour
{
	private InGameMenusManager	m_ingameMenuManager;
	private	ActionPauseGame		m_cActPauseGame;
	private ActionPauseCutscene m_cActPauseCutscene;

	private void Awake()
	{
		m_cActPauseGame      = gameObject.GetComponent<ActionPauseGame>();
		m_cActPauseCutscene  = gameObject.GetComponent<ActionPauseCutscene>();
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if( focusStatus )
		{
			if(GameManager.GameIsInAPausableState())
			{
				if(GameManager.IsDisplayingACutscene())
				{
					DEBUGLog( ">>>> in a cutscene -> unpausing" );
					if (null != m_cActPauseCutscene)
					{
						m_cActPauseCutscene.m_pauseCutscene = false;
						m_cActPauseCutscene.Execute();

						GameCursor.SetEnabled(false);
					}
				}
				else if(IsInPauseMenu() == false)
				{
					DEBUGLog(">>>> in gameplay -> unpausing");
					if (null != m_cActPauseGame)
					{
						m_cActPauseGame.PauseGame(false);
					}
				}
			}

			UtilsMenu.MuteAudio( false );
		}
		else
		{
			if(GameManager.GameIsInAPausableState())
			{
				if(GameManager.IsDisplayingACutscene())
				{
					DEBUGLog(">>>> in a cutscene -> pausing");
					if (null != m_cActPauseCutscene)
					{
						m_cActPauseCutscene.m_pauseCutscene = true;
						m_cActPauseCutscene.Execute();
					}
				}
				else if(PlayerManager.BriefScreenHasClosed())
				{
					DEBUGLog(">>>> in gameplay -> pausing");

					if (null != m_cActPauseGame)
					{
						m_cActPauseGame.PauseGame(true);
					}
				}
			}

			UtilsMenu.MuteAudio( true );
		}
	}

	private bool IsInPauseMenu()
	{
		// Looked up lazily and cached; with no manager in the scene, the game counts as not being
		// in the pause menu.
		if( m_ingameMenuManager == null )
		{
			m_ingameMenuManager = FindObjectOfType< InGameMenusManager >();
		}

		if( m_ingameMenuManager == null )
		{
			return false;
		}

		return m_ingameMenuManager.IsShowingMenus;
	}

	[Conditional("PC_APPMINIMISE_DEBUG")]
	private void DEBUGLog(string strOutput)
	{
		UnityEngine.Debug.Log(strOutput);
	}
}
