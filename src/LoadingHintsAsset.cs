/*
 * Hands out loading-screen hints without repeats by drawing hint types from a pool of unused ones
 * and refilling that pool from the configured entries when it runs dry. Initialise seeds the pool
 * with every HintTypes value. GetRandomHint takes the EnemyWaves hint first when waves are allowed
 * and still pooled, and otherwise draws at random, removing each drawn type. A type yields a hint
 * only if an m_hints entry of that type has a valid text key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LoadingHintsAsset : ScriptableObject 
{
	public List<LoadingHint> m_hints = new List<LoadingHint>();

	private List<Enums.HintTypes> m_hintsNotUsed = new List<Enums.HintTypes>();

	public void Initialise()
	{
		m_hintsNotUsed.Clear();

		foreach(Enums.HintTypes type in Enum.GetValues(typeof(Enums.HintTypes)))
		{
			m_hintsNotUsed.Add(type);
		}
	}

	public LoadingHint GetRandomHint(bool allowWaves)
	{
		bool start = false;
		LoadingHint hintInfo = null;

		bool includeWave = m_hintsNotUsed.Contains(Enums.HintTypes.EnemyWaves);

		// The pool is refilled when it is empty, or when only EnemyWaves is left and waves are not
		// allowed. For example, a pool of [EnemyWaves] with allowWaves false is rebuilt from
		// m_hints.
		if(m_hintsNotUsed.Count == 0 || (!allowWaves && m_hintsNotUsed.Count == 1 && includeWave))
		{
			m_hintsNotUsed.Clear();
			for(int i = 0; i < m_hints.Count; i++)
			{
				m_hintsNotUsed.Add(m_hints[i].m_hint);
			}
		}

		if(allowWaves && includeWave)
		{
			if(GetValidHintInfo(out hintInfo, Enums.HintTypes.EnemyWaves))
			{
				m_hintsNotUsed.Remove(Enums.HintTypes.EnemyWaves);
				return hintInfo;
            }
		}

		if(m_hintsNotUsed.Count == 0)
		{
			return hintInfo;
		}

		// Keeps drawing until a type has an entry with a valid text key. A type without one leaves
		// the pool; null when no drawable type is left.
		while(!start && m_hintsNotUsed.Exists(t => allowWaves || t != Enums.HintTypes.EnemyWaves))
		{
			Enums.HintTypes type = m_hintsNotUsed[UnityEngine.Random.Range(0, m_hintsNotUsed.Count)];

			// The type is redrawn rather than removed, so the wave hint stays pooled for a later
			// call that allows waves.
			if(!allowWaves && type == Enums.HintTypes.EnemyWaves)
			{
				continue;
			}
			else
			{
                if (GetValidHintInfo(out hintInfo, type))
                {
                    m_hintsNotUsed.Remove(type);
                    start = true;
                    break;
                }
                m_hintsNotUsed.Remove(type);
                hintInfo = null;
			}
		}

		return hintInfo;
	}

	private bool GetValidHintInfo(out LoadingHint hint, Enums.HintTypes hintType)
	{
        hint = GetHintInfo(hintType);
		return (hint != null && hint.HasValidTextKey());
    }

    /// <summary>
    /// Returns the first non-null entry of the type; later entries with the same type are never
    /// returned.
    /// </summary>
    private LoadingHint GetHintInfo(Enums.HintTypes hintType)
    {
        if (m_hints.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < m_hints.Count; i++)
        {
            if (m_hints[i] == null)
            {
                continue;
            }

            if (m_hints[i].m_hint == hintType)
            {
                return m_hints[i];
            }
        }

        return null;
	}
}
