using UnityEngine;
using System;

[Serializable]
public class WeaponDamage
{
    // Indicates whether this weapon is a rapid fire or not.
    public bool m_rapidFire = false;

    /// <summary>
    /// These values are read once per weapon, in Awake, from the data lookup.
    /// </summary>
    public WeaponAttributes m_attributes = new WeaponAttributes();                // Contains info about reload time, rate of fire...
    public int m_noofBulletsPerShot = 1;                                           // Indicates how many bullets get fired per shot.
    public float m_firingAngle = 0.05f;                                            // Indicates the firing angle (for cone of fire).
    public float m_delayBetweenShots;                                               // Indicates the time in seconds to wait before shooting again.
    public float m_maximumRange;                                                    // Indicates the maximum fly distance.
    public float m_impactRadius;                                                    // Indicates the impact radius of the bullet explosion.
    public Enums.WeaponFireType m_fireType;                                             // The fire type of the weapon this damage is being used for.
    public BulletInfo m_bulletInfo = new BulletInfo();                             // contains info about speed, damage model, damage explosion, damage scaling
    public GameObject m_shootingEffect, m_groundMesh, m_cartrige;                   // Prefabs for the shooting effect, ground mesh and cartrige.
    private PoolManager m_shootingEffectPool;                                       // shooting effect pool manager    
    private PoolManager m_cartrigePool;                                             // cartrige pool manager
    private int m_maxNoofPoolItems = 10;                                             // initial pool amount of items

    public void Initialise()
    {
        m_attributes.Initialise();
    }

    public void InitialisePools()
    {
        m_bulletInfo.InitialisePools();

        // Pools are only created when missing and when a prefab exists, so repeated calls do not
        // rebuild them. A null prefab leaves its Get method returning null.
        if(m_shootingEffectPool == null && m_shootingEffect != null)
        {
            m_shootingEffectPool = new PoolManager(false, m_maxNoofPoolItems, m_shootingEffect);
        }

        if(m_cartrigePool == null && m_cartrige != null)
        {
            // The cartridge pool holds 15 items and reuses the oldest one when full, so ejected
            // cases recycle instead of running out.
            m_cartrigePool = new PoolManager(false, 15, m_cartrige);
            m_cartrigePool.m_deactivatePrevious = true;
        }
    }

    public void ClearPools()
    {
        m_bulletInfo.ClearPools();
        // Dropping the references lets InitialisePools build fresh pools on its next call.
        m_shootingEffectPool = null;
        m_cartrigePool = null;
    }

    /// <summary>
    /// GetDamageInfo - Min & Max damage based on weapon level
    /// </summary>
    /// <param name="min">Out parameter</param>
    /// <param name="max">Out parameter</param>
    /// <param name="diff">Out parameter</param>
    /// <param name="level">Weapon level</param>
    /// <param name="damageType">Damage type parameter</param>
    public void GetDamageInfo(out float min, out float max, out float diff, int level, UtilsWeapon.DamageType damageType, bool fullIncreaseRate)
    {
        // Min, max and difference all come from the attributes for the given level and damage
        // type. Weapon treats difference as the span that distance scales over.
        m_attributes.GetDamageInfo(out min, out max, out diff, level, damageType, fullIncreaseRate);
    }

    /// <summary>
    /// Returns a new shooting cartrige object pool item from pall defined
    /// </summary>
    public PoolItem GetNewCartrigeItem()
    {
        if(m_cartrigePool == null)
        {
            return null;
        }

        return m_cartrigePool.GetNewItem();
    }

    /// <summary>
    /// Returns a new shooting effect object pool item from pall defined
    /// </summary>
    public PoolItem GetNewShootingEffectItem()
    {
        if (m_shootingEffectPool == null)
        {
            return null;
        }

        return m_shootingEffectPool.GetNewItem();
    }
}
