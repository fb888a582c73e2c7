/*
 * Holds global state for the current run as static properties and drives moves between level
 * sections. CurrentLevel is the level picked in the menu, CurrentlyPlayingLevel is the scene being
 * played, and SubPart is the scene file of the current sub-part. TriggerNextLevel steps through
 * the level info's m_subParts list and ends on the results scene, while ResetLevel and
 * ReturnToFirstSectionOfCurrentLevel reload through a LoadingScreen. Scene checks compare Unity's
 * loaded scene name with names from UtilsGame. Level time builds up through StartLevelTime and
 * UpdateLevelTime and is handed to ScoreManager when the next section is triggered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class GameManager
{
    //Properties
    public static string CurrentlyPlayingLevel
    {
        get;
        set;
    }
    public static string CurrentLevel
    {
        get;
        set;
    }
    public static LevelInfo LastPlayedLevel
    {
        get;
        set;
    }
    public static string SubPart
    {
        get;
        set;
    }
    public static Enums.DifficultyModes CurrentDifficultyMode
    {
        get;
        set;
    }

    /// <summary>
    /// The constructor argument only sets the list's starting capacity; the list can still grow, so
    /// the count is held to this value by the selection screen's own checks.
    /// </summary>
    public static readonly int MaxCharacters = 2;
    private static List<string> m_characters = new List<string>(MaxCharacters);
    public static List<string> SelectedCharacters { get { return m_characters; } }

	public static void Initialise ()
	{
	}

	public static void ResetSelectedLevels ()
	{
		CurrentLevel = string.Empty;
		CurrentlyPlayingLevel = string.Empty;
		SubPart = string.Empty;
	}

	/// <summary>
	/// Reloads the section currently being played, not the level's first section, after counting a
	/// restart and resetting the level score. Does nothing when no level is selected or no loading
	/// screen is given. Pending invokes on the player manager are cancelled after the load has been
	/// requested.
	/// </summary>
	public static void ResetLevel (LoadingScreen loadingScreen)
	{
		if (string.IsNullOrEmpty (CurrentLevel)) 
		{
			return;
		}
		
		
		if(loadingScreen == null)
		{
			return;
		}

		ScoreManager.IncreaseLevelRestarts ();
		ScoreManager.ResetLevelScore ();
		LevelInfoBase info = UtilsGame.GetLevelBaseInfo (CurrentlyPlayingLevel);
		bool doesItHaveEnemyWaves = info == null ? false : info.m_hasEnemyWaves;
		loadingScreen.Load (CurrentlyPlayingLevel, doesItHaveEnemyWaves);

		PlayerManager playerManager = GameObject.FindObjectOfType<PlayerManager> ();
		if (null != playerManager) 
		{
			playerManager.CancelInvoke ();
		}					
    }

	public static bool IsInMainMenu()
	{
        return UtilsText.CompareStrings(UnityEngine.Application.loadedLevelName, UtilsGame.GetMainSceneName());
	}
    public static bool IsInLeaderboardMenu()
    {
        return UtilsText.CompareStrings(UnityEngine.Application.loadedLevelName, UtilsGame.GetLeaderboardsSceneName());
    }                                                                            

	public static bool IsInResultsScreen()
	{
        return UtilsText.CompareStrings(UnityEngine.Application.loadedLevelName, UtilsGame.GetResultsSceneName());
    }

	/// <summary>
	/// Returns false whenever the current level has no info, so the last-cutscene and credits
	/// checks only run while a level with valid info is selected.
	/// </summary>
	public static bool IsDisplayingACutscene()
	{
        LevelInfo info = UtilsGame.GetLevelInfo(CurrentLevel);
        if(info == null)
        {
            return false;
        }

        if (UnityEngine.Application.loadedLevelName == info.m_cutsceneLevel
            || UnityEngine.Application.loadedLevelName == UtilsGame.GetLastCutsceneName()
            || UnityEngine.Application.loadedLevelName == UtilsGame.GetCreditsSceneName()
            )
        {
            return true;
        }
        return false;
	}

	public static bool IsInGamePlay()
	{
        return GameIsInAPausableState() && !IsDisplayingACutscene();
	}

	/// <summary>
	/// Pausable means not on the main menu, leaderboard or results scene, with no brief screen
	/// showing; IsInGamePlay also excludes cutscenes.
	/// </summary>
	public static bool GameIsInAPausableState()
	{
        return !(IsInMainMenu() || IsInLeaderboardMenu() || IsInResultsScreen() || BriefScreen.BriefScreenIsActive);
	}

	public static bool IsAtFirstLevelSection()
	{
		return CurrentLevel == CurrentlyPlayingLevel;
	}

	/// <summary>
	/// Errors count as the last section, so callers move on. With no sub-part recorded yet, this
	/// returns false only when the level has a non-null first sub-part.
	/// </summary>
	public static bool IsAtLastLevelSection()
	{
		if (string.IsNullOrEmpty (CurrentLevel)) 
		{
			Debug.LogError ("Failed to load next level. Invalid scene name.");
			return true;
		}

		LevelInfo levelInfo = UtilsGame.GetLevelInfo (CurrentLevel);
		if (levelInfo == null) 
		{
            Debug.LogError("Failed to load next level. Invalid level info - " + CurrentLevel);
			return true;
		}

		if (string.IsNullOrEmpty (SubPart)) 
		{
			if (levelInfo.m_subParts.Count > 0 && levelInfo.m_subParts[0] != null) 
            {
                return false;
			}
            return true;
		}

        if(levelInfo.m_subParts.Count == 0)
        {
            return true;
        }

		//now try to find in the part array
		int index = levelInfo.m_subParts.FindIndex (delegate (LevelSubPartInfo item) {return item.m_sceneFilename == SubPart;});
		if (index == -1) 
		{
            Debug.LogError ("Failed to load next level. Failed to find level info for sub-part - " + SubPart);
			return true; //everything has failed move on
		}

		// Example: with sub-parts [A, B], SubPart A gives nextIndex 1, which is not last, while
		// SubPart B gives 2, which is past the end.
		int nextIndex = index + 1;
		if (nextIndex >= levelInfo.m_subParts.Count) 
		{
			return true;
		}

		return false;
	}

	public static void TriggerNextLevel(LoadingScreen loadingScreen)
	{
        //stop game input so dont get issues
        GameInput.Enabled = false;
        // Input is disabled and the accumulated level time recorded before any check, so both
        // happen even when a check below returns early.
        ScoreManager.SetLevelTime(m_levelTime);
        
        if (string.IsNullOrEmpty (CurrentLevel)) 
        {
			Debug.LogError ("Failed to load next level. Invalid scene name.");
			return;
		}
		if(loadingScreen == null)
		{
			Debug.LogError ("Failed to load next level. Invalid loading screen reference.");
			return;
		}

		LevelInfo levelInfo = UtilsGame.GetLevelInfo (CurrentLevel);
		if (levelInfo == null) 
		{
			Debug.LogError ("Failed to load next level. Invalid level info - " + CurrentLevel);
			return;
		}

        ScoreManager.OnPartLevelEnded();

        // The first sub-part follows when none is recorded or when the level's own scene is
        // playing, which is the state level selection sets by giving both properties the same
        // name. A level without sub-parts goes straight to the results scene.
        if (string.IsNullOrEmpty (SubPart) || CurrentLevel == CurrentlyPlayingLevel) 
        {
			//first sub-part
			if (levelInfo.m_subParts.Count > 0 && levelInfo.m_subParts [0] != null) 
            {
				SubPart = levelInfo.m_subParts [0].m_sceneFilename;
				CurrentlyPlayingLevel = SubPart;
				loadingScreen.Load (SubPart, levelInfo.m_hasEnemyWaves);
			}
            else     
			{
				CurrentlyPlayingLevel = string.Empty;
				//print done screen then load level select screen
				loadingScreen.Load (UtilsGame.GetResultsSceneName (), false);
			}

			return;
		}

		//now try to find in the part array
		int index = levelInfo.m_subParts.FindIndex (delegate (LevelSubPartInfo item) {return item.m_sceneFilename == SubPart;});
		if (index == -1) 
		{
			Debug.LogError ("Failed to load next level. Failed to find level info for sub-part - " + SubPart);
			return; //everything has failed move on
		}

		// Example with sub-parts [A, B]: SubPart A loads B, while SubPart B clears the playing
		// scene and sub-part and loads the results scene.
		int nextIndex = index + 1;
        if (nextIndex >= levelInfo.m_subParts.Count) 
		{
			//this is the end of the level
			CurrentlyPlayingLevel = string.Empty;
			SubPart = string.Empty;
			loadingScreen.Load (UtilsGame.GetResultsSceneName (), false);
			return;
		}

		//load next sub-part
		LevelSubPartInfo nextPart = levelInfo.m_subParts[nextIndex];
		if (nextPart == null) 
		{
			Debug.LogError ("Failed to load next level. Failed to find sub-part level info for - " + levelInfo.m_subParts[nextIndex]);
			return;
		}
		SubPart = nextPart.m_sceneFilename;
		CurrentlyPlayingLevel = SubPart;

		loadingScreen.Load (SubPart, levelInfo.m_hasEnemyWaves);
	}

	/// <summary>
	/// Unlike ResetLevel, this clears all score and reloads the level's own scene, making
	/// CurrentlyPlayingLevel equal CurrentLevel again so that the next trigger starts at the first
	/// sub-part. Level info only supplies the enemy-waves flag, which falls back to false when the
	/// info is missing.
	/// </summary>
	public static void ReturnToFirstSectionOfCurrentLevel(LoadingScreen loadingScreen)
	{
		if(loadingScreen == null)
		{
			return;
		}

		CurrentlyPlayingLevel = string.Empty;
		SubPart = string.Empty;

		LevelInfo levelInfo = UtilsGame.GetLevelInfo (CurrentLevel);
		bool doesItHaveEnemyWaves = levelInfo == null ? false : levelInfo.m_hasEnemyWaves;

		CurrentlyPlayingLevel = CurrentLevel;
		ScoreManager.ResetAllScore();
		loadingScreen.Load (CurrentLevel, doesItHaveEnemyWaves);
	}

	/// <summary>
	/// Running total of the values passed to UpdateLevelTime; only StartLevelTime sets it back to
	/// zero.
	/// </summary>
	static float m_levelTime = 0;

	public static void StartLevelTime()
	{
		m_levelTime = 0f;
	}

	public static void UpdateLevelTime(float value)
	{
		m_levelTime += value;
	}
}
