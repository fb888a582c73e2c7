/*
 * Music settings for one level, returning its ambience, music or cutscene clip for a category;
 * other categories return null.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelMusicInfo
{
    public string m_levelName;
    public AudioClip m_ambience;
    public AudioClip m_music;
	public AudioClip m_cutsceneMusic;

	public AudioClip GetAudioClip(AudioMusic.Category category)
	{
		if (category == AudioMusic.Category.Level_Ambience)
		{
			return m_ambience;
		}
		
		if (category == AudioMusic.Category.Level_Cutscene)
		{
			return m_cutsceneMusic;
		}
		
		if (category == AudioMusic.Category.Level_Music)
		{
			return m_music;
		}
		return null;
	}
}
