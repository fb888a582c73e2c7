/*
 * Moves a physics projectile that carries a BulletDamage given through SetDamageInfo, removes it
 * once it is m_maxTravelDistance from where it was in Awake, and routes damage by tag when it
 * collides. Awake caches the collider, rigidbody and transform and records the start point. Update
 * measures range. OnCollisionEnter picks one tag handler, which may first spawn a pooled hit
 * effect from the BulletInfo, and then destroys the bullet. SetDamageInfo must be called after
 * spawning: without it the bullet never expires by range and is destroyed on any contact without
 * dealing damage.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Bullet : MonoBehaviour
{
    public float m_destroyAfterSeconds = 5.0f;

    private float          m_distanceTravelled;
    private Collider       m_collider;
    private Transform      m_transform;
    private BulletDamage   m_damageInfo;
    private Rigidbody      m_rigidbody;
    private Vector3        m_initialPosition;
    private PoolItem       m_itemReference;

    public void SetDamageInfo(BulletDamage damage)
    {
        m_damageInfo = damage;
    }

    /// <summary>
    /// Uses ForceMode.Acceleration, so the bullet's mass does not scale the force; nothing happens
    /// if Awake found no Rigidbody.
    /// </summary>
    public void AddForce(Vector3 force)
    {
        if (m_rigidbody == null)
        {
            return;
        }

        m_rigidbody.AddForce(force, ForceMode.Acceleration);
    }

    private void Awake ()
    {
        m_collider = GetComponent<Collider>();
		m_rigidbody = GetComponent<Rigidbody>();
        m_transform = GetComponent<Transform>();

        // Missing components are reported through UtilsErrors.ThrowError with the component's
        // description and this object's name.
        if (m_collider == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "collider component", name);
        }
        if(m_rigidbody == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "Rigidbody component", name);
        }

        // Range is measured from this point, so the bullet must already be at its muzzle position
        // when Awake runs, for example by instantiating it there.
        m_initialPosition = m_transform.position;
    }

    private void Update()
    {
        if(m_damageInfo == null)
        {
            return;
        }

        // This is straight-line distance, not path length: spawned at (0,0,0) with
        // m_maxTravelDistance 50, the bullet is removed on the first frame it is at (30,0,40) or
        // farther.
        m_distanceTravelled = Vector3.Distance(m_transform.position, m_initialPosition);

        if(m_distanceTravelled >= m_damageInfo.m_maxTravelDistance)
        {
            if(m_rigidbody != null)
            {
                m_rigidbody.velocity = Vector3.zero;
            }

            Destroy();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Without damage data there is nothing to deal, so any contact just removes the bullet.
        if(m_damageInfo == null)
        {
            Destroy();
            return;
        }

        #region HandleGrenade
        // The explosion sound plays on every grenade contact, including one with the shooter,
        // because this runs before the shooter check.
        if (m_damageInfo.m_weaponType == Enums.WeaponTypes.GrenadeLauncher)
        {
            UtilsAudio.PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType.ExplosionHit, UtilsAudio.AssetTypes.Effects, 0, transform.position, transform.rotation);
        }

        #endregion

        // Avoid damaging shooter
        if (m_damageInfo.m_shooter != null && collision.gameObject == m_damageInfo.m_shooter.gameObject)
        {
            // Returns without destroying, so the bullet keeps flying past its own shooter and can
            // still hit something else.
            return;
        }

        // Tags are tested in order and only the first match is handled, so one handler runs per
        // collision before the bullet is removed.
        if (collision.gameObject.CompareTag(UtilsGame.m_playerTag))
        {
            OnCollisionWithPlayer(collision.gameObject);
        }
        else if (collision.gameObject.CompareTag(UtilsGame.m_enemyTag))
        {
            OnCollisionWithEnemy(collision.gameObject);
        }
        else if (collision.gameObject.CompareTag(UtilsGame.m_destructibleTag))
        {
            SpawnCollisionEffect();
            OnCollisionWithDestructible(collision.gameObject, collision.contacts[0].point, collision.contacts[0].normal);
        }
        else if(collision.gameObject.CompareTag(UtilsGame.m_destructibleStaticTag))
        {
            // A static destructible is hit, and the effect spawned, only when the collision
            // reports at least one contact.
            if (collision.contacts.Length > 0)
            {
                SpawnCollisionEffect();
                OnCollisionWithStaticDestructible(collision.gameObject, collision.contacts[0].normal);
            }
        }
        else if (collision.gameObject.CompareTag(UtilsGame.m_civilianTag))
        {
            OnCollisionWithCivilian(collision.gameObject);
        }
        else if(collision.gameObject.CompareTag(UtilsGame.m_doorTag))
        {
            OnCollisionWithDoor(collision.gameObject, collision.contacts[0].point, collision.contacts[0].normal);
        }
         else
        {
            // Any object without one of the tags gets the hit effect and is tried as a
            // FracturedChunk; objects without that component take no damage.
            SpawnCollisionEffect();
            OnCollisionWithFracturedChunk(collision.gameObject);
        }

        Destroy();
    }

    /// <summary>
    /// Takes an effect from the BulletInfo's pool and places it at the bullet's current position
    /// and rotation; does nothing if no BulletInfo is set.
    /// </summary>
    private void SpawnCollisionEffect()
    {
        if (m_damageInfo.m_bulletInfo == null)
        {
            return;
        }

        PoolItem item = m_damageInfo.m_bulletInfo.GetNewBulletEffectItem();
        PoolManager.ActivatePoolItem(item, m_transform.position, m_transform.rotation);
    }

    #region Collisions
    /// <summary>
    /// Players, enemies and civilians all take m_playerDamage, with the character's own position as
    /// the hit point; the collision-type filter applies only to players and enemies.
    /// </summary>
    private void OnCollisionWithPlayer(GameObject other)
    {
        if(m_damageInfo.m_collisionType == Weapon.CollisionType.AvoidAllPlayers)
        {
            return;
        }

        BaseCharacter character = other.GetComponent<BaseCharacter>();

        if(character == null)
        {
            return;
        }

        bool grenade = m_damageInfo.m_weaponType == Enums.WeaponTypes.GrenadeLauncher;
        character.ApplyDamage(grenade, m_damageInfo.m_shooter, m_damageInfo.m_playerDamage, other.transform.position);
    }

    private void OnCollisionWithEnemy(GameObject other)
    {
        if (m_damageInfo.m_collisionType == Weapon.CollisionType.AvoidAllEnemies)
        {
            return;
        }

        // An enemy whose collider object has no parent is ignored before BaseCharacter is looked
        // up.
        if(other.transform.parent == null)
        {
            return;
        }

        BaseCharacter character = other.GetComponent<BaseCharacter>();

        if (character == null)
        {
            return;
        }

        bool grenade = m_damageInfo.m_weaponType == Enums.WeaponTypes.GrenadeLauncher;
        character.ApplyDamage(grenade, m_damageInfo.m_shooter, m_damageInfo.m_playerDamage, other.transform.position);
    }

    private void OnCollisionWithCivilian(GameObject other)
    {
        BaseCharacter character = other.GetComponent<BaseCharacter>();

        if (character == null)
        {
            return;
        }

        bool grenade = m_damageInfo.m_weaponType == Enums.WeaponTypes.GrenadeLauncher;
        character.ApplyDamage(grenade, m_damageInfo.m_shooter, m_damageInfo.m_playerDamage, other.transform.position);
    }

    private void OnCollisionWithDoor(GameObject other, Vector3 position, Vector3 hitNormal)
    {
        Door door = other.GetComponent<Door>();

        if (door == null)
        {
            return;
        }

        bool grenade = m_damageInfo.m_weaponType == Enums.WeaponTypes.GrenadeLauncher;

        // Only grenade hits affect doors; other bullets reach the final Destroy without any door
        // damage.
        if(!grenade)
        {
            return;
        }

        // Passes the door's current Health as the damage value; the normal comes before the point
        // here, the reverse of the destructible call below.
        door.ApplyDamage(0, door.Health, hitNormal, position, m_damageInfo.m_heavyImpact);
    }

    private void OnCollisionWithDestructible(GameObject other, Vector3 position, Vector3 hitNormal)
    {
        DestructibleMeshSwap destructible = other.GetComponent<DestructibleMeshSwap>();

        if (destructible == null)
        {
            return;
        }

        destructible.ApplyDamage(0, m_damageInfo.m_destructibleDamage, position, hitNormal, m_damageInfo.m_heavyImpact);
    }

    private void OnCollisionWithStaticDestructible(GameObject other, Vector3 hitNormal)
    {
        DestructibleStatic destructible = other.GetComponent<DestructibleStatic>();

        if (destructible == null)
        {
            return;
        }

        // Uses the bullet's own position, not a contact point, as the impact position.
        destructible.OnImpact(0, m_damageInfo.m_destructibleDamage, m_transform.position, hitNormal, 1, m_damageInfo.m_heavyImpact);
    }

    private bool OnCollisionWithFracturedChunk(GameObject other)
    {
        FracturedChunk chunk = other.GetComponent<FracturedChunk>();

        if(chunk == null)
        {
            return false;
        }

        // Fractural damage and radius come from BulletDamage, and both calls use the chunk's
        // position rather than the contact point.
        chunk.Impact(other.transform.position, m_damageInfo.m_fracturalDamage, m_damageInfo.m_damageRadius, true);
        UtilsWeapon.OnImpactWithChunk(0, chunk, other.transform.position);

        return true;
    }
    #endregion

    /// <summary>
    /// Qualified as GameObject.Destroy so Unity's Object.Destroy removes the whole bullet object;
    /// removal happens after the current update loop.
    /// </summary>
    private void Destroy()
    {
        GameObject.Destroy(gameObject);
    }
}
