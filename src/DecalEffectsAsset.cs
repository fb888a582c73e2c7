/*
 * Holds the decal prefab lists for each decal type, picks one at random, and lazily builds one
 * pool manager per type for handing out pool items. The constructor and OnEnable keep the
 * type-to-list lookup in step with the serialized lists. InitialisePools reads that lookup once.
 * GetNewEffectPoolItem builds the pools on its first request, so ClearPools only has to drop them
 * to force a rebuild on the next request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecalEffectsAsset : ScriptableObject
{
    /// <summary>
    /// This is the item limit for the body explosion pool. Every other type uses m_maxNoofPoolItems
    /// (10).
    /// </summary>
    private static int m_maxNoofBodyExplosions = 2;
    private static int m_maxNoofPoolItems = 10;
    //--------------------
    private Dictionary<Enums.DecalType, PoolsListManager> m_poolsList;
    //--------------------
    public List<GameObject> m_blood = new List<GameObject>();
    public List<GameObject> m_bodyExplosion = new List<GameObject>();
    public List<GameObject> m_bulletSingleOnWood = new List<GameObject>();
    public List<GameObject> m_bulletSingleOnMetal = new List<GameObject>();
    public List<GameObject> m_bulletSingleOnConcrete = new List<GameObject>();

    public List<GameObject> m_bulletMultiOnWood = new List<GameObject>();
    public List<GameObject> m_bulletMultiOnMetal = new List<GameObject>();
    public List<GameObject> m_bulletMultiOnConcrete = new List<GameObject>();
    public List<GameObject> m_cracked = new List<GameObject>();
    public List<GameObject> m_glassShattered = new List<GameObject>();

    /// <summary>
    /// Maps each decal type to its prefab list. A type must be added in both the constructor and
    /// OnEnable to be served by GetEffects, GetRandomEffect or the pools.
    /// </summary>
    public Dictionary<Enums.DecalType, List<GameObject>> m_effects = new Dictionary<Enums.DecalType, List<GameObject>>();
    //========================================================
    public DecalEffectsAsset()
    {
        // Each type is bound to its list at construction, and again in OnEnable to the lists
        // loaded with the asset.
        m_effects.Add(Enums.DecalType.Blood, m_blood);
        m_effects.Add(Enums.DecalType.BodyExplosion, m_bodyExplosion);
        m_effects.Add(Enums.DecalType.BulletMultiOnConcrete, m_bulletMultiOnConcrete);
        m_effects.Add(Enums.DecalType.BulletMultiOnMetal, m_bulletMultiOnMetal);
        m_effects.Add(Enums.DecalType.BulletMultiOnWood, m_bulletMultiOnWood);
        m_effects.Add(Enums.DecalType.BulletSingleOnConcrete, m_bulletSingleOnConcrete);
        m_effects.Add(Enums.DecalType.BulletSingleOnMetal, m_bulletSingleOnMetal);
        m_effects.Add(Enums.DecalType.BulletSingleOnWood, m_bulletSingleOnWood);
        m_effects.Add(Enums.DecalType.GlassShattered, m_glassShattered);
        m_effects.Add(Enums.DecalType.Cracked, m_cracked);
    }
    //---------------------------------------------------------
    private void OnEnable()
    {
        // The lists are deserialized after the constructor, so point the lookup at the loaded lists.
        m_effects[Enums.DecalType.Blood] = m_blood;
        m_effects[Enums.DecalType.BodyExplosion] = m_bodyExplosion;
        m_effects[Enums.DecalType.BulletMultiOnConcrete] = m_bulletMultiOnConcrete;
        m_effects[Enums.DecalType.BulletMultiOnMetal] = m_bulletMultiOnMetal;
        m_effects[Enums.DecalType.BulletMultiOnWood] = m_bulletMultiOnWood;
        m_effects[Enums.DecalType.BulletSingleOnConcrete] = m_bulletSingleOnConcrete;
        m_effects[Enums.DecalType.BulletSingleOnMetal] = m_bulletSingleOnMetal;
        m_effects[Enums.DecalType.BulletSingleOnWood] = m_bulletSingleOnWood;
        m_effects[Enums.DecalType.GlassShattered] = m_glassShattered;
        m_effects[Enums.DecalType.Cracked] = m_cracked;
    }
    //--------------------------------------------------------
    public GameObject GetRandomEffect(Enums.DecalType category)
    {
        List<GameObject> lst = GetEffects(category);

        // Unknown types and empty lists give null, so callers must check the result.
        if (lst == null || lst.Count == 0)
        {
            return null;
        }
        // A single entry is returned straight away, without drawing a random number.
        if (lst.Count == 1)
        {
            return lst[0];
        }
        // The integer Random.Range excludes its upper bound, so three prefabs give index 0, 1 or
        // 2.
        int index = Random.Range(0, lst.Count);
        return lst[index];
    }
    //---------------------------------------------------------
    public List<GameObject> GetEffects(Enums.DecalType category)
    {
        // Unregistered types give null. Otherwise the dictionary's own list object is returned.
        if (!m_effects.ContainsKey(category))
        {
            return null;
        }
        return m_effects[category];
    }
    //---------------------------------------------------------
    public void InitialisePools()
    {
        // Pools are built only once. Repeated calls keep the existing managers until ClearPools
        // sets the dictionary back to null.
        if (m_poolsList != null)
        {
            return;
        }

        m_poolsList = new Dictionary<Enums.DecalType, PoolsListManager>();

        foreach (Enums.DecalType key in m_effects.Keys)
        {
            if (m_poolsList.ContainsKey(key))
            {
                continue;
            }

            PoolsListManager poolListManager = null;
            // Blood passes true as the first constructor argument and gets an overridden delay.
            // Every other type passes false.
            if (key == Enums.DecalType.Blood)
            {
                poolListManager = new PoolsListManager(true, m_maxNoofPoolItems, m_effects[key]);
                // the lower the number the quicker the blood decals will pop in
                poolListManager.OverrideDelay(0.05f);
            }
            else
            {
                // For example, BodyExplosion gets 2 items and Cracked gets 10.
                int maxItems = key == Enums.DecalType.BodyExplosion ? m_maxNoofBodyExplosions : m_maxNoofPoolItems;
                poolListManager = new PoolsListManager(false, maxItems, m_effects[key]);
            }
            m_poolsList.Add(key, poolListManager);
        }
    }
    //--------------------------------------------------------
    public void ClearPools()
    {
        m_poolsList = null;
    }
    //--------------------------------------------------------
    public PoolItem GetNewEffectPoolItem(Enums.DecalType category)
    {
        // The first request, or the first one after ClearPools, builds every pool before looking
        // up the type.
        if (m_poolsList == null)
        {
            InitialisePools();
        }

        // Types that were never added to m_effects have no pool and give null.
        if (!m_poolsList.ContainsKey(category))
        {
            return null;
        }

        return m_poolsList[category].GetRandomNewPoolItem();
    }
}
