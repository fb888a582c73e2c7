using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cop's melee strike: it reaches the nearest enemy in a sphere along the cop's aim. A
/// standing enemy is knocked down; one that is down from a strike (for its m_knockDownTime), or
/// one surrendering because this strike's damage would finish it, is arrested instead.
/// </summary>
public class MeleeAttack : MonoBehaviour
{
    /// <summary>
    /// What a strike landed on.
    /// </summary>
    public enum AttackType
    {
        None,
        Enemy
    }

    /// <summary>
    /// Distance from the cop to the centre of the strike, along his aim.
    /// </summary>
    public float m_range = 1.0f;

    /// <summary>
    /// Radius of the strike around its centre.
    /// </summary>
    public float m_radius = 1.0f;

    /// <summary>
    /// Height of the strike's centre above the cop's feet.
    /// </summary>
    public float m_height = 1.0f;

    /// <summary>
    /// When each enemy was knocked down by a strike; shared by both cops, so one can arrest what
    /// the other knocked down.
    /// </summary>
    private static Dictionary<EnemyAI, float> sm_knockedDownTimes = new Dictionary<EnemyAI, float>();

    private Transform m_playerTransform;
    private PlayerWithGun m_player;
    private int m_damageLevel = 1;

    /// <summary>
    /// The cop who strikes: his aim directs the strike and he is credited with knock-downs.
    /// </summary>
    public void SetPlayerTransform(Transform playerTransform)
    {
        m_playerTransform = playerTransform;
        m_player = playerTransform != null ? playerTransform.GetComponent<PlayerWithGun>() : null;
    }

    /// <summary>
    /// Damage level of the cop's attributes; the melee damage grows with it.
    /// </summary>
    public void SetDamageLevel(int damageLevel)
    {
        m_damageLevel = damageLevel;
    }

    /// <summary>
    /// Strikes along the aim of the cop standing at position. Returns true when an enemy was hit
    /// (knocked down or arrested), with type Enemy; false with None when nothing was in reach.
    /// </summary>
    public bool StartAttack(out AttackType type, Vector3 position)
    {
        type = AttackType.None;

        if (m_playerTransform == null)
        {
            return false;
        }

        ForgetOldKnockDowns();

        EnemyAI enemy = FindEnemyInReach(position);
        if (enemy == null)
        {
            return false;
        }

        type = AttackType.Enemy;

        bool knockedDown = IsKnockedDown(enemy);
        if (knockedDown || IsSurrendering(enemy))
        {
            // The arrest blow takes all remaining health, so the enemy ends arrested, not hurt.
            // An enemy that refuses it (the boss) stays as it is.
            if (enemy.ApplyMeleeDamage(enemy.Health, enemy.Position, true))
            {
                sm_knockedDownTimes.Remove(enemy);
                return true;
            }
        }

        // Enemies that take no damage right now (CanBeDamaged false) cannot be knocked down, one
        // already down stays down for the time it went down, and a knock-down needs the cop.
        if (knockedDown || !enemy.CanBeDamaged() || m_player == null)
        {
            return true;
        }

        enemy.ApplyKnockDown(m_player);
        sm_knockedDownTimes[enemy] = Time.time;

        return true;
    }

    /// <summary>
    /// Melee damage for the cop's damage level; 0 when the weapons data is not loaded.
    /// </summary>
    private float GetDamage()
    {
        MeleeDamageInfo info;
        if (!UtilsWeapon.GetMeleeDamage(out info) || info == null)
        {
            return 0.0f;
        }

        return info.m_damage.GetValueForLevel(m_damageLevel);
    }

    private bool IsKnockedDown(EnemyAI enemy)
    {
        float knockDownTime;
        if (!sm_knockedDownTimes.TryGetValue(enemy, out knockDownTime))
        {
            return false;
        }

        return Time.time - knockDownTime <= enemy.m_knockDownTime;
    }

    /// <summary>
    /// An enemy gives up when a single strike of this cop's melee damage would take its last
    /// health.
    /// </summary>
    private bool IsSurrendering(EnemyAI enemy)
    {
        float damage = GetDamage();
        return damage > 0.0f && enemy.Health <= damage;
    }

    /// <summary>
    /// Nearest living, not yet arrested enemy whose collider touches the strike sphere.
    /// </summary>
    private EnemyAI FindEnemyInReach(Vector3 position)
    {
        Vector3 forward = m_player != null ? m_player.GetForwardFacing() : m_playerTransform.forward;
        forward.y = 0.0f;
        if (forward.sqrMagnitude > 0.0001f)
        {
            forward.Normalize();
        }

        Vector3 centre = position + forward * m_range;
        centre.y = position.y + m_height;

        Collider[] colliders = Physics.OverlapSphere(centre, m_radius, CollisionLayer.m_enemyLayer);

        EnemyAI closest = null;
        float closestDistance = float.MaxValue;
        foreach (Collider hit in colliders)
        {
            if (hit == null)
            {
                continue;
            }

            EnemyAI enemy = hit.GetComponent<EnemyAI>();
            if (enemy == null || enemy.IsDead || enemy.IsArrested)
            {
                continue;
            }

            float distance = Vector3.Distance(position, enemy.Position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closest = enemy;
            }
        }

        return closest;
    }

    /// <summary>
    /// Drops enemies that are gone, dead or back on their feet.
    /// </summary>
    private static void ForgetOldKnockDowns()
    {
        List<EnemyAI> expired = new List<EnemyAI>();
        foreach (KeyValuePair<EnemyAI, float> entry in sm_knockedDownTimes)
        {
            EnemyAI enemy = entry.Key;
            if (enemy == null || enemy.IsDead || Time.time - entry.Value > enemy.m_knockDownTime)
            {
                expired.Add(enemy);
            }
        }

        foreach (EnemyAI enemy in expired)
        {
            sm_knockedDownTimes.Remove(enemy);
        }
    }
}
