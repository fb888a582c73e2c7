/*
 * Keeps a local copy of Steam user stats and batches storing them on Steam. Init builds one Stat
 * per StatType and requests current values, which UserStatsReceived fills in. SetStat adds to the
 * local value, UploadStats pushes every value to Steam, and UploadAchievements only raises a flag.
 * Update, run each frame by OnlineService, starts a StoreStats only when none is in flight.
 * UserStatsStored then marks sent stats as uploaded, or on failure turns the pending work back
 * into requests for the next Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class StatsController_Steam : IStatsController
{
    private OnlineService m_service = null;
    private IList m_stats;

    public StatsController_Steam()
    {
        m_service = null;
        m_stats = new List<Stat>();
    }


    void IStatsController.Init(OnlineService service)
    {
        m_service = service;
        foreach (StatType stat in Enum.GetValues(typeof(StatType)))
        {
            m_stats.Add(new Stat(stat.ToString()));
        }
        m_userStatsReceivedCall = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(UserStatsReceived);
        m_userStatsStoredCall = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(UserStatsStored);
        if (m_service.IsUserLoggedIn())
        {
            bool bSuccess = Steamworks.SteamUserStats.RequestCurrentStats();
        }
    }

    bool IStatsController.GetStatValue(StatType statId, out int valueContainer)
    {
        // List position is the StatType cast to int, which matches only if StatType values run 0,
        // 1, 2 in the order Enum.GetValues gave them in Init. Returns false and -1 until
        // UserStatsReceived has read the stat.
        Stat stat = (Stat)m_stats[(int)statId];
        if (stat.m_hasBeenRetrieved)
        {
            valueContainer = stat.m_value;
            return true;
        }
        valueContainer = -1;
        return false;
    }

    void IStatsController.SetStat(StatType statId, int value)
    {
        Stat stat = (Stat)m_stats[(int)statId];
        // Adds rather than replaces: a stat at 5 becomes 8 after SetStat(id, 3). The total reaches
        // Steam only through UploadStats and a later Update.
        stat.m_value += value;
        stat.m_hasBeenUploaded = false;
    }

    /// <summary>
    /// Returns true even when some SetStat calls fail; only stats Steam accepted are marked as
    /// uploading, and the store itself waits for Update.
    /// </summary>
    bool IStatsController.UploadStats()
    {
        foreach (Stat stat in m_stats)
        {
            if (Steamworks.SteamUserStats.SetStat(stat.m_name, stat.m_value) == false)
            {
                UnityEngine.Debug.LogError("Failed to set stat " + stat.m_name, m_service);
            }
            else
            {
                stat.m_isUploading = true;
            }
        }
        m_statsUploadRequested = true;
        return true;
    }

    bool IStatsController.UploadAchievements()
    {
        // Achievements are stored by the same StoreStats call, so this only asks Update to run
        // one.
        m_achievementUploadRequested = true;
        return true;
    }

    #region Private_:

    private static Steamworks.Callback<Steamworks.UserStatsReceived_t> m_userStatsReceivedCall;
    private static Steamworks.Callback<Steamworks.UserStatsStored_t> m_userStatsStoredCall;

    /// <summary>
    /// Requested flags collect asks between stores; Update moves them into the pending flags, which
    /// describe the store now in flight.
    /// </summary>
    private bool m_statsUploadRequested = false;
    private bool m_achievementUploadRequested = false;
    public bool m_statsPending = false;
    public bool m_achievementsPending = false;
    /// <summary>
    /// Set from StoreStats until this game's UserStatsStored arrives, so only one store is
    /// outstanding at a time.
    /// </summary>
    private bool m_storingStatsInProgress = false;


    private void UserStatsReceived(Steamworks.UserStatsReceived_t value)
    {
        if (OnlineService.ActiveInstance != null)
        {
            if (value.m_nGameID == OnlineService.ActiveInstance.AppId.m_AppId)
            {
                if (value.m_eResult != Steamworks.EResult.k_EResultOK)
                {
                    UnityEngine.Debug.LogError("Failed to download stats.", m_service);
                    return;
                }

                foreach (Stat stat in m_stats)
                {
                    // GetStat writes straight into m_value; a stat Steam cannot read stays
                    // unretrieved and counts as not uploaded.
                    stat.m_hasBeenRetrieved = Steamworks.SteamUserStats.GetStat(stat.m_name, out stat.m_value);
                    stat.m_hasBeenUploaded = stat.m_hasBeenRetrieved;
                }
            }
        }
    }

    private void UserStatsStored(Steamworks.UserStatsStored_t value)
    {
        if (OnlineService.ActiveInstance != null)
        {
            if (value.m_nGameID == OnlineService.ActiveInstance.AppId.m_AppId)
            {
                if (value.m_eResult == Steamworks.EResult.k_EResultOK)
                {
                    UnityEngine.Debug.Log("Stats saved to the server successfully.", m_service);

                    if (m_statsPending)
                    {
                        m_statsPending = false;
                        foreach (Stat stat in m_stats)
                        {
                            if (stat.m_isUploading)
                            {
                                stat.m_isUploading = false;
                                stat.m_hasBeenUploaded = true;
                            }
                        }
                    }

                    if (m_achievementsPending)
                    {
                        m_achievementsPending = false;
                    }
                }
                else
                {
                    // Try again ....
                    UnityEngine.Debug.LogWarning("Failed to save stats to the server.", m_service);
                    // The OR keeps requests made during the failed store and adds back the failed
                    // pending work, so the next Update retries both.
                    m_achievementUploadRequested = m_achievementUploadRequested || m_achievementsPending;
                    m_statsUploadRequested = m_statsUploadRequested || m_statsPending;
                    m_achievementsPending = false;
                    m_statsPending = false;
                }
                // Cleared on success and on failure alike, so Update can start the next store.
                m_storingStatsInProgress = false;
            }
        }
    }

    void IStatsController.Update()
    {
        if (m_storingStatsInProgress == false)
        {
            if ((m_statsUploadRequested == true) || (m_achievementUploadRequested == true))
            {
                m_statsPending = m_statsUploadRequested;
                m_achievementsPending = m_achievementUploadRequested;

                m_statsUploadRequested = false;
                m_achievementUploadRequested = false;

                m_storingStatsInProgress = true;
                Steamworks.SteamUserStats.StoreStats();
            }
        }
    }

    #endregion
}
