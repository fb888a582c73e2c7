// Stands in for a leaderboard kept on the Steam servers, held in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// One board: a user's best entry each, kept in rank order (ties: the earlier upload first).
    /// </summary>
    internal class LeaderboardData
    {
        /// <summary>
        /// A ranked entry as a download hands it out.
        /// </summary>
        public class Row
        {
            public LeaderboardEntry_t m_entry;
            public int[] m_details;
        }

        private class Entry
        {
            public ulong m_user;
            public int m_score;
            public int[] m_details;
            public long m_order;
        }

        private static long s_nextOrder = 1;

        private List<Entry> m_entries = new List<Entry>();

        /// <summary>
        /// Makes an empty board.
        /// </summary>
        public LeaderboardData(string name, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
        {
            Name = name;
            SortMethod = sortMethod;
            DisplayType = displayType;
        }

        /// <summary>
        /// The board's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Ascending: the lowest score ranks first; otherwise the highest.
        /// </summary>
        public ELeaderboardSortMethod SortMethod { get; private set; }

        /// <summary>
        /// How the scores are shown.
        /// </summary>
        public ELeaderboardDisplayType DisplayType { get; private set; }

        /// <summary>
        /// How many users have an entry.
        /// </summary>
        public int Count
        {
            get { return m_entries.Count; }
        }

        /// <summary>
        /// The user's rank (1 is the top), 0 when the user has no entry.
        /// </summary>
        public int RankOf(ulong user)
        {
            return m_entries.FindIndex(e => e.m_user == user) + 1;
        }

        /// <summary>
        /// Stores score as the user's entry: KeepBest keeps the earlier score unless the new one
        /// ranks better, ForceUpdate always replaces it. Returns whether the entry changed.
        /// </summary>
        public bool Upload(ulong user, ELeaderboardUploadScoreMethod method, int score, int[] details)
        {
            Entry entry = m_entries.Find(e => e.m_user == user);
            if (entry != null && method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && !IsBetter(score, entry.m_score))
            {
                return false;
            }
            if (entry == null)
            {
                entry = new Entry { m_user = user };
                m_entries.Add(entry);
            }
            entry.m_score = score;
            entry.m_details = details;
            entry.m_order = s_nextOrder++;
            m_entries.Sort(CompareRank);
            return true;
        }

        /// <summary>
        /// The entries ranked first to last (1-based, inclusive), clamped to the board.
        /// </summary>
        public List<Row> Ranks(int first, int last)
        {
            List<Row> rows = new List<Row>();
            for (int rank = Math.Max(first, 1); rank <= Math.Min(last, m_entries.Count); rank++)
            {
                Entry entry = m_entries[rank - 1];
                LeaderboardEntry_t row = new LeaderboardEntry_t
                {
                    m_steamIDUser = new CSteamID(entry.m_user),
                    m_nGlobalRank = rank,
                    m_nScore = entry.m_score,
                    m_cDetails = entry.m_details.Length
                };
                rows.Add(new Row { m_entry = row, m_details = entry.m_details });
            }
            return rows;
        }

        private bool IsBetter(int score, int than)
        {
            return SortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? score < than : score > than;
        }

        private int CompareRank(Entry a, Entry b)
        {
            if (a.m_score != b.m_score)
            {
                return IsBetter(a.m_score, b.m_score) ? -1 : 1;
            }
            return a.m_order.CompareTo(b.m_order);
        }
    }
}
