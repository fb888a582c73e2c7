/*
 * Asset that returns one of two audio source prefabs by PrefabType; a value matching neither
 * branch returns null.
 */
using UnityEngine;

public class AudioPrefabAsset : ScriptableObject
{
    public enum PrefabType
    {
        SingleHit,
        ExplosionHit
    }

    public GameObject m_singleHitAudioSource;
    public GameObject m_explosionHitAudioSource;

    public GameObject GetPrefab(PrefabType itemType)
    {
        if (itemType == PrefabType.ExplosionHit)
            return m_explosionHitAudioSource;
        else if (itemType == PrefabType.SingleHit)
            return m_singleHitAudioSource;
        return null;
    }
}
