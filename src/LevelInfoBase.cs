/// <summary>
/// Serializable scene, cutscene, briefing and wave settings, with score counts shared by levels and
/// sub-parts.
/// </summary>
[System.Serializable]
public class LevelInfoBase
{
    public string m_sceneFilename;
    public string m_cutsceneLevel;
    public bool m_hasBrief = false;
    public bool m_hasEnemyWaves = false;

    public LevelInfoScore m_score = new LevelInfoScore();
}
