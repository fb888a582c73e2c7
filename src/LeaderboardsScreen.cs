/*
 * Drives a leaderboard screen that shows a scrolling window of scores, read either from saved
 * local data or from the online service in Global or Friends mode. Each fetch runs as a coroutine
 * that fills a fixed 24-entry cache, while a second coroutine races it with a 30-second timeout
 * keyed to a fetch timestamp; starting a new fetch stops both earlier ones. The visible rows are a
 * window into that cache, beginning at m_iIndexInCacheDataOf0thUIElement: scrolling inside the
 * cache only redraws, while scrolling past either end starts a PageUp or PageDown fetch that
 * re-centres the cache on the remote leaderboard. Buttons, scroll input and menu callbacks are
 * wired in Start, and every handler except hover does nothing while a fetch is in progress.
 */
using System.Reflection;
using System.Collections; //Required for ArrayList
using UnityEngine;

/// <summary>
/// Expects a MenusManagerMultiOrientation on the same GameObject, which Start and the button
/// handlers use without null checks, and optionally an ActionLoadScene that lets back or quit input
/// leave the screen.
/// </summary>
public class LeaderboardsScreen : MonoBehaviour
{
    //
    // Enum declarations
    //
    private enum ELeaderboardDataFetchState
    {
        /// <summary>
        /// Init holds until the first fetch starts. FetchingData is the only state IsFetchingData
        /// reports, and it is what blocks input. DataFetchCompleted is set when a fetch finishes,
        /// whether it succeeded or failed, and also when the timeout fires.
        /// </summary>
        Init,
        FetchingData,
        DataFetchCompleted
    };

    /// <summary>
    /// Requested positioning of a fetch, which COGetLeaderBoardData turns into two values: the
    /// start rank of the remote request and the cache index of the first visible row. Local mode
    /// ignores it.
    /// </summary>
    private enum ELeaderboardFetchType
    {
        /// <summary>
        /// Top keeps the default start index and first visible row, both 0.
        /// </summary>
        Top,
        PageUp,
        /// <summary>
        /// CurrentUser requests the window around the active user in online modes, then searches
        /// the returned entries for that user.
        /// </summary>
        CurrentUser,
        PageDown,
        Bottom
    };

    //
    // Member Variables
    //
    public int m_IndexOfTheLeaderboardEntryMenu = 1;

    /// <summary>
    /// The cache holds 24 entries. Half of that, 12, is the step used when paging a fetch up or
    /// down, so the previously visible rows stay inside the new cache.
    /// </summary>
    private static readonly int k_iLeaderboardEntryDataCacheSize = 24;
    /// <summary>
    /// Entries are allocated once in Awake and then overwritten in place with ValueCopyFrom. A
    /// score of -1 marks a slot as empty: DataCache_Reset sets it and
    /// LeaderboardUIElements_SetFromData checks it.
    /// </summary>
    private LeaderboardEntry[] m_aCurrentLeaderboardDataCache = new LeaderboardEntry[k_iLeaderboardEntryDataCacheSize];
    /// <summary>
    /// Number of leading cache slots that hold real data. It is 0 after a failed or empty online
    /// fetch, which makes Platform_HandleLeaderboardFetchError show an empty-result message.
    /// </summary>
    private int m_iNumElementsUsedInCurrentLeaderboardDataCache = 0;
    /// <summary>
    /// Starts at cache size + 1 (25). Before the first fetch, this keeps
    /// CachedDataIsAtBottomOfRemoteLeaderboard false and makes the last usable start index positive
    /// (25 - 24 = 1).
    /// </summary>
    private int m_iNumberOfEntriesInRemoteLeaderboardAtLastDataFetch = (LeaderboardsScreen.k_iLeaderboardEntryDataCacheSize + 1);
    /// <summary>
    /// Zero-based remote position of cache slot 0, so the remote rank of cache slot i is this value
    /// + i + 1.
    /// </summary>
    private int m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData = 0;

    /// <summary>
    /// Stays INVALID_LEADERBOARD until the first fetch begins; Update watches for that value to
    /// start the initial load.
    /// </summary>
    private LeaderboardID m_eCurrentLeaderBoardId = LeaderboardID.INVALID_LEADERBOARD;
    /// <summary>
    /// Local reads saved scores; Global and Friends query the online service.
    /// </summary>
    private LeaderboardDownloadType m_eLeaderboardOperationMode = LeaderboardDownloadType.Local;

    /// <summary>
    /// Label keys, looked up by the numeric value of m_eCurrentLeaderBoardId when each fetch
    /// starts.
    /// </summary>
    private string[] m_astrLeaderboardTextKeys = new string[]{ "LEVEL_NAME_TUTORIAL",
                                                                "LEVEL_NAME_DONUT_STORE",
                                                                "LEVEL_NAME_BAUHAUS",
                                                                "LEVEL_NAME_MANSION",
                                                                "LEVEL_NAME_APARTMENT_BUST",
                                                                "LEVEL_NAME_SKYSCRAPER",
                                                                "LEVEL_NAME_WAREHOUSE",
                                                                "LEVEL_NAME_COP_STATION",
                                                                "LEVEL_NAME_CASINO",
                                                                "LEVEL_NAME_OLD_HOUSE",
                                                                "LEVEL_NAME_PENTHOUSE",
                                                                "LEVEL_NAME_BANK_JOB",
                                                                "LEVEL_NAME_POWERSTATION",
                                                                "LEVEL_NAME_RESTAURANT",
                                                                "NUMBER_OF_LEADERBOARDS",
                                                                "INVALID" };

    // Model View Controller
    // Model Steam Leaderboard Data
    private ELeaderboardDataFetchState m_eCurrentDataFetchState = ELeaderboardDataFetchState.Init;

    // View
    public GameMenuItem m_buttonTop = null;
    /// <summary>
    /// Navigation buttons: Up and Down move the window by one row, while Top and Bottom jump,
    /// refetching when the target lies outside the cache.
    /// </summary>
    public GameMenuItem m_buttonUp = null;
    public GameMenuItem m_buttonDown = null;
    public GameMenuItem m_buttonBottom = null;

    /// <summary>
    /// Mode buttons set m_eLeaderboardOperationMode and refetch around the current user; Previous
    /// and Next cycle the leaderboard id and do the same.
    /// </summary>
    public GameMenuItem m_buttonFriends = null;
    public GameMenuItem m_buttonLocal = null;
    public GameMenuItem m_buttonGlobal = null;
    public GameMenuItem m_buttonPrevious = null;
    public GameMenuItem m_buttonNext = null;

    /// <summary>
    /// Set to the current leaderboard's name as each fetch begins.
    /// </summary>
    public LocalisedText m_LeaderboardNameLabel = null;


    /// <summary>
    /// Covers the list while a fetch runs; hiding it through FetchOverlay_Deactivate also
    /// re-enables the menu manager.
    /// </summary>
    public GameObject m_fetchingDataOverlay = null;
    /// <summary>
    /// Overlay and text used for logged-out, failure and empty-result messages.
    /// </summary>
    public GameObject m_leaderboardMessageOverlay = null;
    public LocalisedText m_messageOverlayTextObject = null;

    public ActionShowDialog m_TriggerDisconnectDialogAction = null;

    // Controller
    private LeaderboardUIElement[] m_acLeaderboardUIElements = null;
    /// <summary>
    /// Row menu items in display order. Their count is the number of rows visible at once, and each
    /// item's m_info.m_index is its row offset when an entry is selected.
    /// </summary>
    public GameMenuItem[] m_leaderboardMenuItems;
    /// <summary>
    /// Cache slot drawn by the first visible row. Scrolling changes it and redraws without a
    /// refetch while it stays between 0 and MaximumCacheIndexDisplayableAsTopUIIndex.
    /// </summary>
    private int m_iIndexInCacheDataOf0thUIElement = 0;

    /// <summary>
    /// Text colour applied to the row of the active user in online modes.
    /// </summary>
    public Color m_leaderboardUIOverrideColourForActiveUser;

    /// <summary>
    /// Increased for each fetch; a timeout coroutine acts only if the value it captured is still
    /// the current one.
    /// </summary>
    private int m_iCurrentFetchTimestamp = 0;
    
    private MenusManagerMultiOrientation m_multiMenuManager = null;
    private ActionLoadScene m_ActionToLoadMainMenu = null;

    private string m_strSetMessageOverlayHack = string.Empty; // The message overlay text is set after a short Invoke delay since the overlay
                                                              // has a TextWrap issue for the first frame, so we update the Text via this variable
                                                              // (which gets used when the delayed callback is invoked)

    public bool IsFetchingData()
    {
        return (ELeaderboardDataFetchState.FetchingData == m_eCurrentDataFetchState);
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private int GetDataFetchTimeStamp()
    {
        // Pre-increment, so the first fetch gets 1 and each later fetch gets a new value.
        return (++m_iCurrentFetchTimestamp);
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void FetchOverlay_Activate()
    {
        m_fetchingDataOverlay.SetActive(true);
    } // FetchOverlay_Activate()

    private void FetchOverlay_Deactivate()
    {
        // The null checks let this run from Start and OnDestroy even when references are unset.
        if (null != m_fetchingDataOverlay)
        {
            m_fetchingDataOverlay.SetActive(false);
        }

        if (null != m_multiMenuManager)
        {
            // Re-enables the menu input that the mode and leaderboard-select handlers disable
            // before they fetch.
            m_multiMenuManager.SetEnabled();
        }
    } // FetchOverlay_Deactivate()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void MessageOverlay_Activate(string strLocalisedTextKey)
    {
        // Blank and hide the text first; the real key is applied 0.05 s later by
        // CBMessageOverlayTextWrapHack.
        m_messageOverlayTextObject.FormatText(" ");
        m_messageOverlayTextObject.SetVisibility(false);

        m_leaderboardMessageOverlay.SetActive(true);

        m_strSetMessageOverlayHack = strLocalisedTextKey;
        // Invoke finds the callback by its string name, so renaming the method means this call no
        // longer reaches it. OnDestroy cancels a pending call.
        Invoke("CBMessageOverlayTextWrapHack", 0.05f);
    } // MessageOverlay_Activate()
    private void CBMessageOverlayTextWrapHack()
    {
        m_messageOverlayTextObject.SetVisibility(true);
        m_messageOverlayTextObject.FormatText(m_strSetMessageOverlayHack);
        // Cleared after use so a later activation starts from a fresh key.
        m_strSetMessageOverlayHack = string.Empty;
    } // CBMessageOverlayTextWrapHack()

    private void MessageOverlay_Deactivate()
    {
        m_leaderboardMessageOverlay.SetActive(false);
    } // MessageOverlay_Deactivate()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    void Awake()
    {
        // Must be found before Start, which calls into the manager without a null check.
        m_multiMenuManager = GetComponent<MenusManagerMultiOrientation>();

        // Filled with instances once, so fetches can copy values into them and DataCache_Reset can
        // mark them empty without allocating.
        for (int iElementIndex = 0; iElementIndex < m_aCurrentLeaderboardDataCache.Length; iElementIndex++)
        {
            m_aCurrentLeaderboardDataCache[iElementIndex] = new LeaderboardEntry();
        }

        // Caches the optional ActionLoadScene used by PlatformUpdate.
        PlatformAwake();
    } // Awake()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    void Start()
    {
        // Hide both overlays before the first frame.
        FetchOverlay_Deactivate();
        MessageOverlay_Deactivate();

        // Rows must be built before Reset and SetFromData iterate over them.
        LeaderboardUIElements_Initialise();
        LeaderboardUIElements_Reset();
        // Draws from the freshly allocated cache before any fetch; the first Update then starts
        // the real fetch, which replaces it.
        LeaderboardUIElements_SetFromData(0);

        PlatformStart();

        m_multiMenuManager.SetEnabledAndHighlightAndSelect(2, 2);
        
        // Assign Menu CallBacks
        m_buttonTop.m_onSelected += OnButtonSelect_Navigation_Top;
        // Each navigation and mode button is wired once here; the handlers ignore the menu item
        // argument.
        m_buttonUp.m_onSelected += OnButtonSelect_Navigation_Up;
        m_buttonDown.m_onSelected += OnButtonSelect_Navigation_Down;
        m_buttonBottom.m_onSelected += OnButtonSelect_Navigation_Bottom;

        m_buttonFriends.m_onSelected += OnButtonSelect_Type_Friends;
        m_buttonLocal.m_onSelected += OnButtonSelect_Type_Local;
        m_buttonGlobal.m_onSelected += OnButtonSelect_Type_Global;

        m_buttonPrevious.m_onSelected += OnButtonSelect_SelectLeaderboard_Previous;
        m_buttonNext.m_onSelected += OnButtonSelect_SelectLeaderboard_Next;

        // Each row reports select and hover to shared handlers, which use the row's index to find
        // its cache entry.
        foreach (GameMenuItem currMenuItem in m_leaderboardMenuItems)
        {
            currMenuItem.m_onSelected += OnButtonSelect_LeaderboardEntry_OnSelect;
            currMenuItem.m_onHovered += OnButtonSelect_LeaderboardEntry_OnHover;
        }

        // Menu-switch events are forwarded to Platform_OnMenuManagerSwitchedMenu.
        m_multiMenuManager.EventOnSwitchToMenu += CBOnMenuManagerSwitchedMenu;
    } // Start()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    void Update()
    {
        // StartCoroutine runs COGetLeaderBoardData up to its first yield immediately, and that
        // sets m_eCurrentLeaderBoardId, so this branch starts the initial fetch once.
        if (LeaderboardID.INVALID_LEADERBOARD == m_eCurrentLeaderBoardId) // Load Once, MUST do in Update since the OnlineService might take time to init
        {
            // Initial view: DonutStore, positioned on the current user, in the default Local mode.
            StartGetLeaderboardAsync(LeaderboardID.DonutStore, LeaderboardsScreen.ELeaderboardFetchType.CurrentUser);
        }

        // Scroll input goes through the same handlers as the Up and Down buttons, so it is also
        // blocked during a fetch. The else-if allows at most one step per frame.
        if (GameInput.GetInput_MenuScrollUp())
        {
            OnButtonSelect_Navigation_Up(null);
        }
        else if (GameInput.GetInput_MenuScrollDown())
        {
            OnButtonSelect_Navigation_Down(null);
        }

        // Handles back and quit input after scrolling.
        PlatformUpdate();
    } // Update()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void StartGetLeaderboardAsync(LeaderboardID eLeaderBoardDataToFetch, LeaderboardsScreen.ELeaderboardFetchType eDataFetchType)
    {
        // Stops the previous fetch and its timeout together, so only one fetch is pending. This
        // also stops any other coroutine running on this component.
        StopAllCoroutines();
        // The timestamp is taken before the fetch starts, so this timeout is paired with this
        // fetch.
        StartCoroutine(COThirtySecondTimeout(GetDataFetchTimeStamp()));
        // Runs synchronously up to its first yield, setting FetchingData before this method
        // returns.
        StartCoroutine(COGetLeaderBoardData(eLeaderBoardDataToFetch, eDataFetchType));
    }   //  StartGetLeaderboardAsync()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    IEnumerator COThirtySecondTimeout(int iDataFetchTimestamp)
    {
        // Waits the full 30 s whatever the fetch does; the checks below filter out fetches that
        // have already completed or been replaced.
        yield return new WaitForSeconds(30);
        
        if ((iDataFetchTimestamp == m_iCurrentFetchTimestamp)               // If it's the last data fetch we initiated (we can do this naively since net-lag should all be accounted for)
            && (ELeaderboardDataFetchState.FetchingData == m_eCurrentDataFetchState))   // And we didn't get a successful response
        {
            // Hides the loading cover and re-enables menus. The fetch coroutine itself is left
            // running.
            FetchOverlay_Deactivate();
            // The state leaves FetchingData after a timeout, so IsFetchingData stops blocking input
            // and a new fetch can be started.
            m_eCurrentDataFetchState = ELeaderboardDataFetchState.DataFetchCompleted;
            // Shows the failure message.
            PlatformHandleLeaderboardTimeout();
        }
    }   //  COThirtySecondTimeout()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    IEnumerator COGetLeaderBoardData(LeaderboardID eLeaderBoardDataToFetch, LeaderboardsScreen.ELeaderboardFetchType eDataFetchType)
    {
        // Clear any earlier message, then cover the list while loading.
        MessageOverlay_Deactivate();
        FetchOverlay_Activate();

        // From here on, IsFetchingData is true and input handlers ignore presses.
        m_eCurrentDataFetchState = ELeaderboardDataFetchState.FetchingData;
        m_eCurrentLeaderBoardId = eLeaderBoardDataToFetch;
        // Update the title to the leaderboard being fetched.
        m_LeaderboardNameLabel.FormatText(m_astrLeaderboardTextKeys[((int)m_eCurrentLeaderBoardId)]);

        // Defaults of 0 serve Top and CurrentUser; PageUp, PageDown and Bottom overwrite them.
        int iNewIndexOfLeaderboardEntryAt0thIndexOfCache = 0;
        int iIndexInCacheOfTopRankShownInUI = 0;
        // Page step: 24 / 2 = 12.
        int iDataFetchPageSize = m_aCurrentLeaderboardDataCache.Length / 2;
        
        // Highest remote index that can start a full 24-entry cache. For example, with 100 remote
        // entries it is 76. It is computed from the previous fetch's total, before this fetch
        // updates it.
        int iIndexOfLastServerEntryThatCanBeUsedAs1stInBuffer = m_iNumberOfEntriesInRemoteLeaderboardAtLastDataFetch - (m_aCurrentLeaderboardDataCache.Length);

        // Saved before LeaderboardUIElements_Reset zeroes it, because PageUp and PageDown need the
        // first visible row from before the fetch.
        int iPreFetchIndexInCachedDataOf0thUIElement = m_iIndexInCacheDataOf0thUIElement;

        LeaderboardUIElements_Reset();
        // Marks every slot empty (-1) so entries left over from a larger earlier result are not
        // shown.
        DataCache_Reset();

        // Retrieve to Data Cache
        if (LeaderboardDownloadType.Local == m_eLeaderboardOperationMode)
        {
            // Local data: at most 20 saved entries, all treated as starting at remote index 0.
            // With this setup PageUp is never requested and the cache always counts as the bottom
            // of the board.
            m_iNumberOfEntriesInRemoteLeaderboardAtLastDataFetch = 20;
            m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData = 0;
            m_iNumElementsUsedInCurrentLeaderboardDataCache = 20;
            
            for (int iIndexInSaveData = 0; iIndexInSaveData < 20; iIndexInSaveData++)
            {
                // Copy each saved entry into the cache until one with score -1 is reached.
                m_aCurrentLeaderboardDataCache[iIndexInSaveData].ValueCopyFrom(SaveLoad.GetLocalLeaderboard(eLeaderBoardDataToFetch)[iIndexInSaveData]);
            
                // Always Overwrite the Names with the Current Name since the steam name might have
                // changed since in the leaderboard was last played with the new name
                string playerName = Steamworks.SteamFriends.GetFriendPersonaName(Steamworks.SteamUser.GetSteamID());
                m_aCurrentLeaderboardDataCache[iIndexInSaveData].m_playerName = playerName;
            
                // A -1 score ends the saved list, and its index becomes both the used count and
                // the total. For example, a sentinel at index 5 gives 5 entries, and slot 5 keeps
                // score -1, so its row is disabled.
                if (-1 == m_aCurrentLeaderboardDataCache[iIndexInSaveData].m_score)
                {
                    m_iNumElementsUsedInCurrentLeaderboardDataCache = m_iNumberOfEntriesInRemoteLeaderboardAtLastDataFetch = iIndexInSaveData;
                    break;
                } // Scan until SentinalValue
            }
        }
        else
        {
            // Starts as the chosen mode; only a CurrentUser fetch switches it to an _AtActiveUser
            // variant.
            LeaderboardDownloadType eActualDownloadMode = m_eLeaderboardOperationMode;
            if (ELeaderboardFetchType.Top == eDataFetchType)
            {
                // Set above
            }
            else if (ELeaderboardFetchType.PageUp == eDataFetchType)
            {
                // PageUp example: cache at remote index 30 with first row at cache 0. The new
                // start is max(0, 30 - 12) = 18, and the first row is max(0, (30 + 0 - 1) - 18) =
                // 11, which is remote index 29, one row above the previous top.
                iNewIndexOfLeaderboardEntryAt0thIndexOfCache = Mathf.Max(0, m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData - iDataFetchPageSize);
                iIndexInCacheOfTopRankShownInUI = Mathf.Max(0, (m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData + iPreFetchIndexInCachedDataOf0thUIElement - 1) - iNewIndexOfLeaderboardEntryAt0thIndexOfCache);
            }
            else if (ELeaderboardFetchType.CurrentUser == eDataFetchType)
            {
                if (LeaderboardDownloadType.Global == m_eLeaderboardOperationMode)
                {
                    eActualDownloadMode = LeaderboardDownloadType.Global_AtActiveUser;
                }
                else if (LeaderboardDownloadType.Friends == m_eLeaderboardOperationMode)
                {
                    eActualDownloadMode = LeaderboardDownloadType.Friends_AtActiveUser;
                }
                // Use iNewIndexOfLeaderboardEntryAt0thIndexOfCache of 0 since the upcoming "GetData" will update the value
            }
            else if (ELeaderboardFetchType.PageDown == eDataFetchType)
            {
                // Go to top of next UI Page except if we (incorrectly) got the bottom of the remote leaderboard
                iNewIndexOfLeaderboardEntryAt0thIndexOfCache = Mathf.Min((m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData + iDataFetchPageSize), iIndexOfLastServerEntryThatCanBeUsedAs1stInBuffer);

                // New top is our new 0th index + this index, unless we were at the bottom of the leaderboard where this index will be the right amount
                int iRemoteLeaderboardIndexOf0thUIElement = m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData + iPreFetchIndexInCachedDataOf0thUIElement;
                // PageDown example: cache at remote index 30, first row at cache 16, and 100
                // remote entries. The new start is min(30 + 12, 76) = 42, and the first row is
                // max(0, 46 - 42) = 4, so the same remote entry stays on top.
                iIndexInCacheOfTopRankShownInUI = Mathf.Max(0, iRemoteLeaderboardIndexOf0thUIElement - (iNewIndexOfLeaderboardEntryAt0thIndexOfCache));
            } // PageDown
            else if (ELeaderboardFetchType.Bottom == eDataFetchType)
            {
                // Bottom starts the cache at the last full-cache position and shows its last page.
                // For example, with 100 entries and 10 rows, the start is 76 and the first row is
                // 24 - 10 = 14, showing ranks 91 to 100.
                iNewIndexOfLeaderboardEntryAt0thIndexOfCache = iIndexOfLastServerEntryThatCanBeUsedAs1stInBuffer;
                iIndexInCacheOfTopRankShownInUI = (m_aCurrentLeaderboardDataCache.Length - m_leaderboardMenuItems.Length);
            } // Bottom

            // Load Cache from "Remote Server" (steam)
            OnlineService cOnlineService = OnlineService.ActiveInstance;
            // Ranks are one-based, so start index 42 is requested as rank 43; at most 24 entries
            // are asked for.
            cOnlineService.Leaderboards.RetrieveScores(m_eCurrentLeaderBoardId, eActualDownloadMode, RemoteLeaderboardIndexToRank(iNewIndexOfLeaderboardEntryAt0thIndexOfCache), k_iLeaderboardEntryDataCacheSize);

            // Polls every 0.1 s until the service leaves the working state.
            while (LeaderboardState.LEADERBOARD_WORKING == cOnlineService.Leaderboards.GetState())
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Any non-ready end state leaves 0 used entries, which the error handler turns into a
            // message.
            m_iNumElementsUsedInCurrentLeaderboardDataCache = 0;    // Only if we have valid Steam Data do we use the GUI
            if (LeaderboardState.LEADERBOARD_READY == cOnlineService.Leaderboards.GetState())
            {
                // The total is kept for the next fetch's page limits and for the bottom check.
                m_iNumberOfEntriesInRemoteLeaderboardAtLastDataFetch = OnlineService.ActiveInstance.Leaderboards.GetTotalNumberOfScoresInRemoteLeaderboard();
            
                ArrayList lstResultsFromServer = OnlineService.ActiveInstance.Leaderboards.GetScores();

                // Copies at most 24 entries, even if the service returns more.
                m_iNumElementsUsedInCurrentLeaderboardDataCache = Mathf.Min(m_aCurrentLeaderboardDataCache.Length, lstResultsFromServer.Count);
                {
                    for (int iEntryIndex = 0; iEntryIndex < m_iNumElementsUsedInCurrentLeaderboardDataCache; iEntryIndex++)
                    {
                        m_aCurrentLeaderboardDataCache[iEntryIndex].ValueCopyFrom((LeaderboardEntry)lstResultsFromServer[iEntryIndex]);
                    }
                }

                // The cache position comes from the rank of the first returned entry rather than
                // the requested start, because CurrentUser fetches do not know it in advance. For
                // example, rank 43 gives index 42.
                m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData = 0;
                if (m_iNumElementsUsedInCurrentLeaderboardDataCache > 0)
                {
                    m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData = RemoteLeaderboardRankToIndex(m_aCurrentLeaderboardDataCache[0].m_rank);
                }

                if (ELeaderboardFetchType.CurrentUser == eDataFetchType)    // Special - we don't know the user's position up front, we need to search the leaderboard for it
                {
                    // Falls back to cache slot 0 if the user is not in the results.
                    int iIndexInCacheOfCurrentUser = 0;
                    for (int iEntryIndex = 0; iEntryIndex < m_iNumElementsUsedInCurrentLeaderboardDataCache; iEntryIndex++)
                    {
                        if (UserService.GetActiveUserPlatformGUID() == m_aCurrentLeaderboardDataCache[iEntryIndex].m_platformUserUID)
                        {
                            iIndexInCacheOfCurrentUser = iEntryIndex;
                            break;
                        }
                    }
                    // Clamped so a full page of rows stays inside the data. For example, with the
                    // user at slot 20, 24 entries used and 10 rows, the view starts at slot 14.
                    iIndexInCacheOfTopRankShownInUI = Mathf.Min(iIndexInCacheOfCurrentUser, MaximumCacheIndexDisplayableAsTopUIIndex());
                }
            } // GetState() == LEADERBOARD_READY
        }

        // Runs for every outcome; after a failed online fetch the cache is entirely -1, so every
        // row is disabled.
        LeaderboardUIElements_SetFromData(iIndexInCacheOfTopRankShownInUI);

        // Completion is set before the overlay is hidden, so input works again as soon as the menu
        // is re-enabled.
        m_eCurrentDataFetchState = ELeaderboardDataFetchState.DataFetchCompleted;
        FetchOverlay_Deactivate();
        
        // Called after every fetch, including successful ones. It shows a message only when the
        // user is logged out, the service reports an error, or no entries were used.
        Platform_HandleLeaderboardFetchError();
    } // ENUM  COGetLeaderBoardData()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void DataCache_Reset()
    {
        // Score -1 is the empty marker that SetFromData and the local sentinel scan rely on.
        foreach (LeaderboardEntry currDataEntry in m_aCurrentLeaderboardDataCache)
        {
            currDataEntry.m_score = -1;
        }
    }   //  DataCache_Reset()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void LeaderboardUIElements_Initialise()
    {
        // Sized to the menu item array; each item must carry a LeaderboardUIElement component.
        m_acLeaderboardUIElements = new LeaderboardUIElement[m_leaderboardMenuItems.Length];

        for (int iMenuItemIndex = 0; iMenuItemIndex < m_acLeaderboardUIElements.Length; ++iMenuItemIndex)
        {
            m_acLeaderboardUIElements[iMenuItemIndex] = m_leaderboardMenuItems[iMenuItemIndex].GetComponent<LeaderboardUIElement>();
        }
    }   //  LeaderboardUIElements_Initialise()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void LeaderboardUIElements_Reset()
    {
        // Resets the window start so an old offset is not applied to new data.
        m_iIndexInCacheDataOf0thUIElement = 0;

        foreach (LeaderboardUIElement currLeaderboardUi in m_acLeaderboardUIElements)
        {
            currLeaderboardUi.m_cRank.FormatText(" ");
            currLeaderboardUi.m_cName.FormatText(" ");
            currLeaderboardUi.m_cScore.FormatText(" ");

            // Rows stay disabled until data fills them, so empty rows cannot be selected.
            currLeaderboardUi.MenuItem.SetState(UtilsMenu.States.Disabled);
            currLeaderboardUi.MenuItem.EndOverrideTextColour();
        }
    }   //  LeaderboardUIElements_Reset()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void LeaderboardUIElements_SetFromData(int iStartIndexInData)
    {
        // Callers must keep this within MaximumCacheIndexDisplayableAsTopUIIndex, which the scroll
        // and navigation paths enforce.
        m_iIndexInCacheDataOf0thUIElement = iStartIndexInData;

        int iDataIndex = m_iIndexInCacheDataOf0thUIElement;
        foreach (LeaderboardUIElement currLeaderboardUi in m_acLeaderboardUIElements)
        {
            // Rows beyond the data are disabled but keep their text; only
            // LeaderboardUIElements_Reset blanks it.
            if (-1 != m_aCurrentLeaderboardDataCache[iDataIndex].m_score)
            {
                currLeaderboardUi.m_cRank.FormatText(m_aCurrentLeaderboardDataCache[iDataIndex].m_rank.ToString());
                currLeaderboardUi.m_cName.FormatText(m_aCurrentLeaderboardDataCache[iDataIndex].m_playerName);
                currLeaderboardUi.m_cScore.FormatText(m_aCurrentLeaderboardDataCache[iDataIndex].m_score.ToString());
                
                // Clear any highlight from an earlier pass before it is possibly applied again
                // below.
                currLeaderboardUi.MenuItem.EndOverrideTextColour();
                currLeaderboardUi.MenuItem.SetState(UtilsMenu.States.Unselected);
                currLeaderboardUi.MenuItem.SetTextColour(UtilsMenu.States.Unselected);

                // Local mode is excluded from the active-user highlight; online rows are matched
                // by platform user id.
                if ((LeaderboardDownloadType.Local != m_eLeaderboardOperationMode)
                    && (UserService.GetActiveUserPlatformGUID() == m_aCurrentLeaderboardDataCache[iDataIndex].m_platformUserUID))
                {
                    currLeaderboardUi.MenuItem.StartOverrideTextColour(m_leaderboardUIOverrideColourForActiveUser);
                }
            }
            else
            {
                currLeaderboardUi.MenuItem.SetState(UtilsMenu.States.Disabled);
            }

            iDataIndex++;
        }
    }   //  LeaderboardUIElements_SetFromData()
    
    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void LeaderboardUIElements_ScrollUp(int iNumPlaces)
    {
        // Scrolling up within the cache only redraws. Past slot 0 it fetches a page up, unless the
        // cache already starts at remote index 0, in which case nothing happens.
        int iIndexUpLeaderboard = (m_iIndexInCacheDataOf0thUIElement - iNumPlaces);
        
        if (iIndexUpLeaderboard < 0)
        {
            if (0 != m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData)
            {
                StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.PageUp);
            }
        } 
        else
        {
            LeaderboardUIElements_SetFromData(iIndexUpLeaderboard);
        }
    }   //  LeaderboardUIElements_ScrollUp()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void LeaderboardUIElements_ScrollDown(int iNumPlaces)
    {
        int iIndexDownLeaderboard = (m_iIndexInCacheDataOf0thUIElement + iNumPlaces);
        
        // The highest top index is the used count minus the row count. For example, with 24 used
        // and 10 rows it is 14, so moving to 15 needs a new page.
        if (iIndexDownLeaderboard > MaximumCacheIndexDisplayableAsTopUIIndex())
        {
            // But the data (Steam retireved) might not actually have our entry (Remote Server)
            if (CachedDataIsAtBottomOfRemoteLeaderboard())
            {
                // Already showing the end of the remote board, so the view stays put.
                return;
            }

            StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.PageDown);
        }
        else
        {
            // Still inside the cache, so redraw one row lower without a fetch.
            LeaderboardUIElements_SetFromData(iIndexDownLeaderboard);   
        }
    }   //  LeaderboardUIElements_ScrollDown()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private int MaximumCacheIndexDisplayableAsTopUIIndex()
    {
        // Clamped at 0 when there are fewer entries than rows, so short lists always draw from
        // slot 0.
        return Mathf.Max(0, (m_iNumElementsUsedInCurrentLeaderboardDataCache - m_leaderboardMenuItems.Length));
    }   //  MaximumCacheIndexDisplayableAsTopUIIndex()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private bool CachedDataIsAtBottomOfRemoteLeaderboard()
    {
        // True when the cache reaches the remote total, for example 76 + 24 >= 100. It also holds
        // in Local mode, where the start is 0 and the used count equals the total.
        return ((m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData + m_iNumElementsUsedInCurrentLeaderboardDataCache) >= m_iNumberOfEntriesInRemoteLeaderboardAtLastDataFetch);
    }   //  CachedDataIsAtBottomOfRemoteLeaderboard()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Navigation_Top(GameMenuItem menuItem)
    {
        if (!IsFetchingData() )
        {
            // The cache already begins at rank 1, so redraw from slot 0.
            if (0 == m_iIndexOfRemoteLeaderboardEntryAt0thIndexOfLocalData) // Can update GUI directly
            {
                LeaderboardUIElements_SetFromData(0);
            } 
            else
            {
                // Otherwise fetch from rank 1.
                StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.Top);
            }
        }        
    }   //  OnButtonSelect_Navigation_Top()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Navigation_Up(GameMenuItem menuItem)
    {
        if( !IsFetchingData())
        {
            LeaderboardUIElements_ScrollUp(1);
        }
    }   //  OnButtonSelect_Navigation_Up()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Navigation_Down(GameMenuItem menuItem)
    {
        if (!IsFetchingData())
        {
            LeaderboardUIElements_ScrollDown(1);
        }
    }   //  OnButtonSelect_Navigation_Down()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Navigation_Bottom(GameMenuItem menuItem)
    {
        if( !IsFetchingData())
        {
            // We want to show the last page of our cached data
            //  unless that last page contains the last element of the remote leaderboard ("CachedDataIsAtBottomOfRemoteLeaderboard()")
            //      ...therefore we always want to start the data fetch 1 page before the end of the remote leaderboard (allows us to scroll down to the end too)

            if (CachedDataIsAtBottomOfRemoteLeaderboard())
            {
                // Same value as MaximumCacheIndexDisplayableAsTopUIIndex: the last page of the
                // data already held.
                LeaderboardUIElements_SetFromData(Mathf.Max(0, (m_iNumElementsUsedInCurrentLeaderboardDataCache - m_leaderboardMenuItems.Length)));
            }
            else
            {
                // Otherwise fetch the last full cache of the remote board.
                StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.Bottom);
            }
            
        }
    }   //  OnButtonSelect_Navigation_Bottom()

    //**********************************************************************************************************************************************
    // OnButtonSelect_Type_Global()
    // OnButtonSelect_Type_Friends()
    // OnButtonSelect_Type_Local()
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Type_Global(GameMenuItem menuItem)
    {
        if (!IsFetchingData() )
        {
            // Menu input stays disabled until FetchOverlay_Deactivate runs at the end of the fetch
            // or on timeout.
            m_multiMenuManager.SetDisabled();

            m_eLeaderboardOperationMode = LeaderboardDownloadType.Global;
            // Switching mode keeps the current leaderboard and positions the view on the current
            // user.
            StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.CurrentUser);
        }
    }   //  OnButtonSelect_Type_Global()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Type_Friends(GameMenuItem menuItem)
    {
        if (!IsFetchingData() )
        {
            m_multiMenuManager.SetDisabled();

            m_eLeaderboardOperationMode = LeaderboardDownloadType.Friends;
            // Friends mode is likewise positioned on the current user.
            StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.CurrentUser);
        }
    }   //  OnButtonSelect_Type_Friends()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_Type_Local(GameMenuItem menuItem)
    {
        if (!IsFetchingData() )
        {
            m_multiMenuManager.SetDisabled();

            // Local re-reads saved data; the fetch type has no effect in Local mode.
            m_eLeaderboardOperationMode = LeaderboardDownloadType.Local;
            StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.CurrentUser);
        }
    }   //  OnButtonSelect_Type_Local()
    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_SelectLeaderboard_Next(GameMenuItem menuItem)
    {
        if (!IsFetchingData())
        {
            // Enum arithmetic. Reaching NUMBER_OF_LEADERBOARDS wraps back to DonutStore.
            m_eCurrentLeaderBoardId++;
            if (m_eCurrentLeaderBoardId == LeaderboardID.NUMBER_OF_LEADERBOARDS)
            {
                m_eCurrentLeaderBoardId = LeaderboardID.DonutStore;
            }
            Debug.Log("NEXT ID: " + m_eCurrentLeaderBoardId);

            m_multiMenuManager.SetDisabled();

            StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.CurrentUser);
        }
    }   //  OnButtonSelect_SelectLeaderboard_Next()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_SelectLeaderboard_Previous(GameMenuItem menuItem)
    {
        if (!IsFetchingData())
        {
            // Stepping back from DonutStore wraps to Restaurant.
            if (m_eCurrentLeaderBoardId == LeaderboardID.DonutStore)
            {
                m_eCurrentLeaderBoardId = LeaderboardID.Restaurant;
            }
            else
            {
                m_eCurrentLeaderBoardId--;
            }
            Debug.Log("PREVIOUS ID: " + m_eCurrentLeaderBoardId);

            // Disabled here and re-enabled when the fetch finishes or times out.
            m_multiMenuManager.SetDisabled();

            StartGetLeaderboardAsync(m_eCurrentLeaderBoardId, LeaderboardsScreen.ELeaderboardFetchType.CurrentUser);
        }   
    }   //  OnButtonSelect_SelectLeaderboard_Previous()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_LeaderboardEntry_OnHover(GameMenuItem menuItem, bool hovered)
    {
        // Clears the selection of the menu manager's controller at index 1 whenever a row is
        // hovered or unhovered; this is not blocked during a fetch.
        m_multiMenuManager.GetManagedControllerAtIndex(1).ClearSelection();

        Platform_OnLeaderboardEntryHovered(menuItem, hovered);
    }   //  OnButtonSelect_LeaderboardEntry_OnHover()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void OnButtonSelect_LeaderboardEntry_OnSelect(GameMenuItem menuItem)
    {
        if (!IsFetchingData())
        {
            // Row offset plus window start gives the cache slot. For example, row 3 with the
            // window at 14 is slot 17.
            int iDataIndexToDisplay = m_iIndexInCacheDataOf0thUIElement + menuItem.m_info.m_index;
            Debug.Log(MethodBase.GetCurrentMethod().Name + " this will show gamercard for person at [UI index " + menuItem.m_info.m_index + "] <-> [Data index " + iDataIndexToDisplay + "]");
            // Passes the cache slot, not the row, to the platform handler.
            Platform_LeaderboardEntryOnSelect(menuItem, iDataIndexToDisplay);
        }
    }   //  OnButtonSelect_LeaderboardEntry_OnSelect()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    void CBOnMenuManagerSwitchedMenu(int iNewMenu)
    {
        // Forwards the new menu index to the platform hook.
        Platform_OnMenuManagerSwitchedMenu(iNewMenu);
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    void OnDestroy()
    {
        // Cancels the pending text-wrap Invoke and any fetch or timeout coroutine, so none of them
        // run after teardown.
        FetchOverlay_Deactivate();
        CancelInvoke();
        StopAllCoroutines();
    } // OnDestroy()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private int RemoteLeaderboardIndexToRank(int iZeroBasedLeaderboardIndex)
    {
        // Remote indexes are zero-based and ranks one-based: index 0 is rank 1.
        return iZeroBasedLeaderboardIndex + 1;
    }   //  RemoteLeaderboardIndexToRank()

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private int RemoteLeaderboardRankToIndex(int iOneBasedLeaderboardRank)
    {
        // Inverse of RemoteLeaderboardIndexToRank: rank 1 is index 0.
        return iOneBasedLeaderboardRank - 1;
    }   //  RemoteLeaderboardRankToIndex()

    /// <summary>
    /// Calls to this method are removed at compile time unless LEADERBOARDSSCREEN_DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("LEADERBOARDSSCREEN_DEBUG")]
    private static void DEBUGPrint(string strOut)
    {
        Debug.Log(strOut);
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    // Platform Specific Aliases
    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void PlatformAwake()
    {
        // Optional; when it is absent, back and quit input does nothing on this screen.
        m_ActionToLoadMainMenu = gameObject.GetComponent<ActionLoadScene>();
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void PlatformStart()
    {
       
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void PlatformUpdate()
    {
        // Skipped entirely when no ActionLoadScene is attached.
        if (null != m_ActionToLoadMainMenu)
        {
            if (GameInput.GetInput_MenuBack() || GameInput.GetInput_Quit())
            {
                // Back or quit input executes the ActionLoadScene on each frame that the input is
                // reported.
                m_ActionToLoadMainMenu.Execute();
            }
        }
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void Platform_OnMenuManagerSwitchedMenu(int iNewMenu)
    {

    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void Platform_OnLeaderboardEntryHovered(GameMenuItem menuItem, bool hovered)
    {

    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void Platform_LeaderboardEntryOnSelect(GameMenuItem menuItem, int iIndexOfEntryInLocalDataCache)
    {
        // Show the steam GamerCard
        // NOTE: if (e.g.) a player is on the last leaderboard data page and they click on an entry that
        //       has just been added in the next page then the page won't update as we're already on the
        //       last page of data - we should detect if the entry we're showing isn't available locally and
        //       may be a new entry.

        // Show the GamerCard based on what's stored in our local data cache
        if (null != OnlineService.ActiveInstance)
        {
            // Builds a profile page address from the cache entry's platform user id and asks the
            // online service to show it as an overlay.
            OnlineService.ActiveInstance.ShowOverlay("http://steamcommunity.com/profiles/" + m_aCurrentLeaderboardDataCache[iIndexOfEntryInLocalDataCache].m_platformUserUID);
        }
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void Platform_HandleLeaderboardFetchError()
    {
        // Logged-out and error states are checked only in online modes, and they take priority
        // over the empty-result messages below.
        if (LeaderboardDownloadType.Local != m_eLeaderboardOperationMode
            && null != OnlineService.ActiveInstance && null != OnlineService.ActiveInstance.Leaderboards)
        {
            if (OnlineService.ActiveInstance.IsUserLoggedIn() == false)
            {
                // Returns early so this message is not replaced by an empty-result one.
                MessageOverlay_Activate("STEAM_LEADERBOARDS_NOT_LOGGED_IN");
                return;
            }
            else if (LeaderboardState.LEADERBOARD_ERROR == OnlineService.ActiveInstance.Leaderboards.GetState()
                     || LeaderboardState.LEADERBOARD_ERROR_TIMEOUT == OnlineService.ActiveInstance.Leaderboards.GetState())
            {
                MessageOverlay_Activate("STEAM_LEADERBOARDS_MSG_FAILED_RETRIEVE_DATA");
                return;
            }
        }

        // The empty-result message depends on the mode; a Local board with no saved entries gets
        // its own key.
        if (0 == m_iNumElementsUsedInCurrentLeaderboardDataCache)
        {
            switch (m_eLeaderboardOperationMode)
            {
                case LeaderboardDownloadType.Local:
                    MessageOverlay_Activate("STEAM_LEADERBOARDS_MSG_NO_PLAYER_SCORE");
                    break;
                case LeaderboardDownloadType.Global:
                case LeaderboardDownloadType.Global_AtActiveUser:
                    MessageOverlay_Activate("STEAM_LEADERBOARDS_MSG_EMPTY_NO_SCORES");
                    break;
                case LeaderboardDownloadType.Friends:
                case LeaderboardDownloadType.Friends_AtActiveUser:
                    MessageOverlay_Activate("STEAM_LEADERBOARDS_MSG_NO_FRIENDS");
                    break;
            }
            
        }
    }

    //**********************************************************************************************************************************************
    //**********************************************************************************************************************************************
    private void PlatformHandleLeaderboardTimeout()
    {
        // A timeout shows the same failure message as a service error.
        MessageOverlay_Activate("STEAM_LEADERBOARDS_MSG_FAILED_RETRIEVE_DATA");
    }
} // LeaderboardsScreen (Class)
