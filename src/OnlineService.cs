using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton that starts Steam, owns the achievement, stats and leaderboard controllers,
/// and pumps Steam callbacks every frame.
/// </summary>
public class OnlineService : MonoBehaviour
{
    public enum Languages
    {
        ENGLISH = 0,
        FRENCH,
        GERMAN,
        ITALIAN,
        SPANISH,
        RUSSIAN,
        POLISH
    }
	
	public enum OverlayOptions
	{
		Friends = 0,
		Achievements,
		
		Noof
	}

    // Set to the game's Steam app id.
    private const uint k_steamAppIdPlaceholder = 0;

    private string m_status;
    private bool m_steamInitialised;
    private IAchievementController m_achievementController;
    private IStatsController m_statsController;
    private ILeaderboardController m_leaderboardController;

    
    private Steamworks.SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
    /// <summary>
    /// Static so the overlay callback stays referenced and is not collected while the game runs.
    /// </summary>
    static private Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_overlayActivatedCall;


   
    
    private Steamworks.AppId_t m_steamAppId;
    private Steamworks.EUserHasLicenseForAppResult hasLicense = Steamworks.EUserHasLicenseForAppResult.k_EUserHasLicenseResultNoAuth;

    private static OnlineService activeInstance = null;
    public static OnlineService ActiveInstance
    {
        get { return activeInstance; }
    }

    public static Languages GetLanguage()
    { return Platform_GetLanguage(); }
    

    // called when the object is created
    void Awake()
    {
        // A second copy created on scene reload destroys itself so only the first instance runs
        // Steam.
        if ((null != activeInstance))
        {
            DestroyObject(this.gameObject); // DESTROY THE GOBJ TO MAKE ONLINESERVICE AWAKE CALL A SINGLETON
            return;
        }
        activeInstance = this;
        // Kept alive across scene loads so callbacks keep running when the frontend loads.
        DontDestroyOnLoad(this.gameObject); // So it continues to update when the frontend loads

        PlatformAwake();
    }

    void Start()
    {
        LocalisationManager.SetLanguage();
    }

    public void ShowOverlay(string url)
    {
        PlatformShowOverlay(url);
    }

	public void ShowOverlay(OverlayOptions dialog)
    {
        PlatformShowOverlay(dialog);
    }

    void ExceptionThrown(Exception e)
    {
        string log = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
        Debug.LogError(log);
    }

    void Update()
    {
        PlatformUpdate();
    }

    void OnDestroy()
    {
        if (activeInstance == this)
        {
            activeInstance = null;
            Cleanup();
        }
    }

    /// <summary>
    /// Cleanup may run twice, on quit and on destroy, so PlatformCleanup must tolerate a repeated
    /// call.
    /// </summary>
    void OnApplicationQuit()
    {
        Cleanup();
    }

    private void Cleanup()
    {
        PlatformCleanup();
    }

    [System.Diagnostics.Conditional("ONLINE_SERVICE_DEBUGLOG")]
    static private void DEBUGLog(string strOutput)
    {
        UnityEngine.Debug.Log(strOutput);
    }

    public IAchievementController Achievements { get { return m_achievementController; } }
    public IStatsController Stats { get { return m_statsController; } }
    public ILeaderboardController Leaderboards { get { return m_leaderboardController; } }
    static private Dictionary<string, int> br;

    /// <summary>
    /// This function can be used to determine if the user has purchased a license for this game
    /// </summary>
    /// <returns>True if the user owns a license for this game</returns>
    public bool DoesUserHaveLicence() { return PlatformDoesUserHaveLicense(); }

    public bool IsUserLoggedIn() { return PlatformIsUserLoggedIn(); }
    public string GetSteamId() { return PlatformGetSteamId(); }
    public Steamworks.AppId_t AppId { get { return m_steamAppId; } }

    private static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText)
    {
        UnityEngine.Debug.LogWarning(pchDebugText);
    }

    private static Languages Platform_GetLanguage()
    {
        // Without an instance Steam may not be initialised, so English is returned without
        // querying it.
        if (ActiveInstance != null)
        {
            string _language = Steamworks.SteamApps.GetCurrentGameLanguage();
            // Unlisted Steam languages, including Italian, fall through to English.
            switch (_language)
            {
                case "french": { return Languages.FRENCH; }
                case "german": { return Languages.GERMAN; }
                case "spanish": { return Languages.SPANISH; }
                case "russian": { return Languages.RUSSIAN; }
                case "polish" : { return Languages.POLISH; }
            }
        }
        return Languages.ENGLISH;
    }
    
    private void PlatformAwake()
    {
        if (!Steamworks.Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        // This checks that the libraries match the versions Steamworks.NET expects.
        if (!Steamworks.DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        m_steamAppId = new Steamworks.AppId_t(k_steamAppIdPlaceholder);

        // The leaderboard controller is made before Steam initialises; if Init then fails it is
        // set back to null.
        m_leaderboardController = new LeaderboardController_Steam();
        m_leaderboardController.Init(this);

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // local Steam client and also launches this game again.

            if (Steamworks.SteamAPI.RestartAppIfNecessary(m_steamAppId))
            {
                Application.Quit();
                return;
            }
        }
        catch (DllNotFoundException e)
        { 
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // [*] Warning - for Development only!
        //     To work around missing steam_appid.txt while debugging the application from the IDE,
        //     make sure that the game executable is in the same directory as the steam_appid.txt file

        m_steamInitialised = Steamworks.SteamAPI.Init();
        if (!m_steamInitialised)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Check Steam client is running or refer to Valve's documentation or the comment above this line for more information.", this);
            // All controllers are null after a failed Init, so callers of Achievements, Stats or
            // Leaderboards must handle null.
            m_achievementController = null;
            m_statsController = null;
            m_leaderboardController = null;
        }
        else
        {
            m_status = "Steamworks initialized and ready to use.";

            // Set the function called when warning messages occur through Valve's SteamAPI_WriteMiniDump and SteamAPI_SetTryCatchCallbacks.
            // This can still occur if you call functions like SteamUser.SpawnProcess even with SteamAPI_SetTryCatchCallbacks disabled.
            if (m_SteamAPIWarningMessageHook == null)
            {
                m_SteamAPIWarningMessageHook = new Steamworks.SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
                Steamworks.SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
            }

            m_overlayActivatedCall = Steamworks.Callback<Steamworks.GameOverlayActivated_t>.Create(OverlayToggle);

            
            
            Steamworks.CSteamID steamID = Steamworks.SteamUser.GetSteamID();

			Debug.Log("Appid: " + m_steamAppId.m_AppId);
			Debug.Log("User id: " + steamID.ToString());

            byte[] pTicket = new byte[1024];
            System.UInt32 o = 0;
            // The ticket buffer holds 1024 bytes; o receives the real ticket length used to begin
            // the session.
            Steamworks.HAuthTicket Ticket = Steamworks.SteamUser.GetAuthSessionTicket(pTicket, 1024, out o);
            Steamworks.EBeginAuthSessionResult test = Steamworks.SteamUser.BeginAuthSession(pTicket, (int)o, steamID);

            // The licence is checked once at start-up while the auth session is open;
            // DoesUserHaveLicence only returns this cached result.
            hasLicense = Steamworks.SteamUser.UserHasLicenseForApp(steamID, m_steamAppId);

            // The session and ticket are released right after the licence check so none stays
            // open.
            Steamworks.SteamUser.EndAuthSession(steamID);
            Steamworks.SteamUser.CancelAuthTicket(Ticket);

            m_statsController = new StatsController_Steam();
            m_statsController.Init(this);

            m_achievementController = new AchievementController_Steam();
            m_achievementController.Init(this);

        }
    }

    /// <summary>
    /// Game input is turned off while the Steam overlay is shown and on again when it closes.
    /// </summary>
    private void OverlayToggle(Steamworks.GameOverlayActivated_t pCallback)
    {
        if (pCallback.m_bActive == 1)
        {
            GameInput.Enabled = false;
            UnityEngine.Debug.Log("Overlay shown");
        }
        else
        {
            GameInput.Enabled = true;
            UnityEngine.Debug.Log("Overlay closed");
        }
    }


    private void PlatformShowOverlay(string url)
    {
        if (url != null)
        {
            Steamworks.SteamFriends.ActivateGameOverlayToWebPage(url);
        }
    }

    public void PlatformShowOverlay(OverlayOptions dialog)
    {
		switch (dialog)
		{
			case OverlayOptions.Friends:
			{
				Steamworks.SteamFriends.ActivateGameOverlay("Friends");
				break;
			}
			case OverlayOptions.Achievements:
			{
				Steamworks.SteamFriends.ActivateGameOverlay("Achievements");
				break;
			}
			default:
			break;
		}
    }
    void PlatformUpdate()
    {
        // Controllers are null when Steam failed to start, so nothing is touched then.
        if (!m_steamInitialised) { return; }
        // Stats update first so any StoreStats it issues is sent in the same frame's callback run.
        m_statsController.Update();
        Steamworks.SteamAPI.RunCallbacks();
    }


    void PlatformCleanup()
    {
        if (m_steamInitialised)
        {
            Steamworks.SteamAPI.Shutdown();


            m_achievementController.Cleanup();
        }
    }

    private bool PlatformDoesUserHaveLicense()
    {
        // Any result other than HasLicense, including the NoAuth default when Steam did not start,
        // counts as no licence.
        return hasLicense == Steamworks.EUserHasLicenseForAppResult.k_EUserHasLicenseResultHasLicense ? true : false;
    }
    private bool PlatformIsUserLoggedIn()
    {
        return Steamworks.SteamUser.BLoggedOn();
    }
    private string PlatformGetSteamId()
    { return Steamworks.SteamUser.GetSteamID().ToString(); }
    
}
