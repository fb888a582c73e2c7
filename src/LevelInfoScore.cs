/// <summary>
/// Counts for enemy score, doors, chunks and destructible health; LevelInfo.CalculateTotalScore
/// sums them and Clear resets all four to zero.
/// </summary>
[System.Serializable]
public class LevelInfoScore
{
    public int m_totalEnemiesScore = 0;
    public int m_totalDoors = 0;
    public int m_totalChunks = 0;
    public float m_destructiblesTotalHealth = 0;

    public void Clear()
    {
        m_totalEnemiesScore = 0;
        m_totalDoors = 0;
        m_totalChunks = 0;
        m_destructiblesTotalHealth = 0;
    }
}
