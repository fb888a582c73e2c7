/// <summary>
/// Holds one leaderboard row: rank, score, name, platform user id and a posted flag. A new entry
/// has rank and score at -1, an empty name, a fixed literal id and posted set to true.
/// ValueCopyFrom copies all five fields, sharing the string references.
/// </summary>
public class LeaderboardEntry
{
    public const int k_iInvalidRank = -1;
    public const int k_iInvalidScore = -1;

    public int m_rank;  
    public string m_playerName;
    public int m_score;
    public string m_platformUserUID;
    public bool m_hasBeenPostedToServers;

    public LeaderboardEntry()
    {
        m_rank = k_iInvalidRank;
        m_score = k_iInvalidScore;
        m_playerName = string.Empty;
        m_platformUserUID = "0000111122223333"; // just some temp name
        m_hasBeenPostedToServers = true;
    }

    public void ValueCopyFrom(LeaderboardEntry cToCopyFrom)
    {
        m_rank = cToCopyFrom.m_rank;
        m_score = cToCopyFrom.m_score;
        m_playerName = cToCopyFrom.m_playerName;
        m_platformUserUID = cToCopyFrom.m_platformUserUID;
        m_hasBeenPostedToServers = cToCopyFrom.m_hasBeenPostedToServers;
    }
}
