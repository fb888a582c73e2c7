/*
 * Catalogues effect sounds as a list of clips for each effect type, kept in serialized fields of a
 * ScriptableObject. Initialise fills m_audioClips from those lists; GetRandomClip casts the
 * interface's int to EffectType, fetches the list through GetClips and passes it to
 * UtilsAudio.GetRandomAudioClip. Lookups find nothing until Initialise has run.
 */
using System.Collections.Generic;


/// <summary>
/// Cataloges all the audio clips for effects (explosions, pickups)
/// </summary>
public class AudioEffectsAsset
	: UnityEngine.ScriptableObject, IAudioContainer
{
	/// <summary>
	/// StandardGrenadeImpact is an alias with value 0, so it is the same dictionary key as
	/// Explosion and needs no entry of its own.
	/// </summary>
	public enum EffectType
	{
		Explosion,
		GeneralPickup,
		GainedPickupHealth,
		GlassExplosion,
		BodyGibsExplosion,
		/// <summary>
		/// A grenade's impact plays the explosion clips: the same as Explosion.
		/// </summary>
		StandardGrenadeImpact = Explosion
	}

	public List<UnityEngine.AudioClip> m_explosion = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_generalPickup = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_gainedPickupHealth = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_glassExplosion = new List<UnityEngine.AudioClip>();
	public List<UnityEngine.AudioClip> m_bodyGibsExplosion = new List<UnityEngine.AudioClip>();


	public Dictionary<EffectType, List<UnityEngine.AudioClip>> m_audioClips = new Dictionary<EffectType, List<UnityEngine.AudioClip>>();

	public void Initialise()
	{
		m_audioClips.Clear();
		// Adding StandardGrenadeImpact as well would throw, because it equals Explosion as a key.
		m_audioClips.Add(EffectType.Explosion, m_explosion);
		m_audioClips.Add(EffectType.GeneralPickup, m_generalPickup);
		m_audioClips.Add(EffectType.GainedPickupHealth, m_gainedPickupHealth);
		m_audioClips.Add(EffectType.GlassExplosion, m_glassExplosion);
		m_audioClips.Add(EffectType.BodyGibsExplosion, m_bodyGibsExplosion);
	}

	public UtilsAudio.AssetTypes AudioAssetType
	{
		get { return UtilsAudio.AssetTypes.Effects; }
	}

	/// <summary>
	/// An int outside 0 to 4 is not a key, so GetClips returns null and that null is passed on to
	/// UtilsAudio.GetRandomAudioClip.
	/// </summary>
	public UnityEngine.AudioClip GetRandomClip(int category)
	{
		List<UnityEngine.AudioClip> clips = GetClips((EffectType)category);
		return UtilsAudio.GetRandomAudioClip(clips);
	}

	public List<UnityEngine.AudioClip> GetClips(EffectType category)
	{
		if (!m_audioClips.ContainsKey(category))
			return null;
		return m_audioClips[category];
	}
}
