/*
 * Action that sends the first EnemyAI under each spawn point of a group toward a destination
 * transform at m_speed. Spawn points without an EnemyAI are skipped, and Awake reports a missing
 * group or destination.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSetEnemyTutorialDestination : ActionBase
{
	public EnemiesGroup		m_enemiesGroup;
	public Transform		m_destination;
	public float			m_speed		= 3.5f;
	
	public override void Execute()
	{
		if(null == m_enemiesGroup || null == m_destination)
		{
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
	
			// The position is read and passed as a value at execute time, so moving the
			// destination later does not change this call.
			enemyAI.SetTutorialDestination(m_speed, m_destination.position);
		}
	}

	private void Awake()
	{		
		if(null == m_enemiesGroup)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Enemies Group", name);
		}

		if(null == m_destination)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Transform destination", name);
		}
	}
}
