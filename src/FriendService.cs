/*
 * Puts platform friend and presence features behind static calls that forward to one singleton
 * component. The first FriendService to wake becomes the singleton and later copies remove
 * themselves; each static call does nothing when no singleton exists. Presence changes are
 * filtered against the last value set, and the Platform methods are empty hooks called from Awake,
 * Update and the static calls.
 */
using UnityEngine;
using System.Collections;
using System;

public class FriendService: MonoBehaviour
{
	public enum FriendListRequestStatus
	{
		Unavailable,
		Fetching,
		FetchError,
		Available
	}
	
	public enum SocialGroup
	{
		Favourite,
		People
	}

	public enum UserPresence
	{
#region Short_presence

		Default,
		MainMenu,
		Tutorial,
		Cutscene,
		Mission_DonutStore,
		Mission_ApartmentBust,
		Mission_Bauhaus,
		Mission_Mansion,
		Mission_SkyScraper,
		Mission_Warehouse,
		Mission_CopStation,
		Mission_Casino,
		BossFight,
		Results,
		Leaderboards,
		Mission_ApartmentBust_Part2,
		Mission_ApartmentBust_Part3,
		Mission_Bauhaus_Part2,
		Mission_Casino_Part2,
		Mission_Casino_Part3,
		Mission_CopStation_Part2,
		Mission_Mansion_Part2,
		Mission_SkyScraper_Part2,
		Mission_SkyScraper_Part3,
		Mission_SkyScraper_Part4,
		Mission_Warehouse_Part2,
		Mission_OldHouse,
		Mission_OldHouse_Part2,
		Mission_OldHouse_Part3,
		Mission_Penthouse,
		Mission_Penthouse_Part2,
		Mission_BankJob,
		Mission_BankJob_Part2,
		Mission_PowerStation,
		Mission_PowerStation_Part2,
		Mission_Restaurant,
		Mission_Restaurant_Part2
#endregion
	}
	
	/// <summary>
	/// Always reports Unavailable; the user and group arguments are not read.
	/// </summary>
	public static FriendListRequestStatus CheckFriendListStatusForUser( int iUserId, SocialGroup eSocialGroup )
	{
		return FriendListRequestStatus.Unavailable;
	}
	
	public static void AsyncRequestFriendListForUser( int iUserId, SocialGroup eSocialGroup )
	{
	}
	
	public static void ShowGamerCardForUser( int iRequestingUserId, string strXUIDOfUserToDisplay )
	{
		if ( null != sm_Singleton )
			sm_Singleton.PlatformShowGamerCardForUser( iRequestingUserId, strXUIDOfUserToDisplay );
	}
	
	public static void SetPresenceForActiveUser( UserPresence eUserPresence )
	{
		if ( null != sm_Singleton )
		{
			// Skips the platform call when the presence equals the last one set, so repeated calls
			// with the same value send nothing. The first call compares against the field's
			// default, Default.
			if ( eUserPresence != sm_Singleton.m_eLastSetUserPresence )
			{
				sm_Singleton.PlatformSetPresenceForActiveUser( eUserPresence );
			}
			
			sm_Singleton.m_eLastSetUserPresence = eUserPresence;
		}
	}
	
	/// <summary>
	/// ConditionalAttribute removes calls to this method unless FRIENDSERVICE_DEBUG is defined
	/// where the call is compiled.
	/// </summary>
	[System.Diagnostics.ConditionalAttribute( "FRIENDSERVICE_DEBUG" )]
	public static void DebugIterateAllPresenceStrings()
	{
		if ( null != sm_Singleton )
		{
			sm_Singleton.StartCoroutine( sm_Singleton.COIterateAllAvailablePresenceStrings() );
		}
	}
	
	private static FriendService sm_Singleton = null;
	
	UserPresence m_eLastSetUserPresence;
	
	void Awake()
	{
		if ( null != sm_Singleton )
		{
			// Destroy(this) removes only this component, not its GameObject.
			Destroy( this );
			return;
		}
		
		sm_Singleton = this;
		PlatformAwake();
	}
	
	void Update()
	{
		PlatformUpdate();
	}
	
	[System.Diagnostics.ConditionalAttribute( "FRIENDSERVICE_DEBUG" )]
	void DEBUGLog( string strOutput )
	{
	}
	
	IEnumerator COIterateAllAvailablePresenceStrings()
	{
		// Cycles through every UserPresence value forever, holding each one for 20 seconds, until
		// the coroutine is stopped or its GameObject is deactivated or destroyed.
		while( true )
		{
			foreach( UserPresence ePresence in Enum.GetValues( typeof( UserPresence ) ) )
			{
				sm_Singleton.PlatformSetPresenceForActiveUser( ePresence );
				yield return new WaitForSeconds( 20.0f );
			}
		}
	}
	


	void PlatformAwake()
	{
	}
	
	void PlatformUpdate()
	{
	}
	
	void PlatformShowGamerCardForUser( int iRequestingUserId, string strXUIDOfUserToDisplay )
	{
	}
	
	void PlatformSetPresenceForActiveUser( UserPresence eUserPresence )
	{
	}
}
