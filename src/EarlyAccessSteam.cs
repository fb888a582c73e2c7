using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// for the steam early access version, we allow players to play through up to two levels
/// the next level is unlocked by achievements which HAVE to be there for Steam launch anyway!
/// </summary>
public class EarlyAccessSteam : MonoBehaviour
{
    /// <summary>
    /// When false, Awake leaves LastUnlockedLevel at None and changes nothing else.
    /// </summary>
    public bool m_earlyAccessActive = false;
    public bool m_unlockedOptionalLevels = false;

    /// <summary>
    /// Static, so it is shared across scenes and reset by every instance's Awake.
    /// </summary>
    public static Enums.Levels LastUnlockedLevel
    {
        get;
        set;
    }
    public Enums.Levels m_lastUnlockedLevel = Enums.Levels.Warehouse;

    public StageSceneLevels     m_levelsStage = null;

    public List<GameObject>     m_itemsToDisable = new List<GameObject>();
    //============================================
    void Awake()
    {
        // Cleared first so that a scene without early access never keeps a value from an earlier
        // scene.
        LastUnlockedLevel = Enums.Levels.None;

        if (!m_earlyAccessActive)
        {
            return;
        }

        LastUnlockedLevel = m_lastUnlockedLevel;

        if (m_levelsStage == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Levels Stage", name);
        }
        else
        {
            // Gives the level selection a reference back to this manager so it can apply the lock.
            m_levelsStage.m_levelSelection.EarlyAccessManager = this;
        }

        int noofItems = m_itemsToDisable.Count;
        for (int i = 0; i < noofItems; ++i)
        {
            // Empty slots in the list are skipped rather than treated as errors.
            if (m_itemsToDisable[i] == null)
            {
                continue;
            }
            m_itemsToDisable[i].SetActive(false);
        }
    }
}
