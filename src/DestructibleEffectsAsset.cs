using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// IScriptable object containing a list of effects per destructible type
/// </summary>
public class DestructibleEffectsAsset : ScriptableObject
{
    // Contains the effects per destructible type
    private Dictionary<Enums.MaterialType, PoolsListManager> m_poolsList;

    // Blood effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_bloodEffects = new List<GameObject>();

    // Concrete effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_concreteEffects = new List<GameObject>();

    // Glass effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_glassEffects = new List<GameObject>();

    // Sparks effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_sparksEffects = new List<GameObject>();

    // Wood effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_woodEffects = new List<GameObject>();

    // Fire effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_fireEffects = new List<GameObject>();

    // Leaves effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_leavesEffects = new List<GameObject>();

    // Fabric effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_fabricEffects = new List<GameObject>();

    // Clay effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_clayEffects = new List<GameObject>();

    // Metal effects list, which will be displayed at the bullet impact position
    public List<GameObject> m_metalEffects = new List<GameObject>();

    // Contains the effect per surface type
    public Dictionary<Enums.MaterialType, List<GameObject>> m_effects = new Dictionary<Enums.MaterialType, List<GameObject>>();

    // Constructor
    public DestructibleEffectsAsset()
    {
        // Loads all the effect to the m_effects dictionary
        m_effects.Add(Enums.MaterialType.Blood, m_bloodEffects);
        // Each key maps to the serialized list object itself, so later edits to these lists show
        // up here; a new list assigned to a field afterwards is picked up when OnEnable runs.
        m_effects.Add(Enums.MaterialType.Concrete, m_concreteEffects);
        m_effects.Add(Enums.MaterialType.Glass, m_glassEffects);
        m_effects.Add(Enums.MaterialType.Sparks, m_sparksEffects);
        m_effects.Add(Enums.MaterialType.Wood, m_woodEffects);
        m_effects.Add(Enums.MaterialType.Fire, m_fireEffects);
        m_effects.Add(Enums.MaterialType.Leaves, m_leavesEffects);
        m_effects.Add(Enums.MaterialType.Fabric, m_fabricEffects);
        m_effects.Add(Enums.MaterialType.Clay, m_clayEffects);
        m_effects.Add(Enums.MaterialType.Metal, m_metalEffects);
    }

    // Refreshes the m_effects entries with the lists assigned by deserialization
    private void OnEnable()
    {
        m_effects[Enums.MaterialType.Blood] = m_bloodEffects;
        m_effects[Enums.MaterialType.Concrete] = m_concreteEffects;
        m_effects[Enums.MaterialType.Glass] = m_glassEffects;
        m_effects[Enums.MaterialType.Sparks] = m_sparksEffects;
        m_effects[Enums.MaterialType.Wood] = m_woodEffects;
        m_effects[Enums.MaterialType.Fire] = m_fireEffects;
        m_effects[Enums.MaterialType.Leaves] = m_leavesEffects;
        m_effects[Enums.MaterialType.Fabric] = m_fabricEffects;
        m_effects[Enums.MaterialType.Clay] = m_clayEffects;
        m_effects[Enums.MaterialType.Metal] = m_metalEffects;
    }

    /// <summary>
    /// The amount of blood effects to spawn
    /// </summary>
    private static int m_maxNoofBloodPoolItems = 30;

    /// <summary>
    /// The amount of fire effects to spawn
    /// </summary>
    private static int m_maxNoofFirePoolItems = 2;

    /// <summary>
    /// The amount of effects to spawn
    /// </summary>
    private static int m_maxNoofPoolItems = 5;

    /// <summary>
    /// The amount of multiple effects to spawn
    /// </summary>
    private static int m_maxNoofMultiplePoolItems = 3;

    /// <summary>
    /// Returns a random effect game object based on category
    /// </summary>
    /// <param name="category">Category of material</param>
    /// <returns>Returns the game object of the effect</returns>
    public GameObject GetRandomEffect(Enums.MaterialType category)
    {
        // Returns null for a category with no entry in m_effects, which the next check treats the
        // same as an empty list.
        List<GameObject> effects = GetEffects(category);

        // If there isnt any effect returns null
        if (effects == null || effects.Count == 0)
        {
            return null;
        }

        // If there is only one effect returns it
        if (effects.Count == 1)
        {
            return effects[0];
        }

        // If there is more than one effect returns a random effect
        int randomEffect = Random.Range(0, effects.Count);
        return effects[randomEffect];
    }

    /// <summary>
    /// Gets all the effect game objects based on category
    /// </summary>
    /// <param name="category">Category of the material</param>
    /// <returns>Returns the game object of the effect</returns>
    public List<GameObject> GetEffects(Enums.MaterialType category)
    {
        // Only the ten categories added in the constructor are present; any other MaterialType
        // yields null.
        if (!m_effects.ContainsKey(category))
        {
            return null;
        }
        return m_effects[category];
    }

    /// <summary>
    /// Initialisers the pool details
    /// </summary>
    public void InitialisePools()
    {
        // Pools are built once; call ClearPools first to rebuild them from edited effect lists.
        if (m_poolsList != null)
        {
            return;
        }

        m_poolsList = new Dictionary<Enums.MaterialType, PoolsListManager>();

        // Add the pools
        foreach (Enums.MaterialType category in m_effects.Keys)
        {
            // If the category already exists, skip this pool
            if (m_poolsList.ContainsKey(category))
            {
                continue;
            }

            // Update the pool count
            int poolCount = m_maxNoofPoolItems;
            bool timedDespawn = false;

            // Has more than two prefabs
            if (category == Enums.MaterialType.Fire)
            {
                poolCount = m_maxNoofFirePoolItems;
            }
            else if (m_effects[category].Count > 2)
            {
                poolCount = m_maxNoofMultiplePoolItems;
            }
            else if (category == Enums.MaterialType.Blood)
            {
                poolCount = m_maxNoofBloodPoolItems;
                timedDespawn = true;
            }

            // Create the new pool
            PoolsListManager poolsList = new PoolsListManager(timedDespawn, poolCount, m_effects[category]);

            // Add the new pool.
            m_poolsList.Add(category, poolsList);

            // The delay override is applied after the pool is added to the dictionary, and it runs
            // for Blood whichever pool size branch was taken.
            if (category == Enums.MaterialType.Blood)
            {
                poolsList.OverrideDelay(0.05f);
            }
        }
    }

    /// <summary>
    /// Clears the pool list.
    /// </summary>
    public void ClearPools()
    {
        // Dropping the dictionary makes the next GetNewEffectPoolItem call rebuild every pool
        // lazily.
        m_poolsList = null;
    }

    /// <summary>
    /// Gets a new effect from the pool list
    /// </summary>
    /// <param name="category">Pool type</param>
    /// <returns>Returns the pool item</returns>
    public PoolItem GetNewEffectPoolItem(Enums.MaterialType category)
    {
        if (m_poolsList == null)
        {
            InitialisePools();
        }
        // Categories missing from m_effects never get a pool, so callers must handle a null
        // result.
        if (!m_poolsList.ContainsKey(category))
        {
            return null;
        }
        return m_poolsList[category].GetRandomNewPoolItem();
    }
}
