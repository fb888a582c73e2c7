/*
 * Sends scores to Steam leaderboards and downloads rows from them, handling one request at a time.
 * UploadScore and RetrieveScores refuse work while the state is LEADERBOARD_WORKING. Otherwise
 * they set it to working and either use the cached leaderboard handle or first ask Steam to find
 * the board by name, recording which operation OnFindLeaderboard should run once the handle
 * arrives. Steam call results then reach OnUploadScore or OnDownloadScore, which set
 * LEADERBOARD_READY or LEADERBOARD_ERROR for callers polling GetState. Init must run first, since
 * it creates the call-result objects that every request calls Set on.
 */
using System.Collections;
using UnityEngine;
public class LeaderboardController_Steam : ILeaderboardController
{
    private OnlineService m_service;
    /// <summary>
    /// IDLE after Init, WORKING while a Steam request is outstanding, then READY or ERROR from the
    /// callbacks; only WORKING blocks a new request.
    /// </summary>
    private LeaderboardState m_state = LeaderboardState.LEADERBOARD_UNINITIALISED;
    /// <summary>
    /// Board that m_currentLeaderboardHandle belongs to; a request for this same board skips the
    /// find step. The download fallback resets it to invalid to force a fresh find.
    /// </summary>
    private LeaderboardID m_currentLeaderboard;
    /// <summary>
    /// Board named in the outstanding find; copied into m_currentLeaderboard only when the find
    /// succeeds.
    /// </summary>
    private LeaderboardID m_findingLeaderboard;
    private Steamworks.SteamLeaderboard_t m_currentLeaderboardHandle;
    /// <summary>
    /// Tells OnFindLeaderboard whether to call DoUploadScore or DoDownloadScores once the handle is
    /// known.
    /// </summary>
    private LeaderboardOperation m_nextOperation;
    private static Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> m_leaderboardFindCall;

    private enum LeaderboardOperation
    {
        UPLOAD_SCORE,
        DOWNLOAD_SCORES,
        OPERATION_NONE
    }
    
    // Sets up an array of the Steam leaderboard IDs for use later.
    private string[] m_leaderboards = { "INVALID_LEADERBOARD", "DonutStore", "Bauhaus", "Mansion", "Apartment", "Skyscraper",
                                        "Warehouse", "CopStation", "Casino", "OldHouse", "Penthouse", "BankJob", "PowerStation",
                                        "Restaurant", "INVALID_LEADERBOARD", "INVALID_LEADERBOARD"};

    /// <summary>
    /// Cleared before each download and refilled in OnDownloadScore; GetScores hands out this same
    /// instance, so a caller's list changes during later downloads.
    /// </summary>
    private ArrayList m_leaderboardEntries;

    public LeaderboardController_Steam()
    {
        m_service = null;
        m_state = LeaderboardState.LEADERBOARD_UNINITIALISED;
        m_currentLeaderboard = LeaderboardID.INVALID_LEADERBOARD;
        m_findingLeaderboard = LeaderboardID.INVALID_LEADERBOARD;
        m_nextOperation = LeaderboardOperation.OPERATION_NONE;
        m_scoreToUpload = 0;
        m_downloadType = LeaderboardDownloadType.Global;
        m_downloadRangeStart = 0;
        m_downloadSize = 0;
        m_leaderboardEntries = new ArrayList();
    }

    void ILeaderboardController.Init(OnlineService service)
    {
        m_service = service;
        m_state = LeaderboardState.LEADERBOARD_IDLE;
        m_leaderboardFindCall = new Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>(OnFindLeaderboard);
        m_leaderboardScoreUploadCall = new Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t>(OnUploadScore);
        m_leaderboardScoresDownloadCall = new Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t>(OnDownloadScore);
    }

    bool ILeaderboardController.UploadScore(LeaderboardID leaderboard, int score)
    {
        // Attempt to merge score with local leaderboards for online service (whether online or offline). Used when retreiving leaderboards.
        LeaderboardEntry newOfflineLeaderboardEntry = new LeaderboardEntry();
        newOfflineLeaderboardEntry.m_score = score;
        newOfflineLeaderboardEntry.m_playerName = "MustBeSetFromXUIDAtDisplayTime";
        newOfflineLeaderboardEntry.m_platformUserUID = UserService.GetActiveUserPlatformGUID();
        newOfflineLeaderboardEntry.m_hasBeenPostedToServers = true;
        // The score is merged locally before any online or busy check, so it is kept even when
        // this method returns false.
        SaveLoad.MergeScoreWithLocalLeaderboards(leaderboard, newOfflineLeaderboardEntry);

        if (m_service.IsUserLoggedIn() == false) // return early, we should have saved the score locally...
        {
            return false;
        }

        // A call made while another request is outstanding returns false, and that score is not
        // sent to Steam.
        if (m_state == LeaderboardState.LEADERBOARD_WORKING)
        {
            // We're in the middle of doing something else...
            return false;
        }
        m_state = LeaderboardState.LEADERBOARD_WORKING;
        m_scoreToUpload = score;

        // Example: uploading again to the board found last time calls DoUploadScore at once; any
        // other board goes through FindLeaderboard and then OnFindLeaderboard.
        if (m_currentLeaderboard != leaderboard)
        {
            m_findingLeaderboard = leaderboard;
            m_nextOperation = LeaderboardOperation.UPLOAD_SCORE;
            // The LeaderboardID value indexes m_leaderboards, so the enum order must match the
            // names in that array.
            Steamworks.SteamAPICall_t hSteamAPICall = Steamworks.SteamUserStats.FindLeaderboard(m_leaderboards[(int)leaderboard]);
            m_leaderboardFindCall.Set(hSteamAPICall);
            return true;
        }
        DoUploadScore();
        return true;
    }

    /// <summary>
    /// Unlike UploadScore, nothing is stored locally, and a false return leaves the state and the
    /// download settings unchanged.
    /// </summary>
    bool ILeaderboardController.RetrieveScores(LeaderboardID leaderboard, LeaderboardDownloadType type, int start, int range)
    {
        if (m_service.IsUserLoggedIn() == false)
        {
            return false;
        }

        if (m_state == LeaderboardState.LEADERBOARD_WORKING)
        {
            // We're in the middle of doing something else...
            return false;
        }
        m_state = LeaderboardState.LEADERBOARD_WORKING;
        m_downloadType = type;
        m_downloadRangeStart = start;
        m_downloadSize = range;

        if (m_currentLeaderboard != leaderboard)
        {
            m_iNumberOfRemoteLeaderboardEntries = 0; // reset this value (gets overwritten on call back) so GUI doesn't grab stale data
            m_findingLeaderboard = leaderboard;
            m_nextOperation = LeaderboardOperation.DOWNLOAD_SCORES;
            Steamworks.SteamAPICall_t hSteamAPICall = Steamworks.SteamUserStats.FindLeaderboard(m_leaderboards[(int)leaderboard]);
            m_leaderboardFindCall.Set(hSteamAPICall);
            return true;
        }
        DoDownloadScores();
        return true;
    }

    LeaderboardState ILeaderboardController.GetState()
    {
        return m_state;
    }

    ArrayList ILeaderboardController.GetScores()
    {
        return m_leaderboardEntries;
    }

    /// <summary>
    /// Total rows on the current board as Steam reports it in OnDownloadScore; 0 while a find for a
    /// different board is pending.
    /// </summary>
    public int GetTotalNumberOfScoresInRemoteLeaderboard()
    {
        return m_iNumberOfRemoteLeaderboardEntries;
    }

    private void OnFindLeaderboard(Steamworks.LeaderboardFindResult_t value, bool ioFailure)
    {
        // m_bLeaderboardFound is 0 when Steam has no board with that name. On failure the
        // previously cached board and handle stay in place, and m_nextOperation is not run.
        if (value.m_bLeaderboardFound == 0 || ioFailure)
        {
            Debug.LogError("Leaderboard could not be found.", m_service);
            m_findingLeaderboard = LeaderboardID.INVALID_LEADERBOARD;
            m_state = LeaderboardState.LEADERBOARD_ERROR;
            return;
        }
        m_currentLeaderboardHandle = value.m_hSteamLeaderboard;
        m_currentLeaderboard = m_findingLeaderboard;
        switch (m_nextOperation)
        {
            case (LeaderboardOperation.UPLOAD_SCORE):
                DoUploadScore();
                break;
            case (LeaderboardOperation.DOWNLOAD_SCORES):
                DoDownloadScores();
                break;
            default:
                break;
        }
    }

    // Uploading to leaderboards

    private int m_scoreToUpload;
    private static Steamworks.CallResult<Steamworks.LeaderboardScoreUploaded_t> m_leaderboardScoreUploadCall;

    /// <summary>
    /// KeepBest lets Steam keep whichever of this and the stored score ranks better. One zeroed
    /// detail int is allocated, but a count of 0 is passed, so no details are sent.
    /// </summary>
    private void DoUploadScore()
    {
        const int k_cDetails = 1;
        int[] pScoreDetails = new int[k_cDetails];
        Steamworks.SteamAPICall_t hSteamAPICall = Steamworks.SteamUserStats.UploadLeaderboardScore(
                m_currentLeaderboardHandle,
                Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest,
                m_scoreToUpload,
                pScoreDetails,
                0);
        m_leaderboardScoreUploadCall.Set(hSteamAPICall);
    }

    private void OnUploadScore(Steamworks.LeaderboardScoreUploaded_t value, bool ioFailure)
    {
        if (value.m_bSuccess == 0 || ioFailure)
        {
            m_state = LeaderboardState.LEADERBOARD_ERROR;
            return;
        }
        m_state = LeaderboardState.LEADERBOARD_READY;
    }

    // Downloading from leaderboards.

    private LeaderboardDownloadType m_downloadType;
    private int m_downloadRangeStart;
    private int m_downloadSize;
    private int m_iNumberOfRemoteLeaderboardEntries = 0;
    private static Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t> m_leaderboardScoresDownloadCall;

    /// <summary>
    /// The _AtActiveUser types request friends or rows around the user, and OnDownloadScore falls
    /// back to the plain type when that returns nothing. Any unlisted type takes the default and is
    /// treated as Global.
    /// </summary>
    private void DoDownloadScores()
    {
        // get start and end depending on what the action is...
        Steamworks.ELeaderboardDataRequest requestType;
        switch (m_downloadType)
        {
            case (LeaderboardDownloadType.Friends):
            case (LeaderboardDownloadType.Friends_AtActiveUser):
                requestType = Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
                break;
            case (LeaderboardDownloadType.AroundUser):
            case (LeaderboardDownloadType.Global_AtActiveUser):
                requestType = Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
                break;
            default:
            case (LeaderboardDownloadType.Global):
                requestType = Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
                break;
                
        }
        // Cleared before the request, so GetScores returns an empty list until the callback
        // refills it.
        m_leaderboardEntries.Clear();
        // The end is start plus m_downloadSize, so start 10 with size 10 gives an end of 20. For
        // the around-user request, Steam reads the two values as offsets from the user's position.
        Steamworks.SteamAPICall_t hSteamAPICall = Steamworks.SteamUserStats.DownloadLeaderboardEntries(
                m_currentLeaderboardHandle,
                requestType,
                m_downloadRangeStart,
                m_downloadRangeStart + m_downloadSize
                );
        m_leaderboardScoresDownloadCall.Set(hSteamAPICall);
    }

    private void OnDownloadScore(Steamworks.LeaderboardScoresDownloaded_t value, bool ioFailure)
    {
        Steamworks.LeaderboardEntry_t entry = new Steamworks.LeaderboardEntry_t();
        // Only an I/O failure counts as an error here; zero rows go on to the fallback check or
        // give an empty list.
        if (ioFailure)
        {
            m_state = LeaderboardState.LEADERBOARD_ERROR;
            return;
        }

        m_iNumberOfRemoteLeaderboardEntries = Steamworks.SteamUserStats.GetLeaderboardEntryCount(m_currentLeaderboardHandle);
        // if we requested a global around user score call, but no scores were downloaded (i.e. user doesn't have score) request top
        if ((m_downloadType == LeaderboardDownloadType.Global_AtActiveUser || m_downloadType == LeaderboardDownloadType.Friends_AtActiveUser) && value.m_cEntryCount == 0)
        {	
            // This is the fallback when an _AtActiveUser request returned no rows, such as when
            // the user has no score. The board is marked unknown so RetrieveScores does a fresh
            // find, and the state is set to READY so its WORKING guard does not reject the call.
            // It then asks for the top of the Global or Friends list from position 0, using the
            // same size.
            LeaderboardID leaderboard = m_currentLeaderboard;
            m_currentLeaderboard = LeaderboardID.INVALID_LEADERBOARD;
            m_state = LeaderboardState.LEADERBOARD_READY;
            ((ILeaderboardController)this).RetrieveScores(leaderboard, (m_downloadType == LeaderboardDownloadType.Global_AtActiveUser ? LeaderboardDownloadType.Global : LeaderboardDownloadType.Friends), 0, m_downloadSize);
            return;
        }
        
        // save all the downloaded leaderboard entries in an array of leaderboard entry instances

        // look up the details for each returned user
        for (int index = 0; index < value.m_cEntryCount; index++)
        {
            // Reads one row of the downloaded batch; null and 0 skip the per-row detail ints.
            Steamworks.SteamUserStats.GetDownloadedLeaderboardEntry(value.m_hSteamLeaderboardEntries, index, out entry, null, 0);

            LeaderboardEntry loadedScoreEntry = new LeaderboardEntry();
            loadedScoreEntry.m_rank = entry.m_nGlobalRank;
            loadedScoreEntry.m_score = entry.m_nScore;
            loadedScoreEntry.m_platformUserUID = entry.m_steamIDUser.ToString(); // keep the user id, as the player name is subject to change
            loadedScoreEntry.m_playerName = Steamworks.SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
            m_leaderboardEntries.Add(loadedScoreEntry);
        }
        m_state = LeaderboardState.LEADERBOARD_READY;
    }

}
