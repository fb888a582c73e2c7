/*
 * Each time the object is enabled, this has UtilsAudio play a random effects clip of m_effectType
 * at the object's position and rotation.
 */
using UnityEngine;

public class PlayRandomAudioOnAwake : MonoBehaviour
{
    public AudioEffectsAsset.EffectType m_effectType;

    void Awake()
	{
	}

    void OnEnable()
    {
        // Grenade impacts use the ExplosionHit prefab type, and every other effect uses SingleHit.
        if (m_effectType == AudioEffectsAsset.EffectType.StandardGrenadeImpact)
        {
            UtilsAudio.PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType.ExplosionHit, UtilsAudio.AssetTypes.Effects, (int)m_effectType, transform.position, transform.rotation);
        }
        else
        {
            UtilsAudio.PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType.SingleHit, UtilsAudio.AssetTypes.Effects, (int)m_effectType, transform.position, transform.rotation);
        }
    }
}
