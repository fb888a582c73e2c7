/*
 * Serializable per-shot data read by Bullet: damage for characters, destructibles and fractured
 * chunks, range and radius, who fired, and which BulletInfo supplies hit effects.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletDamage
{
    public float        m_playerDamage;
    public float        m_destructibleDamage;
    public float        m_fracturalDamage;
    public float        m_maxTravelDistance;
    public float        m_damageRadius;
    public bool         m_heavyImpact;

    public Weapon.CollisionType m_collisionType;
    public BaseCharacter        m_shooter;
    public BulletInfo           m_bulletInfo;

    public Enums.WeaponTypes    m_weaponType;      
}
