/*
 * Action that points enemies at a player. It looks up the PlayerWithGun beneath the player spawn
 * point and logs an error and stops if there is none. It then calls OverrideTarget on the first
 * EnemyAI under each of the group's spawn points, skipping any spawn point that has none.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSetEnemyTarget : ActionBase
{
	public EnemiesGroup		m_enemiesGroup;
	public SpawnPoint		m_playerSpawnPoint;

	public override void Execute()
	{
		if(null == m_enemiesGroup || null == m_playerSpawnPoint)
		{
			return;
		}

		// Found on each Execute rather than cached, so a player created after Awake is still
		// found.
		PlayerWithGun playerWithGun = m_playerSpawnPoint.GetComponentInChildren<PlayerWithGun>();
		
		if(null == playerWithGun)
		{
			Debug.LogError(this.GetType() + " - Failed to find PlayerWithGun script on player spawn point.");
			return;
		}

		// -- Get the spawn-points from the enemies group.
		List<EnemySpawnPoint> spawnPoints = m_enemiesGroup.GetPoints();

		// -- Loop round the spawn-points.
		foreach(EnemySpawnPoint spawnPoint in spawnPoints)
		{
			EnemyAI enemyAI = spawnPoint.GetComponentInChildren<EnemyAI>();

			if(null == enemyAI)
			{
				continue;
			}

			enemyAI.OverrideTarget(playerWithGun);
		}
	}

	private void Awake()
	{		
		if(null == m_enemiesGroup)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Enemies Group", name);
		}

		if(null == m_playerSpawnPoint)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Player Spawn Point", name);
		}
	}
}
