/*
 * Runs a countdown in which a civilian must be rescued. The stage completes when the linked
 * trigger raises its actions event, and fails when time runs out or the civilian dies, reloading
 * the first section of the level three seconds later. The remaining time and the names of spawn
 * points whose enemies were arrested or killed are static, so they survive scene loads until
 * ResetTime clears them, which LoadFirstSection does. Awake hands those name lists to the enemies
 * manager and subscribes to its arrest and kill events, and once the main enemy group is defeated
 * a later group is spawned.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageRescueUnderTime : StageBase
{	
    public float m_initialTimeInSeconds = 120f;	
    public float m_percentageTimeToScaleText = 10;
    public LocalisedText m_timerText = null;
    public ScaleUpDown m_scaleUpDown = null;	
    public ObjectiveCompletedEffect m_timeIsUpEffect = null;
    public ObjectiveCompletedEffect m_civilianKilledEffect = null;
    public Trigger_Actions m_trigger = null;
	public CivilianAI m_civilianToRescue = null;
    public EnemiesGroup m_mainEnemiesGroup = null;
    public TriggerEnemyGroupSpawn m_laterEnemiesGroupSpawner = null;

	private bool m_stopTimer = false;	
    private bool m_triggeredScale = false;
	private float m_timePercentageValue = 0;		
    private LoadingScreen m_loadingScreen = null;
    private LevelStages m_levelStages = null;
    private PlayerManager m_playerManager = null;    
    private AudioSource m_timeAudioSource = null;  

    /// <summary>
    /// Zero means unset: Awake then starts from m_initialTimeInSeconds, while any other value
    /// carries on from the previous scene.
    /// </summary>
    private static float m_currentTimeValue = 0f;
    private static List<string> m_spawnPointsArrested = new List<string>();
    private static List<string> m_spawnPointsDead = new List<string>();

    public static void ResetTime() {
        m_currentTimeValue = 0f;
        m_spawnPointsArrested.Clear();
        m_spawnPointsDead.Clear();
    }
	
    void OnDestroy()
    {
        CancelInvoke();
		if (m_trigger != null) { m_trigger.m_onTriggerActionsEvent -= HandleOnTriggerActionsEvent; }
        if (m_civilianToRescue != null) { m_civilianToRescue.m_onDeath -= HandleCivilianDeath; }
        if (m_playerManager != null && m_playerManager.m_enemiesManager != null) {
            m_playerManager.m_enemiesManager.m_onEnemyArrestedEvent -= HandleOnEnemyArrestedEvent;
            m_playerManager.m_enemiesManager.m_onEnemyKilledEvent -= HandleOnEnemyKilledEvent;
        }
	}
	
    void Awake()
    {                        
        InitialiseOnAwake();
        if (m_trigger == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Trigger Actions script", name);
        }
        else {
            m_trigger.m_onTriggerActionsEvent += HandleOnTriggerActionsEvent;
        }
        if (m_currentTimeValue == 0f) { m_currentTimeValue = m_initialTimeInSeconds; }
		if (m_timerText == null) {
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Timer Localised Text", name);
		}
        m_loadingScreen = FindObjectOfType<LoadingScreen>();
		if (m_loadingScreen == null) {
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Loading Screen script", name);
		}
        m_playerManager = FindObjectOfType<PlayerManager>();
        if (m_playerManager == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Player Manager", name);
        }
        else if (m_playerManager.m_enemiesManager != null) {
            m_playerManager.m_enemiesManager.m_onEnemyArrestedEvent += HandleOnEnemyArrestedEvent;
            m_playerManager.m_enemiesManager.m_onEnemyKilledEvent += HandleOnEnemyKilledEvent;
            // These lists are filled by the arrest and kill handlers below and are static, so on a
            // reload the manager receives the spawn points recorded before it.
            m_playerManager.m_enemiesManager.SetArrestedOnAwakeSpawnEnemiesOnPoints(m_spawnPointsArrested);
            m_playerManager.m_enemiesManager.SetDeadOnAwakeSpawnEnemiesOnPoints(m_spawnPointsDead);
        }
		if (m_timeIsUpEffect == null) {
			UtilsErrors.ThrowNullRefException(this.GetType().Name, "Time Is Up effect", name);
		}
        if (m_scaleUpDown == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Scale up down script", name);
        }
        else {
            m_timeAudioSource = m_scaleUpDown.GetComponent<AudioSource>();
        }
        if (m_civilianToRescue == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Civilian AI to rescue", name);
        }
        else {
            m_civilianToRescue.m_onDeath += HandleCivilianDeath;
        }        
        if (m_civilianKilledEffect == null) {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Civilian Killed effect", name);
        }          
        m_levelStages = FindObjectOfType<LevelStages>();
        if (m_levelStages == null) {
                UtilsErrors.ThrowNullRefException(this.GetType().Name, "Level Stages script", name);
        }
        // Threshold below which the timer text starts scaling; with 120 seconds and 10 percent it
        // is 12 seconds.
        m_timePercentageValue = m_initialTimeInSeconds * (m_percentageTimeToScaleText / 100f);

        // The defeat handler is attached only when there is a later group to spawn.
        if (m_mainEnemiesGroup != null && m_laterEnemiesGroupSpawner != null) {            
            m_mainEnemiesGroup.m_onAllEnemiesKilled += HandleOnAllInitialEnemiesDefeated;
        }
    }	
	
	void Start() {
        SetHudActive();
	}

    void Update()
    {
		// m_stopTimer is set by completion, by time-up and by civilian death, so after any of them
		// the countdown and its outcomes stop.
		if (m_stopTimer) { return; }
		
		if (m_timerText == null) { return; }
		
		// This is checked before the frame's decrement, so the frame that clamps the time to zero
		// still shows 0:00 and the time-up branch runs on the next frame. Unlike a civilian death,
		// this path does not mark the mission failed.
		if (m_currentTimeValue <= 0)
		{
            m_stopTimer = true;
			if(m_timeIsUpEffect != null) { m_timeIsUpEffect.Show(); }
            if (m_scaleUpDown != null) { m_scaleUpDown.StopScale(); }
            if(m_timeAudioSource != null) { m_timeAudioSource.Stop(); }
            if(m_playerManager != null && m_playerManager.m_enemiesManager != null) {
                // Skipped when the player manager has no enemies manager.
                m_playerManager.m_enemiesManager.TriggerEndOfLevelState(false);
            }

            Invoke("LoadFirstSection", 3f);
            return;
		}
		
        // Time runs down only while the game is not paused and user pause is enabled.
        if (!UtilsMenu.IsGamePaused() && GameInput.UserPauseIsEnabled()) { m_currentTimeValue -= Time.deltaTime; }		

        // Fires once, the first time the remaining time reaches the threshold.
        if (!m_triggeredScale && m_currentTimeValue <= m_timePercentageValue && m_scaleUpDown != null) {
            if (m_timeAudioSource != null) { m_timeAudioSource.Play(); }
			m_scaleUpDown.TriggerScaleUp();
            m_triggeredScale = true;
		}

		m_currentTimeValue = Mathf.Clamp(m_currentTimeValue, 0f, m_initialTimeInSeconds);
        
        // Whole seconds are shown as minutes and two-digit seconds, so 125.7 becomes 2:05.
        string timer = string.Format("{0}:{1:00}", ((int)m_currentTimeValue / 60), ((int)m_currentTimeValue % 60));
        m_timerText.FormatText(timer);
    }

    void HandleOnTriggerActionsEvent()
    {
		TriggerCompleted();
		m_stopTimer = true;
    }

    void HandleCivilianDeath(BaseCharacter character)
    {
		// Ignored once the stage has completed or time has run out, so a late death cannot fail
		// the mission.
		if (m_stopTimer) { return; }
		m_stopTimer = true;
		if(m_civilianKilledEffect != null) { m_civilianKilledEffect.Show(); }
        if(m_scaleUpDown != null) { m_scaleUpDown.StopScale(); }
		
        if (m_levelStages != null) {
            m_levelStages.SetMissionFailed();
        }
        Invoke("LoadFirstSection", 3f);
    }

    void LoadFirstSection()
    {
        // Without a loading screen, nothing is reset or loaded.
        if (m_loadingScreen == null) { return; }
        // Clearing the static state first means the reloaded section starts with the full time and
        // no remembered spawn points.
        ResetTime();
        GameManager.ReturnToFirstSectionOfCurrentLevel(m_loadingScreen);
    }

    void HandleOnEnemyKilledEvent(EnemyAI enemy) {
        if (enemy == null) { return; }

        EnemySpawnPoint spawnPoint = enemy.GetComponentInParent<EnemySpawnPoint>();
        if (spawnPoint == null) { return; }

        // Spawn points are recorded by name, and at most once each.
        if (m_spawnPointsDead.Contains(spawnPoint.name)) { return; }
        m_spawnPointsDead.Add(spawnPoint.name);
    }

    void HandleOnEnemyArrestedEvent(EnemyAI enemy) {
        if (enemy == null) { return; }

        EnemySpawnPoint spawnPoint = enemy.GetComponentInParent<EnemySpawnPoint>();
        if (spawnPoint == null) { return; }

        if (m_spawnPointsArrested.Contains(spawnPoint.name)) { return; }
        m_spawnPointsArrested.Add(spawnPoint.name);
    }

    /// <summary>
    /// The later group spawns one second after the main group is defeated, using the player manager
    /// found in Awake.
    /// </summary>
    void HandleOnAllInitialEnemiesDefeated() {
        Invoke("SpawnLaterGroup", 1f);
    }

    void SpawnLaterGroup() {
        if (m_laterEnemiesGroupSpawner == null) { return; }
        m_laterEnemiesGroupSpawner.Execute(m_playerManager);
    }    
}
