using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages which enemies belongs to the current level
/// </summary>
[System.Serializable]
public class EnemiesManager
{
	/// <summary>
	/// Trigged when any enemy is killed
	/// </summary>
	/// <param name="enemy"></param>
	public delegate void OnEnemyDefeated(EnemyAI enemy);

	/// <summary>
	/// Event trigged when any enemy is arrested
	/// </summary> 
	public event OnEnemyDefeated m_onEnemyArrestedEvent;

	/// <summary>
	/// Event trigged when any enemy is killed
	/// </summary> 
    public event OnEnemyDefeated m_onEnemyKilledEvent;

	/// <summary>
	/// If TRUE, enemies will be killed on a single shot on nightmare mode
	/// </summary>
	public bool m_oneShotKillOnNightmareMode = false;
	public static bool OneShotKillOnNightmareMode { get; private set;}

	/// <summary>
	/// If TRUE, enemies will be refilled after a preset time
	/// </summary>
	public bool m_spawnEnemyOnDeath = false;

	/// <summary>
	/// Higher the multiplier value, harder the spawned enemies get
	/// </summary>
	[Range(1, 100)]
	public int m_enemyLevelUpMultiplier = 1;

	/// <summary>
	/// Delay between each spawn wave
	/// </summary>
	public float m_delayBetweenSpawn = 1.5f;

	/// <summary>
	/// Used to not to show more dead bodies on the screen
	/// </summary>
	public int m_maxVisibleDeadEnemies = 10;

	/// <summary>
	/// Release the free spawn points on each level
	/// </summary>
	private List<int> m_freeSpawnPoints = new List<int>();

	/// <summary>
	/// All enemy spawn points on the current level
	/// </summary>
	private List<EnemySpawnPoint> m_enemySpawnPoints = new List<EnemySpawnPoint>();

	/// <summary>
	/// HUD to show the arrested information
	/// </summary>
	public GameObject m_arrestedHUD;

	/// <summary>
	/// Radius of a cirlce around a dead enemy
	/// to alert other enemies to become aggresive
	/// </summary>
	public float m_alertOthersRadius = 8f;

	/// <summary>
	/// Radius of a cirlce around a shooting player to alert enemies
	/// </summary>
	public float m_hearingRadius = 3f;

	/// <summary>
	/// Spawn points that has been instructed to be fully arrested once the level starts
	/// </summary>
	private List<string> m_arrestedOnStartSpawnPoints = new List<string>();

	/// <summary>
	/// Spawn points that has been instructed to be dead once the level starts
	/// </summary>
	private List<string> m_deadOnStartSpawnPoints = new List<string>();

	/// <summary>
	/// Instructs to enable a count if this amount of enemies die within 
	/// deathCountTime
	/// </summary>
	private bool m_enableCount;

	/// <summary>
	/// Timer to measure time between an enemy spawn
	/// </summary>
	private float m_spawnTimer;

	/// <summary>
	/// Timer to measure time between an enemy die
	/// </summary>
	private float m_deathCountTimer;

	/// <summary>
	/// Timer value to measure time between an enemy die
	/// </summary>
	public float m_deathCountTime = 1f;

	/// <summary>
	/// No.Of enemies on the current level, the amount is calculated 
	/// from preset in the editor
	/// </summary>
	private int m_noofEnemiesInLevel;

	/// <summary>
	/// No.Of enemies to spawn until the current level ends
	/// </summary>
	private int m_noofEnemiesToSpawn;

	/// <summary>
	/// No.Of enemies dead for a short amount of time
	/// </summary>
	private int m_enemiesDeathCount;

	/// <summary>
	/// The actual LEvelUpMultiplier that will be used inside Spawn(int point) which will be 
	/// the summation of difficulty mode multiplier
	/// </summary>
	private int m_levelUpMultiplierWithDifficultyMode = 1;

	/// <summary>
	/// Position the close enemies are measured from
	/// </summary>
	private static Vector3 m_playerPosition = Vector3.zero;

	/// <summary>
	/// Index of the last returned close enemy
	/// </summary>
	private static int m_previousCloserIndex = -1;

	/// <summary>
	/// Recalculate closer enemies to the player when it goes closer and
	/// when it is forced, like when an enemy is killed or spawned
	/// </summary>
	private static bool m_recalculateEnemies = true;

	/// <summary>
	/// List of closer enemies to the player
	/// </summary>
	private static List<int> m_closeEnemies = new List<int>();

	/// <summary>
	/// List of enemies spawned on the current level
	/// </summary>
	private static List<EnemyAI> m_enemies = new List<EnemyAI>();

	/// <summary>
	/// List of dead enemies of the current level
	/// </summary>
	private static List<EnemyAI> m_deadEnemies = new List<EnemyAI>();

	/// <summary>
	/// NoofEnemies in current level
	/// </summary>
	public int NoofEnemies
	{
		get
		{
			return m_enemies.Count;
		}
	}

	/// <summary>
	/// NoofSpawnPoints in current level
	/// </summary>
	public int NoofSpawnPoints
	{
		get
		{
			return m_enemySpawnPoints.Count;
		}
	}

	/// <summary>
	/// No.Of enemies waiting to be spawned later by their group
	/// </summary>
	public int NoofEnemiesToSpawnLater
	{
		get
		{
			return m_pointsToSpawnLater.Count;
		}
	}

	/// <summary>
	/// Sets the spawn points inside preset inside the level
	/// </summary>
	/// <param name="spawnPoints">spawn points</param>
	public void SetSpawnPoints(EnemySpawnPoint[] spawnPoints)
	{
		// A null array leaves the previous points and count unchanged.
		if(spawnPoints == null)
		{
			return;
		}
		m_enemySpawnPoints.Clear();
		// The count is taken from the array, so null slots are still counted; Reset skips them.
		m_noofEnemiesInLevel = spawnPoints.Length;
		m_enemySpawnPoints.AddRange(spawnPoints);
	}

	/// <summary>
	/// Spawn points in some levels are used to say that some enemies
	/// has been arrested when the level begins
	/// </summary>
	/// <param name="spawnPoints">arrested spawn points</param>
	public void SetArrestedOnAwakeSpawnEnemiesOnPoints(List<string> spawnPoints)
	{
		// The list is stored by reference, so later changes the caller makes to it affect spawns.
		m_arrestedOnStartSpawnPoints = spawnPoints;
	}

	/// <summary>
	/// Spawn points in some levels are used to say that some enemies
	/// are dead when the level begins
	/// </summary>
	/// <param name="spawnPoints">defeated spawn points</param>
	public void SetDeadOnAwakeSpawnEnemiesOnPoints(List<string> spawnPoints)
	{
		m_deadOnStartSpawnPoints = spawnPoints;
	}

	public void Initialise()
	{
		Reset();
	}

	/// <summary>
	/// Spawn all enemies from a group
	/// </summary>
	/// <param name="group">enemies group</param>
	/// <returns>A list of spawned enemies from group</returns>
	public List<EnemyAI> SpawnGroup(EnemiesGroup group)
	{
		if(group == null)
		{
			return null;
		}
		List<EnemyAI> spawnedEnemies = new List<EnemyAI>();
		foreach(EnemySpawnPoint point in group.GetPoints())
		{
			if(point == null)
			{
				continue;
			}
			EnemyAI enemy = point.Spawn(m_levelUpMultiplierWithDifficultyMode);
			if(enemy == null)
			{
				continue;
			}
			enemy.TypeOfEnemy = point.m_enemyType;
			int pointIndex = m_enemySpawnPoints.IndexOf(point);
			if(pointIndex >= 0)
			{
				enemy.LevelSpawnPointIndex = pointIndex;
				m_freeSpawnPoints.Remove(pointIndex);
			}
			// the point is no longer waiting to be spawned
			if(m_pointsToSpawnLater.Contains(point))
			{
				m_pointsToSpawnLater.Remove(point);
			}
			// the spawned enemy state are restricted based on
			// in-game rules set in the editor
			if(m_arrestedOnStartSpawnPoints.Contains(point.name))
			{
				point.SendEnemyKilledEvent();
				enemy.ApplyMeleeDamage(enemy.InitialHealth, enemy.Position, false);
			}
			else if(m_deadOnStartSpawnPoints.Contains(point.name))
			{
				point.SendEnemyKilledEvent();
				enemy.TriggerEndLevelState(true, false);
			}
			else
			{
				// This is the only path that subscribes to the enemy's events; the lists and
				// handlers need to stay the same as in Spawn(int).
				spawnedEnemies.Add(enemy);
				m_enemies.Add(enemy);
				m_recalculateEnemies = true;
				enemy.m_onDeath += OnEnemyDeath;
				enemy.m_onArrested += HandleEnemyArrested;
				enemy.m_onEnemyShotEvent += Handlem_OnEnemyShotEvent;
				// add the number of enemies to complete the level into stats
				StatsManager.OnEnemySpawned();
			}
		}
		return spawnedEnemies;
	}

	/// <summary>
	/// Arrested enemy handler
	/// </summary>
	private void HandleEnemyArrested(BaseCharacter character)
	{
		if(m_arrestedHUD != null)
		{
			m_arrestedHUD.SetActive(true);
		}
		// A direct cast throws rather than returning null, so this null check only catches a null
		// character.
		EnemyAI enemy = (EnemyAI)character;
		if(enemy == null)
		{
			Debug.LogError("Failed to cast dead character to EnemyAI");
			return;
		}
		m_recalculateEnemies = true;
		m_enemies.Remove(enemy);
		if(m_onEnemyArrestedEvent != null)
		{
			m_onEnemyArrestedEvent(enemy);
		}
	}

	/// <summary>
	/// Reset all data each time the level restarts and 
	/// some one-time events on new level
	/// </summary>
	public void Reset()
	{
		// Copies the editor flag into the static so enemies can read it without a reference to
		// this manager.
		OneShotKillOnNightmareMode = m_oneShotKillOnNightmareMode;
		foreach(EnemyAI enemy in m_enemies)
		{
			enemy.DestroyEnemy();
		}
		m_pointsToSpawnLater.Clear();
		m_noofEnemiesToSpawn = 0;
		m_enemies.Clear();
		m_freeSpawnPoints.Clear();
		for(int point = 0; point < m_enemySpawnPoints.Count; point++)
		{
			m_freeSpawnPoints.Add(point);
		}
		// Walks m_noofEnemiesInLevel, the array length from SetSpawnPoints, which equals
		// m_enemySpawnPoints.Count, so the indices stay in range.
		for(int point = 0; point < m_noofEnemiesInLevel; point++)
		{
			EnemySpawnPoint spawnPoint = m_enemySpawnPoints[point];
			if(spawnPoint == null)
			{
				continue;
			}
			// Points not spawned on awake wait only when they sit under an EnemiesGroup that is
			// not a wave group; they are spawned later through SpawnGroup.
			if(!spawnPoint.m_spawnOnAwake)
			{
				EnemiesGroup group = spawnPoint.GetComponentInParent<EnemiesGroup>();
				if(group != null && !group.m_waveGroup && !m_pointsToSpawnLater.Contains(spawnPoint))
				{
					m_pointsToSpawnLater.Add(spawnPoint);
				}

			}
			else
			{
				// Spawn takes the index out of m_freeSpawnPoints, so the free list must be filled
				// first, as it is just above.
				Spawn(point);
			}
		}
		m_recalculateEnemies = true;
	}

	/// <summary>
	/// Update a timer to refill the enemy on the next spawn point
	/// </summary>
	public void Update()
	{
		if(m_noofEnemiesToSpawn > 0)
		{
			// Spawns at most one enemy per m_delayBetweenSpawn; with delay 1.5 and three pending
			// deaths, the refills land at about 1.5, 3 and 4.5 seconds.
			float dt = Time.time - m_spawnTimer;
			if(dt >= m_delayBetweenSpawn)
			{
				Spawn(GetRandomSpawnIndex());
				m_noofEnemiesToSpawn -= 1;
				m_spawnTimer = Time.time;
			}
		}
		if(m_enableCount)
		{
			float dt = Time.time - m_deathCountTimer;
			// The multi-kill window closes m_deathCountTime after the last death, because each
			// death restarts m_deathCountTimer; kills 0.8 s apart with the default 1 s therefore
			// keep counting up.
			if(dt >= m_deathCountTime)
			{
				m_enableCount = false;
				m_enemiesDeathCount = 0;
			}
		}
	}

	/// <summary>
	/// Force recalculation of enemies close to player
	/// e.g. when enemy is killed or spawn
	/// </summary>
	public static void RecalculateCloseEnemies()
	{
		m_recalculateEnemies = true;
	}

	/// <summary>
	/// Gets the closest enemies in circular rotating process
	/// </summary>
	/// <param name="fromPoint">player position</param>
	/// <param name="maximumDistanceFromPlayer">maximum distance from which enemies are closer</param>
	/// <returns>closer enemy</returns>
	public static EnemyAI GetCloserEnemy(Vector3 fromPoint, float maximumDistanceFromPlayer)
	{
		if(m_enemies.Count == 0)
		{
			return null;
		}
		// CompareByDistance reads this static position, so it has to be stored before
		// GetCloseEnemies sorts.
		m_playerPosition = fromPoint;
		if(m_recalculateEnemies)
		{
			List<int> closeEnemies = GetCloseEnemies(fromPoint, maximumDistanceFromPlayer);
			m_closeEnemies.Clear();
			m_closeEnemies.AddRange(closeEnemies);
			// The flag stays set when nobody is close, so the next call searches again instead of
			// cycling an empty list.
			if(m_closeEnemies.Count == 0)
			{
				return null;
			}
			m_recalculateEnemies = false;
			m_previousCloserIndex = 0;
			int enemyIndex = m_closeEnemies[m_previousCloserIndex];
			return m_enemies[enemyIndex];
		}
		else
		{
			// Steps round the cached list one enemy per call, wrapping to 0, so repeated calls
			// cycle through every close enemy before repeating one.
			m_previousCloserIndex += 1;
			if(m_previousCloserIndex >= m_closeEnemies.Count)
			{
				m_previousCloserIndex = 0;
			}
			// The cached value is an index into m_enemies, so this relies on nothing having been
			// added, removed or re-sorted since the last recalculation; every add and remove in
			// this class sets m_recalculateEnemies for that reason.
			int enemyIndex = m_closeEnemies[m_previousCloserIndex];
			return m_enemies[enemyIndex];
		}
	}

	/// <summary>
	/// Alert all enemies within a circle around the sound origin
	/// </summary>
	/// <param name="shooter">shooter</param>
	/// <param name="audioPosition">position of sound origin</param>
	public void AudioEnemiesAlert(PlayerWithGun shooter, Vector3 audioPosition)
	{
		// Only colliders on the enemy layer within m_hearingRadius are checked; dead enemies are
		// skipped.
		Collider[] closeObjects = Physics.OverlapSphere(audioPosition, m_hearingRadius, CollisionLayer.m_enemyLayer);
		foreach(Collider collider in closeObjects)
		{
			EnemyAI enemy = collider.gameObject.GetComponent<EnemyAI>();
			if(enemy == null || enemy.IsDead)
			{
				continue;
			}
			enemy.SetTargetFromCloseEnemy(shooter);
		}
	}

	/// <summary>
	/// Trigger end of level state for all enemies in this level
	/// </summary>
	/// <param name="death">alert no/yes for death</param>
	public void TriggerEndOfLevelState(bool death)
	{
		for(int enemy = 0; enemy < m_enemies.Count; enemy++)
		{
			if(m_enemies[enemy] == null)
			{
				continue;
			}
			m_enemies[enemy].TriggerEndLevelState(death, true);
		}
	}

	/// <summary>
	/// Call all enemies in this level
	/// </summary>
	/// <param name="target">The target to chase</param>
	public void CallEnemies(EnemiesGroup excludeGroup, PlayerWithGun target)
	{
		if(target == null)
		{
			return;
		}
		for(int enemy = 0; enemy < m_enemies.Count; enemy++)
		{
			if(m_enemies[enemy] == null)
			{
				continue;
			}
			if(excludeGroup != null && m_enemies[enemy].Group == excludeGroup)
			{
				continue;
			}
			m_enemies[enemy].OverrideTarget(target);
		}
	}

	/// <summary>
	/// Sets difficulty multiplier for level manager
	/// </summary>
	public void UpdateMultiplierWithDifficultyMode()
	{
		int levelUpMultiplierForMode = (int)UtilsGame.GetEnemeyLevelUpModeMultiplier(GameManager.CurrentDifficultyMode);
		// The difficulty bonus is added to the editor base value; with a base of 2 and a mode
		// value of 3, spawns use 5.
		m_levelUpMultiplierWithDifficultyMode = m_enemyLevelUpMultiplier + levelUpMultiplierForMode;
	}

	private List<SpawnPoint> m_pointsToSpawnLater = new List<SpawnPoint>();

	/// <summary>
	/// Picks a random free spawn point
	/// </summary>
	/// <returns>index of a free spawn point</returns>
	private int GetRandomSpawnIndex()
	{
		// With no free point this falls back to index 0, so a refill can spawn onto a point that
		// is already occupied, provided the level has at least one point.
		if(m_freeSpawnPoints.Count == 0)
		{
			return 0;
		}
		return m_freeSpawnPoints[UnityEngine.Random.Range(0, m_freeSpawnPoints.Count)];
	}

	/// <summary>
	/// Spawns an enemy basically re-filling the empty spawn points to 
	/// maintain the heath of gameplay.
	/// </summary>
	/// <param name="spawnPointIndex">empty spawn point index</param>
	private void Spawn(int spawnPointIndex)
	{
		EnemyAI enemy = m_enemySpawnPoints[spawnPointIndex].Spawn(m_levelUpMultiplierWithDifficultyMode);
		if(enemy == null)
		{
			return;
		}
		enemy.TypeOfEnemy = m_enemySpawnPoints[spawnPointIndex].m_enemyType;
		// filled spawn point is not free anymore
		enemy.LevelSpawnPointIndex = spawnPointIndex;
		m_freeSpawnPoints.Remove(spawnPointIndex);
		// the spawned enemy state are restricted based on
		// in-game rules set in the editor
		if(m_arrestedOnStartSpawnPoints.Contains(m_enemySpawnPoints[spawnPointIndex].name))
		{
			m_enemySpawnPoints[spawnPointIndex].SendEnemyKilledEvent();
			enemy.ApplyMeleeDamage(enemy.InitialHealth, enemy.Position, false);
		}
		else if(m_deadOnStartSpawnPoints.Contains(m_enemySpawnPoints[spawnPointIndex].name))
		{
			m_enemySpawnPoints[spawnPointIndex].SendEnemyKilledEvent();
			enemy.TriggerEndLevelState(true, false);
		}
		else
		{
			m_enemies.Add(enemy);
			m_recalculateEnemies = true;
			enemy.m_onDeath += OnEnemyDeath;
			enemy.m_onArrested += HandleEnemyArrested;
			enemy.m_onEnemyShotEvent += Handlem_OnEnemyShotEvent;
			// add the number of enemies to complete the level into stats
			StatsManager.OnEnemySpawned();
		}
	}

	/// <summary>
	/// Handles enemy shot at. This will alert close enemies
	/// </summary>
	/// <param name="enemy"></param>
	private void Handlem_OnEnemyShotEvent(EnemyAI enemy, BaseCharacter shooter)
	{
		if(enemy == null || shooter == null)
		{
			return;
		}
		// Alerted enemies react only if they can reach the shooter without crossing a wall or a
		// door.
		int layers = CollisionLayer.m_wallLayer;
		layers |= CollisionLayer.m_doorLayer;
		List<EnemyAI> closeEnemies = GetEnemiesCloserToEnemy(enemy, m_alertOthersRadius);
		foreach(EnemyAI closeEnemy in closeEnemies)
		{
			if(!closeEnemy.CanReachPath(shooter.transform.position, layers))
			{
				continue;
			}
			closeEnemy.SetTargetFromCloseEnemy(shooter);
		}
	}

	/// <summary>
	/// Handles when an enemy dies
	/// </summary>
	/// <param name="character">dead enemy's information</param>
	private void OnEnemyDeath(BaseCharacter character)
	{
		EnemyAI enemy = (EnemyAI)character;
		if(enemy == null)
		{
			Debug.LogError("Failed to cast dead character to EnemyAI");
			return;
		}
		m_recalculateEnemies = true;
		m_enemies.Remove(enemy);
		// remove enemy if there are many dead bodies on screen
		if(m_deadEnemies.Count > 0)
		{
			if(m_deadEnemies.Count > m_maxVisibleDeadEnemies)
			{
				EnemyAI deadEnemy = m_deadEnemies[0];
				m_deadEnemies.Remove(deadEnemy);
				deadEnemy.DestroyEnemy();
			}
		}
		m_deadEnemies.Add(enemy);
		// release the spawn point to refill the position later
		m_freeSpawnPoints.Add(enemy.LevelSpawnPointIndex);
		// then refill with the surplus enemies available on level
		if(m_noofEnemiesToSpawn == 0)
		{
			m_spawnTimer = Time.time;
		}
		if(m_spawnEnemyOnDeath)
		{
			m_noofEnemiesToSpawn += 1;
		}
		m_enemiesDeathCount += 1;
		m_deathCountTimer = Time.time;
		
		// The first death in a window only opens the count; the 2nd, 3rd and every later quick
		// kill each play a voice line.
		if(m_enableCount)
		{
            if (m_enemiesDeathCount == 2)
            {
                GameInput.SendMessage(Enums.InputMessageID.PlayVO, Enums.VO.TAUNT3);
            }
            else if (m_enemiesDeathCount == 3)
            {
                GameInput.SendMessage(Enums.InputMessageID.PlayVO, Enums.VO.ANTITAUNT3);
            }
            else if (m_enemiesDeathCount > 3)
            {
                GameInput.SendMessage(Enums.InputMessageID.PlayVO, Enums.VO.ANTITAUNT2);
            }
        }
		else
		{
			m_enableCount = true;
		}
		// trigger on enemy kill
		if(m_onEnemyKilledEvent != null)
		{
            m_onEnemyKilledEvent(enemy);
		}
	}

    /// <summary>
    /// Gets enemies close to an enemy
    /// </summary>
    /// <param name="enemy">reference aagainst eneies</param>
    /// <param name="radius">enemy within radius of the specified enemy</param>
    private List<EnemyAI> GetEnemiesCloserToEnemy(EnemyAI enemy, float radius)
	{
		List<EnemyAI> closeEnemies = new List<EnemyAI>();
		for(int index = 0; index < m_enemies.Count; index++)
		{
			// A null entry in m_enemies would throw here, unlike the null checks in
			// TriggerEndOfLevelState and CallEnemies.
			if(m_enemies[index].IsDead)
			{
				continue;
			}
			if(m_enemies[index] == enemy)
			{
				continue;
			}
			float distance = Vector3.Distance(enemy.transform.position, m_enemies[index].transform.position);
			if(distance > radius)
			{
				continue;
			}
			closeEnemies.Add(m_enemies[index]);
		}
		return closeEnemies;
	}

	/// <summary>
	/// Sort enemies from closer to farther to the player
	/// </summary>
	/// <param name="first">first enemy</param>
	/// <param name="second">second enemy</param>
	private static int CompareByDistance(EnemyAI first, EnemyAI second)
	{
		float distance1 = Vector3.Distance(m_playerPosition, first.Position);
		float distance2 = Vector3.Distance(m_playerPosition, second.Position);
		return distance1.CompareTo(distance2);
	}

	/// <summary>
	/// Gets the enemies close to player if any
	/// </summary>
	/// <param name="fromPoint">as of now player position</param>
	/// <param name="maximumDistanceFromPlayer">maximum distance from which enenmies are closer</param>
	/// <returns>close enemies indices</returns>
	private static List<int> GetCloseEnemies(Vector3 fromPoint, float maximumDistanceFromPlayer)
	{
		// Sorting m_enemies in place changes every stored index, so any index list built before
		// this sort no longer matches; m_closeEnemies is rebuilt right after this in
		// GetCloserEnemy.
		m_enemies.Sort(CompareByDistance);
		List<int> enemies = new List<int>();
		List<int> eligibleEnemiesWOWall = new List<int>();
		List<int> eligibleEnemiesWOWallOrDoor = new List<int>();
		for(int enemy = 0; enemy < m_enemies.Count; enemy++)
		{
			if(m_enemies[enemy].IsDead)
			{
				continue;
			}
			float distance = Vector3.Distance(fromPoint, m_enemies[enemy].transform.position);
			if(distance > maximumDistanceFromPlayer)
			{
				continue;
			}
			// An enemy that fails the door-free test falls to the wall-only test, so the two
			// eligible lists never share an index.
			enemies.Add(enemy);
			// enemies has to be chased without wall or door obstructions
			if(!eligibleEnemiesWOWallOrDoor.Contains(enemy) &&
			   !UtilsGame.HasWallOrDoorObstacle(fromPoint, m_enemies[enemy].transform.position))
			{
				eligibleEnemiesWOWallOrDoor.Add(enemy);
			}
			// enemies without wall obstructions
			else if(!eligibleEnemiesWOWall.Contains(enemy) &&
			        !UtilsGame.HasWallObstacle(fromPoint, m_enemies[enemy].transform.position))
			{
				eligibleEnemiesWOWall.Add(enemy);
			}
		}
		
		// Prefers enemies with no wall or door in the way, then enemies blocked only by a door,
		// then every enemy in range; an empty result means nobody is within
		// maximumDistanceFromPlayer.
		if(eligibleEnemiesWOWallOrDoor.Count == 0)
		{
			if(eligibleEnemiesWOWall.Count == 0)
			{
				return enemies;
			}
			return eligibleEnemiesWOWall;
		}
		return eligibleEnemiesWOWallOrDoor;
	}
}
