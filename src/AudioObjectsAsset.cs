/*
 * Catalogues map-object sounds in a ScriptableObject: two single clips plus clip lists for door
 * running, walking and explosion. Initialise maps the three door types to their lists.
 * GetRandomClip casts the interface's int to Enums.GameObjectType, returns a single clip for the
 * two indicator and wave-door types, and otherwise picks from GetClips' list.
 */
using System.Collections.Generic;


/// <summary>
/// Cataloges all the audio clips for general objects (map objects) 
/// </summary>
public class AudioObjectsAsset
	: UnityEngine.ScriptableObject, IAudioContainer
{
	public UnityEngine.AudioClip m_playerAIIndicator;
	public UnityEngine.AudioClip m_enemyWaveDoor;

	public List<UnityEngine.AudioClip> m_doorsRun = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_doorsWalk = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_doorExplosion = new List<UnityEngine.AudioClip>();
	
	public Dictionary<Enums.GameObjectType, List<UnityEngine.AudioClip>> m_audioClips = new Dictionary<Enums.GameObjectType, List<UnityEngine.AudioClip>>();

	public void Initialise()
	{
		m_audioClips.Clear();
		m_audioClips.Add( Enums.GameObjectType.Door_Run, m_doorsRun );
		m_audioClips.Add(Enums.GameObjectType.Door_Walk, m_doorsWalk);
		m_audioClips.Add(Enums.GameObjectType.Door_Explosion, m_doorExplosion);
	}
	
	public UtilsAudio.AssetTypes AudioAssetType
	{
		get { return UtilsAudio.AssetTypes.Objects; }
	}

	/// <summary>
	/// These two types have no dictionary entry, so they are checked before the map lookup.
	/// </summary>
	public UnityEngine.AudioClip GetRandomClip(int category)
	{
		Enums.GameObjectType type = (Enums.GameObjectType)category;
		if (type == Enums.GameObjectType.Player_AI_Indicator)
		{
			return m_playerAIIndicator;
		}
		else if (type == Enums.GameObjectType.Enemy_Wave_Door)
		{
			return m_enemyWaveDoor;
		}
		// Types outside the three door entries, or any type before Initialise, get a null list
		// here.
		List<UnityEngine.AudioClip> clips = GetClips( type );
		return UtilsAudio.GetRandomAudioClip(clips);
	}

	public List<UnityEngine.AudioClip> GetClips(Enums.GameObjectType category)
	{
		if (!m_audioClips.ContainsKey(category))
			return null;
		return m_audioClips[category];
	}
}
