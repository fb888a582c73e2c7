/*
 * Mission data for one level, plus the total of its own and its sub-parts' score counts.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelInfo : LevelInfoBase
{
    public string m_displayName;
    public bool m_isMainMission = false;
    public bool m_optional = false;
    public Enums.Levels m_level;
    public FriendService.UserPresence m_userPresence = new FriendService.UserPresence();

    public Enums.Levels m_previousMission;
    public Enums.Levels m_nextMission;

    public LevelInfoScore m_totalScore = new LevelInfoScore();
    public List<LevelSubPartInfo> m_subParts = new List<LevelSubPartInfo>();

    /// <summary>
    /// Multiplies the summed enemy score by the per-kill score, so 12 × 50 = 600. It reads
    /// m_totalScore, so CalculateTotalScore must have run first or old or zero totals are used.
    /// </summary>
    public int GetResultScore()
    {
        int score = ScoreManager.GetEnemyKillScore();

        return m_totalScore.m_totalEnemiesScore * score;
    }

    /// <summary>
    /// Clears first so repeated calls don't double count, skips null sub-parts, then adds the
    /// level's own m_score; sub-parts with 3 and 4 doors plus 1 on the level give 8 doors.
    /// </summary>
    public void CalculateTotalScore()
    {
        m_totalScore.Clear();

        foreach (LevelSubPartInfo part in m_subParts)
        {
            if (part == null)
            {
                continue;
            }

            m_totalScore.m_destructiblesTotalHealth += part.m_score.m_destructiblesTotalHealth;
            m_totalScore.m_totalChunks += part.m_score.m_totalChunks;
            m_totalScore.m_totalDoors += part.m_score.m_totalDoors;
            m_totalScore.m_totalEnemiesScore += part.m_score.m_totalEnemiesScore;
        }

        m_totalScore.m_destructiblesTotalHealth += m_score.m_destructiblesTotalHealth;
        m_totalScore.m_totalChunks += m_score.m_totalChunks;
        m_totalScore.m_totalDoors += m_score.m_totalDoors;
        m_totalScore.m_totalEnemiesScore += m_score.m_totalEnemiesScore;
    }
}
