/*
 * Keeps score data at two levels. LevelScore holds per-play counters, time, destruction figures
 * and a dictionary with one score value for every ScoreType. ScoreManager is a static registry of
 * LevelScore objects: part scores keyed by level and sub-part names, and total scores keyed by
 * level name. Gameplay events go through ScoreManager to the part score of
 * GameManager.CurrentlyPlayingLevel. OnPartLevelEnded then works out accuracy and folds that
 * part's scores, time, destruction and counters into the total for GameManager.CurrentLevel. The
 * grade, the destruction percentage, the total time and the achievement checks read only those
 * totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelDestructionInfo
{
	/// <summary>
	/// Door, chunk and health sums for a level. GetTotalDestructionPercentage adds all three into
	/// one figure, once for the level's own totals and once for the values recorded in play.
	/// </summary>
	public int m_totalDoors;
	public int m_totalChunks;
	public float m_destructiblesTotalHealth;

	public LevelDestructionInfo()
	{
	}
	
	public void Reset()
	{
		m_totalDoors = 0;
		m_totalChunks = 0;
		m_destructiblesTotalHealth = 0.0f;
	}

	/// <summary>
	/// Sums another record into this one field by field; a null record changes nothing.
	/// </summary>
	public void Add(LevelDestructionInfo info)
	{
		if(info == null)
		{
			return;
		}
		m_totalDoors += info.m_totalDoors;
		m_totalChunks += info.m_totalChunks;
		m_destructiblesTotalHealth += info.m_destructiblesTotalHealth;
	}
	
	/// <summary>
	/// Overwrites the door count but adds health and chunk counts onto whatever is already stored,
	/// so only a Reset beforehand gives plain sums for these arrays. A null array throws in its
	/// foreach.
	/// </summary>
	public void Set(int noofDoors, DestructibleMeshSwap[] destructibles, FracturedObject[] fractureItems)
	{
		m_totalDoors = noofDoors;
		foreach(DestructibleMeshSwap item in destructibles)
		{
			m_destructiblesTotalHealth += item.CurrentHealth;
		}
		foreach(FracturedObject item in fractureItems)
		{
			m_totalChunks += item.NoofTotalChunks;
		}
	}
}

public class LevelScore  
{
	private int m_noofBulletsFired = 0;
	private int m_noofKills = 0;
	private int m_bulletsOnEnemies = 0;
	private int m_noofCopDeaths = 0;
	private int m_noofLevelRestarts = 0; // this is "restarts" not "starts", original starts would count as initial start
	private int m_noofSpawnedEnemies = 0;
	private int m_noofBulletsOnCops = 0;
	private int m_noofArrests = 0;
	private int m_noofCopsRevived = 0;
	private float m_time = 0.0f; // this is total game play time for a level
	
	// info for the level
    private LevelDestructionInfo m_levelDestruction = new LevelDestructionInfo();
	/// <summary>
	/// Every ScoreType has an entry from construction on. That is why the ContainsKey guards below
	/// only matter for types absent from the enum. The Total entry is a cached sum rebuilt by
	/// CalculateTotalScore.
	/// </summary>
	private Dictionary<Enums.ScoreType, int>	m_scores = new Dictionary<Enums.ScoreType, int>();
	
	
	public LevelScore()
	{
		Initialise(true);
	}

	/// <summary>
	/// With all false, the restart counter and the LevelRestarts and NoofDeaths scores survive, so
	/// their penalties carry across a retry of the part. m_noofCopDeaths itself is still zeroed
	/// either way.
	/// </summary>
	public void Reset(bool all)
	{
		m_noofKills = 0;
		m_noofBulletsFired = 0;
		m_bulletsOnEnemies = 0;
		m_noofCopDeaths = 0;
		m_noofSpawnedEnemies = 0;
		m_noofBulletsOnCops = 0;
		m_noofArrests = 0;
		m_noofCopsRevived = 0;
		m_time = 0.0f;
		m_levelDestruction.Reset();
		if(all)
		{
			m_noofLevelRestarts = 0;
		}
		// Any ScoreType missing from the dictionary is added at zero, so after a Reset every enum
		// value has an entry.
		foreach (Enums.ScoreType type in Enum.GetValues(typeof(Enums.ScoreType)))
		{
			if(m_scores.ContainsKey(type))
			{
				if(!all && (type == Enums.ScoreType.LevelRestarts || type == Enums.ScoreType.NoofDeaths))
				{
					continue;
				}
				m_scores[type] = 0;
			}
			else
			{
				m_scores.Add(type, 0);
			}
		}
		
	}

	public float GetLevelTime()
	{
		return m_time;	
	}

	public LevelDestructionInfo GetLevelDestruction()
	{
		return m_levelDestruction;	
	}

	public void GetAccuracyInfo(out int noofBulletsFired, out int bulletsOnEnemies)
	{
		noofBulletsFired = m_noofBulletsFired;
		bulletsOnEnemies = m_bulletsOnEnemies;
	}

	
	public int GetScore(Enums.ScoreType scoreType)
	{
		if(!m_scores.ContainsKey(scoreType))
		{
			return 0;
		}

		// Total is recomputed on every read, so its stored value never lags behind SetScore or
		// IncreaseScore calls.
		if(scoreType == Enums.ScoreType.Total)
		{
			CalculateTotalScore();
		}
		return m_scores[scoreType];
	}
	
	public void IncreaseNoofBulletsFire()
	{
		++m_noofBulletsFired;
	}

	public void IncreaseDamageOnEnemyCount()
	{
		++m_bulletsOnEnemies;
	}
	
	public void IncreaseLevelRestartsCount()
	{
		++m_noofLevelRestarts;
		// The score is rebuilt from the counter each time rather than accumulated. With a
		// per-restart value of 50, the third restart sets the score to 150.
		int score = m_noofLevelRestarts * UtilsGame.GetScoring(Enums.ScoreType.LevelRestarts);
		SetScore(Enums.ScoreType.LevelRestarts, score);
	}

	public void IncreaseCopDeathsCount()
	{
		++m_noofCopDeaths;
		// Unlike restarts, this adds one scoring step to the current score. After a Reset(false)
		// kept the score but zeroed the counter, the two no longer match.
		int score = GetScore(Enums.ScoreType.NoofDeaths) + UtilsGame.GetScoring(Enums.ScoreType.NoofDeaths);
		SetScore(Enums.ScoreType.NoofDeaths, score);
	}

	public void IncreaseEnemiesSpawnedCount()
	{
		++m_noofSpawnedEnemies;
	}
	
	public void IncreaseNoofBulletsOnCopsCount()
	{
		++m_noofBulletsOnCops;
	}

	public void IncreaseArrestsCount()
	{
		++m_noofArrests;
	}

	public void IncreaseCopRevivedCount()
	{
		++m_noofCopsRevived;
	}

	/// <summary>
	/// value is the per-event amount. ScoreManager.IncreaseScore passes the configured scoring
	/// value for the type.
	/// </summary>
	public void IncreaseScore(Enums.ScoreType scoreType, int value)
	{
		if(!m_scores.ContainsKey(scoreType))
		{
			return;
		}
		
		// Each Kills increase also counts as one kill, whatever the value passed in.
		if(scoreType == Enums.ScoreType.Kills)
		{
			++m_noofKills;
		}

		int score = m_scores[scoreType];
		score += value;
		m_scores[scoreType] = score;
	}

	public void SetLevelDestruction(int noofDoors, DestructibleMeshSwap[] destructibles, FracturedObject[] fractureItems)
	{
		m_levelDestruction.Set(noofDoors, destructibles, fractureItems);
	}
	
	public void SetLevelTime(float value)
	{
		m_time = value;
	}

	public void AddLevelTime(float value)
	{
		m_time += value;
	}
	
	public void AddLevelDestruction(LevelDestructionInfo info)
	{
		m_levelDestruction.Add(info);
	}

	public void SetScore(Enums.ScoreType scoreType, int value)
	{
		if(!m_scores.ContainsKey(scoreType))
		{
			return;
		}
		
		m_scores[scoreType] = value;
	}
	
	/// <summary>
	/// Sums every entry except Total and clamps the result to 0 through 1,000,000. Kills 700,
	/// Accuracy 80 and LevelRestarts -300 give 480; a sum below zero stores 0.
	/// </summary>
	public int CalculateTotalScore()
	{
		int total = 0;
		foreach (Enums.ScoreType key in m_scores.Keys)
		{
			if(key == Enums.ScoreType.Total)
			{
				continue;
			}
			
			total += m_scores[key];
		}
		total = Mathf.Clamp(total, 0, 1000000);
		m_scores[Enums.ScoreType.Total] = total;
		return total;
	}
	
	/// <summary>
	/// Only adds the counters used by the achievement checks; no score entry changes.
	/// </summary>
	public void AddCount(int noofArrests, int noofBulletsOnCops, int noofSpawnedEnemies, int noofCopDeaths, int noofCopsRevived)
	{
		m_noofArrests += noofArrests;
		m_noofBulletsOnCops += noofBulletsOnCops;
		m_noofSpawnedEnemies += noofSpawnedEnemies;
		m_noofCopDeaths += noofCopDeaths;
		m_noofCopsRevived += noofCopsRevived;
	}
	
	public int NoofArrests
	{
		get{return m_noofArrests;}
	}
	
	public int NoofCopDeaths
	{
		get{return m_noofCopDeaths;}
	}

	public int NoofBulletsOnCops
	{
		get{return m_noofBulletsOnCops;}
	}

	public int NoofSpawnedEnemies
	{
		get{return m_noofSpawnedEnemies;}
	}
	
	public int NoofCopRevived
	{
		get{return m_noofCopsRevived;}
	}

	
	/// <summary>
	/// Adds a zero entry per ScoreType. Dictionary.Add would throw on a second call, which is why
	/// only the constructor calls this and later clears go through Reset.
	/// </summary>
	void Initialise(bool resetMaxScore)
	{
		// setup the dictionary
		foreach (Enums.ScoreType type in Enum.GetValues(typeof(Enums.ScoreType)))
		{
			m_scores.Add(type, 0);
		}
	}
}

public static class ScoreManager
{
	/// <summary>
	/// Keyed by both level names and sub-part names; a level's own name also gets an entry here.
	/// </summary>
	static Dictionary<string, LevelScore>	m_partScores = null;
	/// <summary>
	/// Keyed by level names only; receives sums from OnPartLevelEnded.
	/// </summary>
	static Dictionary<string, LevelScore>	m_totalScores = null;
	static ScoreManager()
	{
		m_partScores = new Dictionary<string, LevelScore>();
		m_totalScores = new Dictionary<string, LevelScore>();
		
		// Dictionary.Add throws if a sub-part name repeats a level name or another sub-part name,
		// so these names must all be distinct.
		Dictionary<string, List<string> > levels = UtilsGame.GetLevelAndSubPartsNames();
		foreach (string level in levels.Keys)
		{
			m_totalScores.Add(level, new LevelScore());
			m_partScores.Add(level, new LevelScore());
			foreach (string partLevel in levels[level])
			{
				m_partScores.Add(partLevel, new LevelScore());
			}
		}
	}
	
		
	// called when new game started hence all dictionaries needs to be reset
	public static void ResetAllScore()
	{
		// Only GameManager.CurrentLevel is cleared: its total, its own part entry and each
		// sub-part entry. All three use Reset(true), so restart counts go back to zero too.
		Dictionary<string, List<string> > levels = UtilsGame.GetLevelAndSubPartsNames();
		if(levels.ContainsKey(GameManager.CurrentLevel))
		{
			// total score
			if(m_totalScores.ContainsKey(GameManager.CurrentLevel))
			{
				m_totalScores[GameManager.CurrentLevel].Reset(true);
				if(m_partScores.ContainsKey(GameManager.CurrentLevel))
				{
					m_partScores[GameManager.CurrentLevel].Reset(true);
				}
			}

			foreach (string partLevel in levels[GameManager.CurrentLevel])
			{
				if(m_partScores.ContainsKey(partLevel))
				{
					m_partScores[partLevel].Reset(true);
				}
			}
		}	
	}
	
	public static void ResetLevelScore()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}

		// Uses Reset(false), so restart and death penalties gathered earlier in this part are
		// kept.
		m_partScores[GameManager.CurrentlyPlayingLevel].Reset(false);
	}
	
	// this is mostly used for the entire level completion, hitting player being dead is not classed as level completion
	public static void OnPartLevelEnded()
	{
		// Runs first, so the Accuracy score is set before it is added into the level total below.
		CalculateAccuracyScore();

		if(!m_totalScores.ContainsKey(GameManager.CurrentLevel))
		{
			return;
		}
		
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		// Adds each score type from the part onto the total, Accuracy included. Two parts at 80
		// and 60 accuracy leave the total's Accuracy at 140. The Total entry added here is
		// overwritten on the next read, since GetScore recomputes it.
		foreach (Enums.ScoreType type in Enum.GetValues(typeof(Enums.ScoreType)))
		{
			int score = m_totalScores[GameManager.CurrentLevel].GetScore(type);
			score += m_partScores[GameManager.CurrentlyPlayingLevel].GetScore(type);
			m_totalScores[GameManager.CurrentLevel].SetScore(type, score);
		}
		// Time and destruction figures are summed into the level total. Add copies the numbers, so
		// later changes to the part record do not reach the total.
		float time = m_partScores[GameManager.CurrentlyPlayingLevel].GetLevelTime();
		m_totalScores[GameManager.CurrentLevel].AddLevelTime(time);
		LevelDestructionInfo info = m_partScores[GameManager.CurrentlyPlayingLevel].GetLevelDestruction();
		m_totalScores[GameManager.CurrentLevel].AddLevelDestruction(info);
		
		// count stuffs
		int noofArrests = m_partScores[GameManager.CurrentlyPlayingLevel].NoofArrests;
		int noofBulletsOnCops = m_partScores[GameManager.CurrentlyPlayingLevel].NoofBulletsOnCops;
		int noofCopDeaths = m_partScores[GameManager.CurrentlyPlayingLevel].NoofCopDeaths;
		int noofSpawnedEnemies = m_partScores[GameManager.CurrentlyPlayingLevel].NoofSpawnedEnemies;
		int noofCopsRevived = m_partScores[GameManager.CurrentlyPlayingLevel].NoofCopRevived;
		// Bullets fired, bullets on enemies and the restart counter are not carried into the
		// total; only these five counters are.
		m_totalScores[GameManager.CurrentLevel].AddCount(noofArrests, noofBulletsOnCops, noofSpawnedEnemies, noofCopDeaths, noofCopsRevived);
	}
	
	// returns max(score on arrest, score on kill)
	public static int GetEnemyKillScore()
	{
		ScoringAsset scoringAsset = UtilsGame.GetScoring();
		if(scoringAsset == null)
		{
			return 0;
		}
		// Falls back to 0 when no scoring asset can be loaded.
		return Mathf.Max(scoringAsset.m_scorePerArrest, scoringAsset.m_scorePerKill);
	}
	
	public static int GetTotalLevelScore(string level, Enums.ScoreType scoreType)
	{
		if(!m_totalScores.ContainsKey(level))
		{
			return 0;
		}
		
		return m_totalScores[level].GetScore(scoreType);
	}
	
	// level score for a current level
	public static int GetLevelScore(Enums.ScoreType scoreType)
	{
		// The empty check comes before the lookup; the other wrappers go straight to ContainsKey
		// with the current name.
		if(String.IsNullOrEmpty(GameManager.CurrentlyPlayingLevel))
		{
			return 0;
		}
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return 0;
		}
		
		return m_partScores[GameManager.CurrentlyPlayingLevel].GetScore(scoreType);
	}
	
	public static void SetLevelScore(Enums.ScoreType scoreType, int value)
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].SetScore(scoreType, value);
	}
	
	public static void SetLevelDestruction(int noofDoors, DestructibleMeshSwap[] destructibles, FracturedObject[] fractureItems)
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].SetLevelDestruction(noofDoors, destructibles, fractureItems);
	}

	public static void SetLevelTime(float value)
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].SetLevelTime(value);
	}
	
	public static void IncreaseCopDeaths()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseCopDeathsCount();
	}
	
	public static void IncreaseLevelRestarts()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseLevelRestartsCount();
	}


	public static void IncreaseScore(Enums.ScoreType scoreType)
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseScore(scoreType, UtilsGame.GetScoring(scoreType));
	}

	public static void IncreaseBulletsFireCount()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseNoofBulletsFire();
	}
	
	public static void IncreaseDamageOnEnemyCount()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseDamageOnEnemyCount();
	}
	
	public static void IncreaseEnemiesSpawnedCount()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseEnemiesSpawnedCount();
	}
	
	public static void IncreaseNoofBulletsOnCopsCount()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseNoofBulletsOnCopsCount();
	}
	

	public static void IncreaseCopRevivedCount()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseCopRevivedCount();
	}
	
	public static void IncreaseArrestsCount()
	{
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}
		m_partScores[GameManager.CurrentlyPlayingLevel].IncreaseArrestsCount();
	}

	public static void CheckAchievementsOnLevelCompleted(string level)
	{
		if(!m_totalScores.ContainsKey(level))
		{
			return;
		}
		// These checks read level totals, so they reflect every part folded in by
		// OnPartLevelEnded. The arrest check also passes when no enemies spawned and none were
		// arrested.
		if(m_totalScores[level].NoofBulletsOnCops == 0)
		{
			StatsManager.OnLevelCompletedWithNoDamageTakenByAgents();
		}
		if(m_totalScores[level].NoofSpawnedEnemies == m_totalScores[level].NoofArrests)
		{
			StatsManager.OnLevelCompletedWithAllCriminalsArrested();
		}
		if(m_totalScores[level].NoofCopDeaths == 0)
		{
			StatsManager.OnLevelCompletedWithNoAgentsKilled();
		}
	}
	
	public static Enums.ScoreGrade GetGradeForLevel(string level)
	{
		if(String.IsNullOrEmpty(level))
		{
			return Enums.ScoreGrade.D;
		}

		if(!m_totalScores.ContainsKey(level))
		{
			return Enums.ScoreGrade.D;
		}

		LevelInfo levelInfo = UtilsGame.GetLevelInfo(level);
		if(levelInfo == null)
		{
			return Enums.ScoreGrade.D;
		}
		// Reads the clamped sum from CalculateTotalScore, which also refreshes the stored Total
		// entry.
		float result = m_totalScores[level].CalculateTotalScore();
		// levelInfo is known to be set here, so the check below only guards the
		// difficulty multiplier.
		float totalScore = levelInfo.m_totalScore.m_totalEnemiesScore;
		ScoringAsset scoring = UtilsGame.GetScoring();
		if(levelInfo != null)
		{
			// The target grows with difficulty. A base of 1000 with a Hardcore multiplier of 2
			// means 2000 points are needed for 100 percent.
			if(GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Hardcore)
			{
				totalScore *= scoring.m_hardcoreMultiplier;
			}
			else if (GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare)
			{
				totalScore *= scoring.m_nightmareMultiplier;
			}
		}

		// Result 600 against a target of 2000 gives 30 percent, grade C. A zero target with a
		// positive result divides to infinity in float and grades A.
		float percentage = (result <= 0.0f) ? 0.0f : result * 100.0f / totalScore;
		
		if(percentage >= 75.0f)
		{
			return Enums.ScoreGrade.A;
		}
		else if(percentage >= 50.0f)
		{
			return Enums.ScoreGrade.B;
		}
		else if(percentage >= 25.0f)
		{
			return Enums.ScoreGrade.C;
		}
		return Enums.ScoreGrade.D;
	}
	
	
	public static int GetTotalDestructionPercentage(string level)
	{
		if(!m_totalScores.ContainsKey(level))
		{
			return 0;
		}
		
		LevelInfo levelInfo = UtilsGame.GetLevelInfo(level);
		if((levelInfo == null) || (levelInfo.m_totalScore == null))
		{
			return 0;
		}

		LevelDestructionInfo levelScoreDestruction = m_totalScores[level].GetLevelDestruction();
		// Door, chunk and health figures are added as one number even though they are different
		// units.
		float totalDestructibleVolume = levelInfo.m_totalScore.m_totalDoors + levelInfo.m_totalScore.m_totalChunks + levelInfo.m_totalScore.m_destructiblesTotalHealth;
		float actualDestroyedVolume = levelScoreDestruction.m_totalDoors + levelScoreDestruction.m_totalChunks + levelScoreDestruction.m_destructiblesTotalHealth;
		// The zero test comes after the sums, so a level with no destructibles returns 0 rather
		// than dividing by zero.
		if(totalDestructibleVolume == 0)
		{
			return 0;
		}
		
		// 100 minus the recorded sum's share of the level total. A level total of 100 with 30
		// recorded gives 70; a recorded sum above the total is clamped to 0.
		float percentage = 100.0f - (actualDestroyedVolume * 100.0f / totalDestructibleVolume);
		percentage = Mathf.Clamp(percentage, 0.0f, 100.0f);
		// don't allow actual destruction to be "zero"
		if(percentage > 0.0f && percentage < 1.0f)
		{
			// A value of 0.4 becomes 1.4 and truncates to 1 below, while exactly 0 stays 0.
			percentage += 1.0f;
		}
		// The cast truncates, so 69.9 reports as 69.
		return (int)percentage;	
	
	}
	
	public static float GetTotalTime(string level)
	{
		if(!m_totalScores.ContainsKey(level))
		{
			return 0.0f;
		}
		
		return m_totalScores[level].GetLevelTime();
	}

	// scoring formula for accuracy: (numberOfbullets the enemies got hit/numberOfBulletsFired)*100
	static void CalculateAccuracyScore()
	{
		// Reads and writes only the part score of the level being played.
		if(!m_partScores.ContainsKey(GameManager.CurrentlyPlayingLevel))
		{
			return;
		}

		int fired;
		int hit;
		m_partScores[GameManager.CurrentlyPlayingLevel].GetAccuracyInfo(out fired, out hit);

		int accuracy = 0;
		if(fired > 0)
		{
			float ratio = (float)hit / (float)fired;
			// 37 hits from 50 shots give 0.74 and an accuracy of 74, truncated toward zero. No
			// shots leave it at 0, and more hits than shots are not capped at 100.
			accuracy = (int)(ratio * 100.0f);
		}
		
		m_partScores[GameManager.CurrentlyPlayingLevel].SetScore(Enums.ScoreType.Accuracy, accuracy);
	}

}
