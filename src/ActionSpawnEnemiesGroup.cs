/*
 * Spawns the assigned enemy group through the player manager's enemies manager, optionally puts
 * each spawned enemy into tutorial mode, and then deactivates its own game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionSpawnEnemiesGroup : ActionBase
{
    public bool m_tutorialMode;
    public PlayerManager m_playerManager;
    public EnemiesGroup m_group;

    public override void Execute()
    {
        if (m_playerManager == null || m_group == null)
            return;

        List<EnemyAI> enemies = m_playerManager.m_enemiesManager.SpawnGroup(m_group);

        if (m_tutorialMode)
        {
            foreach (var enemy in enemies)
            {
                // Null entries in the returned list are skipped, not treated as errors.
                if (enemy == null)
                    continue;

                enemy.SetTutorialMode();
            }
        }

        // Runs in both modes, so the spawner's object is switched off after every successful
        // spawn; Execute returns earlier, leaving it active, only when a reference is missing.
        gameObject.SetActive(false);
    }

    void Awake()
    {
        if (m_playerManager == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Player Manager", name);

        if (m_group == null)
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Enemies Group", name);
    }

    void Update()
    {
    }
}
