/*
 * Completes the stage once every enemy group in the list has reported all of its enemies killed,
 * counting one report per group. Awake subscribes to each group's event, and an optional flag
 * makes completion also update the player's damage score.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageEnemiesKilled : StageBase
{
    public bool m_updateDamageScoreOnCompleted = false;
    public List<EnemiesGroup> m_enemiesGroup = new List<EnemiesGroup>();   

    private int m_count = 0;
    private PlayerManager m_playerManager = null;

    void Awake()
    {
        m_playerManager = FindObjectOfType<PlayerManager>();

        if (m_enemiesGroup.Count == 0) {
            UtilsErrors.ThrowError(this.GetType().Name, "No spawn points have been added to the list.", name);
        }
        for (int index = 0; index < m_enemiesGroup.Count; index++) 
        {
            if (m_enemiesGroup[index] == null) { 
				UtilsErrors.ThrowError(this.GetType().Name, "Invalid spawn point at index " + index, name); 
				continue;
			}
            m_enemiesGroup[index].m_onAllEnemiesKilled += HandleOnEnemyKilled;            
        }

        InitialiseOnAwake();
    }

    void Start() {
        SetHudActive();
    }

    /// <summary>
    /// With three groups, the third report makes m_count 3 and completes the stage; a fourth report
    /// would make it 4, which no longer matches the list size.
    /// </summary>
    void HandleOnEnemyKilled() {
        m_count++;
        if (m_count == m_enemiesGroup.Count) {
            SetHudActive();            
            TriggerCompleted();            
            if (m_updateDamageScoreOnCompleted && m_playerManager != null) { m_playerManager.UpdateDamageScore(); }
        }
    }
}
