/*
 * Gives access to weapon data and handles impacts. The static constructor loads the weapons damage
 * asset from Resources once and initialises it, and every lookup returns null or false when that
 * load failed. The impact methods turn a hit material into audio and pooled effects.
 * OnImpactWithChunk handles fractured chunks, and SpawnEffectOnFiredImpact picks a decal by
 * material and bullet count before handing it to UtilsEffects.SpawnDecal. Pool setup and teardown
 * for the asset are forwarded from UtilsMenu.
 */
using UnityEngine;

public static class UtilsWeapon
{
    public enum DamageType : int
    {
        Environment = 0,
        Destructible,
        Character,
    }

    private static WeaponsDamageAsset m_weaponAsset = null;
    static UtilsWeapon()
    {
        if (m_weaponAsset == null)
        {
            const string Path = "Weapons/WeaponsDamage";
            m_weaponAsset = (WeaponsDamageAsset)Resources.Load(Path, typeof(WeaponsDamageAsset));
            if (m_weaponAsset == null)
            {
                Debug.LogError("Failed to load weapons damage asset.");
            }
            else
            {
                // Initialise runs only after a successful load.
                m_weaponAsset.Initialise();
            }
        }
    }

    /// <summary>
    /// Only Shotgun, AssaultRifle and GrenadeLauncher count as heavy.
    /// </summary>
    public static bool IsHeavyWeapon(Enums.WeaponTypes weaponType)
    {
        switch (weaponType)
        {
            case Enums.WeaponTypes.Shotgun:
            case Enums.WeaponTypes.AssaultRifle:
            case Enums.WeaponTypes.GrenadeLauncher:
                {
                    return true;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true whenever the asset loaded; the melee info itself is passed through without a
    /// null check.
    /// </summary>
    public static bool GetMeleeDamage(out MeleeDamageInfo damage)
    {
        damage = null;

        if (m_weaponAsset == null)
        {
            return false;
        }

        damage = m_weaponAsset.m_meleeDamage;
        return true;
    }

    public static PoolItem GetNewCommonShootingEffectPoolItem()
    {
        if (m_weaponAsset == null)
        {
            return null;
        }

        return m_weaponAsset.GetNewCommonShootingEffectItem();
    }
    /// <summary>
    /// true only means the asset loaded; the result of GetDamageForWeapon is passed through
    /// unchecked, unlike in GetGroundWeaponPrefab, which tests it.
    /// </summary>
    public static bool GetWeponDamage(out WeaponDamage damage, Enums.WeaponTypes weaponType)
    {
        damage = null;

        if (m_weaponAsset == null)
        {
            return false;
        }

        damage = m_weaponAsset.GetDamageForWeapon(weaponType);
        return true;
    }

    public static GameObject GetGroundWeaponPrefab(Enums.WeaponTypes weaponType)
    {
        if (m_weaponAsset == null)
        {
            return null;
        }

        WeaponDamage damage = m_weaponAsset.GetDamageForWeapon(weaponType);
        if (damage == null)
        {
            return null;
        }

        return damage.m_groundMesh;
    }
    public static GameObject GetHealthPickupPrefab()
    {
        if (m_weaponAsset == null)
        {
            return null;
        }

        return m_weaponAsset.m_healthPackPickup;
    }
    public static GameObject GetSurvivorPickupPrefab()
    {
        if (m_weaponAsset == null)
        {
            return null;
        }

        return m_weaponAsset.m_survivorPackPickup;
    }

    public static void OnImpactWithChunk(int bulletIndex, FracturedChunk chunk, Vector3 position)
    {
        FracturedChunk script = chunk;
        if (script == null)
        {
            return;
        }

        // A chunk without a source object is ignored, because its material is read from the
        // source.
        FracturedObject source = script.FracturedObjectSource;
        if (source == null)
        {
            return;
        }

        Enums.MaterialType materialType = script.FracturedObjectSource.m_materialType;
        // Impact audio plays for every bullet.
        UtilsWeapon.PlayAudioOnFireImpact(materialType, script.transform.position, script.transform.rotation);

        // Only the first bullet spawns the destructible effect, so a multi-bullet shot produces
        // one effect but one sound per bullet.
        if (bulletIndex == 0)
        {
            PoolItem newItem = UtilsEffects.GetRandomDestructibleEffectPoolItem(materialType);
            PoolManager.ActivatePoolItem(newItem, script.transform.position, script.transform.rotation);
        }
    }

    public static void PlayAudioOnFireImpact(Enums.MaterialType material, Vector3 position, Quaternion rotation)
    {
        UtilsAudio.PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType.SingleHit, UtilsAudio.AssetTypes.Materials, (int)material, position, rotation);
    }

    /// <summary>
    /// A noofBullets above 1 selects the multi-hit decal for concrete, wood and metal; blood and
    /// glass use one decal whatever the count.
    /// </summary>
    public static void SpawnEffectOnFiredImpact(Enums.MaterialType materialType, int noofBullets, Vector3 position, Quaternion rotation)
    {
        switch (materialType)
        {
            case Enums.MaterialType.Blood:
                {
                    UtilsEffects.SpawnDecal(Enums.DecalType.Blood, position, rotation);
                }
                break;
            case Enums.MaterialType.Concrete:
                {
                    if (noofBullets > 1)
                    {
                        UtilsEffects.SpawnDecal(Enums.DecalType.BulletMultiOnConcrete, position, rotation);
                    }
                    else
                    {
                        UtilsEffects.SpawnDecal(Enums.DecalType.BulletSingleOnConcrete, position, rotation);
                    }
                }
                break;
            case Enums.MaterialType.Glass:
                {
                    UtilsEffects.SpawnDecal(Enums.DecalType.GlassShattered, position, rotation);
                }
                break;
            case Enums.MaterialType.Wood:
                {
                    if (noofBullets > 1)
                    {
                        UtilsEffects.SpawnDecal(Enums.DecalType.BulletMultiOnWood, position, rotation);
                    }
                    else
                    {
                        UtilsEffects.SpawnDecal(Enums.DecalType.BulletSingleOnWood, position, rotation);
                    }
                }
                break;
            case Enums.MaterialType.Metal:
                {
                    if (noofBullets > 1)
                    {
                        UtilsEffects.SpawnDecal(Enums.DecalType.BulletMultiOnMetal, position, rotation);
                    }
                    else
                    {
                        UtilsEffects.SpawnDecal(Enums.DecalType.BulletSingleOnMetal, position, rotation);
                    }
                }
                break;
            // These materials, and any other value, spawn no decal.
            case Enums.MaterialType.Fire:
            case Enums.MaterialType.Fabric:
            case Enums.MaterialType.Leaves:
            case Enums.MaterialType.Clay:
            default:
                break;
        }
    }

    /// <summary>
    /// Called through UtilsMenu.InitialisePools, before the effect pools are built.
    /// </summary>
    public static void InitialisePools()
    {
        if (m_weaponAsset != null)
        {
            m_weaponAsset.InitialisePools();
        }
    }

    public static void ClearPools()
    {
        if (m_weaponAsset != null)
        {
            m_weaponAsset.ClearPools();
        }
    }
}
