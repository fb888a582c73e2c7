using System.Collections.Generic;


/// <summary>
/// Cataloges all the audio clips for the music 
/// </summary>
public class AudioMusic
	: UnityEngine.ScriptableObject, IAudioContainer
{
	public enum Category
	{
		GenericAmbience,
		FrontEnd,
		CharactersScreen,
		ResultsScreen,
		Level_Cutscene,
		Level_Music,
		Level_Ambience
	}

	public UnityEngine.AudioClip m_genericAmbience;
	public UnityEngine.AudioClip m_frontEndMusic;
	public UnityEngine.AudioClip m_charactersScreenMusic;
	public UnityEngine.AudioClip m_resultsScreenMusic;

	public List<LevelMusicInfo> m_levelsMusic = new List<LevelMusicInfo>();

	/// <summary>
	/// go through array and set the level ambience clip if the ambiance clip is empty
	/// </summary>
	public void InitialiseAmbience()
	{
		// Without a generic clip there is nothing to fill in with, so empty ambience slots stay
		// null.
		if(m_genericAmbience == null)
			return;
		
		foreach( LevelMusicInfo info in m_levelsMusic )
		{
			if( info == null )
				continue;
			// Only empty slots are filled; ambience set per level in the editor is kept.
			if( info.m_ambience == null )
				info.m_ambience = m_genericAmbience;
		}
	}

	/// <summary>
	/// Covers only the four single-clip categories. The level categories return null, and per-level
	/// clips come from GetInfoForLevel.
	/// </summary>
	public UnityEngine.AudioClip GetAudioClip(Category category )
	{
		switch(category)
		{
			case Category.CharactersScreen:
				return m_charactersScreenMusic;
			case Category.FrontEnd:
				return m_frontEndMusic;
			case Category.GenericAmbience:
				return m_genericAmbience;
			case Category.ResultsScreen:
				return m_resultsScreenMusic;
		}
		return null;
	}

	/// <summary>
	/// The first entry whose name matches wins. Returns null when no entry matches.
	/// </summary>
	public LevelMusicInfo GetInfoForLevel( string level )
	{
		foreach( LevelMusicInfo info in m_levelsMusic )
		{
			if( info == null )
				continue;
			// easier to read
			bool result = UtilsText.CompareStrings( info.m_levelName, level );
			if( result )
				return info;
		}

		return null;
	}

	public void Initialise()
	{

		List<string> levels = UtilsGame.GetLevelNames();
		// Only the counts are compared. A list of equal length is left untouched even if its level
		// names differ.
		if( levels.Count == m_levelsMusic.Count )
			return;		// assuming these are all initialized no point to go further.

		// Adds an entry holding only the name for each listed level that is not yet present.
		// Entries for levels no longer listed are kept.
		foreach( string levelName in levels )
		{
			if(string.IsNullOrEmpty(levelName))
				continue;

			// don't get rid of current information
			if( Contains(levelName) )
				continue;

			LevelMusicInfo info = new LevelMusicInfo();
			info.m_levelName = levelName;
			m_levelsMusic.Add(info);
		}
	}

	public UtilsAudio.AssetTypes AudioAssetType
	{
		get { return UtilsAudio.AssetTypes.Music; }
	}

	public UnityEngine.AudioClip GetRandomClip(int category)
	{
		return null;
	}

	/// <summary>
	/// Matches with UtilsText.CompareStrings, as GetInfoForLevel does, so adding and looking up
	/// agree on what counts as the same level.
	/// </summary>
	private bool Contains(string level)
	{
		foreach( LevelMusicInfo level2 in m_levelsMusic )
		{
			if( level2 == null )
				continue;

			// easier to read
			bool result = UtilsText.CompareStrings( level2.m_levelName, level );
			if( result )
				return true;
		}

		return false;
	}
}
