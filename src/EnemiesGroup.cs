using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// This class keeps track of all the enemy spawn points that are in our scene
/// that make up a group of enemies, usually a level has several groups to spread the load
/// while the user is playing
/// </summary>
public class EnemiesGroup : MonoBehaviour
{
    /// <summary>
    /// Raised once every spawn point in the group has reported a kill.
    /// </summary>
    public delegate void OnAllKilled();

    public event OnAllKilled m_onAllEnemiesKilled;

    public bool m_waveGroup = false;

    private int m_count = 0;
    private List<EnemySpawnPoint> m_points = new List<EnemySpawnPoint>();

    public List<EnemySpawnPoint> GetPoints()
    {
        return m_points;
    }

    void OnDestroy()
    {
        if (m_points != null)
        {
            foreach (var point in m_points)
            {
                if (point == null)
                    continue;

                point.m_onEnemyKilled -= HandleOnEnemyKilled;
            }
        }

    }

    void Awake()
    {
        // Get all the spawn points within our scene.
        m_points.AddRange(GetComponentsInChildren<EnemySpawnPoint>());

        // Initialise all the spawn points.
        foreach (var point in m_points)
        {
            // Assign ourselves as the group for each point.
            point.Group = this;

            // Subscribe to our event dispatcher.
            point.m_onEnemyKilled += HandleOnEnemyKilled;
        }
    }

    void HandleOnEnemyKilled()
    {
        // Increase our counter.
        m_count += 1;

        // If we have killed all the enemies invoke our event.
        if (m_count == m_points.Count && m_onAllEnemiesKilled != null)
            m_onAllEnemiesKilled();
    }
}
