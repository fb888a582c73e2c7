/*
 * Holds a bullet's shoot force and model, plus an optional pool of explosion effects that Bullet
 * draws from on impact.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletInfo
{
    public int          m_bulletShootForce           = 100;
    public GameObject   m_bulletModel;
    public GameObject   m_explosionEffect;

    private PoolManager m_bulletEffectsPool;
    private int         m_maxNoofPoolItems           = 5;

    public void InitialisePools()
    {
        // Builds the pool once, and only if an explosion prefab is assigned; after ClearPools the
        // next call rebuilds it, and until then GetNewBulletEffectItem returns null.
        if (m_bulletEffectsPool == null && m_explosionEffect != null)
        {
            m_bulletEffectsPool = new PoolManager(false, m_maxNoofPoolItems, m_explosionEffect);
        }
    }

    public void ClearPools()
    {
        m_bulletEffectsPool = null;  
    }

    public PoolItem GetNewBulletEffectItem()
    {
        if (m_bulletEffectsPool == null)
        {
            return null;
        }

        return m_bulletEffectsPool.GetNewItem();
    }
}
