/*
 * Melee weapon data: damage against targets and against destructibles, plus optional hit and swipe
 * effect pools. Initialise sets up both damage values, while the pools are built separately and
 * can be dropped and rebuilt.
 */
using System;
using UnityEngine;

[Serializable]
public class MeleeDamageInfo
{
    public GameObject       m_hitEffect;
    public GameObject       m_swipeEffect;

    private PoolManager     m_hitEffectPool;
    private PoolManager     m_swipeEffectPool;

    // Damage caused to targets
    public Attribute        m_damage                        = new Attribute();

    // Damage to destructibles (Collateral damage)
    public Attribute        m_damageOnDestructibles         = new Attribute();

    public void Initialise()
    {
        // Both m_damage and m_damageOnDestructibles are initialised here.
        m_damage.Initialise();
        m_damageOnDestructibles.Initialise();
    }

    public void InitialisePools()
    {
        // Each pool is built once, and only when its prefab is assigned; after ClearPools the next
        // call rebuilds them.
        if (m_hitEffectPool == null && m_hitEffect != null)
        {
            m_hitEffectPool = new PoolManager(true, 3, m_hitEffect);
        }
        if (m_swipeEffectPool == null && m_swipeEffect != null)
        {
            m_swipeEffectPool = new PoolManager(true, 3, m_swipeEffect);
        }
    }

    public void ClearPools()
    {
        m_hitEffectPool = null;
        m_swipeEffectPool = null;
    }

    public PoolItem GetNewHitEffectItem()
    {
        // Both getters return null when their pool was never built or has been cleared, so callers
        // get no effect item.
        if(m_hitEffectPool == null)
        {
            return null;
        }

        return m_hitEffectPool.GetNewItem();
    }

    public PoolItem GetNewSwipeEffectItem()
    {
        if (m_swipeEffectPool == null)
        {
            return null;
        }

        return m_swipeEffectPool.GetNewItem();
    }
}
