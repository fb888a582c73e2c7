/*
 * Manages a character's weapons through an index into m_weapons, which controls which weapon is
 * held and shown, aiming, firing, ammo pickups and dropping weapons as ground pickups. Initialise
 * must run first, because it stores the animator, owner and shooter and creates the target finder
 * used by aiming and firing. UpdateTarget or UpdateCharacterTarget fills m_target and the shared
 * TargetInfo, and Shoot, AIShoot and FireWeapon then hand these to the current Weapon. An index of
 * InvalidIndex means empty-handed, and InvalidWeapon guards most methods against that index and
 * against one past the list end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WeaponHandler
{
    public LineRenderer   m_lineRenderer                = null;

    public List<Weapon>   m_weapons                     = new List<Weapon>();

    /// <summary>
    /// Matches the -1 that List.FindIndex returns for no match, so FindWeaponIndex results compare
    /// directly against it.
    /// </summary>
    private static readonly int InvalidIndex            = -1;
    /// <summary>
    /// Local Y height that CreateWeaponPickup gives a spawned pickup's parent.
    /// </summary>
    private static readonly float m_pickupYPosition     = 0.5f;

    /// <summary>
    /// Result of the last target search in UpdateTarget.
    /// </summary>
    private bool          m_isOnTarget                  = false;
    /// <summary>
    /// Index that Reset restores; set by Initialise or SetInitialWeapon.
    /// </summary>
    private int           m_initialWeaponIndex          = InvalidIndex;
    private int           m_currentWeaponIndex          = InvalidIndex;
    private Animator      m_animator                    = null;

    private GameObject    m_owner                       = null;

    /// <summary>
    /// Aim point, with its Y replaced by the shooting point's height so aim stays level.
    /// </summary>
    private Vector3       m_target                      = Vector3.zero;

    /// <summary>
    /// Shared between target finding and firing: holds the shooter, the character and destructible
    /// targets, and the ray point.
    /// </summary>
    private TargetInfo    m_targetInfo                  = new TargetInfo();
    private WeaponTargetFinder m_targetFinder           = null;

    /// <summary>
    /// To initialise the weapon
    /// </summary>
    public void Initialise(AudioSource audioSourceWeapons, BaseCharacter shooter, Animator animator,
        GameObject owner, Quaternion initialRotation, Enums.CharacterType characterType)
    {
        m_animator = animator;
        m_owner    = owner;
        m_targetInfo.m_shooter = shooter;

        // With an empty list both indices stay InvalidIndex, so the character starts unarmed and
        // guarded methods return early.
        if (m_weapons.Count == 0)
        {
            Debug.LogError(string.Format("WeaponHandler::ERROR No weapons added to the list - {0}", m_owner.name));
        }
        else
        {
            m_initialWeaponIndex = 0;
            m_currentWeaponIndex = m_initialWeaponIndex;

            SetWeaponVisibility();
        }

        m_targetFinder = new WeaponTargetFinder(owner.name, characterType);

        // Each weapon gets the shared audio source; null entries are logged and skipped.
        for (int i = 0; i < m_weapons.Count; i++)
        {
            if (m_weapons[i] == null)
            {
                Debug.LogError(owner.name + " - Invalid weapon at index: "+ i);
                continue;
            }

            m_weapons[i].m_audioSource = audioSourceWeapons;
        }
    }

    public void SetInfiniteAmmo()
    {
        for (int i = 0; i < m_weapons.Count; i++)
        {
            if (m_weapons[i] == null)
            {
                continue;
            }

            m_weapons[i].m_infiniteAmmo = true;
        }
    }

    public void SetInitialWeapon(Enums.WeaponTypes weaponType)
    {
        if (weaponType == Enums.WeaponTypes.None)
        {
            m_initialWeaponIndex = InvalidIndex;
            m_currentWeaponIndex = m_initialWeaponIndex;
        }
        else
        {
            // If no entry matches weaponType, the first slot is used. For example, with two
            // weapons a match at slot 1 gives index 1, and no match gives 0.
            m_initialWeaponIndex = m_weapons.Count == 0 ? InvalidIndex : 0;
            for (int i = 0; i < m_weapons.Count; i++)
            {
                if (m_weapons[i] == null)
                {
                    continue;
                }

                if (m_weapons[i].m_weaponType == weaponType)
                {
                    m_initialWeaponIndex = i;
                    break;
                }
            }

            m_currentWeaponIndex = m_initialWeaponIndex;
        }

        SetWeaponVisibility();
    }

    public void StopWeaponAudio()
    {
        if (InvalidWeapon())
        {
            return;
        }

        m_weapons[m_currentWeaponIndex].StopAudio();
    }

    public bool IsHoldingWeapon()
    {
        if (InvalidWeapon())
        {
            return false;
        }

        return true;
    }

    public Weapon GetCurrentWeapon()
    {
        if (!IsHoldingWeapon())
        {
            return null;
        }

        return m_weapons[m_currentWeaponIndex];
    }

    public bool IsOnTarget()
    {
        return m_isOnTarget;
    }

    /// <summary>
    /// As a side effect, a dead character target is cleared here, so later checks, including
    /// IsOnEnvironmentTarget, see no enemy.
    /// </summary>
    public bool IsOnEnemyTarget()
    {
        if (m_targetInfo == null)
        {
            return false;
        }
        else if (m_targetInfo.m_characterTarget != null && m_targetInfo.m_characterTarget.IsDead)
        {
            m_targetInfo.m_characterTarget = null;
        }

        return m_targetInfo.m_characterTarget != null;
    }

    /// <summary>
    /// Reports an environment target only when there is no live enemy target.
    /// </summary>
    public bool IsOnEnvironmentTarget()
    {
        if (IsOnEnemyTarget())
        {
            return false;
        }

        if (m_targetInfo == null)
        {
            return false;
        }

        return m_targetInfo.GetTargeType() != Enums.TargetType.None;
    }

    public Vector3 GetTarget()
    {
        return m_target;
    }

    /// <summary>
    /// Drops the held weapon with its initial ammo, not its current ammo, and leaves the character
    /// unarmed. If the pickup can't be created, the weapon stays held.
    /// </summary>
    public void SpawnWeaponPickup(float visibilityDelay, Transform floorTransform, bool addVelocityToPickup)
    {
        if (!IsHoldingWeapon())
        {
            return;
        }

        Weapon weapon = m_weapons[m_currentWeaponIndex];

        WeaponPickup weaponPickup;
        if (!CreateWeaponPickup(out weaponPickup, weapon.m_weaponType, floorTransform, weapon.m_initialAmmo))
        {
            return;
        }

        m_currentWeaponIndex = InvalidIndex;
        SetWeaponVisibility();
        weaponPickup.SetVisibleAfter(visibilityDelay);

        if (!addVelocityToPickup)
        {
            return;
        }

        if (weapon.m_shootingPoint == null)
        {
            return;
        }

        // Gives the pickup a small push along the muzzle's forward, scaled by 0.2.
        weaponPickup.AddVelocity(weapon.m_shootingPoint.forward * 0.2f);
    }

    public void AIShootDestructible(DestructibleMeshSwap item)
    {
        if (item == null)
        {
            return;
        }

        m_targetInfo.m_destructibleTarget = item;
        AIShoot();
    }

    /// <summary>
    /// Always fires as EndShot and skips the ammo and rapid-fire checks that Shoot makes.
    /// </summary>
    public void AIShoot()
    {
        if (InvalidWeapon())
        {
            return;
        }

        if (!m_weapons[m_currentWeaponIndex].CanShoot())
        {
            return;
        }

        FireWeapon(Enums.ShotType.EndShot);
    }

    public bool HasAmmo()
    {
        if (InvalidWeapon())
        {
            return false;
        }

        return m_weapons[m_currentWeaponIndex].HasAmmo;
    }

    /// <summary>
    /// Only gives feedback: an empty weapon plays its no-ammo sound at the shooting point, and
    /// nothing is fired.
    /// </summary>
    public void OnShotStart()
    {
        if (InvalidWeapon())
        {
            return;
        }

        if (!m_weapons[m_currentWeaponIndex].CanShoot())
        {
            return;
        }

        if (!m_weapons[m_currentWeaponIndex].HasAmmo)
        {
            WeaponPoint point;
            if (!GetShootingPoint(out point))
            {
                return;
            }

            m_weapons[m_currentWeaponIndex].PlayNoAmmoAudio(point.m_position);
        }
    }

    public void OnShotEnded()
    {
        if (InvalidWeapon())
        {
            return;
        }

        WeaponDamage info;
        if (!UtilsWeapon.GetWeponDamage(out info, m_weapons[m_currentWeaponIndex].m_weaponType))
        {
            return;
        }

        if (m_weapons[m_currentWeaponIndex] == null)
        {
            return;
        }

        // Rapid-fire weapons that still hold ammo play their end-of-burst audio when the shot
        // ends.
        if (info.m_rapidFire && HasAmmo())
        {
            m_weapons[m_currentWeaponIndex].PlayEndAudio();
        }
    }

    /// <summary>
    /// Checks run in order: valid index, damage info, non-null weapon, ammo, CanShoot, then shot
    /// type. Example: a weapon without m_rapidFire given ShotType.Constant returns false on every
    /// call.
    /// </summary>
    public bool Shoot(Enums.ShotType shotType)
    {
        if (InvalidWeapon())
        {
            return false;
        }

        WeaponDamage info;
        if (!UtilsWeapon.GetWeponDamage(out info, m_weapons[m_currentWeaponIndex].m_weaponType))
        {
            return false;
        }

        if (m_weapons[m_currentWeaponIndex] == null)
        {
            return false;
        }

        if (!m_weapons[m_currentWeaponIndex].HasAmmo)
        {
            return false;
        }

        if (!m_weapons[m_currentWeaponIndex].CanShoot())
        {
            return false;
        }

        if (shotType == Enums.ShotType.Constant && !info.m_rapidFire)
        {
            return false;
        }

        return FireWeapon(shotType);
    }

    public void UpdateDestructibleTarget(DestructibleMeshSwap item)
    {
        if (m_targetInfo == null)
        {
            return;
        }

        m_targetInfo.m_destructibleTarget = item;
    }

    /// <summary>
    /// Aims at the character's position, raised or lowered to the shooting point's height; this
    /// needs a held weapon with a shooting point.
    /// </summary>
    public void UpdateCharacterTarget(BaseCharacter target)
    {
        if (target == null)
        {
            return;
        }

        if (!IsHoldingWeapon())
        {
            return;
        }

        WeaponPoint point;
        if (!GetShootingPoint(out point))
        {
            return;
        }

        m_target   = target.Position;
        m_target.y = point.m_position.y;

        if (m_targetInfo != null)
        {
            m_targetInfo.m_characterTarget = target;
        }
    }

    /// <summary>
    /// The aim point is stored before the holding check; if there is no shooting point, nothing
    /// changes.
    /// </summary>
    public void UpdateTarget(Vector3 target)
    {
        WeaponPoint point;
        if (!GetShootingPoint(out point))
        {
            return;
        }

        m_target   = target;
        m_target.y = point.m_position.y;

        if (!IsHoldingWeapon())
        {
            return;
        }

        if (m_targetFinder == null)
        {
            return;
        }

        // The ray starts at the owner's position lifted to muzzle height, not at the muzzle. For
        // example, an owner at (2,0,5) with the muzzle at y 1.2 gives an origin of (2,1.2,5).
        Vector3 characterOrigin = m_owner.transform.position;
        characterOrigin.y = point.m_position.y;

        point.m_position = characterOrigin;

        Weapon currentWeapon = m_weapons[m_currentWeaponIndex];

        // Cone weapons search within their firing angle, and all others use a tunnel search along
        // the aim line.
        if (currentWeapon.GetFireType() == Enums.WeaponFireType.Cone)
        {
            m_isOnTarget = m_targetFinder.FindConeTarget(ref m_targetInfo, m_target, point,
                currentWeapon.GetFiringAngle(), currentWeapon.m_collisionType);
        }
        else
        {
            m_isOnTarget = m_targetFinder.FindTunnelTarget(ref m_targetInfo, m_target, point,
                m_weapons[m_currentWeaponIndex].m_collisionType);
        }

        if (!m_isOnTarget)
        {
            // With no hit, the ray point becomes the raw target, whose height was not flattened.
            m_targetInfo.m_rayTargetPoint = target;
        }

        if (m_lineRenderer != null)
        {
            // The line renderer draws from the ray origin to the flattened aim point.
            m_lineRenderer.SetPosition(0, point.m_position);
            m_lineRenderer.SetPosition(1, m_target);
        }
    }

    /// <summary>
    /// To reset the weapon
    /// </summary>
    public void Reset()
    {
        // With no initial weapon, Reset selects index 0 rather than leaving the character unarmed.
        if (m_initialWeaponIndex == InvalidIndex)
        {
            m_currentWeaponIndex = 0;
        }
        else
        {
            m_currentWeaponIndex = m_initialWeaponIndex;
        }

        foreach (Weapon weapon in m_weapons)
        {
            weapon.Reset();
        }
    }

    /// <summary>
    /// Cycles through the list, wrapping at the end. With three weapons, index 2 moves to 0, and
    /// InvalidIndex (-1) also moves to 0.
    /// </summary>
    public void SwapToNextWeapon()
    {
        if (m_weapons.Count == 0)
        {
            return;
        }

        m_currentWeaponIndex++;

        if (m_currentWeaponIndex >= m_weapons.Count)
        {
            m_currentWeaponIndex = 0;
        }

        SetWeaponVisibility();
    }

    /// <summary>
    /// Drops the current ammo at the weapon's own transform, unlike SpawnWeaponPickup; on failure,
    /// the weapon stays held.
    /// </summary>
    public bool HandleDropWeapon()
    {
        if (InvalidWeapon())
        {
            return false;
        }

        Weapon weapon = GetCurrentWeapon();

        WeaponPickup weaponPickup;
        if (CreateWeaponPickup(out weaponPickup, weapon.m_weaponType, weapon.transform, weapon.Ammo))
        {
            weaponPickup.SetVisibleAfter(0f);
                    
            m_currentWeaponIndex = InvalidIndex;

            SetWeaponVisibility();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Refill path: works only for the same weapon type when ammo isn't full. For example, with
    /// MaxAmmo 30 and ammo 30 it returns false. The pickup is not destroyed here.
    /// </summary>
    public bool HandleWeaponPickupEnter(WeaponPickup pickup)
    {
        if (pickup == null)
        {
            return false;
        }

        if (!IsHoldingWeapon())
        {
            return false;
        }

        Enums.WeaponTypes currentWeapon = GetCurrentWeaponType();

        if (currentWeapon != pickup.m_weaponType)
        {
            return false;
        }

        // Infinite-ammo weapons at 0 read as 1 here, so they never compare as full unless MaxAmmo
        // is 1.
        int totalAmmo = GetCurrentWeaponAmmo();

        if (totalAmmo == m_weapons[m_currentWeaponIndex].MaxAmmo)
        {
            return false;
        }

        m_weapons[m_currentWeaponIndex].Ammo += pickup.Ammo;

        m_weapons[m_currentWeaponIndex].PlayReloadAudio();

        // Play the effect
        PoolItem effect = UtilsEffects.GetRandomGameplayEffectPoolItem(GameplayEffectsAsset.Category.FloorAmmoPickup);
        PoolManager.ActivatePoolItem(effect, pickup.transform.position, pickup.transform.rotation);

        return true;
    }

    /// <summary>
    /// Swap path: selects the pickup's weapon type, replaces its ammo with the pickup's, drops the
    /// old weapon if it had ammo, plays an effect and destroys the pickup.
    /// </summary>
    public bool HandleWeaponPickedUp(WeaponPickup pickup)
    {
        if (pickup == null)
        {
            return false;
        }

        Enums.WeaponTypes currentWeapon = GetCurrentWeaponType();
        int currentAmmo = GetCurrentWeaponAmmo();

        // Cannot swap weapons and already has the target weapon with full ammo
        if (currentWeapon == pickup.m_weaponType 
            && currentAmmo == m_weapons[m_currentWeaponIndex].MaxAmmo)
        {
            return false;
        }
        else if (!SwapWeapon(pickup.m_weaponType))
        {
            Debug.LogError(string.Format("Player has not been setup to pick up weapon of type {0}",
                pickup.m_weaponType.ToString()));

            return false;
        }

        m_weapons[m_currentWeaponIndex].Ammo = pickup.Ammo;

        m_weapons[m_currentWeaponIndex].PlaySwapWeaponAudio();

        // currentWeapon and currentAmmo were read before the swap, so the old weapon is dropped at
        // the pickup's place with its old ammo and pushed along the new muzzle's forward.
        if (currentWeapon != Enums.WeaponTypes.None && currentAmmo > 0)
        {
            WeaponPoint weaponPoint;
            if (!GetShootingPoint(out weaponPoint))
            {
                // Returning here keeps the swap and new ammo but skips the effect and leaves the
                // pickup in place.
                return false;
            }

            WeaponPickup weaponPickup;
            if (CreateWeaponPickup(out weaponPickup, currentWeapon, pickup.transform, currentAmmo))
            {
                weaponPickup.SetVisibleAfter(0f);

                weaponPickup.AddVelocity(weaponPoint.m_forward);
            }
        }

        // Play the effect
        PoolItem effect = UtilsEffects.GetRandomGameplayEffectPoolItem(GameplayEffectsAsset.Category.FloorWeaponPickup);
        PoolManager.ActivatePoolItem(effect, pickup.transform.position, pickup.transform.rotation);

        pickup.DestroyPickup();

        return true;
    }

    public Enums.WeaponTypes GetCurrentWeaponType()
    {
        if (InvalidWeapon())
        {
            return Enums.WeaponTypes.None;
        }

        return m_weapons[m_currentWeaponIndex].m_weaponType;
    }

    public int GetCurrentWeaponAmmo()
    {
        if (InvalidWeapon())
        {
            return 0;
        }

        // Reports 1 for an empty infinite-ammo weapon so callers that treat 0 as empty still see
        // ammo.
        if (m_weapons[m_currentWeaponIndex].m_infiniteAmmo 
            && m_weapons[m_currentWeaponIndex].Ammo == 0)
        {
            return 1;
        }

        return m_weapons[m_currentWeaponIndex].Ammo;
    }

    /// <summary>
    /// Get the shooting point for the weapon
    /// </summary>
    public Vector3 GetWeaponPoint()
    {
        WeaponPoint point;

        if (!GetShootingPoint(out point))
        {
            return Vector3.zero;
        }

        return point.m_position;
    }

    public Vector3 GetShootingDirection()
    {
        if (InvalidWeapon() || m_owner == null)
        {
            return Vector3.zero;
        }

        WeaponPoint point;
        if (!GetShootingPoint(out point))
        {
            return Vector3.zero;
        }

        // Direction runs from the owner's position to the flattened aim point; it is zero when
        // unarmed, ownerless or without a shooting point.
        return UtilsMaths.GetDirection(m_owner.transform.position, GetTarget(), true);
    }

    public void StopShootAnimation()
    {
        if (m_animator != null)
        {
            m_animator.SetBool(BaseCharacter.m_triggerShotVar, false);
        }
    }

    /// <summary>
    /// Only the first weapon of the given type gets the damage level.
    /// </summary>
    public void SetAttributesForWeapon(Enums.WeaponTypes weaponType, int damageLevel)
    {
        foreach (Weapon weapon in m_weapons)
        {
            if (weapon == null)
            {
                continue;
            }

            if (weapon.m_weaponType != weaponType)
            {
                continue;
            }

            weapon.InitialiseDamageLevel(damageLevel);
            break;
        }
    }

    private int FindWeaponIndex(Enums.WeaponTypes weaponType)
    {
        return m_weapons.FindIndex(delegate (Weapon item) {
            return item.m_weaponType == weaponType;
        });
    }

    /// <summary>
    /// Shows exactly the current weapon, or none when the index is InvalidIndex or past the end.
    /// </summary>
    private void SetWeaponVisibility()
    {
        for (int i = 0; i < m_weapons.Count; i++)
        {
            bool toShow = (i == m_currentWeaponIndex);
            m_weapons[i].SetVisible(toShow);
        }
    }

    /// <summary>
    /// Get the fiing point from the current weapon
    /// </summary>
    private bool GetShootingPoint(out WeaponPoint point)
    {
        point = null;

        if (InvalidWeapon())
        {
            return false;
        }

        if (m_weapons[m_currentWeaponIndex].m_shootingPoint == null)
        {
            return false;
        }

        point = new WeaponPoint();

        point.m_position = m_weapons[m_currentWeaponIndex].m_shootingPoint.position;
        point.m_right    = m_weapons[m_currentWeaponIndex].m_shootingPoint.right;
        point.m_forward  = m_weapons[m_currentWeaponIndex].m_shootingPoint.forward;
        point.m_euler    = m_weapons[m_currentWeaponIndex].m_shootingPoint.eulerAngles;

        // Forward is replaced by the negated shooter facing and right is recomputed as up ×
        // forward, so the shot direction follows the character, while position and euler still
        // come from the muzzle.
        point.m_forward = m_targetInfo.m_shooter.GetForwardFacing() * -1.0f;
        point.m_right   = Vector3.Cross(Vector3.up, point.m_forward);

        return true;
    }

    private bool InvalidWeapon()
    {
        if (m_currentWeaponIndex == InvalidIndex)
        {
            return true;
        }

        if (m_currentWeaponIndex >= m_weapons.Count)
        {
            return true;
        }

        return false;
    }

    private bool FireWeapon(Enums.ShotType shotType)
    {
        WeaponPoint point;
        if (!GetShootingPoint(out point))
        {
            return false;
        }

        // If the weapon refuses to fire, no shot animation plays.
        if (!m_weapons[m_currentWeaponIndex].Fire(m_targetFinder, m_targetInfo, point, shotType))
        {
            return false;
        }

        // If its a Cop, check the colision type to activate
        // the animation
        if (m_weapons[m_currentWeaponIndex].m_collisionType == Weapon.CollisionType.AvoidAllPlayers)
        {
            if (m_animator != null)
            {
                m_animator.SetTrigger(BaseCharacter.m_triggerShotVar);
            }
        }

        return true;
    }

    private bool SwapWeapon(Enums.WeaponTypes weaponType)
    {
        // Returns the first matching slot; -1 leaves the current index unchanged.
        int weaponIndex = FindWeaponIndex(weaponType);

        if (weaponIndex == InvalidIndex)
        {
            return false;
        }

        m_currentWeaponIndex = weaponIndex;

        SetWeaponVisibility();

        return true;
    }

    private bool CreateWeaponPickup(out WeaponPickup weaponPickup, Enums.WeaponTypes weaponType, Transform floorTransform, int ammo)
    {
        weaponPickup = null;

        GameObject prefab = UtilsWeapon.GetGroundWeaponPrefab(weaponType);
        if (prefab == null)
        {
            return false;
        }

        if (floorTransform == null)
        {
            return false;
        }

        // The pickup spawns at the floor transform's position and rotation.
        GameObject weaponObject = (GameObject)UnityEngine.Object.Instantiate(prefab, floorTransform.transform.position, floorTransform.transform.rotation);

        weaponPickup = weaponObject.GetComponentInChildren<WeaponPickup>();
        if (weaponPickup == null)
        {
            Debug.LogError(string.Format("Failed to find WeaponPickup script component when instantiating pickup for weapon of type {0}", weaponType.ToString()));
            return false;
        }

        // The pickup's parent keeps its local X and Z but moves to local height 0.5.
        if (weaponPickup.transform.parent != null)
        {
            Vector3 position = weaponPickup.transform.parent.localPosition;
            position.y = m_pickupYPosition;

            weaponPickup.transform.parent.localPosition = position;
        }

        weaponPickup.Ammo = ammo;

        return true;
    }

    /// <summary>
    /// New snapshot of muzzle data made by each GetShootingPoint call.
    /// </summary>
    public class WeaponPoint
    {
        public Vector3 m_position = Vector3.zero;
        public Vector3 m_right    = Vector3.right;
        public Vector3 m_forward  = Vector3.forward;
        public Vector3 m_euler    = Vector3.zero;
    }
}
