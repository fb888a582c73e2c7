/*
 * Tracks a fixed set of Steam achievements by name and keeps a local copy of each one's unlocked
 * flag. Init must run first. It fills the list, reads each achievement's saved state from Steam
 * when the user is logged in, and registers one shared static callback for store confirmations.
 * Queries and unlocks then look up the list by the ClientAchievements value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one achievement's Steam API name and its locally cached unlocked flag, which stays false
/// until Init or an unlock sets it.
/// </summary>
public class Achievement
{
	public Achievement( string name )
	{
		m_name = name;
		m_isUnlocked = false;
	}
	
	public string m_name;
	public bool m_isUnlocked;
}

public class AchievementController_Steam : IAchievementController
{	
	private OnlineService m_service;
	/// <summary>
	/// Order matters here: a list position must equal the ClientAchievements value cast to int,
	/// because lookups index the list by that value.
	/// </summary>
	private IList m_achievements;
	/// <summary>
	/// Static, so it is created at most once and shared by every controller instance; Init skips
	/// creating it when it already exists.
	/// </summary>
	private static Steamworks.Callback<Steamworks.UserAchievementStored_t> m_userAchievementStoredCall;
	
	public AchievementController_Steam()
	{
		m_service = null;
		m_achievements = new List<Achievement>();
	}
	
	void IAchievementController.Init( OnlineService service )
	{		
		m_service = service;
		
		// initialise each achievement
		m_achievements.Add(new Achievement("ACH_NO_DEATHS"));
		m_achievements.Add(new Achievement("ACH_ALL_ARRESTS"));
		m_achievements.Add(new Achievement("ACH_COMPLETE"));
		m_achievements.Add(new Achievement("ACH_ALL_MISSIONS"));
		m_achievements.Add(new Achievement("ACH_NO_HITS"));
		m_achievements.Add(new Achievement("ACH_MAX_STATS"));
		m_achievements.Add(new Achievement("ACH_COMPLETE_HARDCORE"));
		m_achievements.Add(new Achievement("ACH_COMPLETE_NIGHTMARE"));
		
		if(m_service.IsUserLoggedIn())
		{
			// get the saved state
			foreach( Achievement achievement in m_achievements )
			{
				bool unlocked = false;
				
				// Only a successful call that reports the achievement as unlocked sets the flag; a
				// failed call leaves it false.
				bool ret = Steamworks.SteamUserStats.GetAchievement( achievement.m_name, out unlocked );
				if( ret && unlocked )
				{
					achievement.m_isUnlocked = true;
				}
			}
		}

		// callbacks	
		if( m_service.IsUserLoggedIn() )
		{
			if( m_userAchievementStoredCall == null )
			{
				m_userAchievementStoredCall = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create( UserAchievementStored );
			}
		}
	}
	
	bool IAchievementController.IsAchievementUnlocked( ClientAchievements achievement )
	{
		if (!m_service.IsUserLoggedIn()) {
			return false;
		}

		// The index must fall within the eight entries added by Init; after Cleanup the list is
		// empty.
		Achievement a = (Achievement)m_achievements[(int)achievement];
		return a.m_isUnlocked;
	}
	
	bool IAchievementController.UnlockAchievement( ClientAchievements achievement )
	{
		if (!m_service.IsUserLoggedIn()) {
			return false;
		}

		Achievement a = (Achievement)m_achievements[(int)achievement];

		if( a.m_isUnlocked )
		{
			// already unlocked
			return true;
		}

		// The cached flag takes SetAchievement's result, so a failed set leaves it locked and a
		// later call tries again; the upload below runs either way.
		a.m_isUnlocked = Steamworks.SteamUserStats.SetAchievement( a.m_name );
		m_service.Stats.UploadAchievements();

		return a.m_isUnlocked;
	}
	
	void IAchievementController.Cleanup()
	{
		m_service = null;
		m_achievements.Clear();
	}
	
	private void UserAchievementStored( Steamworks.UserAchievementStored_t value )
	{
		if(OnlineService.ActiveInstance != null)
		{
			// Logs only for store notifications whose game id matches the active service's app id.
			if( value.m_nGameID == OnlineService.ActiveInstance.AppId.m_AppId )
			{
				Debug.Log( "Stored achievements.", m_service );
			}
		}
	}
}
