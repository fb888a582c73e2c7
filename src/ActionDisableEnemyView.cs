using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Disables the view cone when the player isn't in it for the first mission, when the tutorial blocks the instant kills.
/// This assigned to a TutorialCheckBox, which references an EnemiesGroup. The enemies group should the enemy to disable
/// the view code. The script should only be used for the first tutorial objective.
/// </summary>
public class ActionDisableEnemyView:ActionBase
{
	public EnemiesGroup m_enemiesGroup;
	
	/// <summary>
	/// Execute this instance. Disables the enemy view cone.
	/// </summary>
	public override void Execute()
	{
		if(m_enemiesGroup == null)
		{
			return;
		}
		
		// Cycle through each enemy in the group and disable it.
		List<EnemySpawnPoint> points = m_enemiesGroup.GetPoints();
		
		// Enemies not yet spawned have no reference and are skipped.
		foreach(EnemySpawnPoint p in points)
		{
			EnemyAI enemy = p.GetEnemyReference();
			if(enemy == null)
			{
				continue;
			}
			
			// Disable all enemy parts its children and view cone.
			enemy.DisableShootingForTutorial();
		}
	}
	
	/// <summary>
	/// Awake this instance. Checks all dependencies are valid.
	/// </summary>
	void Awake()
	{
		if(m_enemiesGroup == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Enemies Group", name);
		}
	}
}
