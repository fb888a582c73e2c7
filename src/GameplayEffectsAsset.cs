/*
 * Stores gameplay effect prefab lists by category, such as pickup and door destruction effects. It
 * hands out either a random prefab or a pool item from a pool manager built lazily for each
 * category. OnEnable rebinds the lookup to the serialized lists and drops any existing pools. The
 * next request then rebuilds them from those lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayEffectsAsset : ScriptableObject
{
    public enum Category
    {
        HudWeaponPickup,
        HudAmmoPickup,
        FloorWeaponPickup,
        FloorAmmoPickup,
        DoorDestruction,
    }
    //--------------------
    private Dictionary<Category, PoolsListManager> m_poolsList;
    //--------------------
    public List<GameObject> m_hudWeaponPickup = new List<GameObject>();
    public List<GameObject> m_hudAmmoPickup = new List<GameObject>();
    public List<GameObject> m_floorWeaponPickup = new List<GameObject>();
    public List<GameObject> m_floorAmmoPickup = new List<GameObject>();
    public List<GameObject> m_doorDestruction = new List<GameObject>();
    //--------------------
    public Dictionary<Category, List<GameObject>> m_effects = new Dictionary<Category, List<GameObject>>();
    //========================================================
    public GameplayEffectsAsset()
    {
        // Every category must be added here and in OnEnable, or its requests return null.
        m_effects.Add(Category.FloorAmmoPickup, m_floorAmmoPickup);
        m_effects.Add(Category.FloorWeaponPickup, m_floorWeaponPickup);
        m_effects.Add(Category.HudAmmoPickup, m_hudAmmoPickup);
        m_effects.Add(Category.HudWeaponPickup, m_hudWeaponPickup);
        m_effects.Add(Category.DoorDestruction, m_doorDestruction);
    }
    //---------------------------------------------------------
    private void OnEnable()
    {
        // The lists are deserialized after the constructor, so point the lookup at the loaded lists.
        m_effects[Category.FloorAmmoPickup] = m_floorAmmoPickup;
        m_effects[Category.FloorWeaponPickup] = m_floorWeaponPickup;
        m_effects[Category.HudAmmoPickup] = m_hudAmmoPickup;
        m_effects[Category.HudWeaponPickup] = m_hudWeaponPickup;
        m_effects[Category.DoorDestruction] = m_doorDestruction;
        // Dropping the pools makes the next request rebuild them from the lists just bound above.
        m_poolsList = null;
    }
    //---------------------------------------------------------
    public void InitialisePools()
    {
        if (m_poolsList != null)
        {
            return;
        }

        m_poolsList = new Dictionary<Category, PoolsListManager>();

        foreach (Category key in m_effects.Keys)
        {
            if (m_poolsList.ContainsKey(key))
            {
                continue;
            }

            // Every category gets the same settings: true as the first argument and a limit of 4
            // items.
            PoolsListManager poolListManager = new PoolsListManager(true, 4, m_effects[key]);
            m_poolsList.Add(key, poolListManager);
        }
    }
    //--------------------------------------------------------
    public void ClearPools()
    {
        m_poolsList = null;
    }
    //--------------------------------------------------------
    public PoolItem GetNewEffectPoolItem(Category category)
    {
        // Because pools are created lazily, nothing has to call InitialisePools before the first
        // request.
        if (m_poolsList == null)
        {
            InitialisePools();
        }

        // A category missing from m_effects has no pool and gives null.
        if (!m_poolsList.ContainsKey(category))
        {
            return null;
        }

        return m_poolsList[category].GetRandomNewPoolItem();
    }
    //--------------------------------------------------------
    public GameObject GetRandomEffect(Category category)
    {
        List<GameObject> lst = GetEffects(category);

        // A missing list gives null, just like an empty one below.
        if (lst == null)
        {
            return null;
        }
        int noofEntries = lst.Count;
        if (noofEntries == 0)
        {
            return null;
        }

        if (noofEntries == 1)
        {
            return lst[0];
        }

        // The upper bound is exclusive, so 3 entries give index 0, 1 or 2.
        int index = Random.Range(0, noofEntries);

        return lst[index];
    }
    //---------------------------------------------------------
    public List<GameObject> GetEffects(Category category)
    {
        // A category left out of the constructor gives null here and gets no pool in
        // InitialisePools.
        if (!m_effects.ContainsKey(category))
        {
            return null;
        }
        return m_effects[category];
    }
}
