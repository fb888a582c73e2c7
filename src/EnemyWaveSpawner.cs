/*
 * Runs enemy waves out of one door. ActivateWave turns on the siren, opens the door and schedules
 * spawning through Unity's Invoke: repeatedly in Loop mode, once in Once mode. Each spawn asks the
 * player manager's enemies manager to spawn the attached EnemiesGroup and tracks every enemy in
 * two lists. Enemies stay in m_spawnedEnemies until they die or are arrested, and in
 * m_enemiesOutOfDoor until they also pass the exit trigger. When m_spawnedEnemies empties,
 * m_onWaveDefeated is raised; when m_enemiesOutOfDoor empties, the door closes once the spawn box
 * is clear. SetPlayerManager must be called before ActivateWave, or nothing happens.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyWaveSpawner : MonoBehaviour
{
    public int m_noofEnemiesPerWave = 5;
    public float m_spawnEnemyInterval = 0.3f;
    public Animator m_sirenLightAnimator;
    public Animator m_doorAnimator;
    public TriggerSendEventOnEnter m_colliderToDetectEnemiesExit;
    public TriggerEnemyInside m_enemyBoxSpawnArea;

    /// <summary>
    /// Loop spawns one group every m_spawnEnemyInterval until the per-wave count is reached; Once
    /// spawns a single group.
    /// </summary>
    public enum SpawnMode
    {
        Once,
        Loop
    }

    public delegate void WaveCompletedEvent(EnemyWaveSpawner spawner);
    public event WaveCompletedEvent m_onWaveCompleted;

    public delegate void WaveDefeatedEvent();
    public event WaveDefeatedEvent m_onWaveDefeated;

    public delegate void WaveSpawnedOnceEnemies(List<EnemyAI> enemies);
    public event WaveSpawnedOnceEnemies m_onWaveSpawnedOnce;

    public SpawnMode m_spawnMode = SpawnMode.Loop;

    // Private attributes
    private List<EnemyAI> m_spawnedEnemies = new List<EnemyAI>();
    /// <summary>
    /// Spawned enemies that have neither crossed the exit trigger nor been defeated; the door
    /// closes when this list empties.
    /// </summary>
    private List<EnemyAI> m_enemiesOutOfDoor = new List<EnemyAI>();
    /// <summary>
    /// Spawn ticks in the current Loop wave, compared with m_currentNoofEnemiesPerWave to end the
    /// wave.
    /// </summary>
    private int m_spawnCount = 0;
    /// <summary>
    /// Size of the group spawned on the latest Loop tick, read by SetTarget.
    /// </summary>
    private int m_noofEnemiesSpawned = 0;
    /// <summary>
    /// Groups per wave: the inspector value, or that value times the latest multiplier.
    /// </summary>
    private int m_currentNoofEnemiesPerWave = 0;
    private AudioClip m_doorAudioClip = null;
    private EnemiesGroup m_enemyGroup = null;
    private PlayerManager m_playerManager = null;
    private PlayerWithGun m_target;
    /// <summary>
    /// Animator parameter IDs, hashed once and shared by all instances.
    /// </summary>
    private static readonly int m_openVar = Animator.StringToHash("Open");
    private static readonly int m_closeVar = Animator.StringToHash("Close");

    #region - Public Methods -

    public void ActivateWave()
    {
        if (m_playerManager == null)
            return;

        m_playerManager.SetEnemyWaveDirectionArrow(transform.position);

        m_target = m_playerManager.GetSelectedPlayer();
        if (m_target == null)
            return;

        // A delayed TurnSirenOff left over from an earlier wave could otherwise fire during this
        // one. It is cancelled and run now so the siren and arrow start from off, and then the
        // arrow is shown again for the new target.
        CancelInvoke("TurnSirenOff");
        TurnSirenOff();

        m_target.ShowWaveArrow(true);

        IsActive = true;
        TurnSirenOn();
        OpenCloseDoor(true);

        // In both modes spawning starts 0.5 s after activation.
        if (m_spawnMode == SpawnMode.Loop)
            InvokeRepeating("Spawn", 0.5f, m_spawnEnemyInterval);
        else
            Invoke("SpawnOnce", 0.5f);
    }

    public void SetPlayerManager(PlayerManager manager)
    {
        m_playerManager = manager;
    }

    public void ApplyEnemyCountPerWaveMultiplier(int multiplier)
    {
        // Built from the inspector value, so multipliers do not compound: 5 with multiplier 3
        // gives 15, and a later multiplier of 2 gives 10, not 30.
        m_currentNoofEnemiesPerWave = m_noofEnemiesPerWave * multiplier;
    }

    public void StopAllSpawning()
    {
        TurnSirenOff();
        // Cancels every pending Invoke on this component: the spawn loop, spawn-box polling and
        // any delayed siren-off.
        CancelInvoke();
    }

    public bool IsActive
    {
        get;
        private set;
    }

    #endregion // Public Methods

    #region - Monobehaviour Functions -

    void OnDestroy()
    {
        // Pending invokes are stopped and the trigger subscription removed, so the trigger no
        // longer calls into this destroyed spawner.
        CancelInvoke();

        if(m_colliderToDetectEnemiesExit != null)
            m_colliderToDetectEnemiesExit.m_onTriggerExitEvent -= OnEnemyExitTrigger;
    }

    void Awake()
    {
        IsActive = false;
        m_currentNoofEnemiesPerWave = m_noofEnemiesPerWave;

        m_enemyGroup = GetComponent<EnemiesGroup>();
        if (m_enemyGroup == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Enemy spawn group", name);
        }

        if (m_colliderToDetectEnemiesExit == null)
        {
            Debug.LogError(string.Format("{0} - Invalid collider to detect enemies exit. - {1}", GetType(), name));
            return;
        }

        // Without this trigger, enemies leave m_enemiesOutOfDoor only when they are defeated.
        m_colliderToDetectEnemiesExit.m_onTriggerExitEvent += OnEnemyExitTrigger;
    }

    #endregion // Monobehaviour Functions

    #region - Private Methods -

    private void Spawn()
    {
        if (m_enemyGroup == null || m_playerManager == null)
            return;

        // The end check runs on the tick after the last group. With 5 groups and a 0.3 s interval,
        // groups spawn from 0.5 s to 1.7 s and the wave completes at 2.0 s. At that point IsActive
        // clears and the siren is turned off 2 s later.
        if(m_spawnCount == m_currentNoofEnemiesPerWave)
        {
            CancelInvoke("Spawn");
            m_spawnCount = 0;
            IsActive = false;
            Invoke("TurnSirenOff", 2.0f);

            if (m_onWaveCompleted != null)
                m_onWaveCompleted(this);
            return;
        }

        m_noofEnemiesSpawned = 0;
        // The tick counts even if the group comes back empty, so empty ticks still use up part of
        // the wave.
        m_spawnCount++;
        List<EnemyAI> enemies = m_playerManager.m_enemiesManager.SpawnGroup(m_enemyGroup);
        if(enemies == null || enemies.Count == 0)
            return;

        m_noofEnemiesSpawned = enemies.Count;
        foreach (EnemyAI enemy in enemies)
        {
            m_spawnedEnemies.Add(enemy);
            m_enemiesOutOfDoor.Add(enemy);
            // These subscriptions send both death and arrest to SendDefeatedEvent.
            enemy.m_onDeath += HandleOnEnemyDead;
            enemy.m_onArrested += HandleOnEnemyArrested;
            enemy.RunGoToFirstWayPoint();
        }
    }

    private void SpawnOnce()
    {
        if (m_enemyGroup == null || m_playerManager == null)
            return;

        m_spawnCount++;
        // Once mode clears the defeat list before spawning, so m_onWaveSpawnedOnce and the later
        // defeat event cover only this group.
        m_spawnedEnemies.Clear();
        List<EnemyAI> spawnedEnemies = m_playerManager.m_enemiesManager.SpawnGroup(m_enemyGroup);
        if (spawnedEnemies == null || spawnedEnemies.Count == 0)
            return;

        foreach (EnemyAI enemy in spawnedEnemies)
        {
            m_spawnedEnemies.Add(enemy);
            m_enemiesOutOfDoor.Add(enemy);
            enemy.m_onDeath += HandleOnEnemyDead;
            enemy.m_onArrested += HandleOnEnemyArrested;
            enemy.RunGoToFirstWayPoint();
        }

        // Only Once mode schedules the siren-off here; Loop does it when the wave completes.
        Invoke("TurnSirenOff", 2.0f);

        if (m_onWaveSpawnedOnce != null)
            m_onWaveSpawnedOnce(m_spawnedEnemies);
    }

    private void SetTarget()
    {
        // A nearest player is chosen only when the pending count equals the latest Loop batch
        // size. One example is the first exit of a batch when no earlier enemies are still
        // pending. Otherwise the previous target is kept. Every tracked enemy then gets that
        // target.
        if (m_enemiesOutOfDoor.Count == m_noofEnemiesSpawned)
        {
            m_target = m_playerManager.GetNearestPlayer(transform.position);
            if (m_target != null)
            {
                m_target.m_onDeath += HandleOnTargetDeath;
            }
        }

        foreach (EnemyAI enemy in m_spawnedEnemies)
        {
            enemy.OverrideTarget(m_target);
        }
    }

    #endregion // Private Methods

    #region - Event Handlers -

    /// <summary>
    /// When the chosen target dies, every enemy still tracked switches to whichever player is
    /// selected.
    /// </summary>
    void HandleOnTargetDeath(BaseCharacter player)
    {
        if(m_spawnedEnemies.Count == 0)
            return;

        if (m_playerManager == null)
            return;

        PlayerWithGun selectedPlayer = m_playerManager.GetSelectedPlayer();
        if (selectedPlayer == null)
            return;

        foreach (EnemyAI enemy in m_spawnedEnemies)
        {
            enemy.OverrideTarget(selectedPlayer);
        }
    }

    void HandleOnEnemyDead(BaseCharacter character)
    {
        // Deaths and arrests count the same toward defeating the wave.
        SendDefeatedEvent((EnemyAI)character);
    }

    void HandleOnEnemyArrested(BaseCharacter character)
    {
        SendDefeatedEvent((EnemyAI)character);
    }

    void TurnSirenOn()
    {
        TurnSirenOnOff(true);
    }

    void TurnSirenOff()
    {
        TurnSirenOnOff(false);

        if(m_target != null)
            m_target.ShowWaveArrow(false);
    }

    #endregion // Event Handlers
    
    #region - Private functions -

    private void TurnSirenOnOff(bool on)
    {
        if (m_sirenLightAnimator == null)
            return;

        // Both parameters are cleared first, so only the requested one is set afterwards.
        m_sirenLightAnimator.SetBool("On", false);
        m_sirenLightAnimator.SetBool("Off", false);

        if (on)
            m_sirenLightAnimator.SetTrigger("On");
        else
            m_sirenLightAnimator.SetTrigger("Off");
    }

    private void SendDefeatedEvent(EnemyAI enemy)
    {
        // A defeated enemy also leaves the door list, so an enemy killed before reaching the exit
        // still lets the door close.
        OnEnemyOutOfDoor(enemy);

        // Once the list is empty, later deaths return here and do not raise m_onWaveDefeated
        // again.
        if (m_spawnedEnemies.Count == 0)
            return;

        if(m_spawnedEnemies.Contains(enemy))
            m_spawnedEnemies.Remove(enemy);

        if (m_spawnedEnemies.Count == 0 && m_onWaveDefeated != null)
        {
            m_onWaveDefeated();
        }
    }

    private void OnEnemyExitTrigger(Collider other)
    {
        // Colliders without an EnemyAI on the same object are ignored.
        EnemyAI enemy = other.GetComponent<EnemyAI>();
        if (enemy == null)
            return;
        
        // SetTarget runs before the removal, so its count check still sees this enemy as pending.
        SetTarget();
        OnEnemyOutOfDoor(enemy);
    }

    private bool OpenCloseDoor(bool open)
    {
        if (m_doorAnimator == null)
            return false;

        m_doorAnimator.SetBool(m_openVar, false);
        m_doorAnimator.SetBool(m_closeVar, false);

        // The door clip is picked once and reused for every later open; only opening plays it.
        if (m_doorAudioClip == null)
            m_doorAudioClip = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Objects, 4);

        if (open)
        {
            UtilsAudio.PlaySingleClip(AudioPrefabAsset.PrefabType.SingleHit, m_doorAudioClip,
                                      m_doorAnimator.transform.position,
                                      m_doorAnimator.transform.rotation);
            m_doorAnimator.SetTrigger(m_openVar);
        }
        else
            m_doorAnimator.SetTrigger(m_closeVar);

        return true;
    }

    private void OnEnemyOutOfDoor(EnemyAI enemy)
    {
        if (m_enemiesOutOfDoor.Contains(enemy))
            m_enemiesOutOfDoor.Remove(enemy);

        // With nothing pending the door closes at once, unless the spawn box still holds enemies.
        // In that case the box is polled every second, starting after 0.5 s.
        if (m_enemiesOutOfDoor.Count == 0)
        {
            if (m_enemyBoxSpawnArea != null)
            {
                if (!m_enemyBoxSpawnArea.HasEnemies())
                {
                    OpenCloseDoor(false);
                }
                else
                {
                    InvokeRepeating("CheckForEnemiesInsideSpawnerBox", 0.5f, 1.0f);
                }
            }
            else
            {
                OpenCloseDoor(false);
            }
        }
    }

    /// <summary>
    /// Closes the door and stops polling once the box is empty or missing.
    /// </summary>
    private void CheckForEnemiesInsideSpawnerBox()
    {
        if (m_enemyBoxSpawnArea != null && m_enemyBoxSpawnArea.HasEnemies())
            return;

        OpenCloseDoor(false);
        CancelInvoke("CheckForEnemiesInsideSpawnerBox");
    }

    #endregion // Private functions
}
