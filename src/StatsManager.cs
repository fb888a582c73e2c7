/*
 * Static hub that gameplay code calls when something scoreable happens. The per-event handlers
 * update counters in ScoreManager. Some also push the score type and its UtilsGame.GetScoring
 * value to every registered IScoreListener. Others report stats, achievements or leaderboard
 * scores through OnlineService.ActiveInstance. Each online report first returns early when
 * EARLY_ACCESS is set, then checks that the active service and the needed subsystem exist, so
 * missing online support just drops the report.
 */
using UnityEngine;
using System.Collections.Generic;

public static class StatsManager
{
	#region Global

    /// <summary>
    /// When true, all achievements, stat updates and leaderboard uploads are skipped, while
    /// ScoreManager counters and listener messages still happen.
    /// </summary>
    public static readonly bool EARLY_ACCESS = false;

	/// <summary>
	/// One list shared by all callers for the life of the program; a listener stays here until
	/// UnRegisterListener removes it.
	/// </summary>
	static List< IScoreListener > m_listeners = new List< IScoreListener >();

	#endregion


	#region Event Delegation

	public static void OnBulletFired()
	{
		ScoreManager.IncreaseBulletsFireCount();
	}

	public static void OnEnemyKilled()
	{
		Enums.ScoreType a_eType = Enums.ScoreType.Kills;

		ScoreManager.IncreaseScore( a_eType );

		// Listeners get the score type plus the value UtilsGame.GetScoring returns for it, boxed
		// as object.
		SendScoreMessage( a_eType, UtilsGame.GetScoring( a_eType ) );

        if (EARLY_ACCESS)
        {
            return;
        }

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Stats != null)
        {
            onlineService.Stats.SetStat(StatType.STAT_KILLS, 1);
        }
	}

	public static void OnCopKilled()
	{
		// Cop deaths use the NoofDeaths score type and only the cop-death counter. No
		// IncreaseScore call is made here, unlike for kills and arrests.
		Enums.ScoreType a_eType = Enums.ScoreType.NoofDeaths;

		ScoreManager.IncreaseCopDeaths();
		SendScoreMessage( a_eType, UtilsGame.GetScoring( a_eType ) );
	}

	public static void OnCopRevived()
	{
		ScoreManager.IncreaseCopRevivedCount();
	}

	public static void OnCopDamaged()
	{
		ScoreManager.IncreaseNoofBulletsOnCopsCount();
	}

	public static void OnObjectiveItemHit()
	{
		// Counted on the same counter as OnEnemyDamaged.
		ScoreManager.IncreaseDamageOnEnemyCount();
	}

	public static void OnEnemyDamaged()
	{
		ScoreManager.IncreaseDamageOnEnemyCount();
	}

	public static void OnEnemySpawned()
	{
		ScoreManager.IncreaseEnemiesSpawnedCount();
	}

	public static void OnEnemyArrested()
	{
		Enums.ScoreType a_eType = Enums.ScoreType.Arrests;

		// Arrests raise both the Arrests score and a separate arrest counter before listeners are
		// told.
		ScoreManager.IncreaseScore( a_eType );
		ScoreManager.IncreaseArrestsCount();

		SendScoreMessage( a_eType, UtilsGame.GetScoring( a_eType ) );

        if (EARLY_ACCESS)
        {
            return;
        }

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Stats != null)
        {
            onlineService.Stats.SetStat(StatType.STAT_ARRESTS, 1);
        }
	}

	public static void OnCivillianKilled()
	{
		Enums.ScoreType a_eType = Enums.ScoreType.CivilainsKilled;

		ScoreManager.IncreaseScore( a_eType );

		SendScoreMessage( a_eType, UtilsGame.GetScoring( a_eType ) );
	}

	public static void OnEnvironmentDestroyed()
	{
	}

	public static void OnAllLevelsCompleted()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_ALL_MISSIONS);
        }
	}

	public static void OnSendScore( Enums.Levels a_eLevel, int a_iScore )
	{
		if ( EARLY_ACCESS )
			return;

		OnlineService onlineService = OnlineService.ActiveInstance;
		if ( onlineService != null && onlineService.Leaderboards != null )
		{
			onlineService.Leaderboards.UploadScore( GetLeaderBoardIdFromLevel( a_eLevel ), a_iScore );
		}
	}

	public static void OnLevelCompletedWithNoAgentsKilled()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_NO_DEATHS);
        }
	}

	public static void OnLevelCompletedWithAllCriminalsArrested()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_ALL_ARRESTS);
        }
	}

	public static void OnLevelCompletedWithNoDamageTakenByAgents()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_NO_HITS);
        }
	}

	public static void OnAgentStatsMaxedOut()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_MAX_STATS);
        }
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are removed at compile time
	/// unless UNITY_XBOXONE is defined. Their argument expressions are then not evaluated either.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_XBOXONE")]
	public static void OnLevelCompletedSendNumberOfMissionsCompleted( int iNumberOfMissionsCompletedAtLeastOnce )
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
        }
	}

	public static void OnGameCompleted()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_COMPLETE);
        }
	}

	public static void OnGameCompleted_Hardcore()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_COMPLETE_HARDCORE);
        }
	}

	public static void OnGameCompleted_Nightmare()
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Achievements != null)
        {
            onlineService.Achievements.UnlockAchievement(ClientAchievements.ACH_COMPLETE_NIGHTMARE);
        }
	}

	#endregion


	#region Global Functions

	public static void SendScoreMessage( Enums.ScoreType messageID, object parameter )
	{
		// Listeners must not register or unregister from inside OnScoreEvent, because changing the
		// list during this foreach makes the enumerator throw InvalidOperationException. Null
		// entries are skipped.
		foreach ( IScoreListener listener in m_listeners )
		{
			if ( listener == null )
				continue;

			listener.OnScoreEvent( messageID, parameter );
		}
	}

	public static void RegisterListener( IScoreListener listener )
	{
		// A duplicate registration is ignored, so each listener gets one call per event.
		if ( m_listeners.Contains( listener ) == true )
			return;

		m_listeners.Add( listener );
	}

	public static void UnRegisterListener( IScoreListener listener )
	{
		if ( m_listeners.Contains( listener ) == false )
			return;

		m_listeners.Remove( listener );
	}

	public static void OnUpdateGameProgress( int iProgress )
	{
		if ( EARLY_ACCESS )
			return;

        OnlineService onlineService = OnlineService.ActiveInstance;
        if (onlineService != null && onlineService.Stats != null)
        {
        }
	}

	#endregion

	private static LeaderboardID GetLeaderBoardIdFromLevel( Enums.Levels eLevel )
	{
		switch( eLevel )
		{
			case Enums.Levels.None:
			case Enums.Levels.LastCutscene:
				return LeaderboardID.INVALID_LEADERBOARD;

			default:
			{
				// Every level other than None and LastCutscene maps to its enum value minus one,
				// so a level with value 3 uploads to leaderboard ID 2. OnSendScore passes the
				// result straight to UploadScore.
				return (LeaderboardID) ( (int)eLevel - 1 );
			}
		}
	}
}
