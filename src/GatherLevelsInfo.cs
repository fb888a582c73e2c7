/*
 * Walks through every level and sub-part scene in turn to measure score totals, surviving scene
 * loads through DontDestroyOnLoad. Start picks the level list and loads the main scene. Each
 * OnLevelWasLoaded then scores the loaded scene unless it is the main scene and calls
 * LoadNextLevel, which loads the next sub-part of the current level or, once those run out, totals
 * the finished level and loads the next one. Scores are stored through UtilsGame keyed by
 * GameManager.CurrentlyPlayingLevel, so GameManager's level fields are updated alongside each
 * load.
 */
using UnityEngine;
using System.Collections.Generic;

public class GatherLevelsInfo : MonoBehaviour 
{
    /// <summary>
    /// When set, only the optional levels are visited instead of the main level list.
    /// </summary>
    public bool m_calculateExtraLevelsOnly;

    List<string> m_levelNames;
	string m_mainSceneName;

    /// <summary>
    /// -1 means no level has been visited yet; m_currentSubPartIndex is -1 while the level's own
    /// scene is loaded and counts sub-parts after that.
    /// </summary>
    int m_currentIndex = -1;
    int m_currentSubPartIndex = -1;
    static int m_noofLevels = 0;

    private void Start ()
    {
		DontDestroyOnLoad (this);
        // The list is fetched only when it is empty, and m_noofLevels is only updated here.
        if (m_levelNames == null || m_levelNames.Count == 0)
        {
            if (m_calculateExtraLevelsOnly)
            {
                m_levelNames = UtilsGame.GetOptionalLevelNames();
            }
            else
            {
                m_levelNames = UtilsGame.GetLevelNames();
            }
            m_noofLevels = m_levelNames.Count;
        }

		m_mainSceneName = UtilsGame.GetMainSceneName ();

        Debug.Log("START (" + m_noofLevels + ")");

        UnityEngine.Application.LoadLevel (m_mainSceneName);
	}

    /// <summary>
    /// Example with one level L whose sub-parts are [S1, S2]: main scene, then L (index 0, sub-part
    /// -1), S1, then S2. After S2, sub-part index 2 reaches the count, L's total is calculated, and
    /// index 1 equals the level count, so the walk stops.
    /// </summary>
    private void LoadNextLevel()
    {
        int nextIndex = m_currentIndex;
        string nextLevelName = null;
        if (m_currentIndex == -1)
        {
            //first level
            nextIndex = m_currentIndex + 1;
        }
        else
        {
            //get sub-part
            nextLevelName = m_levelNames[m_currentIndex];
            LevelInfo info = UtilsGame.GetLevelInfo(nextLevelName);
            if (info == null)
            {
                Debug.LogError("Failed to find info for level " + nextLevelName);
                return;
            }

            int subPartIndex = m_currentSubPartIndex + 1;
            if (subPartIndex >= info.m_subParts.Count)
            {
                nextIndex = m_currentIndex + 1;
            }
            else
            {
                m_currentSubPartIndex++;
                nextLevelName = info.m_subParts[subPartIndex].m_sceneFilename;
                GameManager.CurrentlyPlayingLevel = nextLevelName;
                GameManager.SubPart = nextLevelName;
                UnityEngine.Application.LoadLevel(nextLevelName);
                return;
            }
        }

        // Runs on each move to a new level, totalling the level just finished; on the first move
        // it uses whatever CurrentLevel already holds.
        if (!string.IsNullOrEmpty(GameManager.CurrentLevel))
        {
            UtilsGame.CalculateTotalLevelScore(GameManager.CurrentLevel);
        }

        if (nextIndex >= m_noofLevels)
        {
            Debug.Log("NO LEVEL TO LOAD");
        }
        else
        {
            // The sub-part index is reset so that the new level's sub-parts start from 0.
            m_currentIndex = nextIndex;
            m_currentSubPartIndex = -1;
            nextLevelName = m_levelNames[m_currentIndex];
            UnityEngine.Application.LoadLevel(nextLevelName);

            GameManager.CurrentlyPlayingLevel = nextLevelName;
            GameManager.CurrentLevel = nextLevelName;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        Debug.Log("Loaded Level: " + UnityEngine.Application.loadedLevelName);
		
		// The main scene has nothing to measure, but the walk still continues from it.
		if (!UtilsText.CompareStrings (UnityEngine.Application.loadedLevelName, m_mainSceneName)) 
		{
			CalculateLevelScore ();
		}

        LoadNextLevel();
    }

    private int GetEnemiesScore()
    {
        PlayerManager playerManager = FindObjectOfType<PlayerManager>();

        EnemiesManager enemiesManager = null;
        if (playerManager == null)
        {
            Debug.LogError("Failed to find players manager");
        }
        else
        {
            enemiesManager = playerManager.m_enemiesManager;
        }
        
        if (enemiesManager == null)
        {
            Debug.LogError("Failed to find enemies manager");
        }
        else if(enemiesManager.NoofSpawnPoints == 0)
        {
            Debug.LogError("No enemies found");
        }
        else
        {
            // The base count is one enemy per spawn point.
            int totalEnemies = enemiesManager.NoofSpawnPoints;

            EnemyWavesManager weaveManager = FindObjectOfType<EnemyWavesManager>();
            StageSurviveTime stageCompleteTime = FindObjectOfType<StageSurviveTime>();
            // Extra wave enemies are counted only when a stage time and a wave manager exist and
            // the waves spawn repeatedly.
            if (weaveManager != null && stageCompleteTime != null && !weaveManager.m_spawnOnceWave)
            {
                //calculate the enemies spawned in the waves
                int enemiesSpawnedPerWave = 0; 
                EnemyWaveSpawner[] waves = FindObjectsOfType<EnemyWaveSpawner>();
                if (waves != null)
                {
                    foreach (EnemyWaveSpawner wave in waves)
                    {
                        if (wave == null)
                        {
                            continue;
                        }

                        enemiesSpawnedPerWave += wave.m_noofEnemiesPerWave;
                    }
                }

                if (enemiesSpawnedPerWave > 0)
                {
                    //now using the force complete time determine how many waves could have been executed
                    float variableLengthToConsider = Mathf.Clamp(stageCompleteTime.m_levelTimeInSeconds - weaveManager.m_startWavesAfterTime, 1, 1000);
                    float timeBetweenWaves = Mathf.Clamp(weaveManager.m_delayBetweenWaves, 1, 1000);
                    int noofWaves = Mathf.Clamp(Mathf.FloorToInt(variableLengthToConsider / timeBetweenWaves) - 5, 0, 15);
                    
                    //round down to nearest wave and make it bonus for extra length complete
                    totalEnemies += (noofWaves * enemiesSpawnedPerWave);
                }
            }

            int score = ScoreManager.GetEnemyKillScore() * totalEnemies;
            return score;
        }
        // A missing manager or zero spawn points give a score of 0 after logging an error.
        return 0;
    }
    
    /// <summary>
    /// Totals the initial destructible health, fracture chunks and door count found in the loaded
    /// scene, together with the enemy score.
    /// </summary>
    private void CalculateLevelScore()
    {
		LevelInfoScore score = new LevelInfoScore ();
        score.m_totalEnemiesScore = GetEnemiesScore();
        
        DestructibleMeshSwap[] destructibles = FindObjectsOfType<DestructibleMeshSwap>();
		foreach (DestructibleMeshSwap item in destructibles) 
		{
			score.m_destructiblesTotalHealth += item.InitialHealth;
		}

		FracturedObject[] fractures = FindObjectsOfType<FracturedObject> ();
        foreach (FracturedObject item in fractures)
        {
            score.m_totalChunks += item.NoofTotalChunks;
        }

		Door[] doors = FindObjectsOfType<Door> ();
        score.m_totalDoors = doors.Length;

        if (!UtilsGame.SetTotalLevelScore (GameManager.CurrentlyPlayingLevel, score))
        {
            Debug.LogError("FAILED TO SET SCORE");
        }
    }
}
