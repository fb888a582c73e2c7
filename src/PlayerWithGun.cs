/*
 * Drives one player-controlled cop in a Unity scene. When selected, it reads movement, aim and
 * fire input each frame; when deselected, it hands control to a PlayerAI instance that moves and
 * shoots on its own. Awake builds the weapon handler and PlayerAI, and Update checks aim-mode
 * input. FixedUpdate runs the base update, and LateUpdate either ticks the AI or resolves an aim
 * point (lock-on, joypad angle or mouse reticle) and pushes it to the weapon handler. Selection,
 * held in m_selected and changed through SetSelected, gates input, rotation, vision, AI and the
 * overwatch overlay. Pickups, damage and a survivor-pack inventory let one cop carry health and
 * revive a dead partner by touching it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( Animator ) ),
	RequireComponent( typeof( Rigidbody ) ),
	RequireComponent( typeof( Health ) ),
	RequireComponent( typeof( Transform ) ),
	RequireComponent( typeof( CapsuleCollider ) )]
public class PlayerWithGun : BaseCharacter, IInputListener
{
	/// <summary>
	/// Raised with the current weapon's ammo just before a single shot is attempted, whether or not
	/// that shot then succeeds.
	/// </summary>
	public delegate void OnAttemptToFire(int ammo);
	public event OnAttemptToFire m_onAttemptToFireEvent;
	public delegate void OnShotEvent(Vector3 direction);
	public event OnShotEvent m_onShotEvent;
	/// <summary>
	/// Signature for listeners told where a weapon fired; SetDelegateOnFire chains them into the
	/// private m_onFiredEvent, which OnFiredEventHandler raises.
	/// </summary>
	public delegate void OnFired( PlayerWithGun player, Vector3 position );
	/// <summary>
	/// Listeners return whether the incoming-attack voice line should play; with several
	/// subscribers only the last one's return value reaches HandleAIUnderFireEvent.
	/// </summary>
	public delegate bool OnUnderFire( PlayerWithGun player );
	public event OnUnderFire m_onUnderFireEvent;
	private event OnFired	m_onFiredEvent;

	public Enums.CharacterID	m_ID;

	/// <summary>
	/// Animator parameter hashes are computed once, so the per-frame SetFloat and SetBool calls
	/// avoid string lookups.
	/// </summary>
	public static readonly int	m_invertDirectionVar = Animator.StringToHash("InvertDirection");
	public static readonly int	m_AIVar = Animator.StringToHash("AI");
	
	private static readonly int	m_strafeVar = Animator.StringToHash("Strafe");
	private static readonly int	m_jumpVar = Animator.StringToHash("Jump");
	private static readonly int	m_colliderHeightVar = Animator.StringToHash("ColliderHeight");

	/// <summary>
	/// Half-width in degrees of the aim blend; GetAimAngle folds angles beyond ±100 back inward,
	/// and the debug readout flags when the rotation exceeds it.
	/// </summary>
	private static float				MaxAimAngle = 100f;
	private static readonly float		m_arrowDistanceFromPlayer = 1.8f;
	/// <summary>
	/// Seconds the protective shield and its invulnerability last after EnableProtectedShield.
	/// </summary>
	private static float				m_invulnerableTime = 2f;
	/// <summary>
	/// Mouse reticles closer than this many units to the player are ignored, so the character does
	/// not spin when the cursor sits over it.
	/// </summary>
	private static float				sm_fMouseLookDeadzone = 2f;

	public override Enums.CharacterID ID{get{ return m_ID; } set{ m_ID = value; } }
	
	/// <summary>
	/// UpdateRotation clamps the mouse reticle to between m_minTargetRadius and m_maxTargetRadius
	/// units from the player.
	/// </summary>
	public float				m_minTargetRadius = 1.5f;
	public float				m_maxTargetRadius = 20f;
	/// <summary>
	/// Distance from the player at which the joypad reticle is placed along the stick's aim
	/// direction.
	/// </summary>
	public float				m_mobileReticleDistance = 6f;
	public float				m_turningSpeed = 15f;
	public float				m_speedDampTime = 0.1f;
	public float				m_movingSpeed = 5.5f;
	/// <summary>
	/// Height of the shooting plane above the player; it also serves as the y of the joypad reticle
	/// and as the vision offset.
	/// </summary>
	public float				m_shootingPlaneHeight = 1.56f;
	/// <summary>
	/// These three delays are copied into PlayerAI in InitialiseOnAwake, so changing them after
	/// Awake does not reach the AI.
	/// </summary>
	public float				m_timeBetweenAIShots = 0.3f;
	public float				m_timeBetweenAIShotsWhilstMoving= 0.3f;
	public float				m_timeBetweenAIShotsWithGrenadeLauncher= 0.45f;

	public WeaponHandler		m_weaponHandler = new WeaponHandler();
	
	/// <summary>
	/// Static, so one assigned camera target drives rotation and joypad aim for every instance;
	/// while it is null, SetRotation turns toward the reticle instead.
	/// </summary>
	public static Transform		m_cameraTarget;
	public MeleeAttack			m_meleeAttack;
	public PlayerTouchTarget	m_touchTarget;
	
	public NavmeshController	m_navmeshController;
	public TextMesh				m_debugText;
	public GameObject			m_enemyWaveDirectionalArrow;
	public GameObject			m_protectiveShield;
	public float				m_MinimumMeleeDelaySecs = 0.5f;

	private bool					m_hasControl = true;
	private bool					m_tutorialDisableShoot = false;
	private bool					m_visibleWaveArrow = false;
	private bool					m_damageDisabled = false;
	private bool					m_deathByGrenade = false;
	private bool					m_selected = false;
	private bool					m_hasInititalisedRotation = false;
	private bool					m_isMeleeAttacking = false;
	private bool					m_hasRevivePartner = false;
	private bool					m_isInvulnerable = false;
	/// <summary>
	/// Set by ForceMoveToPoint and cleared two seconds later through Invoke; while set,
	/// TriggerCallCop refuses move orders.
	/// </summary>
	private bool					m_callCopDisabledWhilstMovingToValidPoint = false;

	/// <summary>
	/// Holds the Time.time of the last close-enemy recalculation. Starting at 2 means the first
	/// recalculation waits until Time.time reaches 2.5 while running, or 3 otherwise.
	/// </summary>
	private float				m_timeSinceLastLockOn= 2f;
	private float				m_runInput;
	private float				m_strafeInput;
	private float				m_rotationAngle;

	/// <summary>
	/// Position captured when the cop is deselected; ActivateAI hands it to PlayerAI as its idle
	/// point.
	/// </summary>
	private Vector3				m_idlePosition = Vector3.zero;
	/// <summary>
	/// Built in InitialiseOnAwake; UpdateState keeps its normal aligned with the player's up axis
	/// but leaves its distance at the Awake value.
	/// </summary>
	private Plane				m_shootingPlane;

	private Vector3				m_reticlePosition;
	private Vector3				m_aimingVector;
	/// <summary>
	/// Local offset for the wave arrow; SetWaveArrowLocation keeps its y and overwrites x and z.
	/// </summary>
	private Vector3				m_waveArrowInitialPos = new Vector3(0f, 4f, 0f);
	private Vector3				m_enemyWavePosition = Vector3.zero;

	private DialogAimCheck		m_aimCheckDialog = null;
	private PlayerAI			m_playerAI;

	private List< InventoryItem > m_inventory = new List< InventoryItem >();


	public bool IsSelected { get { return m_selected;} }
	public string PlayerName { get; set; }
	public Vector3 TargetPosition { get { return m_weaponHandler != null ? m_weaponHandler.GetTarget() : Vector3.zero; } }
	public bool HasDiedByGrenade { get { return m_deathByGrenade; } }

	/// <summary>
	/// The overlay shows only when the mesh is visible and the cop is unselected. For an unselected
	/// cop, hiding the mesh also pauses its AI and showing it resumes it. Nothing changes when no
	/// visible mesh is assigned.
	/// </summary>
	public void SetMeshVisibility( bool visible )
	{
		if( m_visibleMesh == null )
		{
			return;
		}

		if( m_overwatchMesh != null )
		{
			bool enableOverlay = visible && !IsSelected;
			m_overwatchMesh.SetEnabled( enableOverlay );
		}

		if( !IsSelected )
		{
			if( visible )
			{
				m_playerAI.Unpause();
			}
			else
			{
				m_playerAI.Pause();
			}
		}

		m_visibleMesh.SetActive( visible );
	}
	/// <summary>
	/// Reports true when no AI exists, so callers treat a missing AI as having had a target.
	/// </summary>
	public bool AIHadTargetBeforePause()
	{
		if( m_playerAI == null )
		{
			return true;
		}
		
		return m_playerAI.HasTargetBeforePause();
	}
	public void StopAI()
	{
		if( m_playerAI == null )
		{
			return;
		}
		
		m_playerAI.Pause();
	}
	/// <summary>
	/// Likewise reports true when no AI exists.
	/// </summary>
	public bool AIHasReachedTarget()
	{
		if( m_playerAI == null )
		{	
			return true;
		}

		return m_playerAI.HasReachedTarget();
	}
	/// <summary>
	/// Revives this cop. The received amount is written into the initial health before Reset is
	/// called; then vision and AI restart, and the revive event, audio and stats fire. Returns
	/// false only when there is no Health component.
	/// </summary>
	public bool ReceiveHealthFromPartner( float health )
	{
		if( m_health == null )
		{
			return false;
		}

		m_health.m_initialHealth = health;
		Reset( Position, true );

		if( m_vision != null )
		{
			m_vision.ActivateVision();
		}

		if( m_playerAI != null )
		{
			m_playerAI.Reset();
		}

		SendEvent( "OnRevived", this );
		UtilsAudio.PlayRandomAudioForAsset( AudioPrefabAsset.PrefabType.SingleHit, UtilsAudio.AssetTypes.Effects, 2,
		                                   Position, Quaternion.identity );
		StatsManager.OnCopRevived();

		return true;
	}
	public void SetTouchTargetEnabled( bool enabled )
	{
		if( m_touchTarget == null )
		{
			return;
		}

		m_touchTarget.gameObject.SetActive( enabled );
	}
	public void AddAIReachedDestinationDelegate( PlayerAI.OnAIReachedDestination callback )
	{
		if( m_playerAI == null )
		{
			return;
		}
		
		m_playerAI.m_onAIReachedDestinationEvent += callback;
	}
	public void DisableDamageOnLevelCompleted()
	{
		m_damageDisabled = true;
	}
	public void SetWeapon( Enums.WeaponTypes weaponType )
	{
		if( m_weaponHandler == null )
		{ 
			return;
		}
		
		m_weaponHandler.SetInitialWeapon( weaponType );
	}
	/// <summary>
	/// Reads the saved attribute levels for PlayerName. Nightmare difficulty selects the full
	/// increase for health, animator speed and weapon values. Nothing changes when no attributes
	/// are saved.
	/// </summary>
	public void SetAttributes()
	{
		PlayerAttributeLevels attributes = SaveLoad.GetPlayerAttributes( PlayerName );
		if( attributes == null )
		{
			return;
		}

		if( m_meleeAttack != null )
		{
			m_meleeAttack.SetDamageLevel( attributes.m_damageLevel );
		}

		bool fullIncrease = GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare;
		if( m_health != null )
		{
			m_health.InitialiseHealth( attributes.GetHealthLevelValue( fullIncrease ) );
		}

		if( m_animator != null )
		{
			m_animator.speed = attributes.GetSpeedLevelValue( fullIncrease );
		}

		SetWeaponAttributes( attributes, fullIncrease );
	}
	/// <summary>
	/// Running means a non-zero move input on either axis.
	/// </summary>
	public override bool IsRunning() 							{ return HasHorizontalMove() || HasVerticalMove(); }
	public override bool IsWalking()							{ return false; }
	public Weapon CurrentWeapon 								{ get { return m_weaponHandler.GetCurrentWeapon(); } }
	public float GetHealthPercentage()							{ return m_health != null ? m_health.GetHealthPercentage() : 0f; }
	public float GetInitialHealth()								{ return m_health != null ? m_health.m_initialHealth : 0f; }
	public void SetHasControl( bool hasControl ) 				{ m_hasControl = hasControl; }
	public void SetInfiniteAmmo() 								{ if( m_weaponHandler == null ){ return; } m_weaponHandler.SetInfiniteAmmo(); }
	/// <summary>
	/// Dead cops cannot be selected, and the call then returns false. Movement is cleared before
	/// the switch so no stale input carries over. The overlay and wave arrow follow the new
	/// selection, and the arrow shows only if it was already flagged visible.
	/// </summary>
	public bool SetSelectCharacter( bool selected )
	{
		if( m_health.IsDead )
		{
			return false;
		}
		
		StopMove();
		SetSelected( selected );
		SendEvent( "OnSelected", m_selected );
		SetIndicatorActive( selected );

		if( m_overwatchMesh != null )
		{
			m_overwatchMesh.SetEnabled( !selected );
		}

		bool arrowVisible = m_visibleWaveArrow && selected;
		ShowWaveArrow( arrowVisible );
		
		
		return true;
	}
	/// <summary>
	/// Turns the shield and invulnerability on, and schedules their removal after
	/// m_invulnerableTime seconds.
	/// </summary>
	public void EnableProtectedShield()
	{
		SetEnableProtectedShield( true );
		Invoke( "DisableProtectedShield", m_invulnerableTime );
	}

	/// <summary>
	/// Handles contact with a pickup, whether or not the cop is selected. A weapon pickup is
	/// destroyed only when the handler accepts it. Health and survivor packs go to their own
	/// handlers, and unknown types raise an error.
	/// </summary>
	public void OnPickupEnter( BasePickup pickup )
	{
		if( IsDead || m_dying )
		{
			return;
		}
		
		if( pickup == null )
		{
			return;
		}

		Enums.PickupType pickupType = pickup.GetPickupType();
		switch( pickupType )
		{
		case Enums.PickupType.Weapon:
			if( m_weaponHandler.HandleWeaponPickupEnter( (WeaponPickup)pickup ) )
			{
				SendEvent( "OnAmmoPickup", null);
				pickup.DestroyPickupWithDelay( 0.1f );
			}
			break;
			
			
		case Enums.PickupType.HealthPack:
			OnHealthPickUp( (HealthPickup)pickup );
			break;
			
		case Enums.PickupType.SurvivorPack:
			OnSurvivorPickUp( (HealthPickup)pickup );
			break;
			
		default:
			UtilsErrors.ThrowError( GetType().Name, string.Format( "Unknown Pickup Type - {0}", pickupType ), name );
			break;
		}
	}
	/// <summary>
	/// Explicit pickup, for a selected living cop and for weapons only. Returns true when the
	/// handler takes the weapon. Health and survivor packs return false here, since OnPickupEnter
	/// consumes them on contact.
	/// </summary>
	public bool OnPickup( BasePickup pickup )
	{
		if( !IsSelected || IsDead )
		{
			return false;
		}
		
		if( pickup == null )
		{
			return false;
		}

		Enums.PickupType pickupType = pickup.GetPickupType();
		switch( pickupType )
		{
		case Enums.PickupType.Weapon:
			WeaponPickup weaponPickup = (WeaponPickup)pickup;
			Enums.WeaponTypes prevWeaponType = m_weaponHandler.GetCurrentWeaponType();
			if( weaponPickup == null )
			{
				break;
			}

			// Going from no weapon to a real one fires the GainWeapon animation trigger before the
			// handler takes the pickup.
			if( prevWeaponType == Enums.WeaponTypes.None
				&& weaponPickup.m_weaponType != Enums.WeaponTypes.None
				&& m_animator != null )
			{
				m_animator.SetTrigger( "GainWeapon" );
			}

			// After a successful swap, the gun-type animator floats and the overlay offset are
			// refreshed, and listeners get the new weapon type.
			if( m_weaponHandler.HandleWeaponPickedUp( weaponPickup ) )
			{
				UpdateHeavyGunVariable();
				SendEvent( "OnWeaponSwap", m_weaponHandler.GetCurrentWeaponType() );
				return true;
			}
			break;
			
		case Enums.PickupType.HealthPack:
		case Enums.PickupType.SurvivorPack:
			break;
			
		default:
			UtilsErrors.ThrowError( GetType().Name, string.Format( "Unknown Pickup Type - {0}", pickupType ), name );
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// Dying cops ignore input. Unselected cops react only to CallCop, which orders their AI to
	/// move, and selected cops without control ignore everything. The empty cases accept those
	/// messages without acting, so they do not reach the unknown-message error.
	/// </summary>
	public void OnInputEvent( Enums.InputMessageID ID, System.Object parameter )
	{
		if( m_dying )
		{
			return;
		}

		if( !m_selected )
		{
			if( ID == Enums.InputMessageID.CallCop )
			{
				TriggerCallCop( (CallAICopInfo)parameter);
			}

			return;
		}

		if( !m_hasControl )
		{
			return;
		}

		switch(ID)
		{		
		// Starting a shot begins the weapon's shot sequence and immediately attempts one single
		// shot.
		case Enums.InputMessageID.OnShotStart:
			TriggerOnShotStart();
			TriggerSingleShot();
			break;
			
		case Enums.InputMessageID.ConstantShoot:
			TriggerConstantShot();
			break;

		case Enums.InputMessageID.ShotEnded:
			TriggerEndShot();
			break;

		case Enums.InputMessageID.SingleShoot:

			break;
			
		case Enums.InputMessageID.Jump:

			break;
			
		case Enums.InputMessageID.Sprint:

			break;
			
			
		case Enums.InputMessageID.LockOnToTarget:
			TriggerLockOnToTarget();
			break;
			
		case Enums.InputMessageID.SwapWeapon:
			TriggerWeaponSwap();
			break;
			
		case Enums.InputMessageID.MeleeAttack:
			TriggerMeleeAttack();
			break;
			
		case Enums.InputMessageID.CallCop:

			break;
			
		case Enums.InputMessageID.PickUp:

			break;

		case Enums.InputMessageID.ChangeCop:

			break;

			
			
			
			
		case Enums.InputMessageID.PlayVO:
			PlayVO( (int)parameter );
			break;
		
		default: 
			UtilsErrors.ThrowError( GetType().Name, "Unknown Input Message Type.", name ); 
			break;
		}
	}
	/// <summary>
	/// Adds the delegate to every weapon's ammo event; each call adds another subscription.
	/// </summary>
	public void SetDelegateOnAmmo( Messenger.OnEvent onAmmoDelegate )
	{
		foreach( Weapon weapon in m_weaponHandler.m_weapons )
		{
			weapon.m_onAmmoChanged += onAmmoDelegate;
		}
	}
	/// <summary>
	/// Each call subscribes OnFiredEventHandler to every weapon again, so two calls make each shot
	/// reach the fired listeners twice.
	/// </summary>
	public void SetDelegateOnFire( OnFired onFireDelegate )
	{
		foreach( Weapon weapon in m_weaponHandler.m_weapons )
		{
			weapon.m_onFired += OnFiredEventHandler;
		}

		m_onFiredEvent += onFireDelegate;
    }
    /// <summary>
    /// Falls back to Pistol when no weapon handler exists.
    /// </summary>
    public Enums.WeaponTypes GetCurrentWeaponType()
    {
		if( m_weaponHandler == null )
		{
			return Enums.WeaponTypes.Pistol;
		}

		return m_weaponHandler.GetCurrentWeaponType();
    }
    /// <summary>
    /// Facing is the normalised direction from the player to the reticle, not the transform's
    /// forward axis.
    /// </summary>
    public override Vector3 GetForwardFacing()
	{
		return UtilsMaths.GetDirection( m_transform.position, m_reticlePosition, true );
	}
	/// <summary>
	/// Places the arrow on one of four diagonal corners around the player, 1.8 units along each
	/// axis, after flattening the target to the arrow's height. A wave 45° to the front right gives
	/// angle −45 and positiveAngle 45, so x = +1.8 and z = +1.8. A wave straight behind gives angle
	/// +180 and positiveAngle 180, so x = −1.8 and z = −1.8.
	/// </summary>
	public void SetWaveArrowLocation( Vector3 position )
	{
		if( m_enemyWaveDirectionalArrow == null )
		{
			return;
		}

		m_enemyWavePosition = position;
		m_enemyWavePosition.y = m_enemyWaveDirectionalArrow.transform.position.y;

		float angle;
		float positiveAngle;
		GetAngleToWave( out angle, out positiveAngle);

		Vector3 arrowPos = m_waveArrowInitialPos;
		arrowPos.z = positiveAngle < 90f ? m_arrowDistanceFromPlayer
					: -m_arrowDistanceFromPlayer;
		arrowPos.x = angle < 0f ? m_arrowDistanceFromPlayer
					: -m_arrowDistanceFromPlayer;

		m_enemyWaveDirectionalArrow.transform.localPosition = arrowPos;
	}
	public void ShowWaveArrow( bool show )
	{
		if( m_enemyWaveDirectionalArrow == null )
		{
			return;
		}

		m_visibleWaveArrow = show;
		m_enemyWaveDirectionalArrow.SetActive( show );
	}
	public void SetEnableTutorialShooting( bool enabled )
	{
		m_tutorialDisableShoot = !enabled;
	}
	/// <summary>
	/// Snaps the cop to the point at its current height and clears move input. For an unselected
	/// cop, the AI's target is overridden too, and call-cop orders are refused for two seconds
	/// afterwards.
	/// </summary>
	public void ForceMoveToPoint( Vector3 point )
	{
		point.y = m_transform.position.y;
		if( !IsSelected )
		{
			m_playerAI.OverrideMovingTarget( point );
			m_callCopDisabledWhilstMovingToValidPoint = true;
			Invoke( "EnableCallCopWhisltMovingToValidPoint", 2.0f );
		}
		m_strafeInput = 0f;
		m_runInput = 0f;

		m_transform.position = point;
	}
	
	/// <summary>
	/// Registers for input and sets up the reticle ten units ahead, the shooting plane and the
	/// PlayerAI. The AI's fire delays and speed are copied here once, and its move and under-fire
	/// events are wired to this component; OnDestroy unwires them.
	/// </summary>
	protected override void InitialiseOnAwake()
	{
		m_capsuleCollider = GetComponent<CapsuleCollider>();
		base.InitialiseOnAwake();

		GameInput.RegisterListener( this );

		m_reticlePosition = UtilsMaths.FindPointForward( m_transform.position,
		                                                 m_transform.forward, 10f);
		m_shootingPlane = new Plane( m_transform.up,
		                             m_transform.position + m_transform.up * m_shootingPlaneHeight );

		if( m_navmeshController == null )
		{
			UtilsErrors.ThrowNullRefException( BaseCharacter.m_scriptName, "NavMeshController script", name );
		}

		m_playerAI = new PlayerAI( m_navmeshController, m_vision, m_animator, m_transform, m_weaponHandler );
		m_playerAI.m_timeBetweenAIShots = m_timeBetweenAIShots;
		m_playerAI.m_timeBetweenAIShotsWithGrenadeLauncher = m_timeBetweenAIShotsWithGrenadeLauncher;
		m_playerAI.m_shootDelayWhilstMoving= m_timeBetweenAIShotsWhilstMoving;
		m_playerAI.m_movingSpeed = m_movingSpeed;
		m_playerAI.m_onAIMoveEvent += HandleAIMove;
		m_playerAI.m_onAIUnderFireEvent += HandleAIUnderFireEvent;

		ShowWaveArrow( false );
	}
	/// <summary>
	/// Only selected cops with control read movement; unselected ones are driven by PlayerAI from
	/// LateUpdate.
	/// </summary>
	protected override void UpdateMove()
	{
		if( !m_selected || !m_hasControl )
		{
			return;
		}

		UpdateRotation();
		UpdateLocomotionVariables();
	}
	/// <summary>
	/// Clears selection, overlay and movement, resets weapons and reapplies the saved weapon
	/// attributes; SetWeaponAttributes does nothing if none are saved.
	/// </summary>
	protected override void ResetProperties()
	{
		SetIndicatorActive( false );

		if( m_overwatchMesh != null )
		{
			m_overwatchMesh.SetEnabled( false );
		}

		SetSelected( false );
 		StopMove();
		m_weaponHandler.Reset();
		PlayerAttributeLevels attributes = SaveLoad.GetPlayerAttributes( PlayerName );
		bool fullIncrease = GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare;
		SetWeaponAttributes( attributes, fullIncrease );
	}
	protected override AudioClip GetVOClip( int category )
	{
		return UtilsAudio.GetRandomPlayerVOClip( (Enums.TypePlayerVO)category, PlayerName );
	}
	/// <summary>
	/// After a reset, the indicator and overlay follow the current selection: the indicator is on
	/// when selected, the overlay when not.
	/// </summary>
	protected override void FinishReset()
	{
		SetIndicatorActive( IsSelected );

		if( m_overwatchMesh != null )
		{
			m_overwatchMesh.SetEnabled( !IsSelected );
		}

		if( m_vision != null )
		{
			m_vision.ResetTarget();
		}
	}
	/// <summary>
	/// On death, selection, movement, the touch target, the cursor, the vision target, the overlay
	/// and the wave arrow are all switched off before the death event is sent.
	/// </summary>
	protected override void DeathTriggered()
	{
		SetIndicatorActive( false );
		StopMove();
		SetSelected( false );

		if( m_touchTarget != null )
		{
			m_touchTarget.gameObject.SetActive( false );
		}

		GameCursor.SetEnabled( false );

		if( m_vision != null )
		{
			m_vision.ResetTarget();
		}

		if( m_overwatchMesh != null )
		{
			m_overwatchMesh.SetEnabled( false );
		}

		ShowWaveArrow( false );
		
		SendOnDeathEvent();
	}
	protected override void UpdateState()
	{
		m_shootingPlane.normal = m_transform.up;
	}
	/// <summary>
	/// After the base death handling, asks the weapon handler to spawn a weapon pickup at the cop's
	/// transform.
	/// </summary>
	protected override void HandleDeath()
	{
		base.HandleDeath();
		
		if( m_weaponHandler != null )
		{
			m_weaponHandler.SpawnWeaponPickup( 0f, m_transform, false );
		}
	}
	/// <summary>
	/// The order of checks matters. Dying and level-completed cops take nothing. Nightmare one-shot
	/// mode raises the damage to the full current health before the invulnerability check, and an
	/// invulnerable cop then returns before any damage, stats or voice. The grenade flag is
	/// overwritten on every applied hit, so it reflects the last one.
	/// </summary>
	public override void ApplyDamage( bool deathByGrenade, BaseCharacter shooter, float damage, Vector3 damagePoint )
	{
		if( m_dying )
		{
			return;
		}

		if( m_damageDisabled )
		{
			return;
		}

		if( GameManager.CurrentDifficultyMode == Enums.DifficultyModes.Nightmare
			&& EnemiesManager.OneShotKillOnNightmareMode
			&& m_health != null )
		{
			damage = m_health.Value;
		}

		if (m_isInvulnerable)
		{
			return;
		}

		base.ApplyDamage( deathByGrenade, shooter, damage, damagePoint );

		StatsManager.OnCopDamaged();

		m_deathByGrenade = deathByGrenade;

		// On death, weapon audio stops, the AI is switched off, the death line plays, any survivor
		// packs are dropped and the shield is removed.
		if( m_health.IsDead )
		{
			if( m_weaponHandler != null)
			{
				m_weaponHandler.StopWeaponAudio();
			}

			ActivateAI( false );
			PlayVO( (int)Enums.TypePlayerVO.Died );
			CheckInventoryOnDeath();
			DisableProtectedShield();

			if( m_overwatchMesh  != null)
			{
				m_overwatchMesh.SetEnabled( false );
			}
		}
		else
		{
			PlayVO( (int)Enums.TypePlayerVO.Injured );
		}
	}
	/// <summary>
	/// Making the capsule a trigger stops it blocking other bodies while still reporting trigger
	/// contacts.
	/// </summary>
	protected override void ReduceCollider()
	{
		if( m_capsuleCollider != null )
		{
			m_capsuleCollider.isTrigger = true;
		}
	}
	protected override void ResetCollider()
	{
		if( m_capsuleCollider != null )
		{
			m_capsuleCollider.isTrigger = false;
		}
	}
	protected override void HideMinimapIconOnDeath()
	{
		//PlayerWithGun does not hide icon on death.
	}

	/// <summary>
	/// CancelInvoke drops any pending timers, such as the shield, melee, call-cop, revive and
	/// under-fire resets, so none of them run after destruction.
	/// </summary>
	private void OnDestroy()
	{
		if( m_playerAI != null )
		{
			m_playerAI.m_onAIMoveEvent -= HandleAIMove;
			m_playerAI.m_onAIUnderFireEvent -= HandleAIUnderFireEvent;
		}

		GameInput.UnRegisterListener( this );
		CancelInvoke();
	}
	/// <summary>
	/// The static script name is set first because the error reports in InitialiseOnAwake and below
	/// use it. The weapon handler is initialised afterwards with this cop's audio source, animator
	/// and starting rotation.
	/// </summary>
	private void Awake()
	{
		BaseCharacter.m_scriptName =  GetType().Name;

		InitialiseOnAwake();

		m_weaponHandler.Initialise( m_audioSourceWeapons, this, m_animator,
		                           gameObject, m_transform.rotation, Enums.CharacterType.Player );

		if( m_vision != null )
		{
			m_vision.SetOffsetY( m_shootingPlaneHeight );
		}

		if( m_meleeAttack == null )
		{
			UtilsErrors.ThrowNullRefException( BaseCharacter.m_scriptName, "Melee Attack script", name );
		}
		else
		{
			m_meleeAttack.SetPlayerTransform( this.transform );
		}

		if (m_protectiveShield == null)
		{
			UtilsErrors.ThrowNullRefException(BaseCharacter.m_scriptName, "Invalid reference to ProtectiveShield gameobject", name);
		}
		else
		{
			m_protectiveShield.SetActive(false);
		}

		// Takes the first DialogAimCheck in the scene; UpdateCheckInput does nothing without one.
		m_aimCheckDialog = FindObjectOfType< DialogAimCheck >();
	}
	/// <summary>
	/// Zeroing the melee offset makes the first melee recompute it from the weapon point; the
	/// gun-type animator values are set for the starting weapon.
	/// </summary>
	private void Start()
	{
		m_v3MeleeAttackPosition = Vector3.zero;
		UpdateHeavyGunVariable();
		ShowWaveArrow( false );
	}
	/// <summary>
	/// Timer callback that ends the melee state and brings the cursor back.
	/// </summary>
	private void DisableIsMeleeFlag()
	{
		m_isMeleeAttacking = false;
		GameCursor.SetEnabled( true );
	}
	private void Update()
	{
		UpdateCheckInput();
		UpdateWaveArrow();
	}
	/// <summary>
	/// For a selected cop in a pausable game state, shows the aim dialog naming the default input
	/// whenever controller or mouse aim input has been disabled.
	/// </summary>
	private void UpdateCheckInput()
	{
		if( !IsSelected )
		{
			return;
		}
		if( !GameManager.GameIsInAPausableState() )
		{
			return;
		}
		if( m_aimCheckDialog == null )
		{
			return;
		}
		if( !m_aimCheckDialog.CanShowDialog() )
		{
			return;
		}
		if( GameInputImpl_Standalone.HasDisabledControllerAimInput() )
		{
			m_aimCheckDialog.ShowMouseDeIsfaultErrorMessage();
		}
		else if( GameInputImpl_Standalone.HasDisabledMouseAimInput() )
		{
			m_aimCheckDialog.ShowControllerIsDefaultErrorMessage();
		}
	}
	private void FixedUpdate()
	{
		MainUpdate();
	}
	/// <summary>
	/// Runs each frame after Update. Unselected cops show the overlay renderer and tick the AI.
	/// Selected cops hide it, initialise rotation once, then take the aim point in priority order:
	/// lock-on target, joypad aim angle, then mouse reticle. The cursor style then reflects what
	/// the weapon handler targets, except during a melee.
	/// </summary>
	private void LateUpdate()
	{
		if( m_dying )
		{
			return;
		}

		if( !m_hasControl )
		{
			return;
		}

		if( !m_selected )
		{
			m_overwatchMesh.m_renderer.active = true;

			UpdateAI();
			return;
		}
		else
		{
			m_overwatchMesh.m_renderer.active = false;
		}

		if( !m_hasInititalisedRotation )
		{
			SetRotation();
			m_hasInititalisedRotation = true;
		}

		// A lock-on target is kept until the player actively aims. With a joypad, the reticle also
		// snaps to the locked target and the cached aim angle is updated from the current facing.
		if( m_touchTarget != null && m_touchTarget.HasTarget() )
		{
			if( PlayerIsTryingToBreakLockOn() )
			{
				m_touchTarget.ResetTarget();
			}
			else
			{
				UpdateTarget( m_touchTarget.GetTargetPosition() );
				
				if( PlayerIsUsingAJoypadToAim() )
				{
					m_reticlePosition = m_touchTarget.GetTargetPosition();
					GameInput.Input_SetCachedAimAngleWhenLockedOn( GetForwardFacing(), m_cameraTarget.forward );
				}
			}
		}
		else if( PlayerIsUsingAJoypadToAim() )
		{
			Vector3 targetPoint = m_weaponHandler.GetTarget();

			// The aim angle in degrees rotates the camera's forward about the vertical. With the
			// camera facing +z, an angle of 90 puts the reticle 6 units along +x from the player,
			// at an absolute height of 1.56 rather than one relative to the player.
			Quaternion rot = Quaternion.Euler( 0f, GameInput.GetInput_AimAngle(), 0f );
			Vector3 dir = rot * m_cameraTarget.forward;

			targetPoint = m_transform.position + dir * m_mobileReticleDistance;
			targetPoint.y = m_shootingPlaneHeight;
			m_reticlePosition = targetPoint;

			UpdateTarget( targetPoint );
		}
		else
		{
			UpdateTarget( m_reticlePosition );
		}
		
		if( !m_isMeleeAttacking )
		{
			if( m_weaponHandler.IsOnEnemyTarget() )
			{
				GameCursor.SetOnTarget( Enums.CursorType.OnEnemyTargetReticle, m_weaponHandler.GetTarget() );
			}
			else if( m_weaponHandler.IsOnEnvironmentTarget() )
			{
				GameCursor.SetOnTarget( Enums.CursorType.OnDestructibleTargetReticle, m_weaponHandler.GetTarget() );
			}
			else
			{
				GameCursor.SetOnTarget( Enums.CursorType.TargetReticle, m_weaponHandler.GetTarget() );
			}
		}
	}
	private bool PlayerIsTryingToBreakLockOn()
	{
		return GameInput.PlayerIsActivelyAiming();
	}
	/// <summary>
	/// Does nothing without enabled vision. A vision target is pushed to the weapon handler before
	/// the AI update runs.
	/// </summary>
	private void UpdateAI()
	{
		if( m_dying || m_vision == null || !m_vision.enabled )
		{
			return;
		}

		if( m_vision.HasTarget() )
		{
			UpdateTarget( m_vision.GetTargetPosition() );
		}

		if( m_playerAI != null )
		{
			m_playerAI.Update();
		}
	}

	/// <summary>
	/// Speed is Clamp(5.5 × run input, −1, 1), damped over 0.1 s. A run input of 0.1 gives 0.55,
	/// and anything above about 0.18 saturates at 1. Strafe input is passed through raw, and no
	/// input on either axis zeroes both through StopMove.
	/// </summary>
	private void UpdateLocomotionVariables()
	{
		if( !m_hasControl )
		{
			StopMove();
			return;
		}

		if( !m_selected && m_dying )
		{
			StopMove();
			return;
		}

		m_runInput = GameInput.GetInput_MoveUpDown();
		m_strafeInput = GameInput.GetInput_MoveRightLeft();

		if( IsRunning() )
		{
			if( m_animator != null )
			{
				float speedScaledOnDeltaTime = Mathf.Clamp( m_movingSpeed * m_runInput, -1, 1.0f );
				m_animator.SetFloat( m_speedVar, speedScaledOnDeltaTime, m_speedDampTime, Time.deltaTime );
				m_animator.SetFloat( m_strafeVar, m_strafeInput );
			}
		}
		else
		{
			StopMove();
		}
	}
	
	/// <summary>
	/// The aiming vector is stored first because UpdateBorderAngles reads it; then the point goes
	/// to the weapon handler.
	/// </summary>
	private void UpdateTarget( Vector3 targetPoint )
	{
		m_aimingVector = UtilsMaths.GetDirection( m_transform.position, targetPoint );

		UpdateBorderAngles();

		m_weaponHandler.UpdateTarget( targetPoint );
	}
	/// <summary>
	/// The signed yaw from the facing to the aim vector drives InvertDirection as angle / 180,
	/// which lies in [−1, 1]. Aiming 90° right gives +0.5, and directly behind gives ±1. The aim
	/// value and the exceeded flag computed here appear only in the debug text.
	/// </summary>
	private void UpdateBorderAngles()
	{
		Vector3 forward = UtilsMaths.GetDirection( m_transform.position, m_transform.position + m_transform.forward * 2f );

		float aimValue = 0f;
		m_rotationAngle = AngleAroundAxis( forward, m_aimingVector, Vector3.up );
		GetAimAngle( forward, out aimValue );
		float aimAngleTriggered = m_rotationAngle >= MaxAimAngle || m_rotationAngle <= -MaxAimAngle ? 1f : 0f;

		if( HasVerticalMove() && !HasHorizontalMove() )
		{
			GetAimAngle( forward, out aimValue );
			forward = UtilsMaths.GetDirection( m_transform.position, m_transform.position + m_transform.forward * m_runInput );
		}
		else if( !HasVerticalMove() && HasHorizontalMove() )
		{
			forward = UtilsMaths.GetDirection( m_transform.position, m_transform.position + m_transform.right * m_strafeInput );
			GetAimAngle( forward, out aimValue );
		}
		else if( HasVerticalMove() && HasHorizontalMove() )
		{
			forward = UtilsMaths.GetDirection( m_transform.position, m_transform.position + m_transform.right * m_strafeInput + m_transform.forward * m_runInput );
			GetAimAngle( forward, out aimValue );
		}

		if( m_animator != null )
		{
			m_animator.SetFloat( m_invertDirectionVar, m_rotationAngle / 180f );

			if( m_debugText != null )
			{
				m_debugText.text = string.Format( "AimDirection: {0} | InvertDirection: {1} | InvertAimDirection: {2} | Angle: {3}",
				                                 aimValue.ToString( "F2" ),
				                                 m_animator.GetFloat( m_invertDirectionVar ).ToString( "F2" ),
				                                 aimAngleTriggered,
				                                 m_rotationAngle.ToString( "F1" ) );
			}
		}
	}
	/// <summary>
	/// Folds angles past ±100 back toward zero: 130 becomes 70 (aim 0.7), 180 becomes 20 (0.2), and
	/// −150 becomes −50 (−0.5). Results within ±0.01, about ±1°, snap to 0.
	/// </summary>
	private void GetAimAngle( Vector3 forward, out float aimValue )
	{
		float angle = AngleAroundAxis( forward, m_aimingVector, Vector3.up );
        if( angle >= MaxAimAngle )
        {
            angle = MaxAimAngle - ( angle - MaxAimAngle );
        }
        else if( angle <= -MaxAimAngle )
        {
            angle = -MaxAimAngle - ( angle + MaxAimAngle );
        }
		
		aimValue = angle/MaxAimAngle;

		if( aimValue > 0f && aimValue <= 0.01f )
		{
			aimValue = 0f;
		}
		else if( aimValue < 0f && aimValue >= -0.01f )
		{
			aimValue = 0f;
		}
	}

	/// <summary>
	/// When the base layer is not transitioning, the collider height is taken from the animator
	/// curve and the jump flag cleared. A downward ray starts one unit above the player; ground
	/// more than 1.75 units below makes the animator match the root's height to it during
	/// normalised time 0.35 to 0.5.
	/// </summary>
	private void UpdateJumpState()
	{
		if( !m_animator.IsInTransition( 0 ) )
		{
			m_capsuleCollider.height = m_animator.GetFloat( m_colliderHeightVar );
			m_animator.SetBool( m_jumpVar, false );
		}

		Ray ray = new Ray( transform.position + Vector3.up, -Vector3.up );
		RaycastHit fallInfo;
		fallInfo = new RaycastHit();
		if( Physics.Raycast( ray , out fallInfo ) && fallInfo.distance > 1.75f )
		{
			m_animator.MatchTarget( fallInfo.point, Quaternion.identity, AvatarTarget.Root,
			                       new MatchTargetWeightMask( new Vector3( 0f, 1f, 0f), 0f), 0.35f, 0.5f );
		}
	}

	/// <summary>
	/// Only an active cop can end a shot; the handler is told the fire input stopped.
	/// </summary>
	private void TriggerEndShot()
	{
		if( !IsActive() )
		{
			return;
		}

		if( m_weaponHandler != null )
		{
			m_weaponHandler.OnShotEnded();
		}
	}
	
	/// <summary>
	/// Requires an active cop and tutorial shooting allowed. The attempt event gets the ammo count
	/// before firing. A successful shot is counted, and the low-ammo line plays once the shot
	/// leaves no ammo.
	/// </summary>
	private void TriggerSingleShot()
	{
		if( !IsActive() )
		{
			return;
		}

		if( m_tutorialDisableShoot )
		{
			return;
		}

		if( m_onAttemptToFireEvent != null )
		{
			m_onAttemptToFireEvent.Invoke( m_weaponHandler.GetCurrentWeaponAmmo() );
		}

		if( m_weaponHandler.Shoot( Enums.ShotType.Single ) )
		{
			StatsManager.OnBulletFired();

			if( !m_weaponHandler.HasAmmo() )
			{
				PlayVO( (int)Enums.TypePlayerVO.LowAmmo );
			}
		}
	}
	/// <summary>
	/// Same gating as the shots; tells the handler a shot sequence is starting.
	/// </summary>
	private void TriggerOnShotStart()
	{
		if( !IsActive() )
		{
			return;
		}

		if( m_tutorialDisableShoot )
		{
			return;
		}

		m_weaponHandler.OnShotStart();
	}

	/// <summary>
	/// Same gating and ammo handling as the single shot, for the continuous shot type.
	/// </summary>
	private void TriggerConstantShot()
	{
		if( !IsActive() )
		{
			return;
		}

		if( m_tutorialDisableShoot )
		{
			return;
		}
		
		if( m_weaponHandler.Shoot( Enums.ShotType.Constant ) )
		{
			StatsManager.OnBulletFired();

			if( !m_weaponHandler.HasAmmo() )
			{
				PlayVO( (int)Enums.TypePlayerVO.LowAmmo );
			}
		}
	}

	/// <summary>
	/// Close enemies are recalculated at most every 0.5 s while running and every 1 s otherwise.
	/// The touch target then picks an enemy relative to the player on every press.
	/// </summary>
	private void TriggerLockOnToTarget()
	{
		if( !IsActive() )
		{
			return;
		}

		float timeSinceCheckedLockOn = Time.time - m_timeSinceLastLockOn;
		float recalculatedTime = IsRunning() ? 0.5f : 1.0f;
		if( timeSinceCheckedLockOn >= recalculatedTime )
		{
			EnemiesManager.RecalculateCloseEnemies();
			m_timeSinceLastLockOn = Time.time;
		}

		if( m_touchTarget != null )
		{
			m_touchTarget.SetEnemy( m_transform.position );
		}
	}

	private void TriggerWeaponSwap()
	{
		if( !IsActive() )
		{
			return;
		}

		m_weaponHandler.SwapToNextWeapon();
		UpdateHeavyGunVariable();

		SendEvent( "OnWeaponSwap", m_weaponHandler.GetCurrentWeaponType() );
	}

	/// <summary>
	/// Offset of the weapon point in the melee-facing frame, computed on the first melee after
	/// Start and reused afterwards.
	/// </summary>
	private Vector3 				m_v3MeleeAttackPosition = Vector3.zero;
	/// <summary>
	/// Shifts the melee effect 0.25 units down and 0.25 units back from that point.
	/// </summary>
	private static readonly Vector3	m_offsetOfMeleeEffectFromShootPoint = new Vector3( 0f, -0.25f, -0.25f );
	
	private float m_fLastMeleeTime = 0f;

	/// <summary>
	/// The cooldown time is stamped before the IsActive check, so a rejected press still restarts
	/// the wait. With a press at 10.0, the next one is accepted at 10.5 or later.
	/// </summary>
	private void TriggerMeleeAttack()
	{
		if( Time.time - m_fLastMeleeTime < m_MinimumMeleeDelaySecs )
		{
			return;
		}
		m_fLastMeleeTime = Time.time;

		if( !IsActive() )
		{
			return;
		}

		Quaternion meleeRotation = Quaternion.LookRotation( GetForwardFacing() );
		
		// The first melee stores the weapon point's offset in the facing frame; later melees
		// rotate it into the new facing, so the effect stays on the weapon's side.
		if( m_v3MeleeAttackPosition == Vector3.zero )
		{
			Vector3 override_MeleeLocation = m_weaponHandler.GetWeaponPoint() - transform.position;
			m_v3MeleeAttackPosition = Quaternion.Inverse( meleeRotation ) * override_MeleeLocation;
		}
		
		Vector3 meleePosition = transform.position + meleeRotation * ( m_v3MeleeAttackPosition + m_offsetOfMeleeEffectFromShootPoint );
		// A position exactly at the world origin aborts the attack before animation, audio or
		// damage.
		if( meleePosition == Vector3.zero )
		{
			return;
		}

		if( m_animator != null )
		{
			m_animator.SetTrigger( m_meleeAttackVar );

			m_isMeleeAttacking = true;
			GameCursor.SetEnabled( false );
			
			// Restarting the timer means repeated melees keep the cursor hidden until 0.6 s after
			// the latest one.
			CancelInvoke( "DisableIsMeleeFlag" );
			Invoke( "DisableIsMeleeFlag", 0.6f );
		}

		if( m_transform != null )
		{
			UtilsAudio.PlayRandomAudioForPlayerAsset( UtilsAudio.AssetTypes.Player, m_gender, AudioPlayer.Category.MeleeSwing,
			                                         meleePosition, m_transform.rotation );
		}

		MeleeDamageInfo meleeDamageInfo;
		if( UtilsWeapon.GetMeleeDamage( out meleeDamageInfo ) && meleeDamageInfo.m_swipeEffect != null )
		{
			GameObject eff = PoolManager.ActivatePoolItem( meleeDamageInfo.GetNewSwipeEffectItem(), meleePosition, meleeRotation );
			ParticleSystem ps = eff.GetComponent< ParticleSystem >();
			// Particle start rotation is in radians, so the yaw is converted from degrees.
			ps.startRotation = Mathf.Deg2Rad * meleeRotation.eulerAngles.y;
		}
		
		MeleeAttack.AttackType type;
		// The hit line plays only when the melee attack reports an enemy hit.
		if( m_meleeAttack != null && m_meleeAttack.StartAttack( out type, Position ) )
		{
			if( type == MeleeAttack.AttackType.Enemy )
			{
				PlayVO( (int)Enums.TypePlayerVO.HitByMelee );
			}
		}
	}

	/// <summary>
	/// Only unselected, living cops with an AI accept a move order, and orders are refused during
	/// the ForceMoveToPoint window.
	/// </summary>
	private void TriggerCallCop( CallAICopInfo targetInfo )
	{
		if( IsSelected || IsDead )
		{
			return;
		}

		if( m_playerAI == null )
		{
			return;
		}
		
		if( m_callCopDisabledWhilstMovingToValidPoint ) { return; }
		
		m_playerAI.SetMovingTarget( targetInfo );
		PlayVO( (int)Enums.TypePlayerVO.RequestMove );
	}
	private void EnableCallCopWhisltMovingToValidPoint()
	{
		m_callCopDisabledWhilstMovingToValidPoint = false;
	}

	private bool IsActive()
	{
		return !m_dying && IsSelected;
	}

	/// <summary>
	/// In mouse mode (no controller, or a controller not chosen), the cursor ray is projected onto
	/// the shooting plane; a miss skips the whole update, rotation included. Past the deadzone, the
	/// reticle is flattened to the player's height and clamped to [1.5, 20]: a point 30 units away
	/// becomes one 20 units along the same direction. With the default values, the deadzone of 2
	/// already exceeds the minimum radius.
	/// </summary>
	private void UpdateRotation()
	{
		bool hasJoypad = GameInput.HasConnectedController();
		Vector3 reticleProjectedOnPlane = m_reticlePosition;
		if( !hasJoypad || (hasJoypad && !SaveLoad.IsUsingController()))
		{
			Ray cameraRay = Camera.main.ScreenPointToRay( Input.mousePosition );
			float fDistanceToPlane;
			
			if( !m_shootingPlane.Raycast( cameraRay, out fDistanceToPlane ) )
			{
				return;
			}
			
			reticleProjectedOnPlane = cameraRay.GetPoint( fDistanceToPlane );
		}
		
		float distaceToReticle = Vector3.Distance( m_transform.position, reticleProjectedOnPlane );
		if( distaceToReticle > sm_fMouseLookDeadzone )
		{
			reticleProjectedOnPlane.y = m_transform.position.y;
			m_reticlePosition = reticleProjectedOnPlane;
			if( distaceToReticle < m_minTargetRadius )
			{
				m_reticlePosition = UtilsMaths.FindPoint( m_transform.position,
				                                         reticleProjectedOnPlane,
				                                         m_minTargetRadius );
			}
			else if( distaceToReticle > m_maxTargetRadius )
			{
				m_reticlePosition = UtilsMaths.FindPoint( m_transform.position,
				                                         reticleProjectedOnPlane,
				                                         m_maxTargetRadius );
			}
		}
		SetRotation();
	}
	/// <summary>
	/// With no camera target, each call closes m_turningSpeed × deltaTime of the remaining turn: at
	/// 0.02 s, 30 % per call. With a camera target, its rotation is copied exactly.
	/// </summary>
	private void SetRotation()
	{
		if( m_cameraTarget == null )
		{
			Vector3 targetDirection = UtilsMaths.GetDirection( m_transform.position,
			                                                  m_reticlePosition );
			Quaternion targetRotation = Quaternion.LookRotation( targetDirection );
			
			m_transform.rotation = Quaternion.Lerp( m_transform.rotation,
			                                       targetRotation,
			                                       m_turningSpeed * Time.deltaTime );
		}
		else
		{
			m_transform.rotation = m_cameraTarget.rotation;
		}
	}
	/// <summary>
	/// Leaving selection drops any lock-on target and records the idle position. Vision runs only
	/// while unselected and not dying. The cursor comes on at selection unless the tutorial
	/// disabled it. The AI is toggled last, so it receives the freshly recorded idle position.
	/// </summary>
	private void SetSelected( bool selected )
	{
		m_selected = selected;

		if( !m_selected && m_touchTarget != null )
		{
			m_touchTarget.ResetTarget();
		}

		if( m_vision != null )
		{
			m_vision.enabled = m_dying ? false : !selected;
		}
		
		if( selected )
		{
			if( !GameCursor.m_tutorialDisabledCursor )
			{
				GameCursor.SetEnabled( true );
			}
		}
		else
		{
			m_idlePosition = m_transform.position;
		}
		
		ActivateAI( !selected );
	}
	private bool HasHorizontalMove()							{ return m_strafeInput != 0; }
	private bool HasVerticalMove()							    { return m_runInput != 0; }
	/// <summary>
	/// Zeroes both inputs and pushes the zeros straight to the animator, without damping.
	/// </summary>
	private void StopMove()
	{
		m_strafeInput = 0f;
		m_runInput = 0f;
		
		if( m_animator != null )
		{
			m_animator.SetFloat( m_speedVar, m_runInput );
			m_animator.SetFloat( m_strafeVar, m_strafeInput );
		}
	}

	/// <summary>
	/// Both directions are projected onto the plane perpendicular to the axis; the unsigned angle
	/// gets its sign from the cross product. About up, turning from (0,0,1) to (1,0,0) gives +90,
	/// and to (−1,0,0) gives −90.
	/// </summary>
	private static float AngleAroundAxis( Vector3 dirA, Vector3 dirB, Vector3 axis )
	{
    	dirA = dirA - Vector3.Project(dirA, axis);
    	dirB = dirB - Vector3.Project(dirB, axis);
		
		float angle = Vector3.Angle( dirA, dirB );

     	return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0f ? -1 : 1);
	}
	private void UpdateHeavyGunVariable()
	{
		if( m_weaponHandler == null )
		{
			return;
		}
		
		bool isHeavyGun = UtilsWeapon.IsHeavyWeapon( m_weaponHandler.GetCurrentWeaponType() );

		if( m_animator != null )
		{
			// The Uzi uses its own blend value, with the heavy value at 0. Other weapons set heavy
			// to 0 or 1 and the Uzi value to 0. The overlay offset follows the heavy flag alone.
			if( m_weaponHandler.GetCurrentWeaponType() == Enums.WeaponTypes.Uzi )
			{
				m_animator.SetFloat( m_heavyGunVar, 0f );
				m_animator.SetFloat( m_uziGunVar, 1f );
			}
			else
			{
				float heavyGunVariableValue = isHeavyGun ? 1f : 0f;
				m_animator.SetFloat( m_heavyGunVar, heavyGunVariableValue );
				m_animator.SetFloat( m_uziGunVar, 0f );
			}
		}

		if( m_overwatchMesh != null )
		{
			m_overwatchMesh.SetOffset( isHeavyGun );
		}
	}

	/// <summary>
	/// The guard returns only when the cop is both unselected and dead. Fired listeners get this
	/// cop and the weapon's Vector3 parameter. Shot listeners get the shooting direction reversed
	/// and scaled by 0.75, so (0,0,1) becomes (0,0,−0.75); a zero direction is passed unchanged.
	/// </summary>
	private void OnFiredEventHandler( System.Object parameter )
	{
		if( !m_selected && IsDead )
		{
			return;
		}
		
		if( !m_hasControl )
		{
			return;
		}
			
		if( m_onFiredEvent != null )
		{
			m_onFiredEvent( this, (Vector3)parameter );
		}

		if( m_onShotEvent != null )
		{
			Vector3 shootingDirection = m_weaponHandler.GetShootingDirection();
			if( shootingDirection != Vector3.zero )
			{
				shootingDirection *= -0.75f;
			}
			m_onShotEvent( shootingDirection );
		}
	}
	/// <summary>
	/// Switches PlayerAI, the animator's AI flag and the overlay together, giving the AI the stored
	/// idle position.
	/// </summary>
	private void ActivateAI( bool active )
	{
		if( m_playerAI == null )
		{
			return;
		}
		
		m_playerAI.SetEnabled( active, m_idlePosition );

		if( m_animator != null )
		{
			m_animator.SetBool( m_AIVar, active);
		}

		if( m_overwatchMesh != null )
		{
			m_overwatchMesh.SetEnabled( active );
		}
	}

	/// <summary>
	/// For an unselected cop, the overlay hides while the AI moves and shows again when it stops.
	/// </summary>
	private void HandleAIMove( bool moving )
	{
		if( m_overwatchMesh != null )
		{
			bool enableOverlay = !IsSelected && !moving;
			m_overwatchMesh.SetEnabled( enableOverlay );
		}
	}

	/// <summary>
	/// Ignored when the AI reports only a destructible target and the handler is not on an enemy.
	/// Listeners decide whether the incoming-attack line plays; when it does, an event carries its
	/// length plus 0.1 s. The AI's under-fire trigger is re-armed after 2 s.
	/// </summary>
	private void HandleAIUnderFireEvent( bool hasDestructibleTarget )
	{
		if( hasDestructibleTarget && m_weaponHandler != null && !m_weaponHandler.IsOnEnemyTarget() )
		{
			return;
		}

		bool playVO = false;
		if( m_onUnderFireEvent != null )
		{
			playVO = m_onUnderFireEvent( this);
		}

		if( playVO )
		{
			float duration = PlayVO( (int)Enums.TypePlayerVO.IncomingAttack );
			if( duration > 0f )
			{
				SendEvent( "OnPlayerUnderFire", (float)(duration + 0.1f) );
			}
		}
		
		Invoke( "EnableAIUnderFire", 2f );
	}

	private void EnableAIUnderFire()
	{
		if( m_playerAI == null )
		{
			return;
		}

		m_playerAI.EnableUnderFireTrigger();
	}

	private bool PlayerIsUsingAJoypadToAim()
	{
		return GameInput.HasConnectedController() && SaveLoad.IsUsingController();
	}

	/// <summary>
	/// While visible, the arrow is turned each frame to face the stored wave position.
	/// </summary>
	private void UpdateWaveArrow()
	{
		if( m_enemyWaveDirectionalArrow == null )
		{
			return;
		}
		if( !m_visibleWaveArrow )
		{
			return;
		}
	
		float angle;
		float positiveAngle;
		GetAngleToWave( out angle, out positiveAngle );

		m_enemyWaveDirectionalArrow.transform.LookAt( m_enemyWavePosition );
	}
	/// <summary>
	/// positiveAngle is the unsigned 0–180 angle between forward and the direction to the wave. The
	/// sign comes from the cross product's y: a wave to the right gives a negative angle, one to
	/// the left a positive one. Dead ahead or behind counts as positive, since Mathf.Sign(0) is 1.
	/// </summary>
	private void GetAngleToWave( out float angle, out float positiveAngle )
	{
		Vector3 toOtherVector = m_enemyWavePosition - Position;
		Vector3 forward = transform.forward;
		
		positiveAngle = Vector3.Angle( toOtherVector ,forward );
		angle = positiveAngle * Mathf.Sign( Vector3.Cross( toOtherVector, forward ).y );
	}

	/// <summary>
	/// Each weapon's ammo comes from its attribute level, and every weapon gets the same damage
	/// level. The starting weapon is chosen afterwards.
	/// </summary>
	private void SetWeaponAttributes( PlayerAttributeLevels attributes, bool fullIncreaseRate )
	{
		if( m_weaponHandler == null || attributes == null )
		{
			return;
		}

		foreach( Weapon weapon in m_weaponHandler.m_weapons )
		{
			if( weapon == null )
			{
				continue;
			}

			weapon.InitialiseAmmo((int)attributes.GetWeaponValueForLevel( weapon.m_weaponType, fullIncreaseRate ));
			weapon.InitialiseDamageLevel( attributes.m_damageLevel );
		}

		if( UtilsGame.IsPlayingTutorialLevel() )
		{
			// In the tutorial, ID One starts with the Youngster tutorial weapon and every other ID
			// with the Maniac one, cast to a weapon type.
			Enums.WeaponTypes tutorialState = (Enums.WeaponTypes)( m_ID == Enums.CharacterID.One
			                                                      ? Enums.TutorialWeapons.FirstLevel_Youngster
			                                                      : Enums.TutorialWeapons.FirstLevel_Maniac);
			m_weaponHandler.SetInitialWeapon( tutorialState );		
		}
		else
		{
			Enums.WeaponTypes playerWeapon = UtilsGame.GetPlayerWeapon( m_ID );

			// At the first level section, outside debug setup, the equipped weapon (None becomes
			// Pistol) is used and stored for this ID. Later sections restore the stored weapon.
			if( GameManager.IsAtFirstLevelSection() && !Debug_LevelSetup.DEBUG )
			{
                Enums.WeaponTypes eq_weapon = attributes.GetEquippedWeaponType();

                if( eq_weapon == Enums.WeaponTypes.None )
                {
                    eq_weapon = Enums.WeaponTypes.Pistol;
                }

				m_weaponHandler.SetInitialWeapon( eq_weapon );
				UtilsGame.SetPlayerWeapon( m_ID, eq_weapon );
			}
			else
			{
				m_weaponHandler.SetInitialWeapon( playerWeapon );
			}
		}
	}

	/// <summary>
	/// At full health the pickup stays in the world. Otherwise, the effect plays, health is added
	/// and the pickup is destroyed after 0.1 s.
	/// </summary>
	private void OnHealthPickUp( HealthPickup healthPickup )
	{
		if( healthPickup == null || m_health == null )
		{
			return;
		}

		if( m_health.Value == m_health.InitialValue )
		{
			return;
		}
		
		PlayPickupEffect( healthPickup.transform.position, healthPickup.transform.rotation);
		m_health.AddHealth( healthPickup.Health );
		SendEvent( "OnHealthChanged", true );
		
		UtilsAudio.PlayRandomAudioForAsset( AudioPrefabAsset.PrefabType.SingleHit, UtilsAudio.AssetTypes.Effects, 2,
		                                   Position, Quaternion.identity);
		
		healthPickup.DestroyPickupWithDelay( 0.1f );
	}
	/// <summary>
	/// Linear search by item type; returns −1 when absent.
	/// </summary>
	private int GetIndexItemInInventory( Enums.InventoryItemType itemType )
	{
		for( int i = 0; i < m_inventory.Count; ++i )
		{
			if( m_inventory[ i ].m_type == itemType )
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Survivor packs are stored, not applied. The first pack creates an entry with quantity 1.
	/// Later packs add their value and quantity up to the type's maximum. A full stack leaves the
	/// pickup in the world.
	/// </summary>
	private void OnSurvivorPickUp( HealthPickup healthPickup )
	{
		if( healthPickup == null || m_health == null )
		{
			return;
		}

		Enums.InventoryItemType invType = Enums.InventoryItemType.SurvivorPack;
		InventoryItemInfo invInfo = UtilsGame.GetInventoryInfo( invType );
		if( invInfo == null )
		{
			return;
		}

		int invItemIndex = GetIndexItemInInventory( invType );
		if( invItemIndex == -1 )
		{
			//Add as a new inventory item at the last index
			InventoryItem item = new InventoryItem();
			item.m_type = invType;
			item.m_quantity = 1;
			item.m_value = healthPickup.Health;
			m_inventory.Add( item );
			PlayPickupEffect( healthPickup.transform.position, healthPickup.transform.rotation);
			SendEvent( "OnInventoryItemChanged", item );
		}
		else if( m_inventory[ invItemIndex ].m_quantity < invInfo.m_maxNoofInInventory )
		{
			PlayPickupEffect( healthPickup.transform.position, healthPickup.transform.rotation);
			float val = (float)m_inventory[ invItemIndex ].m_value;
			m_inventory[ invItemIndex ].m_value = val + healthPickup.Health;
			m_inventory[ invItemIndex ].m_quantity++;
			SendEvent( "OnInventoryItemChanged", m_inventory[ invItemIndex ] );
		}
		else
		{
			//No space for pick up.
			return;
		}

		healthPickup.DestroyPickupWithDelay( 0.1f );
	}

	private void PlayPickupEffect( Vector3 position, Quaternion rotation )
	{
		UtilsAudio.PlayRandomAudioForAsset( AudioPrefabAsset.PrefabType.SingleHit, UtilsAudio.AssetTypes.Effects, 1,
		                                   position, rotation );

		PoolItem pickupEffect = UtilsEffects.GetRandomGameplayEffectPoolItem( GameplayEffectsAsset.Category.FloorAmmoPickup );
		PoolManager.ActivatePoolItem( pickupEffect, position, rotation );
	}

	/// <summary>
	/// Refuses when no packs are held or the partner died by grenade. Stored value is split evenly:
	/// two packs totalling 150 give 75 and leave one worth 75, and the last pack gives the whole
	/// remainder. The inventory changes only after the partner accepts.
	/// </summary>
	private bool GiveHealthToPartner( PlayerWithGun partner )
	{
		if( partner == null )
		{
			return false;
		}

		int invItemIndex = GetIndexItemInInventory( Enums.InventoryItemType.SurvivorPack );
		if( invItemIndex == -1 )
		{
			return false;
		}

		if( m_inventory[ invItemIndex ].m_quantity == 0 )
		{
			return false;
		}

		if( partner.HasDiedByGrenade )
		{
			return false;
		}
		
		float totalValue = (float)m_inventory[ invItemIndex ].m_value;
		if( m_inventory[ invItemIndex ].m_quantity == 1 )
		{
			if( !partner.ReceiveHealthFromPartner( totalValue ) )
			{
				return false;
			}
			m_inventory[ invItemIndex ].m_value = 0f;
		}
		else
		{
			float valueToGive = totalValue / m_inventory[ invItemIndex ].m_quantity;
			if( !partner.ReceiveHealthFromPartner( valueToGive ) )
			{
				return false;
			}
			m_inventory[ invItemIndex ].m_value = totalValue - valueToGive;
		}

		m_inventory[ invItemIndex ].m_quantity--;
		SendEvent( "OnInventoryItemChanged", m_inventory[ invItemIndex ] ); 

		return true;
	}

	/// <summary>
	/// A revive needs another player-tagged object with a PlayerWithGun that is dead and less than
	/// 1.2 units away, touched by the selected cop outside the one-second revive cooldown.
	/// </summary>
	private void OnTriggerEnter( Collider collision )
	{
		if( !collision.gameObject.CompareTag( UtilsGame.m_playerTag ) )
		{
			return;
		}

		if( !IsSelected )
		{
			return;
		}

		if( m_hasRevivePartner )
		{
			return;
		}

		PlayerWithGun partner = collision.gameObject.GetComponent< PlayerWithGun >();
		if( partner == null )
		{
			return;
		}

		if( !partner.IsDead )
		{
			return;
		}

		float dist = Vector3.Distance( collision.transform.position, Position );
		if( dist >= 1.2f)
		{
			return;
		}

		if( GiveHealthToPartner( partner ) )
		{
			m_hasRevivePartner = true;
			Invoke( "ResetRevivePartnerFlag", 1.0f );
		}
	}
	private void ResetRevivePartnerFlag()
	{
		m_hasRevivePartner = false;
	}

	/// <summary>
	/// Drops one survivor pickup at height 0.5 carrying the total value of all stored packs, then
	/// removes the entry. The entry is kept if instantiation or the HealthPickup lookup fails.
	/// </summary>
	private void CheckInventoryOnDeath()
	{
		int invItemIndex = GetIndexItemInInventory( Enums.InventoryItemType.SurvivorPack );
		if( invItemIndex == -1 )
		{
			return;
		}

		if( m_inventory[ invItemIndex ].m_quantity == 0 )
		{
			return;
		}
		GameObject survivorPickup = UtilsWeapon.GetSurvivorPickupPrefab();
		Vector3 pos = Position;
		pos.y = 0.5f;
		GameObject newSurivor = (GameObject)Instantiate( survivorPickup, pos, Quaternion.identity );

		if( newSurivor == null )
		{
			return;
		}

		HealthPickup healthPack = newSurivor.GetComponentInChildren< HealthPickup >();
		if( healthPack == null )
		{
			return;
		}
		healthPack.Health = (float)m_inventory[ invItemIndex ].m_value;
		m_inventory.RemoveAt( invItemIndex );
	}

	/// <summary>
	/// The shield visual and the invulnerability flag switch together; the flag changes even when
	/// no shield object is assigned.
	/// </summary>
	private void SetEnableProtectedShield(bool enabled)
	{
		if (m_protectiveShield != null)
		{
			m_protectiveShield.SetActive(enabled);
		}
		m_isInvulnerable = enabled;
	}

	private void DisableProtectedShield()
	{
		SetEnableProtectedShield(false);
	}
}
