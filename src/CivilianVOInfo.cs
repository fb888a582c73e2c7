/*
 * Holds one civilian's voice clip lists and returns a random clip for a voice category through a
 * dictionary keyed by category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CivilianVOInfo
{
	/// <summary>
	/// Maps each voice category to one of the public lists below; refreshed on each lookup, not
	/// serialized.
	/// </summary>
	private Dictionary<Enums.TypeCivilianVO, List<AudioClip>> m_audioClips  = new Dictionary<Enums.TypeCivilianVO, List<AudioClip>>();

	public List<AudioClip> m_painClips = new List<AudioClip>();
	public List<AudioClip> m_deathClips = new List<AudioClip>();
	public List<AudioClip> m_help = new List<AudioClip>();
	public List<AudioClip> m_saved = new List<AudioClip>();

	/// <summary>
	/// The constructor fills the map with the list objects that exist at construction time.
	/// </summary>
	public CivilianVOInfo()
	{
		m_audioClips.Add(Enums.TypeCivilianVO.Death, m_deathClips);
		m_audioClips.Add(Enums.TypeCivilianVO.HelpCry, m_help);
		m_audioClips.Add(Enums.TypeCivilianVO.Pain, m_painClips);
        m_audioClips.Add(Enums.TypeCivilianVO.Saved, m_saved);
	}
	
	public AudioClip GetRandomClip(Enums.TypeCivilianVO category)
	{
		List<AudioClip> clips = GetClips(category);
		return UtilsAudio.GetRandomAudioClip(clips);
	}
	
	/// <summary>
	/// The four entries are rebound on every call so that each key points at the current list
	/// object, even if a public list field has been replaced since the constructor ran. A category
	/// outside the four returns null, which is then passed to UtilsAudio.GetRandomAudioClip.
	/// </summary>
	private List<AudioClip> GetClips(Enums.TypeCivilianVO category)
	{
		m_audioClips[Enums.TypeCivilianVO.Death] = m_deathClips;
		m_audioClips[Enums.TypeCivilianVO.HelpCry] = m_help;
		m_audioClips[Enums.TypeCivilianVO.Pain] = m_painClips;
		m_audioClips[Enums.TypeCivilianVO.Saved] = m_saved;
		if (!m_audioClips.ContainsKey(category))
			return null;
			
		return m_audioClips[category];
	}
}
