/*
 * Holds enemy tuning data: difficulty multipliers for attribute levels, the base attribute curves,
 * the attribute levels for each enemy category, and the list of enemy prefabs by type. Initialise
 * passes through to the base attributes so each one fills in its derived maximum-level field.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAsset : ScriptableObject
{
    [Range(1, 20)]
    public int          m_hardcoreModeMultiplier = 1;
    [Range(1, 20)]
    public int          m_nightmareModeMultiplier = 1;
    //--------------------
    public EnemyAttributes              m_enemyAttributes = new EnemyAttributes();
    public EnemyCategoryAttributesList  m_enemyCategoryAttributes = new EnemyCategoryAttributesList();
    public List<EnemyInfo>              m_enemies = new List<EnemyInfo>();
    //========================================================
    // PUBLIC FUNCTIONS
    //========================================================
    public void Initialise()
    {
        m_enemyAttributes.Initialise();
    }
    //--------------------------------------------------------
    public int GetLevelUpMultiplier(Enums.DifficultyModes mode)
    {
        // Normal mode, and any mode not listed, uses a multiplier of 1, so levels stay unchanged.
        switch (mode)
        {
            case Enums.DifficultyModes.Nightmare:
                return m_nightmareModeMultiplier;
            case Enums.DifficultyModes.Hardcore:
                return m_hardcoreModeMultiplier;
            case Enums.DifficultyModes.Normal:
            default:
                return 1;
        }
    }
    //--------------------------------------------------------
    public EnemyInfo GetEnemyInfo(Enums.EnemyTypes enemyType)
    {
        // This is a linear search that returns the first match. Null entries are skipped, and a
        // type with no entry logs an error and gives null.
        foreach (EnemyInfo entry in m_enemies)
        {
            if (entry == null)
            {
                continue;
            }

            if (enemyType == entry.m_enemyType)
            {
                return entry;
            }
        }

        Debug.LogError(string.Format("GameInfoAsset::ERROR Failed to find enemy info with type - {0}", enemyType));
        return null;
    }
}
