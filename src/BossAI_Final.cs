/*
 * Runs the final boss fight in stages. While the boss patrols, destruction events from the
 * destructible groups show two progress texts and, at total destruction, hide the level object and
 * after 1.8 seconds set the boss chasing the selected player with its shield down. Counted hits
 * cost a third of starting health, the third one all that remains; a surviving boss spawns a
 * larger enemy wave and runs, shielded with m_canHandleDamage off, to the run point furthest from
 * the player. Once there and the wave is defeated it chases again; at zero health it is marked
 * defeated and the level's end effect plays.
 */
using System.Collections.Generic;
using UnityEngine;


public class BossAI_Final : EnemyAI
{
    /// <summary>
    /// Fight phase that decides how hits, destruction events and recovery from knockback are
    /// handled.
    /// </summary>
    private enum BossFightStage
    {
        WayPointsMove,
        PrepareForFight,
        TargetPlayer,
        RunToPoint,
        HiddenPointIdle,
        Defeated,
    }

    public GameObject m_protectiveShield;
    /// <summary>
    /// Base for wave growth: each run away passes m_runAwayCount times this, so with 2 the first
    /// run passes 2 and the second 4.
    /// </summary>
    public int m_enemiesPerWaveMultiplier = 2;

    private List<BossRunPoint> m_goToPoints = new List<BossRunPoint>();

    private bool m_waveCompleted = false;
    /// <summary>
    /// Hits taken since the last counted hit; below three, shots other than grenades are ignored.
    /// </summary>
    private int m_noofHitsOnWave = 0;
    private int m_runAwayCount = 0;
    /// <summary>
    /// How many of the two progress texts have been shown, so each shows once and in order.
    /// </summary>
    private int m_displayTextCount = 0;
    /// <summary>
    /// Counted hits while chasing; the first two deal a third of health each, later ones all that
    /// is left.
    /// </summary>
    private int m_noofWaveDefeated = 0;

    /// <summary>
    /// Set in Start; with an initial health of 300 each of the first two counted hits deals 100.
    /// </summary>
    private float m_thirdOfInitialHealth = 0.0f;

    private BossFightStage m_bossStage = BossFightStage.WayPointsMove;
    private PlayerManager m_playerManager = null;
    private BossDisplayText m_bossTextEffect = null;
    private StageDestructibleGroups m_destructibleGroupsStage = null;
    private EnemyWavesManager m_enemyWaveManager = null;
    private BossLevelScript m_bossLevelScript = null;

	/// <summary>
	/// Melee never harms the boss: health is untouched and false is returned.
	/// </summary>
	public override bool ApplyMeleeDamage(float damage, Vector3 damagePoint, bool updateScore)
	{
        return false;
	}

    public override void ApplyDamage(bool deathByGrenade, BaseCharacter shooter, float damage, Vector3 damagePoint)
    {
        m_noofHitsOnWave += 1;
        // Grenades count at once; other hits return until the third, and since the counter resets
        // only after a surviving counted hit, later calls pass straight through until then.
        if (!deathByGrenade && m_noofHitsOnWave < 3) //3 shots to defeat
            return;

        // First two counted hits: a third of starting health, passed on as a non-grenade hit;
        // after that the whole remaining health.
        if (m_noofWaveDefeated <= 1)
        {
            damage = m_thirdOfInitialHealth;
            deathByGrenade = false;
        }
        else
        {
            damage = m_health.Value;
        }

        base.ApplyDamage(deathByGrenade, shooter, damage, damagePoint);

        // Runs after the base damage so OnHit sees the updated health when choosing between defeat
        // and running away.
        OnHit();
    }

    protected override void UpdatePatrolState()
    {
        // Make sure we have a valid vision component.
        if (m_vision == null || m_navmeshController == null)
            return;

        // If we have reached our destination, go into our idle state.
        if (m_navmeshController.GetReachedDestination() && !m_navmeshController.PathPending)
        {
            TriggerPatrolIdleState();
        }
    }

    protected override void UpdatePatrolIdleState()
    {
        // If we don't have any waypoints, or have waid long enough,
        // trigger our patrol state again.
        // (This will cause the AI to seek a new destination to travel towards.)
        if (m_patrolWayPoints == null || m_patrolWayPoints.Count == 0)
        {
            TriggerPatrolState();
            return;
        }

        float t = Time.time - m_timer;
        if (t >= m_patrolWaitTime)
        {
            TriggerPatrolState();
        }
    }

    protected override void UpdateIdleState()
    {
        // Set by the wave-defeated event; it is checked here because the boss goes idle on
        // reaching its run point, so the fight resumes only once it has arrived and the wave is
        // gone.
        if (m_waveCompleted)
        {
            DisplayBossText("HUD_BOSS_FINAL_ATTACK");
            TriggerTargetPlayerStage();
            m_waveCompleted = false;
            // Unsubscribe so waves defeated later no longer set the flag until the next run away
            // subscribes again.
            if(m_enemyWaveManager != null) m_enemyWaveManager.m_onWaveDefeatedEvent -= HandleOnWaveDefeated;
            m_canHandleDamage = true;
        }
    }

	protected override void TriggerGoToPointState()
	{
        if (IsDead)
            return;

        m_canHandleDamage = false; // Cant take damage when running?
        // Drops the player as target so the chase stops while it flees.
        OverrideTarget(null);
        m_bossStage = BossFightStage.RunToPoint;

        m_currentNavState = States.GoToPoint;
        SetIndicatorActive(true);
        SetAlertIndicatorActive(false);
        m_navmeshController.Rotate = true;
        // Heads for the point furthest from the selected player; if none is found no destination
        // is set.
        SetGoToDestination();
        m_currentSpeed = m_chaseSpeed;
        m_navmeshController.SetSpeed(m_currentSpeed);
        SetProtectiveSphereEnabled(true);
        // Subscribes so a defeated wave sets m_waveCompleted for UpdateIdleState to act on.
        if(m_enemyWaveManager != null)
            m_enemyWaveManager.m_onWaveDefeatedEvent += HandleOnWaveDefeated;
	}

    protected override void UpdateGoToPointState()
    {
        // Make sure we have a valid navmesh controller.
        if (m_navmeshController == null)
            return;

        // Check if we have reached our destination.
        if (m_navmeshController.GetReachedDestination() && !m_navmeshController.PathPending)
        {
            // Going idle here hands control to UpdateIdleState, which waits for the wave to be
            // defeated.
            TriggerIdleState();
        }
    }

    protected override void GoToStateAfterHitOrKnocked()
    {
        // After a hit or knockback, resume chasing or running according to the stage; in other
        // stages the state is only logged.
        if (m_bossStage == BossFightStage.TargetPlayer)
            TriggerTargetPlayerStage();
        else if (m_bossStage == BossFightStage.RunToPoint)
            TriggerGoToPointState();
        else
            Debug.Log(m_bossStage + " NAV STAGE " + m_currentNavState);
    }

    void OnDestroy()
    {
        CancelInvoke();
        if (m_destructibleGroupsStage != null)
        {
            m_destructibleGroupsStage.m_onDamagedEvent -= HandleOnPercentageDamagedReachedEvent;
        }
    }

    void Awake()
    {
        InitialiseOnAwake();

		m_destructibleGroupsStage = FindObjectOfType<StageDestructibleGroups>();
		if (m_destructibleGroupsStage == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "Destructible Groups Stage", name);
		}
        else
        {
            // Destruction progress drives the patrol phase; OnDestroy removes this handler.
            m_destructibleGroupsStage.m_onDamagedEvent += HandleOnPercentageDamagedReachedEvent;
        }

        m_bossTextEffect = FindObjectOfType<BossDisplayText>();
        if (m_bossTextEffect == null)
        {
            UtilsErrors.ThrowNullRefException(m_scriptName, "Enemy text hud effects", name);
        }

        m_playerManager = FindObjectOfType<PlayerManager>();
        if (m_playerManager == null)
        {
            UtilsErrors.ThrowError(m_scriptName, "Failed to find Boss Go To Points.", name);
        }

        m_enemyWaveManager = FindObjectOfType<EnemyWavesManager>();
        if (m_enemyWaveManager == null)
        {
            UtilsErrors.ThrowError(m_scriptName, "Failed to find Enemy Wave Manager script in the scene.", name);
        }

        m_bossLevelScript = FindObjectOfType<BossLevelScript>();
        if(m_bossLevelScript == null)
        {
            UtilsErrors.ThrowError(m_scriptName, "Failed to find Boss Level script in the scene.", name);
        }

        var bossRunPoints = FindObjectsOfType<BossRunPoint>();
		for (int i = 0; i < bossRunPoints.Length; ++i)
		{
            if (bossRunPoints[i] == null)
                continue;
		    m_goToPoints.Add(bossRunPoints[i]);
		}

		if (m_goToPoints.Count == 0)
		{
            UtilsErrors.ThrowError(m_scriptName, "Failed to find Boss Go To Points.", name);
		}
    }

    void Start()
    {
        m_thirdOfInitialHealth = m_health.m_initialHealth / 3.0f;
    }

    bool IsPercentage(float valueToCheck, float min, float max)
    {
        if (valueToCheck >= min && valueToCheck <= max)
            return true;
        return false;
    }

    void HandleOnPercentageDamagedReachedEvent(float percentage)
    {
        // Destruction events only matter while the boss still patrols; once the fight is prepared
        // they return here.
        if (m_bossStage != BossFightStage.WayPointsMove)
            return;

        // Texts go in order: the first needs 20 to 35 inclusive, the second 45 to 60 with the
        // first already shown. Any other value falls to the total-destruction check, e.g. 50
        // before the first text has shown.
        if(m_displayTextCount == 0 && IsPercentage(percentage, 20, 35))
        {
            m_displayTextCount += 1;
            DisplayBossText("HUD_BOSS_FINAL_STAGE_1");
        }
        else if(m_displayTextCount == 1 && IsPercentage(percentage, 45, 60))
        {
            m_displayTextCount += 1;
            DisplayBossText("HUD_BOSS_FINAL_STAGE_2");
        }
        else if (m_destructibleGroupsStage.HasReachedTotalPercentageOfDestruction())
        {
            if(m_bossLevelScript != null)
            {
                m_bossLevelScript.HideObject();
            }
            
            // Changing the stage here makes later destruction events return early, so this runs
            // once.
            TriggerPrepareForFightStage("HUD_BOSS_FINAL_STAGE_3");
        }
    }

    void Update()
    {
        if (m_dead)
            return;
        
        m_navmeshController.SetRotationSpeed(10);
        MainEnemyUpdate();
    }

    void FixedUpdate()
    {
        FixedUpdateEnemy();
    }

    void DisplayBossText(string key)
    {
        if (m_bossTextEffect == null)
            return;

        m_bossTextEffect.SetText(key);
        m_bossTextEffect.ShowText();
    }

    void TriggerPrepareForFightStage(string displayTextKey)
    {
        if (m_bossStage == BossFightStage.PrepareForFight)
            return;

        m_bossStage = BossFightStage.PrepareForFight;
        DisplayBossText(displayTextKey);

        // Delayed call by method name; OnDestroy's CancelInvoke drops it if the boss is destroyed
        // first.
        Invoke("TriggerTargetPlayerStage", 1.8f);
    }

    void TriggerTargetPlayerStage()
    {
        if (m_playerManager == null)
            return;

        var player = m_playerManager.GetSelectedPlayer();
        if (player == null)
            return;

        // Each time the chase starts the boss subscribes to the player's death, letting
        // HandleTargetDeath retarget.
        player.m_onDeath += HandleTargetDeath;
        m_bossStage = BossFightStage.TargetPlayer;
        OverrideTarget(player);
        SetProtectiveSphereEnabled(false);
        TriggerChaseState();
    }

    void HandleTargetDeath(BaseCharacter character)
    {
        if (m_bossStage != BossFightStage.TargetPlayer)
            return;

        // what happens if the player that died was used as a target, maybe we should find another player    
        var player = m_playerManager.GetSelectedPlayer();
        if (player == null)
            return;

        // Retargets whoever is selected now and restarts the chase, as long as a player is
        // available.
        OverrideTarget(player);
        TriggerChaseState();
    }

    void TriggerDefeated()
	{
        if (m_bossStage == BossFightStage.Defeated)
            return;

        m_bossStage = BossFightStage.Defeated;
    }

    BossRunPoint GetFurthestPointFromTarget()
    {
		if (m_goToPoints.Count == 0)
		{
			return null;
		}

        // If we don't have a player manager something is wrong. In this case get a random go to point
		if (m_playerManager == null)
		{
			int randomPointIndex = UnityEngine.Random.Range(0, m_goToPoints.Count);
			return m_goToPoints[randomPointIndex];
		}

        var playerWithGun =  m_playerManager.GetSelectedPlayer();
        // No selected player means no point and so no new destination.
        if (playerWithGun == null)
        {
            return null;
        }
        var playerPosition = playerWithGun.Position;

        // -1 marks no point seen yet; distances are never negative, so the first non-null point is
        // taken and later ones replace it only if strictly further, e.g. distances 5, 12, 12 pick
        // the first 12.
        float furtherDistance = -1.0f;
        BossRunPoint furthestPoint = null;
		foreach (var point in m_goToPoints)
		{
            if (point == null)
                continue;
            var pointDistance = Vector3.Distance(point.Position, playerPosition);
            if (furtherDistance == -1.0f)
            {
                furtherDistance = pointDistance;
                furthestPoint = point;
            }
            else if (pointDistance > furtherDistance)
            {
                furtherDistance = pointDistance;
                furthestPoint = point;
            }
		}
        return furthestPoint;
    }

    void IncreaseEnemiesPerWave(int multiplier)
    {
        if (m_enemyWaveManager == null)
            return;
        // Enlarges the wave size, then starts a wave at once.
        m_enemyWaveManager.ApplyEnemyCountPerWaveMultiplier(multiplier);
        m_enemyWaveManager.TriggerWave();
    }

    void HandleOnWaveDefeated()
    {
        m_waveCompleted = true;
    }

	void SetGoToPoint()
	{
        m_runAwayCount += 1;

        TriggerIdleState(); 
        IncreaseEnemiesPerWave(m_runAwayCount * m_enemiesPerWaveMultiplier); //increase by number of hits on boss
        DisplayBossText("HUD_BOSS_FINAL_TAKING_HIT");

        m_canHandleDamage = false; // now boss can be knocked and play takes damage?
        TriggerGoToPointState();
    }

    void SetProtectiveSphereEnabled(bool enabled)
    {
        if (m_protectiveShield == null)
            return;
        m_protectiveShield.SetActive(enabled);
    }

    void SetGoToDestination()
    {
        var point = GetFurthestPointFromTarget();
        if (point == null)
            return;
        SetDestination(point.Position);
    }

    void OnHit()
    {
        if (m_health == null)
            return;

        // Hits outside the chase, such as while running or patrolling, do not advance the fight.
        if (m_bossStage != BossFightStage.TargetPlayer)
            return;

        m_noofWaveDefeated += 1;

        // health is now 0 so the enemy will die
        if (m_health.IsDead)
        {
            TriggerDefeated();

            if (m_bossLevelScript != null)
            {
                m_bossLevelScript.TriggerEndOfLevelEffect();
            }
        }
        else
		{
            SetGoToPoint();
            // Reset so the next chase again needs three shots, or a grenade, before damage counts.
            m_noofHitsOnWave = 0;
		}
    }
}
