/*
 * Loads the destructible, decal, static decal, gameplay and materials containers from Resources
 * once, in the static constructor, and hands out pooled effect items, decal prefabs and difficulty
 * materials from them. Each getter returns null when its container failed to load. A missing asset
 * therefore shows up as a logged error at startup and as null results afterwards. SpawnDecal
 * chains item selection with PoolManager activation, and UtilsWeapon feeds impacts into it.
 * InitialisePools and ClearPools forward to the three pooled containers and are driven by
 * UtilsMenu. SpawnStaticBloodDecal casts short lines around a transform and asks any StaticDecal
 * it hits to place blood.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UtilsEffects
{
    //-----------------------INSTANCE VARS-------------------------
    private static DestructibleEffectsAsset m_destructibleEffects = null;
    private static DecalEffectsAsset m_decalEffects = null;
    private static StaticDecalEffectsAsset m_staticDecalEffects = null;
    private static GameplayEffectsAsset m_gameplayEffects = null;
    /// <summary>
    /// Loaded from the Materials folder rather than with the Effects prefix, and only used for
    /// difficulty mode lookups.
    /// </summary>
    private static MaterialsAsset m_materialsAsset = null;
    //-------------------------------------------------------------
    static UtilsEffects()
    {
        if (m_destructibleEffects == null)
        {
            string assetTypeName = "Effects";
            // With assetTypeName "Effects" this yields "Effects/EffectsDestructiblesContainer";
            // the same pattern builds the other three effect paths.
            string fullPath = string.Format("{0}/{0}DestructiblesContainer", assetTypeName);
            // A failed load only logs an error; the field stays null and every getter depending on
            // it returns null.
            m_destructibleEffects = (DestructibleEffectsAsset)Resources.Load(fullPath, typeof(DestructibleEffectsAsset));
            if (m_destructibleEffects == null)
            {
                Debug.LogError("Failed to load effects destructibles asset container called " + fullPath);
            }

            fullPath = string.Format("{0}/{0}DecalContainer", assetTypeName);
            m_decalEffects = (DecalEffectsAsset)Resources.Load(fullPath, typeof(DecalEffectsAsset));
            if (m_decalEffects == null)
            {
                Debug.LogError("Failed to load effects destructibles decal asset container called " + fullPath);
            }

            fullPath = string.Format("{0}/{0}StaticDecalContainer", assetTypeName);
            m_staticDecalEffects = (StaticDecalEffectsAsset)Resources.Load(fullPath, typeof(StaticDecalEffectsAsset));
            if (m_staticDecalEffects == null)
            {
                Debug.LogError("Failed to load static decal effects asset container called " + fullPath);
            }

            fullPath = string.Format("{0}/{0}GameplayContainer", assetTypeName);
            m_gameplayEffects = (GameplayEffectsAsset)Resources.Load(fullPath, typeof(GameplayEffectsAsset));
            if (m_gameplayEffects == null)
            {
                Debug.LogError("Failed to load gameplay effects asset container called " + fullPath);
            }

            fullPath = "Materials/MaterialsAsset";
            m_materialsAsset = (MaterialsAsset)Resources.Load(fullPath, typeof(MaterialsAsset));
            if (m_materialsAsset == null)
            {
                Debug.LogError("Failed to load materials asset container called " + fullPath);
            }
        }
    }
    /// <summary>
    /// Forwards to the container's GetNewEffectPoolItem; how the item is chosen within the category
    /// is left to GameplayEffectsAsset.
    /// </summary>
    public static PoolItem GetRandomGameplayEffectPoolItem(GameplayEffectsAsset.Category category)
    {
        if (m_gameplayEffects == null)
        {
            return null;
        }
        return m_gameplayEffects.GetNewEffectPoolItem(category);
    }
    /// <summary>
    /// Unlike the other getters this returns a GameObject rather than a pooled item, and the static
    /// decal container takes no part in InitialisePools or ClearPools.
    /// </summary>
    public static GameObject GetRandomStaticDecalEffect(Enums.StaticDecalType category)
    {
        if (m_staticDecalEffects == null)
        {
            return null;
        }
        return m_staticDecalEffects.GetRandomEffect(category);
    }

    //-----------------------------------------------------------------
    public static PoolItem GetRandomDestructibleEffectPoolItem(Enums.MaterialType category)
    {
        if (m_destructibleEffects == null)
        {
            return null;
        }
        return m_destructibleEffects.GetNewEffectPoolItem(category);
    }
    public static PoolItem GetRandomDecalEffectPoolItem(Enums.DecalType category)
    {
        if (m_decalEffects == null)
        {
            return null;
        }
        return m_decalEffects.GetNewEffectPoolItem(category);
    }
    /// <summary>
    /// The item is null when the decal container did not load, and it is passed to
    /// PoolManager.ActivatePoolItem as is.
    /// </summary>
    public static void SpawnDecal(Enums.DecalType decal, Vector3 position, Quaternion rotation)
    {
        //randomly select an effect
        PoolItem newItem = UtilsEffects.GetRandomDecalEffectPoolItem(decal);
        //and spawn it 
        PoolManager.ActivatePoolItem(newItem, position, rotation);
    }
    public static DifficultyModeAsset GetDifficultyModeAsset(Enums.DifficultyModes mode)
    {
        if (m_materialsAsset == null)
        {
            return null;
        }
        return m_materialsAsset.GetDifficultyModeAsset(mode);
    }
    /// <summary>
    /// Picks the active or inactive material of the mode's asset; returns null when either the
    /// materials container or the entry for the mode is missing.
    /// </summary>
    public static Material GetDifficultyModeMaterial(Enums.DifficultyModes mode, bool active)
    {
        DifficultyModeAsset asset = GetDifficultyModeAsset(mode);
        if (asset == null)
        {
            return null;
        }
        return (active == true) ? asset.m_active : asset.m_innactive;
    }

    /// <summary>
    /// Only the gameplay, destructible and decal containers have pools; the static decal container
    /// is not touched here or in ClearPools.
    /// </summary>
    public static void InitialisePools()
    {
        if (m_gameplayEffects != null)
        {
            m_gameplayEffects.InitialisePools();
        }
        if (m_destructibleEffects != null)
        {
            m_destructibleEffects.InitialisePools();
        }
        if (m_decalEffects != null)
        {
            m_decalEffects.InitialisePools();
        }
    }

    public static void ClearPools()
    {
        if (m_gameplayEffects != null)
        {
            m_gameplayEffects.ClearPools();
        }
        if (m_destructibleEffects != null)
        {
            m_destructibleEffects.ClearPools();
        }
        if (m_decalEffects != null)
        {
            m_decalEffects.ClearPools();
        }
    }

    /// <summary>
    /// distance is the reach of each line, layer is passed to Physics.Linecast as its layer mask,
    /// and fromTransform supplies the origin and axes.
    /// </summary>
    public static void SpawnStaticBloodDecal(float distance, int layer, Transform fromTransform)
    {
        RaycastHit hit;
        List<Vector3> directions = new List<Vector3>();
        Vector3 startPosition = fromTransform.position;
        // The start height is replaced with CharacterVision.m_offsetY, so every line runs at that
        // world height whatever the transform's own y.
        startPosition.y = CharacterVision.m_offsetY;
        //build directions
        directions.Add(startPosition + (fromTransform.forward * distance));
        directions.Add(startPosition + (fromTransform.forward * -distance));

        directions.Add(startPosition + (fromTransform.right * -distance));
        directions.Add(startPosition + (fromTransform.right * distance));

        // These two end points start one unit to the transform's right and give diagonal lines;
        // with distance 2 they end at right*1 + forward*2 and right*1 - forward*2 from the start.
        directions.Add((startPosition + fromTransform.right) + (fromTransform.forward * distance));
        directions.Add((startPosition + fromTransform.right) + (fromTransform.forward * -distance));

        foreach (Vector3 direction in directions)
        {
            //fire a ray and if we find a decal spawn one
            if (Physics.Linecast(startPosition, direction, out hit, layer))
            {
                // Only colliders carrying a StaticDecal receive blood, and each of the six lines
                // can spawn one, so a corner can get several decals.
                StaticDecal decal = hit.collider.GetComponent<StaticDecal>();
                if (decal != null)
                {
                    decal.SpawnDecal(Enums.StaticDecalType.Blood, hit.collider.transform, hit.normal, hit.point, false);
                }
            }
        }
    }
}
