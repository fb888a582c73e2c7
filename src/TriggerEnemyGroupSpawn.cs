/*
 * Spawns a fixed set of enemy groups the first time any linked trigger reports an entry, then
 * disables all those triggers. Awake subscribes to each trigger's enter event, Start finds the
 * PlayerManager, and Execute does the spawning. Execute can also be called directly with another
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerEnemyGroupSpawn : MonoBehaviour 
{
    public List<EnemiesGroup> m_enemyGroups = new List<EnemiesGroup>();
	
	public List<TriggerSendEventOnEnter> m_colliders = new List<TriggerSendEventOnEnter>();
    
    private bool m_hasSpawned = false;
	
	private PlayerManager m_playerManager;

    private void OnDestroy()
    {
		foreach(TriggerSendEventOnEnter collider in m_colliders)
		{
			if(collider == null)
			{
				continue;
			}

			collider.m_onTriggerEnterEvent -= HandleOnTriggerEnterEvent;
		}
    }

    private void Awake()
    {
        // Returning here skips the subscriptions, so with no groups the triggers never reach
        // Execute.
        if (m_enemyGroups.Count == 0)
        {
            Debug.LogError(string.Format("{0} - Enemy groups list is empty. - {1}", GetType(), name));
            return;
        }

		foreach(TriggerSendEventOnEnter collider in m_colliders)
		{
			if(collider == null)
			{
				Debug.LogError(string.Format("{0} - Invalid collider in list. - {1}", GetType(), name));
				continue;
			}

			collider.m_onTriggerEnterEvent += HandleOnTriggerEnterEvent;
		}
    }

    private void Start()
    {
        m_playerManager = FindObjectOfType<PlayerManager>();
		if(m_playerManager == null)
		{
			Debug.LogError(string.Format("{0} - Failed to find Player Manager script in the scene. - {1}", GetType(), name));
		}
    }

    private void HandleOnTriggerEnterEvent(Collider other)
    {
        // Before Start has run, the manager is still null, so Execute returns without marking the
        // spawn as done.
        Execute(m_playerManager);
    }
	
	public void Execute(PlayerManager playerManager)
	{
		if(playerManager == null)
		{
			return;
		}
		
		if(m_hasSpawned)
		{
			return;
		}


        foreach (EnemiesGroup enemiesGroup in m_enemyGroups)
        {
            if (enemiesGroup == null)
            {
                continue;
            }

            playerManager.m_enemiesManager.SpawnGroup(enemiesGroup);
        }

        foreach(TriggerSendEventOnEnter collider in m_colliders)
		{
			if(collider == null)
			{
				continue;
			}

			collider.DisableCollider();
		}
		
		// This is set last, so an early return on a null manager leaves the trigger armed for the
		// next call.
		m_hasSpawned = true;		
	}
}
