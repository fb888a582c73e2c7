/*
 * Holds lists of decal prefabs for each decal type and hands out a random prefab of the requested
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticDecalEffectsAsset : ScriptableObject
{
    public List<GameObject> m_shatteredEffects = new List<GameObject>();
    public List<GameObject> m_crakedEffects = new List<GameObject>();
    public List<GameObject> m_metalEffects = new List<GameObject>();
    public List<GameObject> m_bloodEffects = new List<GameObject>();

	/* make sure we can get the right effects based on category. */
	public Dictionary<Enums.StaticDecalType, List<GameObject>> m_effects = new Dictionary<Enums.StaticDecalType,List<GameObject>>();

    /// <summary>
    /// Unity does not serialize the dictionary, so the constructor fills it in code with the four
    /// list fields.
    /// </summary>
    public StaticDecalEffectsAsset()
    {
		m_effects.Add(Enums.StaticDecalType.Cracked, m_crakedEffects);
		m_effects.Add(Enums.StaticDecalType.Shattered, m_shatteredEffects);
		m_effects.Add(Enums.StaticDecalType.Metal, m_metalEffects);
		m_effects.Add(Enums.StaticDecalType.Blood, m_bloodEffects);
    }

	/* re-link the dictionary to the lists assigned when the asset was loaded. */
	private void OnEnable()
	{
		// The indexer overwrites the constructor's entries, where Add would throw on the existing
		// keys.
		m_effects[Enums.StaticDecalType.Cracked] = m_crakedEffects;
		m_effects[Enums.StaticDecalType.Shattered] = m_shatteredEffects;
		m_effects[Enums.StaticDecalType.Metal] = m_metalEffects;
		m_effects[Enums.StaticDecalType.Blood] = m_bloodEffects;
	}

	/// <summary>
	/// Returns null for an unknown or empty category; the int Random.Range excludes its upper
	/// bound, so every index from 0 to Count - 1 can be chosen.
	/// </summary>
	public GameObject GetRandomEffect(Enums.StaticDecalType category)
	{
		List<GameObject> effects = GetEffects(category);
		if (effects == null || effects.Count == 0)
		{
			return null;
		}

		if (effects.Count == 1)
		{
			return effects[0];
		}

		int randomIndex = Random.Range(0, effects.Count);
		return effects[randomIndex];
	}

	public List<GameObject> GetEffects(Enums.StaticDecalType category)
	{
		if (!m_effects.ContainsKey(category))
		{
			return null;
		}

		return m_effects[category];
	}
}
