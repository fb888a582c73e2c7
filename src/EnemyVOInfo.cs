/*
 * Holds one enemy's voice clip lists and returns a random clip for a voice category through a
 * dictionary keyed by category.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class EnemyVOInfo {
	/// <summary>
	/// Category map over the public lists, refreshed on each lookup rather than serialized.
	/// </summary>
	private Dictionary<Enums.TypeEnemyVO, List<AudioClip>> m_audioClips  = new Dictionary<Enums.TypeEnemyVO, List<AudioClip>>();

	public List<AudioClip> m_painClips = new List<AudioClip>();
	public List<AudioClip> m_spottedClips = new List<AudioClip>();
	public List<AudioClip> m_arrestedClips = new List<AudioClip>();
	public List<AudioClip> m_deathClips = new List<AudioClip>();

	/// <summary>
	/// Seeds the map with the four list objects created by the field initialisers.
	/// </summary>
	public EnemyVOInfo()
	{
		m_audioClips.Clear();
		m_audioClips.Add(Enums.TypeEnemyVO.Arrested, m_arrestedClips);
		m_audioClips.Add(Enums.TypeEnemyVO.Pain, m_painClips);
		m_audioClips.Add(Enums.TypeEnemyVO.Spotted, m_spottedClips);
		m_audioClips.Add(Enums.TypeEnemyVO.Death, m_deathClips);
	}

	public AudioClip GetRandomClip(Enums.TypeEnemyVO category)
	{
		List<AudioClip> clips = GetClips(category);
		return UtilsAudio.GetRandomAudioClip(clips);
	}
	
	/// <summary>
	/// The entries are rebound before each lookup so that the map follows the current list objects
	/// rather than the ones captured in the constructor. Categories other than the four return
	/// null.
	/// </summary>
	private List<AudioClip> GetClips(Enums.TypeEnemyVO category)
	{
		m_audioClips[Enums.TypeEnemyVO.Arrested] = m_arrestedClips;
		m_audioClips[Enums.TypeEnemyVO.Pain] = m_painClips;
		m_audioClips[Enums.TypeEnemyVO.Spotted] = m_spottedClips;
		m_audioClips[Enums.TypeEnemyVO.Death] = m_deathClips;
		if (!m_audioClips.ContainsKey(category))
			return null;
			
		return m_audioClips[category];
	}
}
