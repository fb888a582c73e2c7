/*
 * Holds the game's scene names, starting XP, scoring settings and an ordered list of level
 * descriptions, and answers lookups on that list. Levels are matched by enum ID or by scene
 * filename through UtilsText.CompareStrings; null entries are skipped and the first match in list
 * order wins. FindLevel and SetLevelScore also search each level's sub-part scenes, while
 * GetLevelInfo and the score-total methods match only main level scenes. A miss returns null,
 * Enums.Levels.None, false or an empty list, and only some methods log an error.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInfoAsset : ScriptableObject
{
	#region Member Data
	public string								m_mainSceneName; 
	public string								m_tutorialSceneName; 
	public string								m_resultsSceneName;
	public string								m_leaderboardsSceneName;
	public string								m_creditsSceneName;
	public string								m_lastLevelSceneName;
	public int									m_initialXP;
	public List< LevelInfo >					m_gameLevels = new List< LevelInfo >();
	public ScoringAsset							m_scoring = new ScoringAsset();
	#endregion

	public LevelInfo GetFirstLevelInfo()
	{
		// Returns the first non-null entry, so list order in the asset decides which level is
		// first.
		for ( int i = 0; i < m_gameLevels.Count; ++i )
		{
			if ( m_gameLevels[ i ] == null )
				continue;

			return m_gameLevels[ i ];
		}

		Debug.LogError( "GameInfoAsset::ERROR Failed to find first level." );

		return null;
	}

	public LevelInfo GetLevelWithID( Enums.Levels levelID )
	{
		for ( int i = 0; i < m_gameLevels.Count; ++i )
		{
			if ( m_gameLevels[ i ] == null )
				continue;

			if ( m_gameLevels[ i ].m_level == levelID )
			{
				return m_gameLevels[ i ];
			}
		}

		Debug.LogError( "GameInfoAsset::ERROR Failed to find LevelInfo with ID " + levelID );

		return null;
	}

	public LevelInfo GetNextLevelInfo( string levelName )
	{
		LevelInfo currentLevel = GetLevelInfo( levelName );
		if ( currentLevel == null )
			return null;

		// Looks for the entry whose ID equals the current level's m_nextMission. A miss logs the
		// current levelName, not the missing next ID.
		for ( int i = 0; i < m_gameLevels.Count; ++i )
		{
			if ( m_gameLevels[ i ] == null )
				continue;

			if ( m_gameLevels[ i ].m_level == currentLevel.m_nextMission )
			{
				return m_gameLevels[ i ];
			}
		}

		Debug.LogError( string.Format( "GameInfoAsset::ERROR Failed to find level with name - {0}", levelName ) );

		return null;
	}

	public LevelInfo GetLevelInfo( string levelName )
	{
		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			// Only main level scenes match here. A sub-part scene name logs an error and returns
			// null, unlike FindLevel.
			if ( UtilsText.CompareStrings( level.m_sceneFilename, levelName ) )
				return level;
		}

		Debug.LogError( string.Format( "GameInfoAsset::ERROR Failed to find level with name - {0}", levelName ) );

		return null;
	}

	public bool LevelRequiresBrief( string levelName )
	{
		// Goes through FindLevel, so a sub-part scene answers with its own m_hasBrief, and an
		// unknown name gives false without a miss error.
		LevelInfoBase level = FindLevel( levelName );
		if ( level == null )
			return false;

		return level.m_hasBrief;
	}

	public Enums.Levels GetMainLevelWithNextMission( Enums.Levels nextMission )
	{
		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			// Only required main missions count; the first one in list order whose m_nextMission
			// equals the argument is returned.
			if ( level.m_optional )
				continue;

			if ( level.m_isMainMission == false )
				continue;

			if ( level.m_nextMission == nextMission )
				return level.m_level;
		}

		return Enums.Levels.None;
	}

	public Enums.Levels GetPreviousLevelInfo( Enums.Levels previousMission )
	{
		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			// Returns the argument itself when any level has that ID, and None when none does.
			if ( level.m_level == previousMission )
				return level.m_level;
		}

		return Enums.Levels.None;
	}

	public List< string > GetLevelSubParts( string levelName )
	{
		List<string> subPartFilenames = new List<string>();

		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			if ( UtilsText.CompareStrings( level.m_sceneFilename, levelName ) == false )
				continue;

			foreach ( LevelSubPartInfo subInfo in level.m_subParts )
			{
				subPartFilenames.Add( subInfo.m_sceneFilename );
			}

			// Only the first level with a matching scene is read. A name with no match gives an
			// empty list without logging.
			break;
		}

		return subPartFilenames;
	}

	public List< string > GetOptionalLevelNames()
	{
		List< string > returnValue = new List< string >();

		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			if ( level.m_optional == false )
				continue;

			if ( string.IsNullOrEmpty( level.m_sceneFilename ) )
			{
				Debug.LogError( "Invalid scene filename for " + level.m_displayName );
				continue;
			}

			returnValue.Add( level.m_sceneFilename );
		}

		return returnValue;
	}

	public List< string > GetLevelNames()
	{
		List< string > returnValue = new List< string >();

		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			if ( string.IsNullOrEmpty( level.m_sceneFilename ) )
			{
				Debug.LogError( "Invalid scene filename for " + level.m_displayName );
				continue;
			}

			returnValue.Add( level.m_sceneFilename );
		}

		return returnValue;
	}
	public LevelInfoScore GetTotalLevelScore(string levelName)
	{
		for (int i = 0; i < m_gameLevels.Count; ++i)
		{
			if (m_gameLevels[i] == null)
				continue;

			// Entries with no scene filename are skipped silently here, while GetLevelNames and
			// FindLevel log them.
			if (string.IsNullOrEmpty(m_gameLevels[i].m_sceneFilename))
				continue;

			if (UtilsText.CompareStrings(levelName, m_gameLevels[i].m_sceneFilename))
			{
				return m_gameLevels[i].m_totalScore;
			}
		}

		return null;
	}

	public bool CalculateTotalLevelScore(string levelName)
	{
		for (int i = 0; i < m_gameLevels.Count; ++i)
		{
			if (m_gameLevels[i] == null)
				continue;

			if (string.IsNullOrEmpty(m_gameLevels[i].m_sceneFilename))
				continue;

			if (UtilsText.CompareStrings(levelName, m_gameLevels[i].m_sceneFilename))
			{
				// The total is computed inside LevelInfo; true only means a matching level was
				// found.
				m_gameLevels[i].CalculateTotalScore();
				return true;
			}
		}

		return false;
	}
	public bool SetLevelScore(string levelName, LevelInfoScore score)
	{
		for (int i = 0; i < m_gameLevels.Count; ++i)
		{
			if (m_gameLevels[i] == null)
				continue;

			// A level with an empty main scene filename is skipped along with all its sub-parts.
			if (string.IsNullOrEmpty(m_gameLevels[i].m_sceneFilename))
				continue;

			if (UtilsText.CompareStrings(levelName, m_gameLevels[i].m_sceneFilename))
			{
				m_gameLevels[i].m_score = score;
				return true;
			}
			else // Check to see if it's a subpart
			{
				// A level's sub-parts are searched right after its own scene and before later
				// levels, so when two scenes share a name the earlier level in the list wins.
				for (int j = 0; j < m_gameLevels[i].m_subParts.Count; ++j)
				{
					if (string.IsNullOrEmpty(m_gameLevels[i].m_subParts[j].m_sceneFilename))
						continue;

					if (UtilsText.CompareStrings(levelName, m_gameLevels[i].m_subParts[j].m_sceneFilename))
					{
						m_gameLevels[i].m_subParts[j].m_score = score;
						return true;
					}
				}
			}
		}

		return false;
	}

	public LevelInfoBase FindLevel( string levelName )
	{
		foreach ( LevelInfo level in m_gameLevels )
		{
			if ( level == null )
				continue;

			// A level with no main scene filename is logged and skipped whole, so its sub-parts
			// cannot be found either.
			if ( string.IsNullOrEmpty( level.m_sceneFilename ) )
			{
				Debug.LogError( "Invalid scene filename for " + level.m_displayName );
				continue;
			}

			// Check to see if it's a main level
			if ( UtilsText.CompareStrings( levelName, level.m_sceneFilename ) )
			{
				return level;
			}
			else // Check to see if it's a subpart
			{
				foreach ( LevelSubPartInfo subInfo in level.m_subParts )
				{
					if ( string.IsNullOrEmpty( subInfo.m_sceneFilename ) )
						continue;

					if ( UtilsText.CompareStrings( levelName, subInfo.m_sceneFilename ) )
					{
						return subInfo;
					}
				}
			}
		}

		return null;
	}
}
