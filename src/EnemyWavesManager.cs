/*
 * Decides when and where enemy waves start across all EnemyWaveSpawner components in the scene.
 * Start hands each spawner the PlayerManager and forwards each spawner's completed and defeated
 * events through this manager's own events. Waves activate when the initial enemy group is all
 * killed, or, after the brief screen closes, after a fixed delay or a share of the level timer.
 * After activation one wave is spawned, or one every m_delayBetweenWaves seconds, each on a random
 * idle spawner. When the level timer completes, everything stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyWavesManager : MonoBehaviour
{
    public int m_noofMaxEnemiesInLevel = 20;
    public bool m_spawnOnceWave = false;
    public EnemiesGroup m_initialEnemiesGroup;
    public StageSurviveTime m_levelTimer;
    public float m_startWavesAfterTime = 30.0f;
    public float m_percentageOfTimeToActivateWaves = 35; // 0 to 100
    public float m_delayBetweenWaves = 20.0f;
    public ObjectiveCompletedEffect m_waveClearedEffect;
    public DisplayText m_incomingWaveText;

    public delegate void OnWaveCompletedEvent();
    public event OnWaveCompletedEvent m_onWaveCompletedEvent;

    /// <summary>
    /// Uses the same parameterless delegate type as the completed event.
    /// </summary>
    public event OnWaveCompletedEvent m_onWaveDefeatedEvent;

    // Private attributes
    private List<EnemyWaveSpawner> m_waveSpawnerGroups = new List<EnemyWaveSpawner>();
    /// <summary>
    /// Set by ActiveWaves; stops Update from checking the start conditions again.
    /// </summary>
    private bool m_hasActivatedSpawners = false;
    /// <summary>
    /// Turns on periodic spawning in UpdateTimedWaveSpawner. It is cleared by a manual trigger,
    /// CancelAll, level end, or when no player is alive.
    /// </summary>
    private bool m_useWaveTimer = false;
    private float m_startTimer = 0.0f;
    private float m_waveTimer = 0.0f;
    private PlayerManager m_playerManager = null;

    #region - Public Methods -

    public void ApplyEnemyCountPerWaveMultiplier(int multiplier)
    {
        foreach (EnemyWaveSpawner spawner in m_waveSpawnerGroups)
        {
            if (spawner == null)
                continue;
            spawner.ApplyEnemyCountPerWaveMultiplier(multiplier);
        }
    }

    /// <summary>
    /// A manual wave turns off the periodic timer, so further waves need another call or a new
    /// activation.
    /// </summary>
    public void TriggerWave()
    {
        m_useWaveTimer = false;
        SpawnWave();
    }

    public void CancelAll()
    {
        m_useWaveTimer = false;
    }

    #endregion // Public Methods

    #region - Monobehaviour Functions -

    void OnDestroy()
    {
        m_useWaveTimer = false;

        if (m_initialEnemiesGroup != null)
            m_initialEnemiesGroup.m_onAllEnemiesKilled -= HandleOnInitialWaveCompleted;

        if (m_waveSpawnerGroups != null)
        {
            foreach (EnemyWaveSpawner spawner in m_waveSpawnerGroups)
            {
                if (spawner != null)
                {
                    spawner.m_onWaveCompleted -= HandleOnWaveCompleted;
                    spawner.m_onWaveDefeated -= HandleOnWaveDefeated;
                }
            }
        }

        if (m_levelTimer != null)
            m_levelTimer.m_onCompleted -= OnLevelTimeCompleted;
    }

	// Use this for initialization
	void Start () 
    {
        m_hasActivatedSpawners = false;

        if(m_initialEnemiesGroup == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Initial enemy spawn group", name);
        }
        else
        {
            m_initialEnemiesGroup.m_onAllEnemiesKilled += HandleOnInitialWaveCompleted;
        }

        if(m_incomingWaveText == null)
            UtilsErrors.ThrowNullRefException(GetType().Name, "Incoming wave text", name);

        EnemyWaveSpawner[] spawnerGroups = UnityEngine.Object.FindObjectsOfType<EnemyWaveSpawner>();
        for (int index = 0; index < spawnerGroups.Length; ++index)
        {
            if(spawnerGroups[index] == null)
                continue;

            m_waveSpawnerGroups.Add(spawnerGroups[index]);
        }

        if (m_waveSpawnerGroups.Count == 0)
        {
            Debug.LogError(GetType().Name + " - Failed to find any Enemy Wave Spawner scripts in the scene. - " + name);
        }

        m_playerManager = UnityEngine.Object.FindObjectOfType<PlayerManager>();
        if (m_playerManager == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
        }
        else
        {
            foreach (EnemyWaveSpawner spawner in m_waveSpawnerGroups)
            {
                spawner.m_onWaveCompleted += HandleOnWaveCompleted;
                spawner.m_onWaveDefeated += HandleOnWaveDefeated;
                spawner.SetPlayerManager(m_playerManager);
            }
        }

        // Without a level timer the start delay is measured from Start. Started at 2 s with a 30 s
        // delay, waves activate at 32 s or later, once the brief screen has closed.
        if (m_levelTimer == null)
            m_startTimer = Time.time;
        else
            m_levelTimer.m_onCompleted += OnLevelTimeCompleted;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Runs before the activation check, so periodic waves keep coming after activation.
        UpdateTimedWaveSpawner();

        if (m_hasActivatedSpawners)
            return;

        if (!PlayerManager.BriefScreenHasClosed())
            return;

        if (m_levelTimer == null)
        {
            float timer = Time.time - m_startTimer;
            if (timer >= m_startWavesAfterTime)
                ActiveWaves();
        }
        else
        {
            if (m_levelTimer.HasReachedPercentage(m_percentageOfTimeToActivateWaves))
            {
                ActiveWaves();
            }
        }
	}

    #endregion // Monobehaviour Functions

    #region - Level timer callback -

    private void OnLevelTimeCompleted(int index)
    {
        // Stops all wave activity for the level: the timer, the texts and effect, and each
        // spawner's pending invokes, including a spawn loop already under way.
        m_useWaveTimer = false;

        if (m_incomingWaveText != null)
            m_incomingWaveText.HideText();

        if (m_waveClearedEffect != null)
            m_waveClearedEffect.gameObject.SetActive(false);

        foreach (EnemyWaveSpawner spawner in m_waveSpawnerGroups)
        {
            if (spawner == null)
                continue;

            spawner.StopAllSpawning();
        }
    }

    #endregion // Level timer callback

    #region - Event Handlers -

    private void HandleOnWaveDefeated()
    {
        if (m_onWaveDefeatedEvent != null)
            m_onWaveDefeatedEvent();

        if (m_waveClearedEffect != null)
            m_waveClearedEffect.Show();
    }

    private void HandleOnWaveCompleted(EnemyWaveSpawner spawner)
    {
        if (m_onWaveCompletedEvent != null)
            m_onWaveCompletedEvent();
    }

    private void HandleOnInitialWaveCompleted()
    {
        ActiveWaves();
    }

    #endregion // Event Handlers

    #region - Private Methods -

    private void ActiveWaves()
    {
        // Calling this again spawns another wave in once mode, or restarts the delay otherwise.
        m_hasActivatedSpawners = true;
        if (m_spawnOnceWave)
        {
            SpawnWave();
        }
        else
        {
            m_useWaveTimer = true;
            // The first periodic wave comes a full m_delayBetweenWaves after activation, not at
            // once.
            m_waveTimer = Time.time;
        }
    }

    private void UpdateTimedWaveSpawner()
    {
        if (!m_useWaveTimer)
            return;

        float timer = Time.time - m_waveTimer;
        if(timer >= m_delayBetweenWaves)
        {
            // The timer resets before SpawnWave, so a wave skipped for the enemy cap or for lack
            // of an idle spawner waits a full delay. With a 20 s delay, the next attempt comes 20
            // s later.
            m_waveTimer = Time.time;
            SpawnWave();
        }
    }

    private void SpawnWave()
    {
        if(m_playerManager == null)
            return;

        // At or above the level cap the wave is skipped, but the periodic timer stays on.
        if (m_playerManager.m_enemiesManager.NoofEnemies >= m_noofMaxEnemiesInLevel)
            return;

        // With no players alive, periodic spawning stops until waves are activated again.
        if (m_playerManager.GetNoofPlayersAlive() == 0)
        {
            m_useWaveTimer = false;
            return;
        }

        // Only spawners not in the middle of a wave are candidates, picked uniformly. With idle
        // spawners at indices 1 and 3, Random.Range(0, 2) picks one of the two.
        List<int> inactiveSpawners = new List<int>();
        for(int index = 0; index < m_waveSpawnerGroups.Count; ++index)
        {
            if(m_waveSpawnerGroups[index].IsActive)
                continue;

            inactiveSpawners.Add(index);
        }

        if(inactiveSpawners.Count == 0)
            return;

        // The incoming-wave text shows only when a spawner will actually be activated.
        if (m_incomingWaveText != null)
            m_incomingWaveText.ShowText();

        int randWaveIndex = UnityEngine.Random.Range(0, inactiveSpawners.Count);
        m_waveSpawnerGroups[inactiveSpawners[randWaveIndex]].ActivateWave();        
    }

    #endregion // Private Methods
}
