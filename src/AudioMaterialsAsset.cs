/*
 * Catalogues impact sounds for each surface material as clip lists in serialized fields of a
 * ScriptableObject. Initialise maps each Enums.MaterialType that has sounds to its list, and maps
 * Blood to null. GetRandomClip and GetRandomAudioClip go through GetClips and hand the list to
 * UtilsAudio.GetRandomAudioClip. GetClips finds nothing until Initialise has run.
 */
using System.Collections.Generic;


/// <summary>
/// Cataloges all the audio clips for surface materials
/// </summary>
public class AudioMaterialsAsset 
	: UnityEngine.ScriptableObject, IAudioContainer
{
	public List<UnityEngine.AudioClip> m_concrete = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_glass = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_sparks = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_wood = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_fire = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_leaves = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_fabric = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_metal = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_clay = new List<UnityEngine.AudioClip>();

	public Dictionary<Enums.MaterialType, List<UnityEngine.AudioClip>> m_audioClips = new Dictionary<Enums.MaterialType, List<UnityEngine.AudioClip>>();

	public void Initialise()
	{
		// Clearing first stops Add from throwing on duplicate keys when Initialise is called
		// again.
		m_audioClips.Clear();
		m_audioClips.Add(Enums.MaterialType.Concrete, m_concrete);
		m_audioClips.Add(Enums.MaterialType.Glass, m_glass);
		m_audioClips.Add(Enums.MaterialType.Sparks, m_sparks);
		m_audioClips.Add(Enums.MaterialType.Wood, m_wood);
		m_audioClips.Add(Enums.MaterialType.Fire, m_fire);
		m_audioClips.Add(Enums.MaterialType.Leaves, m_leaves);
		m_audioClips.Add(Enums.MaterialType.Fabric, m_fabric);
		m_audioClips.Add(Enums.MaterialType.Metal, m_metal);
		m_audioClips.Add(Enums.MaterialType.Clay, m_clay);
		// Blood has a key but no list, so GetClips returns null for it, the same as for a material
		// with no key.
		m_audioClips.Add(Enums.MaterialType.Blood, null);
	}

	/// <summary>
	/// The int is cast to Enums.MaterialType, so callers must pass that enum's numeric value.
	/// </summary>
	public UnityEngine.AudioClip GetRandomClip(int category)
	{
		return GetRandomAudioClip((Enums.MaterialType)category );
	}
	public UtilsAudio.AssetTypes AudioAssetType
	{
		get { return UtilsAudio.AssetTypes.Materials; }
	}

	public UnityEngine.AudioClip GetRandomAudioClip(Enums.MaterialType category)
	{
		List<UnityEngine.AudioClip> clips = GetClips( category );
		return UtilsAudio.GetRandomAudioClip(clips);
	}

	/// <summary>
	/// Returns null for unmapped materials, for Blood, and for every material before Initialise
	/// runs.
	/// </summary>
	public List<UnityEngine.AudioClip> GetClips(Enums.MaterialType category)
	{
		if( !m_audioClips.ContainsKey(category) )
			return null;
		return m_audioClips[category];
	}
}
