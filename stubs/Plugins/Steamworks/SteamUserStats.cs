// Stands in for Steamworks.NET's SteamUserStats: the user's stats, achievements and the leaderboards, in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Stats (int or float, by name), achievements and leaderboards. Values live for the whole
    /// process, across Shutdown and Init, as they would on the servers. Asynchronous answers come
    /// through SteamAPI.RunCallbacks.
    /// </summary>
    public static class SteamUserStats
    {
        private const int k_cchLeaderboardNameMax = 128;

        private static Dictionary<string, int> s_intStats = new Dictionary<string, int>();
        private static Dictionary<string, float> s_floatStats = new Dictionary<string, float>();
        private static Dictionary<string, bool> s_achievements = new Dictionary<string, bool>();
        private static List<string> s_achievementsToStore = new List<string>();
        private static List<LeaderboardData> s_leaderboards = new List<LeaderboardData>();
        private static List<List<LeaderboardData.Row>> s_downloads = new List<List<LeaderboardData.Row>>();

        /// <summary>
        /// Host side, for tests: forgets every stat, achievement, board and download, as for a new
        /// account.
        /// </summary>
        public static void ResetForTests()
        {
            s_intStats.Clear();
            s_floatStats.Clear();
            s_achievements.Clear();
            s_achievementsToStore.Clear();
            s_leaderboards.Clear();
            s_downloads.Clear();
        }

        /// <summary>
        /// Host side, for tests: another user's score on the named board (made if new), kept best,
        /// as if uploaded from that user's machine.
        /// </summary>
        public static void AddOtherUsersScoreForTests(string pchLeaderboardName, ulong user, int score)
        {
            LeaderboardData board = s_leaderboards.Find(b => b.Name == pchLeaderboardName);
            if (board == null)
            {
                board = new LeaderboardData(pchLeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
                s_leaderboards.Add(board);
            }
            board.Upload(user, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, new int[0]);
        }

        /// <summary>
        /// Asks for the user's stats and achievements; UserStatsReceived_t follows.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            if (!SteamAPI.CheckInitialised("RequestCurrentStats"))
            {
                return false;
            }
            CallbackDispatcher.Post(new UserStatsReceived_t { m_nGameID = SteamAPI.GameId, m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.GetSteamID() });
            return true;
        }

        /// <summary>
        /// Reads an int stat (0 until set); false when the name holds a float stat.
        /// </summary>
        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!SteamAPI.CheckInitialised("GetStat") || pchName == null || s_floatStats.ContainsKey(pchName))
            {
                return false;
            }
            s_intStats.TryGetValue(pchName, out pData);
            return true;
        }

        /// <summary>
        /// Reads a float stat (0 until set); false when the name holds an int stat.
        /// </summary>
        public static bool GetStat(string pchName, out float pData)
        {
            pData = 0.0f;
            if (!SteamAPI.CheckInitialised("GetStat") || pchName == null || s_intStats.ContainsKey(pchName))
            {
                return false;
            }
            s_floatStats.TryGetValue(pchName, out pData);
            return true;
        }

        /// <summary>
        /// Sets an int stat; false when the name holds a float stat. StoreStats stores it.
        /// </summary>
        public static bool SetStat(string pchName, int nData)
        {
            if (!SteamAPI.CheckInitialised("SetStat") || pchName == null || s_floatStats.ContainsKey(pchName))
            {
                return false;
            }
            s_intStats[pchName] = nData;
            return true;
        }

        /// <summary>
        /// Sets a float stat; false when the name holds an int stat. StoreStats stores it.
        /// </summary>
        public static bool SetStat(string pchName, float fData)
        {
            if (!SteamAPI.CheckInitialised("SetStat") || pchName == null || s_intStats.ContainsKey(pchName))
            {
                return false;
            }
            s_floatStats[pchName] = fData;
            return true;
        }

        /// <summary>
        /// Reads whether the achievement is unlocked.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamAPI.CheckInitialised("GetAchievement") || pchName == null)
            {
                return false;
            }
            s_achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        /// <summary>
        /// Unlocks the achievement; the next StoreStats reports it with UserAchievementStored_t.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.CheckInitialised("SetAchievement") || pchName == null)
            {
                return false;
            }
            bool unlocked;
            if (!s_achievements.TryGetValue(pchName, out unlocked) || !unlocked)
            {
                s_achievements[pchName] = true;
                s_achievementsToStore.Add(pchName);
            }
            return true;
        }

        /// <summary>
        /// Locks the achievement again.
        /// </summary>
        public static bool ClearAchievement(string pchName)
        {
            if (!SteamAPI.CheckInitialised("ClearAchievement") || pchName == null)
            {
                return false;
            }
            s_achievements[pchName] = false;
            s_achievementsToStore.Remove(pchName);
            return true;
        }

        /// <summary>
        /// Stores the stats and achievements: UserStatsStored_t follows, with a
        /// UserAchievementStored_t for each achievement unlocked since the last store.
        /// </summary>
        public static bool StoreStats()
        {
            if (!SteamAPI.CheckInitialised("StoreStats"))
            {
                return false;
            }
            CallbackDispatcher.Post(new UserStatsStored_t { m_nGameID = SteamAPI.GameId, m_eResult = EResult.k_EResultOK });
            foreach (string achievement in s_achievementsToStore)
            {
                CallbackDispatcher.Post(new UserAchievementStored_t { m_nGameID = SteamAPI.GameId, m_rgchAchievementName = achievement });
            }
            s_achievementsToStore.Clear();
            return true;
        }

        /// <summary>
        /// Finds the board by name; LeaderboardFindResult_t follows. Every named board exists: one
        /// not seen before is made sorted high to low with numeric scores.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            return FindOrCreateLeaderboard(pchLeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
        }

        /// <summary>
        /// Finds the board by name, making it with that sort and display when new;
        /// LeaderboardFindResult_t follows. Empty names and names over 128 characters are not found.
        /// </summary>
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            if (!SteamAPI.CheckInitialised("FindLeaderboard"))
            {
                return new SteamAPICall_t(0);
            }
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            if (!string.IsNullOrEmpty(pchLeaderboardName) && pchLeaderboardName.Length <= k_cchLeaderboardNameMax)
            {
                int index = s_leaderboards.FindIndex(b => b.Name == pchLeaderboardName);
                if (index < 0)
                {
                    s_leaderboards.Add(new LeaderboardData(pchLeaderboardName, eLeaderboardSortMethod, eLeaderboardDisplayType));
                    index = s_leaderboards.Count - 1;
                }
                result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
                result.m_bLeaderboardFound = 1;
            }
            return CallbackDispatcher.PostCallResult(result);
        }

        /// <summary>
        /// How many users have an entry on the board.
        /// </summary>
        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            LeaderboardData board = Board(hSteamLeaderboard);
            return board == null ? 0 : board.Count;
        }

        /// <summary>
        /// Uploads the user's score with up to cScoreDetailsCount details, kept as eMethod says;
        /// LeaderboardScoreUploaded_t follows (m_bSuccess 0 for an unknown board).
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            if (!SteamAPI.CheckInitialised("UploadLeaderboardScore"))
            {
                return new SteamAPICall_t(0);
            }
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
            LeaderboardData board = Board(hSteamLeaderboard);
            if (board != null)
            {
                ulong user = SteamUser.GetSteamID().m_SteamID;
                int[] details = new int[pScoreDetails == null ? 0 : Math.Min(Math.Max(cScoreDetailsCount, 0), pScoreDetails.Length)];
                if (details.Length > 0)
                {
                    Array.Copy(pScoreDetails, details, details.Length);
                }
                result.m_nGlobalRankPrevious = board.RankOf(user);
                result.m_bScoreChanged = (byte)(board.Upload(user, eLeaderboardUploadScoreMethod, nScore, details) ? 1 : 0);
                result.m_nGlobalRankNew = board.RankOf(user);
                result.m_bSuccess = 1;
            }
            return CallbackDispatcher.PostCallResult(result);
        }

        /// <summary>
        /// Downloads entries; LeaderboardScoresDownloaded_t follows. Global: the ranks from
        /// nRangeStart to nRangeEnd (1 is the top). GlobalAroundUser: as many ranks as the range
        /// spans, in a window that holds the user, none when the user has no entry. Friends: the
        /// entries of the user and the user's friends, whatever the range.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            if (!SteamAPI.CheckInitialised("DownloadLeaderboardEntries"))
            {
                return new SteamAPICall_t(0);
            }
            List<LeaderboardData.Row> rows = new List<LeaderboardData.Row>();
            LeaderboardData board = Board(hSteamLeaderboard);
            if (board != null)
            {
                int userRank = board.RankOf(SteamUser.GetSteamID().m_SteamID);
                switch (eLeaderboardDataRequest)
                {
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                        // The start is ignored: as many entries as the range spans, around the
                        // user, shifted to stay within the board.
                        if (userRank > 0)
                        {
                            int span = nRangeEnd - nRangeStart + 1;
                            int first = Math.Max(1, Math.Min(userRank - span / 2, board.Count - span + 1));
                            rows = board.Ranks(first, first + span - 1);
                        }
                        break;
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                        // The user has no friends here, so only the user's own entry is theirs.
                        if (userRank > 0)
                        {
                            rows = board.Ranks(userRank, userRank);
                        }
                        break;
                    default:
                        rows = board.Ranks(nRangeStart, nRangeEnd);
                        break;
                }
            }
            s_downloads.Add(rows);
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)s_downloads.Count),
                m_cEntryCount = rows.Count
            };
            return CallbackDispatcher.PostCallResult(result);
        }

        /// <summary>
        /// Reads downloaded entry index, copying up to cDetailsMax of its details into pDetails;
        /// false when there is no such entry.
        /// </summary>
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            ulong handle = hSteamLeaderboardEntries.m_SteamLeaderboardEntries;
            if (handle == 0 || handle > (ulong)s_downloads.Count)
            {
                return false;
            }
            List<LeaderboardData.Row> rows = s_downloads[(int)handle - 1];
            if (index < 0 || index >= rows.Count)
            {
                return false;
            }
            pLeaderboardEntry = rows[index].m_entry;
            if (pDetails != null)
            {
                Array.Copy(rows[index].m_details, pDetails, Math.Max(0, Math.Min(Math.Min(cDetailsMax, pDetails.Length), rows[index].m_details.Length)));
            }
            return true;
        }

        private static LeaderboardData Board(SteamLeaderboard_t hSteamLeaderboard)
        {
            ulong handle = hSteamLeaderboard.m_SteamLeaderboard;
            if (handle == 0 || handle > (ulong)s_leaderboards.Count)
            {
                return null;
            }
            return s_leaderboards[(int)handle - 1];
        }
    }
}
