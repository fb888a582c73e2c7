using UnityEngine;

/// <summary>
/// The PC user layer: one local user, signed in from the start, playing on the one pad (keyboard
/// and mouse count as that pad). There is no system sign-in UI; the engage button is the menu
/// select press.
/// </summary>
public class UserServiceImpl_Standalone : IUserServiceImpl
{
    public const int k_iLocalUserId = 0;
    public const uint k_uLocalPadId = 0;
    public const ulong k_ulLocalPadSystemId = 0;

    /// <summary>
    /// The local user's id when Steam is not logged on; with Steam it is the Steam id.
    /// </summary>
    public const string k_strLocalUserGUID = "LocalUser";

    private int m_iActiveUserId = k_iLocalUserId;
    private uint m_uActivePadId = k_uLocalPadId;
    private bool m_bActivePadConnected = true;
    private string m_strLastDisplayName = null;

    private UserService.CB_OnActiveUserDisplayInfoChanged m_cbOnDisplayInfoChanged;
    private UserService.CB_OnActivePadDisconnect m_cbOnActivePadDisconnect;

    /// <summary>
    /// Watches for the active pad disconnecting and for the display name changing (a Steam persona
    /// rename).
    /// </summary>
    public void Update()
    {
        CheckActivePadConnection();

        string strDisplayName = GetActiveUsersGameDisplayName();
        if (m_strLastDisplayName != null && strDisplayName != m_strLastDisplayName)
        {
            if (m_cbOnDisplayInfoChanged != null)
            {
                m_cbOnDisplayInfoChanged();
            }
        }
        m_strLastDisplayName = strDisplayName;
    }

    public void RegisterOnActiveUserDisplayInfoChangedCallBack(UserService.CB_OnActiveUserDisplayInfoChanged callback)
    {
        m_cbOnDisplayInfoChanged = callback;
    }

    /// <summary>
    /// The menu select press (keyboard or pad) engages; only one of the menu and dialog queries
    /// reads input at a time, depending on dialog mode.
    /// </summary>
    public bool AnEngageUserButtonWasPressed()
    {
        return GameInput.GetInput_MenuNext() || GameInput.GetInput_DialogNext();
    }

    public uint GetPadIdThatPressedTheEngageUserButton()
    {
        if (AnEngageUserButtonWasPressed())
        {
            return k_uLocalPadId;
        }

        return UserService.k_uPadId_Invalid;
    }

    /// <summary>
    /// The local user is signed in on the one pad; any other pad has no user.
    /// </summary>
    public int GetUserIdOfPad(uint uPadId)
    {
        if (uPadId == k_uLocalPadId)
        {
            return k_iLocalUserId;
        }

        return UserService.k_iUserId_Invalid;
    }

    /// <summary>
    /// There is no sign-in UI: it closes at once, with the local user chosen.
    /// </summary>
    public void RequestUserSignIn(ulong uSystemControllerId, UserService.CB_OnSystemSignInUIClose callback)
    {
        if (callback != null)
        {
            callback(k_iLocalUserId);
        }
    }

    public void SetActivePad(uint uPadIndex, UserService.CB_OnActivePadDisconnect callback)
    {
        m_uActivePadId = uPadIndex;
        m_cbOnActivePadDisconnect = callback;
        m_bActivePadConnected = IsPadConnected(m_uActivePadId);
    }

    /// <summary>
    /// The local user never signs out on PC, so the sign-out callback is never called.
    /// </summary>
    public void SetActiveUser(int iUserId, UserService.CB_OnActiveUserSignOut callback)
    {
        m_iActiveUserId = iUserId;
    }

    public int GetActiveUserId()
    {
        return m_iActiveUserId;
    }

    /// <summary>
    /// The Steam id when Steam's user is logged on (as on the Steam leaderboards), otherwise the
    /// local id; empty with no active user.
    /// </summary>
    public string GetActiveUserPlatformGUID()
    {
        if (!ThereIsAnActiveUser())
        {
            return string.Empty;
        }

        if (SteamIsLoggedOn())
        {
            return OnlineService.ActiveInstance.GetSteamId();
        }

        return k_strLocalUserGUID;
    }

    public uint GetActivePadId()
    {
        return m_uActivePadId;
    }

    public ulong GetActivePadSystemID()
    {
        if (!ThereIsAnActivePad())
        {
            return UserService.k_ulPadSystemId_Invalid;
        }

        return k_ulLocalPadSystemId;
    }

    public bool ThereIsAnActiveUser()
    {
        return m_iActiveUserId != UserService.k_iUserId_Invalid;
    }

    public bool ThereIsAnActivePad()
    {
        return m_uActivePadId != UserService.k_uPadId_Invalid;
    }

    /// <summary>
    /// The Steam persona name when Steam's user is logged on, otherwise the account name of the
    /// machine; empty with no active user.
    /// </summary>
    public string GetActiveUsersGameDisplayName()
    {
        if (!ThereIsAnActiveUser())
        {
            return string.Empty;
        }

        if (SteamIsLoggedOn())
        {
            return Steamworks.SteamFriends.GetFriendPersonaName(Steamworks.SteamUser.GetSteamID());
        }

        return System.Environment.UserName;
    }

    /// <summary>
    /// A pad may have gone while the game was paused or minimised, so it is checked again.
    /// </summary>
    public void InformGameHasResumed()
    {
        CheckActivePadConnection();
    }

    /// <summary>
    /// Reports the active pad once when it goes from connected to disconnected.
    /// </summary>
    private void CheckActivePadConnection()
    {
        if (!ThereIsAnActivePad())
        {
            return;
        }

        bool bConnected = IsPadConnected(m_uActivePadId);
        if (m_bActivePadConnected && !bConnected)
        {
            if (m_cbOnActivePadDisconnect != null)
            {
                m_cbOnActivePadDisconnect();
            }
        }
        m_bActivePadConnected = bConnected;
    }

    private static bool IsPadConnected(uint uPadId)
    {
        return GameInput.PadIsActive(uPadId);
    }

    private static bool SteamIsLoggedOn()
    {
        return OnlineService.ActiveInstance != null && OnlineService.ActiveInstance.IsUserLoggedIn();
    }
}
