using UnityEngine;

public class Weapon : MonoBehaviour 
{
    public enum CollisionType
    {
        AvoidSelf,
        AvoidAllPlayers,
        AvoidAllEnemies,
        /// <summary>
        /// The plain weapon that skips only its owner's collider: the same as AvoidSelf.
        /// </summary>
        Default = AvoidSelf
    }

    public event Messenger.OnEvent m_onFired;
    public event Messenger.OnEvent m_onAmmoChanged;

    public Enums.WeaponTypes        m_weaponType;                   // Inspector defined one of the weapon names listed in the Weapon XML file.
    public bool                     m_infiniteAmmo;
    public CollisionType            m_collisionType;                // Used to determin how to deal with collisions against friendlies.
    public Transform                m_shootingPoint;                // Inspector defined game object to mark the start of the shooting position.
    public GameObject               m_renderer;                     // Inspector defined game object that has the renderer assigned, so we don't destabilise ik.
    public int                      m_initialAmmo;                  // Inspector defined starting ammo.
    public AudioSource              m_audioSource;                  // Inspector defined audio source.

    private bool                    m_fireAudioEnabled = true;      // Used to determin whether to play the fire sfx.
    private bool                    m_canFire = true;               // Indicates whether we are in a position to fire again. E.g. if we need to delay.
    protected int                   m_ammo;                         // The current ammo in our weapon.
    private float                   m_firingTimer;                  // Timer used to indicate when last shot was fired.
    private float                   m_delayBetweenShots;            // Use to keep a track of when can we shoot again.
    private float                   m_playerDamageDifference;       // Calculated value use to determin the damage per distance travelled.
    private float                   m_environmentDamageDifference;  // Calculated value use to determin the damage per distance travelled.
    private float                   m_destructibleDamageDifference; // Calculated value use to determin the damage per distance travelled.
    private float                   m_lastFireClipLength = 0.2f;    // default value to enable destroying things (bullet trail) right after fire clip is played
    private WeaponDamage            m_info;                         // Remotly stores the damage info for the defined weapon name
    private int                     m_damageLevel = 1;              // Indicates at what level this weapon is at.

    /// <summary>
    /// Public property to show ammo in format 1/2.
    /// </summary>
    public string AmmoString
    {
        get
        {
            // Reading the ammo string refills an infinite weapon once its count has gone negative.
            // OnWeaponFired decrements without a floor, so infinite ammo can pass below zero.
            if (m_infiniteAmmo && m_ammo < 0)
            {
                m_ammo = m_initialAmmo;
            }

            return string.Format("{0} / {1}", m_ammo, m_initialAmmo);
        }
    }

    /// <summary>
    /// Public propertiy to access max ammo value.
    /// </summary>
    public int MaxAmmo
    {
        get
        {
            return m_initialAmmo;
        }
    }

    /// <summary>
    /// Public method ot return whether we can fire or not.
    /// </summary>
    public bool CanShoot()
    {
        return m_canFire;
    }

    /// <summary>
    /// Public property to access and change ammo value.
    /// </summary>
	public int Ammo
    {
        get 
        {
            return m_ammo; 
        }
        set 
        { 
            // The setter clamps to 0..m_initialAmmo, so a value above the clip size is capped.
            // Direct writes to m_ammo elsewhere bypass this clamp.
            m_ammo = Mathf.Clamp(value, 0, m_initialAmmo);
            if (m_onAmmoChanged != null)
            {
                m_onAmmoChanged(null);
            }
        }
    }

    public bool HasAmmo
    {
        get
        {
            if (m_infiniteAmmo)
            {
                return true;
            }

            return m_ammo > 0;
        }
    }

    /// <summary>
    /// Public method to reset the weapon properties back to the start values.
    /// </summary>
    public void Reset()
    {
        m_ammo = m_initialAmmo;
        if (m_onAmmoChanged != null)
        {
            m_onAmmoChanged(null);
        }
    }

    /// <summary>
    /// Public method to hide the weapons renderer.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (m_renderer == null)
        {
            return;
        }

        m_renderer.SetActive(visible);
    }

    public void PlayReloadAudio()
    {
        PlayAudio(AudioWeaponInfo.ClipType.Reload);
    }

    public void PlayEndAudio()
    {
        PlayAudio(AudioWeaponInfo.ClipType.FireEnd);
        m_fireAudioEnabled = false;
        // Fire audio is muted for 0.05 seconds after the end clip, so a trailing shot in the same
        // burst cannot override it. EnableFireShot turns it back on.
        Invoke("EnableFireShot", 0.05f);
    }

    public void PlaySwapWeaponAudio()
    {
        PlayAudio(AudioWeaponInfo.ClipType.Swap);
    }

    public Enums.WeaponFireType GetFireType()
    {
        if (m_info == null)
        {
            // Without damage data the weapon reports Tunnel fire with a zero angle.
            return Enums.WeaponFireType.Tunnel;
        }

        return m_info.m_fireType;
    }

    public float GetFiringAngle()
    {
        if (m_info == null)
        {
            return 0.0f;
        }

        return m_info.m_firingAngle;
    }

    /// <summary>
    /// Public method to fire the weapon with the defined position and target position.
    /// </summary>
    /// <param name="targetFinder">Used to find further targets for multi bullet shots</param>
    /// <param name="target">Indicates the target being shot at</param>
    /// <param name="from">Indicates our shooting position</param>
    /// <param name="shotType">Indicates the type of shot</param>
    /// <returns>True [fired], False [don't fire]</returns>
    public bool Fire(WeaponTargetFinder targetFinder, TargetInfo target, WeaponHandler.WeaponPoint from, Enums.ShotType shotType)
    {
        if (targetFinder == null || target == null)
        {
            return false;
        }

        if (!HasAmmo)
        {
            PlayNoAmmoAudio(from.m_position);
            return false;
        }

        if (m_info == null)
        {
            return false;
        }

        Enums.TargetType firingAt       = target.GetTargeType();
        Vector3 preciseTargetPosition   = target.m_rayTargetPoint;

        // A zero ray hit point is treated as "no hit point", and the target's own position is used
        // instead. A genuine hit at the world origin is handled the same way.
        if (Vector3.zero == preciseTargetPosition)
        {
            preciseTargetPosition = target.GetTargePosition();
        }

        //if we have grenade launcher - no need to perform accuracy checks - just fire
        if (m_weaponType == Enums.WeaponTypes.GrenadeLauncher)
        {
            // Projectiles skip the multi-bullet loop. FireBullet decrements ammo through
            // OnWeaponFired itself, so this path must not call it again.
            return FireBullet(m_info, target.m_shooter, from, target.GetTargePosition(), target);
        }

        //otherwise proceed further
        if (firingAt == Enums.TargetType.None)
        {
            // With no target, the shot still spends ammo and plays its effects, but applies no
            // damage.
            OnWeaponFired(from.m_position, preciseTargetPosition, m_info);
            return true;
        }

        Vector3 point;
        // enable multi bullets (no of bullets is defined in Weapons.xml
        for (int i = 0; i < m_info.m_noofBulletsPerShot; ++i)
        {
            // for i == 0 we always have first frame iteration - so apply damage and shooting effect
            if (i > 0)
            {
                // for all other cases we are checking points around 
                bool foundTarget = false;
                switch (m_info.m_fireType)
                {
                    case Enums.WeaponFireType.Cone:
                        {
                            foundTarget = targetFinder.FindConeTarget(ref target, Vector3.zero, from, m_info.m_firingAngle, m_collisionType);
                        }
                        break;
                    case Enums.WeaponFireType.Tunnel:
                        {
                            point           = WeaponTargetFinder.GetTunnelPoint(false, i, Random.Range(-m_info.m_firingAngle, m_info.m_firingAngle), from); 
                            foundTarget     = targetFinder.FindTunnelTarget(ref target, point, from, m_collisionType);
                        }
                        break;
                    // Fire types other than Cone and Tunnel never find extra targets, so only the
                    // first bullet lands.
                    default:
                        {

                        }
                        break;
                }

                // if bullet's target has been blocked by enabled layers continue with the next iteration 
                if (foundTarget == false)
                {
                    continue;
                }
            }

            // at this point once we have a found valid target apply the shot's impact with or without shooting effect
            ApplyShotImpact(i, firingAt, target, from.m_position, m_info.m_noofBulletsPerShot, m_info.m_impactRadius);
        }

        // at this point shot and damage info has been accumulated - call on weapon fired
        OnWeaponFired(from.m_position, preciseTargetPosition, m_info);

        return true;
    }

    public void StopAudio()
    {
        if (m_audioSource != null)
        {
            m_audioSource.Stop();
        }
    }

    public void PlayNoAmmoAudio(Vector3 position)
    {
        if (!UtilsAudio.EnabledSoundFX)
        {
            return;
        }

        if (m_audioSource == null)
        {
            // The dry-fire sound is the fire clip looked up for WeaponTypes.None, not this
            // weapon's own type.
            UtilsAudio.PlayRandomWeaponAudioForAsset(Enums.WeaponTypes.None, AudioWeaponInfo.ClipType.Fire, position, Quaternion.identity);
        }
        else
        {
            m_audioSource.Stop();

            AudioClip clip = UtilsAudio.GetRandomWeaponAudioForAsset(Enums.WeaponTypes.None, AudioWeaponInfo.ClipType.Fire);
            if(clip != null)
            {
                m_audioSource.clip = clip;
                m_audioSource.Play();
            }
        }
    }

    // sets up initial ammo 
    public void InitialiseAmmo(int ammo)
    {
        m_initialAmmo = ammo;
        m_ammo        = m_initialAmmo;
    }

    // initialises damage level 
    public void InitialiseDamageLevel(int level)
    {
        m_damageLevel = level;
    }

    private void OnDestroy()
    {
        // Cancelling pending invokes stops the delayed audio callbacks from running on a destroyed
        // object.
        CancelInvoke();
    }

    private void Awake() 
    {
        // Missing setup is reported through UtilsErrors, and the rest of Awake only continues if
        // that call returns.
        string className = this.GetType().Name;

        if(m_weaponType == Enums.WeaponTypes.None)
        {
            string message = string.Format("Invalid weapon type assigned to {0}", m_weaponType);
            UtilsErrors.ThrowNullRefException(className, message, this.name);
        }

        // collect weapons info - used to identify min/max range per weapon 
        if(UtilsWeapon.GetWeponDamage(out m_info, m_weaponType))
        {
            m_delayBetweenShots = m_info.m_delayBetweenShots;
            // Weapon data overrides the inspector's starting ammo with the clip size, and line 355
            // loads the clip from it.
            m_initialAmmo       = (int)m_info.m_attributes.m_clipSize.m_initialValue;
        }

        // make sure the weapon renderer has been assigned in the inspector
        if (m_renderer == null)
        {
            UtilsErrors.ThrowNullRefException(className, "Weapon Renderer", this.name);
        }
        else
        {
            // assign the layer to our weapon, so the players hand stuck IK doesn't mess up
            m_renderer.gameObject.layer = LayerMask.NameToLayer("weapon");
          
            Collider col = m_renderer.GetComponent<Collider>();
            if(col != null)
            {
                col.enabled = false;
            }
        }

        if (m_shootingPoint == null)
        {
            UtilsErrors.ThrowNullRefException(className, "Weapon Shooting Plane Transform", this.name);
        }
        else
        {
            m_shootingPoint.gameObject.layer = LayerMask.NameToLayer("weapon");
                
        }

        m_ammo = m_initialAmmo;
    }

    private void Start() 
    {
	
	}
	
    /// <summary>
    /// Updates our firing timer.
    /// </summary>
	private void Update() 
    {
        if (!m_canFire)
        {
            float diff  = Time.time - m_firingTimer;
            if(diff >= m_delayBetweenShots)
            {
                m_canFire = true;
            }
        }
	}

    /// <summary>
    /// Calculates the damage we inflict based on the distance travelled.
    /// </summary>
    private float GetScaledDamage(Vector3 origin, Vector3 target, UtilsWeapon.DamageType damageType)
    {
        float max = 0.0f;

        float min = 0.0f;

        if (m_info == null)
        {
            return 0.0f;
        }

        // Weapons that avoid all players hit players with the full increase rate only on Nightmare
        // difficulty. Every other collision type always gets the full rate.
        bool fullIncreaseRate   = true;
        if(m_collisionType == CollisionType.AvoidAllPlayers)
        {
            fullIncreaseRate    = GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare;
        }

        float dif;
        m_info.GetDamageInfo(out min, out max, out dif, m_damageLevel, damageType, fullIncreaseRate);

        float distance      = Vector3.Distance(origin, target);

        // Damage falls off linearly with distance: with range 50, min 10 and difference 20, a hit
        // at 10 units scales by 0.8 and deals 26. Past the maximum range the scale goes negative
        // and the result drops below min; a zero range divides by zero.
        float scale         = (m_info.m_maximumRange - distance) / m_info.m_maximumRange;

        return dif*scale + min;
    }

    private void TriggerOutOfAmmoLastShot()
    {
        PlayAudio(AudioWeaponInfo.ClipType.OutOfAmmoLastShot);
    }

    private void OnWeaponFired(Vector3 shootingFrom, Vector3 targetPosition, WeaponDamage weaponDamage)
    {
        // There is no floor here, so an infinite-ammo weapon keeps counting below zero until
        // AmmoString resets it.
        m_ammo--;

        // A zero or negative delay leaves the weapon able to fire on every call. Otherwise Update
        // reopens firing once the delay has passed since m_firingTimer.
        m_canFire       = (m_delayBetweenShots > 0.0f) ? false : true;
        m_firingTimer   = Time.time;

        // Signal the weapon firing event.
        if(m_onFired != null)
        {
            m_onFired(targetPosition);
        }

        if (m_onAmmoChanged != null)
        {
            m_onAmmoChanged(null);
        }

        // Play audio
        PlayShootingAudio(shootingFrom);
        if (!HasAmmo)
        {
            // The last-shot cue waits for the length of the last fire clip, so it plays after the
            // shot sound rather than cutting it off.
            Invoke("TriggerOutOfAmmoLastShot", m_lastFireClipLength);
        }

        //spawn shooting effect without attaching to the weapon
        if(weaponDamage != null)
        {
            Quaternion rotation = Quaternion.LookRotation(UtilsMaths.GetDirection(shootingFrom, targetPosition, true), Vector3.up);

            if (weaponDamage.m_shootingEffect != null)
            {
                PoolManager.ActivatePoolItem(weaponDamage.GetNewShootingEffectItem(), shootingFrom, rotation);
            }

            if(weaponDamage.m_cartrige != null)
            {
                PoolManager.ActivatePoolItem(weaponDamage.GetNewCartrigeItem(), shootingFrom, rotation);
            }

            if (m_weaponType != Enums.WeaponTypes.GrenadeLauncher)       // don't generate sparks for grenades 
            {
                PoolManager.ActivatePoolItem(UtilsWeapon.GetNewCommonShootingEffectPoolItem(), shootingFrom, rotation);
            }
        }
    }

    private bool FireBullet(WeaponDamage damage, BaseCharacter shooter, WeaponHandler.WeaponPoint firingTransform, Vector3 towardsPoint, TargetInfo target)
    {
        // The aim point is flattened to the muzzle height, so distance scaling ignores vertical
        // offset. The launch direction, however, uses the ray hit point, or the target position
        // when no hit point was recorded.
        towardsPoint.y              = firingTransform.m_position.y;
        Vector3 directionToShoot    = UtilsMaths.GetDirection(firingTransform.m_position, (Vector3.zero == target.m_rayTargetPoint) ? target.GetTargePosition() : target.m_rayTargetPoint, true);

        if(m_info == null)
        {
            return false;
        }

        // Instantiate our bullet model
        GameObject objRef = Instantiate(m_info.m_bulletInfo.m_bulletModel, firingTransform.m_position, m_shootingPoint.rotation) as GameObject;
        if(objRef == null)
        {
            return false;
        }

        Rigidbody rigidBody = objRef.GetComponent<Rigidbody>();
        if(rigidBody == null)
        {
            // A prefab without the required components is destroyed immediately, so no inert
            // projectile is left in the scene.
            Destroy(objRef);
            UtilsErrors.ThrowError(GetType().Name, "Bullet model prefab is missing Rigid Body component", this.name);
            return false;
        }

        Bullet bullet = objRef.GetComponent<Bullet>();
        if(bullet == null)
        {
            Destroy(objRef);
            UtilsErrors.ThrowError(GetType().Name, "Bullet model prefab is missing Bullet Script", this.name);
            return false;
        }

        BulletDamage damageInfo         = new BulletDamage();
        damageInfo.m_weaponType         = m_weaponType;
        damageInfo.m_shooter            = shooter;
        damageInfo.m_collisionType      = m_collisionType;
        damageInfo.m_damageRadius       = damage.m_impactRadius;
        damageInfo.m_maxTravelDistance  = damage.m_maximumRange;
        // The three damage values are fixed at launch from the muzzle-to-aim distance, not from
        // where the projectile finally lands.
        damageInfo.m_playerDamage       = GetScaledDamage(firingTransform.m_position, towardsPoint, UtilsWeapon.DamageType.Character);
        damageInfo.m_destructibleDamage = GetScaledDamage(firingTransform.m_position, towardsPoint, UtilsWeapon.DamageType.Destructible);
        damageInfo.m_fracturalDamage    = GetScaledDamage(firingTransform.m_position, towardsPoint, UtilsWeapon.DamageType.Environment);
        damageInfo.m_bulletInfo         = damage.m_bulletInfo;
        damageInfo.m_heavyImpact        = UtilsWeapon.IsHeavyWeapon(m_weaponType);
        bullet.SetDamageInfo(damageInfo);

        // Apply bullet force
        bullet.AddForce(directionToShoot * damage.m_bulletInfo.m_bulletShootForce);

        // Notify firing event
        OnWeaponFired(firingTransform.m_position, towardsPoint, damage);

        return true;
    }

    /// <summary>
    /// Player fire SFX. Uses the clip type provided.
    /// </summary>
    /// <param name="clipType">Type of the clip to be played</param>
    private void PlayAudio(AudioWeaponInfo.ClipType clipType)
    {
        if (!UtilsAudio.EnabledSoundFX)
        {
            return;
        }

        // Out-of-ammo and reload clips play through the shared bank at the muzzle. They therefore
        // still play when this weapon has no audio source of its own.
        if (clipType == AudioWeaponInfo.ClipType.OutOfAmmoLastShot || clipType == AudioWeaponInfo.ClipType.Reload)
        {
            if (m_audioSource != null)
            {
                m_audioSource.Stop();
            }
            // Plays a weapon SFX clip on a random audio source from a loaded bank (Weapons / Enemy)
            UtilsAudio.PlayRandomWeaponAudioForAsset(m_weaponType, clipType, m_shootingPoint.position, m_shootingPoint.rotation);
            return;
        }

        if (m_audioSource == null)
        {
            return;
        }

        if (m_info != null)
        {
            // A non-rapid-fire weapon cuts the current clip before the next one starts. The Stop
            // below does the same whenever a clip was found.
            if (!m_info.m_rapidFire)
            {
                m_audioSource.Stop();
            }
        }

        AudioClip clip = UtilsAudio.GetRandomWeaponAudioForAsset(m_weaponType, clipType);
        if (clip != null)
        {
            m_audioSource.Stop();
            m_audioSource.clip = clip;
            m_audioSource.Play();

            if (clipType == AudioWeaponInfo.ClipType.Fire)
            {
                // The clip length is remembered so the out-of-ammo cue can wait for the shot sound
                // to finish.
                m_lastFireClipLength = clip.length;
            }
        }
    }

    /// <summary>
    /// Plays fire audio for the shooting position of current assets
    /// </summary>
    private void PlayShootingAudio(Vector3 position)
    {
        if(!m_fireAudioEnabled)
        {
            return;
        }

        if (m_audioSource == null)
        {
            // Plays a weapon SFX clip on a random audio source from a loaded bank (Weapons / Enemy)
            UtilsAudio.PlayRandomWeaponAudioForAsset(m_weaponType, AudioWeaponInfo.ClipType.Fire, position, Quaternion.identity);
        }
        else
        {
            PlayAudio(AudioWeaponInfo.ClipType.Fire);
        }
    }

    private void EnableFireShot()
    {
        m_fireAudioEnabled = true;
    }

    /// <summary>
    /// Cheks the target type and applies the damage if needed with the posibility to spawn shoting effect at the specified place
    /// </summary>
    private void ApplyShotImpact(int bulletIndex, Enums.TargetType targetType, TargetInfo target, Vector3 from, int noofBullets, float impactRadius)
    {
        if (target == null)
        {
            return;
        }       

        float damage    = 0.0f;

        switch (targetType)
        {
            case Enums.TargetType.Character:
            case Enums.TargetType.Destructible:
                {
                    if (target.m_characterTarget != null)
                    {
                        // Characters are scaled by their centre position, while destructibles use
                        // the ray hit point. Both can be damaged by the same bullet.
                        damage = GetScaledDamage(from, target.m_characterTarget.Position, UtilsWeapon.DamageType.Character);
                        target.m_characterTarget.ApplyDamage(false, target.m_shooter, damage, target.m_rayTargetPoint);
                    }

                    if (target.m_destructibleTarget != null)
                    {
                        damage = GetScaledDamage(from, target.m_rayTargetPoint, UtilsWeapon.DamageType.Destructible);
					    target.m_destructibleTarget.ApplyDamage(bulletIndex, damage, target.m_destructibleTarget.transform.position, target.m_hitNormal, UtilsWeapon.IsHeavyWeapon(m_weaponType));
                    }
                }
                break;
            case Enums.TargetType.Environment:
                {
                    if(target.m_environmentTarget == null)
                    {
                        return;
                    }
                    damage = GetScaledDamage(from, target.m_rayTargetPoint, UtilsWeapon.DamageType.Environment);               
				    target.m_environmentTarget.Impact(target.m_rayTargetPoint, damage, impactRadius, true);
                    // Environment targets receive both the radius impact and the per-bullet event,
                    // which needs the bullet index and count.
                    target.m_environmentTarget.OnImpact(bulletIndex, target.m_rayTargetPoint, noofBullets);
                }
                break;
            case Enums.TargetType.StaticDestructible:
                {
                    if (target.m_staticDestrictibleTarget == null)
                    {
                        return;
                    }

                    damage = GetScaledDamage(from, target.m_rayTargetPoint, UtilsWeapon.DamageType.Environment);
                    target.m_staticDestrictibleTarget.OnImpact(bulletIndex, damage, target.m_rayTargetPoint, target.m_hitNormal, noofBullets, UtilsWeapon.IsHeavyWeapon(m_weaponType));
                }
                break;
            case Enums.TargetType.Door:
                {
                    if (target.m_doorTarget == null)
                    {
                        return;
                    }

                    damage = GetScaledDamage(from, target.m_rayTargetPoint, UtilsWeapon.DamageType.Environment);
                    target.m_doorTarget.ApplyDamage(bulletIndex, damage, target.m_hitNormal, target.m_rayTargetPoint, UtilsWeapon.IsHeavyWeapon(m_weaponType));
                }
                break;
        };
    }
}
