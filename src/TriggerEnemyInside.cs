/*
 * Makes its collider a trigger that keeps a list of the enemies currently inside it. Any player
 * who enters gets ApplyDamage called with that player's initial health. HasEnemies reports whether
 * any tracked enemy is still alive.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(Collider))]
public class TriggerEnemyInside : MonoBehaviour 
{
	private List<EnemyAI> m_enemiesInCollider = new List<EnemyAI>();

	public bool HasEnemies()
	{
		if(m_enemiesInCollider.Count == 0)
		{
			return false;
		}

		int count = 0;
		
		for(int i = 0; i < m_enemiesInCollider.Count; i++)
		{
			// Null (destroyed) and dead enemies stay in the list but are not counted.
			if(m_enemiesInCollider[i] == null || m_enemiesInCollider[i].IsDead)
			{
				continue;
			}
			
			count++;
		}
		
		if(count > 0)
		{
			return true;
		}
		
		// This is reached only when every tracked enemy is null or dead, for example [dead, null],
		// so the list is emptied.
		m_enemiesInCollider.Clear();
		
		return false;
	}
	
	public void Awake() 
	{
		Collider trigger = GetComponent<Collider>();
		if(trigger != null)
		{
			trigger.isTrigger = true;
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.layer == CollisionLayer.m_player)
		{
			PlayerWithGun player = other.gameObject.GetComponent<PlayerWithGun>();
			if(player != null)
            {
				player.ApplyDamage(false, null, player.GetInitialHealth(), player.Position);
            }

			return;
		}

		if(other.gameObject.layer != CollisionLayer.m_enemy)
		{
			return;
		}
		
		EnemyAI enemy = other.gameObject.GetComponent<EnemyAI>();
		// The Contains check keeps an enemy from being listed twice on repeated entries.
		if(enemy != null && !m_enemiesInCollider.Contains(enemy))
		{
			m_enemiesInCollider.Add(enemy);
		}
	}
	
	void OnTriggerExit(Collider other) 
	{
		if(other.gameObject.layer != CollisionLayer.m_enemy)
		{
			return;
		}
		
		EnemyAI enemy = other.gameObject.GetComponent<EnemyAI>();
		if(enemy != null && m_enemiesInCollider.Contains(enemy))
		{
			m_enemiesInCollider.Remove(enemy);
		}
	}
}
