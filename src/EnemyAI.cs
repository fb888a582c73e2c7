/*
 * Runs an enemy as a state machine that patrols waypoints, chases and shoots a target supplied by
 * its vision component, and reacts to shots, melee hits, knockdowns, arrest and death. Update
 * moves the rigidbody from the animator's root delta, while FixedUpdate runs the base update and
 * then the state step. Each Trigger method switches m_currentNavState and sets speed, timer and
 * indicators. The matching Update method, called each fixed step, decides the next switch. m_timer
 * holds the start time of timed states, and m_currentSpeed feeds both the navmesh agent and the
 * animator.
 */
using System;
using System.Collections.Generic;
using Enums;
using UnityEngine;

[RequireComponent(typeof(Animator), typeof(Transform), typeof(Health))]
[RequireComponent(typeof(Rigidbody))]
public class EnemyAI : BaseCharacter {
	/// <summary>
	/// Raised from ApplyDamage after each ranged hit that has a non-null shooter, whether or not
	/// the hit killed.
	/// </summary>
	public delegate void OnEnemyShot(EnemyAI enemy, BaseCharacter shooter);

	/// <summary>
	/// Raised from ApplyMeleeDamage whenever updateScore is true, even if the melee hit did not
	/// kill.
	/// </summary>
	public delegate void OnArrestedEvent(EnemyAI enemy);

	/// <summary>
	/// Initialised and Dead have no update handler of their own: UpdateAIState turns Initialised
	/// into Patrol on the first fixed step, and Dead falls to its default branch, which also skips
	/// the rotation and speed updates.
	/// </summary>
	protected enum States {
		Initialised,
		Patrol,
		PatrolIdle,
		Chase,
		Shoot,
		AfterShoot,
		Dead,
		Hit,
		KnockedDown,
		Tutorial,
		Idle,
		GoToPoint
	}

	public event OnEnemyShot m_onEnemyShotEvent;
	public event OnArrestedEvent m_onArrested;

	public NavmeshController m_navmeshController;
	/// <summary>
	/// Seconds spent in the Hit state, pushed along m_hitDirection, before
	/// GoToStateAfterHitOrKnocked runs.
	/// </summary>
	public float m_reactionDelay = 0.4f;
	/// <summary>
	/// Seconds of sliding in KnockedDown before the GetUp trigger fires.
	/// </summary>
	public float m_knockDownTime = 2.5f;
	/// <summary>
	/// Shooting range; while in Shoot it grows by m_addedMinDistanceWhenShooting, so a target at
	/// the edge does not flip the enemy between Chase and Shoot every step.
	/// </summary>
	public float m_minDistanceToShoot = 6.0f;
	public ModelIndicator m_alertIndicator;
	/// <summary>
	/// IsRunning and IsWalking compare m_currentSpeed against this, so chase speed is the running
	/// threshold.
	/// </summary>
	public float m_chaseSpeed = 5.0f;
	public float m_patrolSpeed = 2.0f;
	/// <summary>
	/// Damping time passed to Animator.SetFloat, so the speed parameter eases toward m_currentSpeed
	/// instead of jumping.
	/// </summary>
	public float m_speedDamp = 0.1f;
	public float m_hitForce = 2.0f;

	protected bool m_inTutorialMode = false;
	/// <summary>
	/// Time.time at which the current timed state (Idle, PatrolIdle, Shoot, Hit, KnockedDown)
	/// began; each Update method subtracts it from Time.time.
	/// </summary>
	protected float m_timer;
	protected float m_currentSpeed;
	protected States m_currentNavState;
	/// <summary>
	/// Points from the attacker toward this enemy; the Hit and KnockedDown updates translate the
	/// navmesh transform along it.
	/// </summary>
	protected Vector3 m_hitDirection;
	protected List<Transform> m_patrolWayPoints;
	private bool m_disableShootingForTutorial = false;
	private bool m_arrested;
	/// <summary>
	/// Makes the Spotted voice line play once per detection; it is cleared when a chase loses its
	/// target.
	/// </summary>
	private bool m_triggeredSpotted = false;

	protected readonly static int m_noTargetVar = Animator.StringToHash("NoTarget");

	/// <summary>
	/// Layer masks shared by every instance; -1 marks them as not yet built, and the first Awake
	/// fills them in.
	/// </summary>
	private static int m_layerAll = -1;
	private static int m_layersNoDestructible = -1;
	private static readonly int m_knockDownVar = Animator.StringToHash("KnockDown");
	private static readonly int m_getUpVar = Animator.StringToHash("GetUp");
	private static readonly int m_arrestVar = Animator.StringToHash("Arrest");

	// Animator states
	private static readonly int m_shootState = Animator.StringToHash(string.Format("{0}.shoot_pistol", m_upperBodyLayer));
	private static readonly int m_shootRecoverState = Animator.StringToHash(string.Format("{0}.shoot_recover", m_upperBodyLayer));
	private static readonly int m_arrestedState = Animator.StringToHash(string.Format("{0}.Arrested_Loop", m_baseLayer));

	private bool m_hasTriggeredGetUp;
	private bool m_waitingToTransitionToIdle;

	/// <summary>
	/// Parallel to m_patrolWayPoints, with one entry per waypoint, rebuilt as zeros in
	/// SetPatrolPoints.
	/// </summary>
	private List<int> m_usedPatrolCount = new List<int>();
	/// <summary>
	/// Index of the waypoint currently targeted, chosen by SetNextPointIndex.
	/// </summary>
	private int m_wayPointIndex;
	public WeaponHandler m_weaponHandler = new WeaponHandler();

	protected bool m_canHandleDamage = true;
	protected float m_patrolWaitTime = 1.0f;
	/// <summary>
	/// Seconds between entering Shoot and firing; the grenade launcher uses the longer delay below.
	/// </summary>
	private readonly float m_shootingDelay = 0.2f;
	private readonly float m_shootingDelayGreande = 0.5f;
	private float m_currentShootingDelay;
	/// <summary>
	/// Extra range while already shooting: with the defaults, a shot starts at 6.0 or closer and
	/// continues up to 6.5.
	/// </summary>
	private float m_addedMinDistanceWhenShooting = 0.5f;

	private float m_fInitialHeight;

	public int LevelSpawnPointIndex { get; set; }

	public EnemiesGroup Group { get; set; }

	public EnemyTypes TypeOfEnemy { get; set; }

	public override bool IsArrested {
		get { return m_arrested; }
	}

	/// <summary>
	/// Both checks read base layer 0, compare it with the locomotion hash, then split by speed: at
	/// the default chase speed of 5.0, a patrol speed of 2.0 counts as walking.
	/// </summary>
	public override bool IsRunning() {
		bool isLocomotion = m_animator.GetCurrentAnimatorStateInfo(0).nameHash == m_locomotionState;
		return isLocomotion && m_currentSpeed >= m_chaseSpeed;
	}

	public override bool IsWalking() {
		bool isLocomotion = m_animator.GetCurrentAnimatorStateInfo(0).nameHash == m_locomotionState;
		return isLocomotion && m_currentSpeed < m_chaseSpeed;
	}

	/// <summary>
	/// Unlike SetTarget, this ignores the tutorial shooting lock and only requires a vision
	/// component.
	/// </summary>
	public void OverrideTarget(BaseCharacter target) {
		if (m_vision == null) {
			return;
		}
		m_vision.SetTarget(target);
	}

	public void SetTargetFromCloseEnemy(BaseCharacter shooter) {
		SetTarget(shooter);
	}

	/// <summary>
	/// Puts the enemy in the Tutorial state, whose update does nothing, so the navmesh alone walks
	/// it to the destination until another trigger changes state.
	/// </summary>
	public void SetTutorialDestination(float speed, Vector3 destination) {
		m_currentNavState = States.Tutorial;
		m_currentSpeed = speed;

		m_navmeshController.SetSpeed(m_currentSpeed);
		m_navmeshController.Rotate = true;
		SetAlertIndicatorActive(false);
		SetIndicatorActive(true);

		if (m_navmeshController != null) {
			m_navmeshController.SetDestination(destination);
		}
	}

	public override bool CanBeDamaged() {
		return m_canHandleDamage;
	}

	/// <summary>
	/// Casts lines at vision height from the enemy toward the target and toward four points at
	/// vision radius ahead, behind, right and left, against the given mask. It returns true as soon
	/// as any one line is unobstructed, so a clear side line gives true even when the target line
	/// is blocked; it returns false only when all five lines hit something.
	/// </summary>
	public bool CanReachPath(Vector3 targetPoint, int layer) {
		List<Vector3> SightLines = new List<Vector3>();
		float visionRadius = m_vision.GetRadius();
		Vector3 posToCheck = transform.position;
		posToCheck.y = CharacterVision.m_offsetY;

		Vector3 targetPointtoCheck = targetPoint;
		targetPointtoCheck.y = CharacterVision.m_offsetY;
		SightLines.Add(targetPointtoCheck);

		SightLines.Add(posToCheck + transform.forward * visionRadius);
		SightLines.Add(posToCheck + transform.forward * -visionRadius);
		SightLines.Add(posToCheck + transform.right * visionRadius);
		SightLines.Add(posToCheck + transform.right * -visionRadius);

		RaycastHit raycastHit;
		foreach (var point in SightLines) {
			if (Physics.Linecast(posToCheck, point, out raycastHit, layer) == false) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Resets the usage counts, then picks a first waypoint and heads for it; a null or empty list
	/// logs an error and sets no destination.
	/// </summary>
	public void SetPatrolPoints(List<Transform> patrolPoints) {
		m_usedPatrolCount.Clear();
		m_patrolWayPoints = patrolPoints;
		if (m_patrolWayPoints == null || m_patrolWayPoints.Count == 0) {
			Debug.LogError(string.Format("{0} No waypoints have been set up - [{1}]", m_scriptName, name));
			return;
		}

		for (int index = 0; index < m_patrolWayPoints.Count; index++) {
			m_usedPatrolCount.Add(0);
		}

		SetNextPointIndex();
	}

	public void SetInitialWeapon(WeaponTypes weaponType) {
		if (m_weaponHandler != null) {
			m_weaponHandler.SetInitialWeapon(weaponType);
		}
	}

	/// <summary>
	/// Clears the vision target before DestroyCharacter removes the parent object after
	/// m_visibleTimeAfterDeath.
	/// </summary>
	public void DestroyEnemy() {
		m_vision.ResetTarget();
		DestroyCharacter();
	}

	/// <summary>
	/// Ignored while damage is disabled; otherwise TriggerKnockedState applies its own checks.
	/// </summary>
	public void ApplyKnockDown(PlayerWithGun target) {
		if (m_canHandleDamage == false) {
			return;
		}

		TriggerKnockedState(target);
	}

	/// <summary>
	/// Returns false with no effect when dying or when damage is disabled; otherwise it returns
	/// true after applying the hit.
	/// </summary>
	public virtual bool ApplyMeleeDamage(float damage, Vector3 damagePoint, bool updateScore) {
		if (m_dying) {
			return false;
		}

		if (m_canHandleDamage == false) {
			return false;
		}

		// A melee hit marks the guard arrested before the damage is applied, and it stays arrested
		// only if it dies: UpdateDying then takes the arrest path and waits for Arrested_Loop
		// instead of the normal death animation.
		m_arrested = true;

		OnDamage(damage);
		OnHealthChanged();
		// On survival m_arrested goes back to false, so a later gunshot death uses the normal
		// death animation.
		m_arrested = m_health.IsDead;

		// The arrest trigger and the disabled navmesh object make UpdateDying wait for the
		// Arrested_Loop state.
		if (m_health.IsDead) {
			EndStateSetup();
			m_animator.SetTrigger(m_arrestVar);
			m_navmeshController.gameObject.SetActive(false);
		}

		UtilsAudio.PlayRandomAudioForPlayerAsset(UtilsAudio.AssetTypes.Player, m_gender, AudioPlayer.Category.HitByMeleeAttack, damagePoint, m_transform.rotation);

		// m_dying is read again after the damage calls rather than reused from the entry check, so
		// any change made during them chooses death over the hit state.
		if (m_dying) {
			TriggerDeathState(true);
		} else {
			TriggerHitState();
		}

		// Arrest scoring, the voice line and m_onArrested depend only on updateScore, not on
		// whether the hit was fatal.
		if (updateScore) {
			StatsManager.OnEnemyArrested();
			PlayVO((int) TypeEnemyVO.Arrested);
			if (m_onArrested != null) {
				m_onArrested(this);
			}
		}

		return true;
	}

	/// <summary>
	/// Uses the same guards as the melee path, then lets the base class apply the damage before
	/// branching on the resulting health.
	/// </summary>
	public override void ApplyDamage(bool deathByGrenade, BaseCharacter shooter, float damage, Vector3 damagePoint) {
		if (m_dying) {
			return;
		}
		if (m_canHandleDamage == false) {
			return;
		}
		base.ApplyDamage(deathByGrenade, shooter, damage, damagePoint);

		OnHealthChanged();


		// A fatal shot stops the navmesh and the weapon audio, and sends the death event before
		// the death state is triggered.
		if (m_health.IsDead) {
			PlayVO((int) TypeEnemyVO.Shot);

			if (m_navmeshController != null) {
				m_navmeshController.gameObject.SetActive(false);
			}

			if (m_weaponHandler != null) {
				m_weaponHandler.StopWeaponAudio();
			}

			SendOnDeathEvent();
			StatsManager.OnEnemyKilled();
		} else if (shooter != null) {
			SetTarget(shooter);
			m_hitDirection = UtilsMaths.GetDirection(shooter.Position, Position, true);
		}

		if (m_dying) {
			TriggerDeathState(true);
		} else {
			TriggerHitState();
			PlayVO((int) TypeEnemyVO.HitReaction);
		}

		// The shot event needs a shooter, so damage with a null shooter is still counted in
		// StatsManager but raises no event.
		if (m_onEnemyShotEvent != null && shooter != null) {
			m_onEnemyShotEvent(this, shooter);
		}

		StatsManager.OnEnemyDamaged();
	}

	/// <summary>
	/// Each category is applied only when GetValueForLevel reports a value, so missing entries keep
	/// the current setting; a null attribute table returns before anything is applied, including
	/// the weapon.
	/// </summary>
	public void SetAttributes(int attributesLevelMultiplier, EnemyAttributesLevel attributes, WeaponTypes initialWeaponType) {
		EnemyAttributes enemiesAttributes = UtilsGame.GetEnemyAttributes();
		if (enemiesAttributes == null) {
			return;
		}

		float healthValue;
		if (m_health != null) {
			if (attributes.GetValueForLevel(out healthValue, attributesLevelMultiplier, EnemyAttributes.Category.Health, enemiesAttributes)) {
				m_health.InitialiseHealth(healthValue);
			}
		}

		float speedValue;
		if (m_animator != null) {
			if (attributes.GetValueForLevel(out speedValue, attributesLevelMultiplier, EnemyAttributes.Category.Speed, enemiesAttributes)) {
				m_animator.speed = speedValue;
			}
		}

		float shootingDistanceValue;
		if (attributes.GetValueForLevel(out shootingDistanceValue, attributesLevelMultiplier, EnemyAttributes.Category.ShootingDistance, enemiesAttributes)) {
			m_minDistanceToShoot = shootingDistanceValue;
		}

		SetInitialWeapon(initialWeaponType);
		if (m_weaponHandler != null) {
			// Damage level is the category level times the multiplier; for example, level 2 at
			// multiplier 3 gives 6.
			int damageLevel = attributes.GetLevelForCategory(EnemyAttributes.Category.Damage) * attributesLevelMultiplier;
			m_weaponHandler.SetAttributesForWeapon(initialWeaponType, damageLevel);
			if (m_animator != null) {
				// The heavy-gun animator flag follows the weapon actually held after
				// SetInitialWeapon.
				bool isHeavyWeapon = UtilsWeapon.IsHeavyWeapon(m_weaponHandler.GetCurrentWeaponType());
				m_animator.SetBool(m_heavyGunVar, isHeavyWeapon);
			}
		}

		if (m_vision != null) {
			float radiusValue = 0.0f;
			if (attributes.GetValueForLevel(out radiusValue, attributesLevelMultiplier, EnemyAttributes.Category.HearingRadius, enemiesAttributes)) {
				m_vision.SetHearingRadiusAttribute(radiusValue);
			}

			float visionAngleValue = 0.0f;
			if (attributes.GetValueForLevel(out visionAngleValue, attributesLevelMultiplier, EnemyAttributes.Category.VisionAngle, enemiesAttributes)) {
				m_vision.SetVisionAngleAttribute(visionAngleValue);
			}
		}

		// Update the patrol time
		if (!attributes.GetValueForLevel(out m_patrolWaitTime, attributesLevelMultiplier, EnemyAttributes.Category.PatrolPointWaitTime, enemiesAttributes)) {
			m_patrolWaitTime = 3.0f;
		}
	}

	public void DisableShootingForTutorial() {
		m_disableShootingForTutorial = true;
	}

	public void SetTutorialMode() {
		m_inTutorialMode = true;
	}

	/// <summary>
	/// Runs at chase speed to waypoint 0 without changing m_wayPointIndex; on arrival, the normal
	/// patrol update moves it to PatrolIdle.
	/// </summary>
	public void RunGoToFirstWayPoint() {
		if (m_patrolWayPoints.Count == 0) {
			return;
		}

		m_currentNavState = States.Patrol;
		m_currentSpeed = m_chaseSpeed;

		m_navmeshController.SetSpeed(m_currentSpeed);
		m_navmeshController.Rotate = true;
		SetAlertIndicatorActive(false);
		SetIndicatorActive(true);

		if (m_navmeshController != null) {
			m_navmeshController.SetDestination(m_patrolWayPoints[0].position);
		}
	}

	/// <summary>
	/// Setting tutorial mode first makes later TriggerChaseState and TriggerShootState calls return
	/// early, so the enemy stays dead or idle.
	/// </summary>
	public void TriggerEndLevelState(bool death, bool playDeathAnimation) {
		m_inTutorialMode = true;

		if (death) {
			TriggerDeathState(playDeathAnimation);
		} else {
			TriggerIdleState();
		}
	}

	protected override void InitialiseOnAwake() {
		// Assigned before the base initialisation so the name is already set while that runs.
		m_scriptName = GetType().Name;

		base.InitialiseOnAwake();

		SetIndicatorActive(true);
		SetAlertIndicatorActive(false);
		m_arrested = false;

		if (m_vision == null) {
			// A missing vision or navmesh controller throws here at Awake, rather than on first
			// use.
			UtilsErrors.ThrowNullRefException(m_scriptName, "Character Vision script", name);
		}

		if (m_navmeshController == null) {
			UtilsErrors.ThrowNullRefException(m_scriptName, "NavMeshController script", name);
		}

		m_weaponHandler.Initialise(m_audioSourceWeapons, this, m_animator, gameObject, m_transform.rotation, CharacterType.Enemy);
		SetLayersWeight(1.0f, false);
		// Default animation speed; SetAttributes may later replace it with the level's speed
		// value.
		m_animator.speed = 0.8f;
		SetAlertIndicatorActive(false);
		SetIndicatorActive(true);

		// m_layerAll includes destructible objects and m_layersNoDestructible does not;
		// CanShootTarget rejects a shot blocked under either mask.
		if (m_layerAll == -1) {
			m_layerAll = CollisionLayer.m_playerLayer;
			m_layerAll |= CollisionLayer.m_doorLayer;
			m_layerAll |= CollisionLayer.m_wallLayer;
			m_layerAll |= CollisionLayer.m_destructibleLayer;
		}

		if (m_layersNoDestructible == -1) {
			m_layersNoDestructible = CollisionLayer.m_playerLayer;
			m_layersNoDestructible |= CollisionLayer.m_doorLayer;
			m_layersNoDestructible |= CollisionLayer.m_wallLayer;
		}

		m_fInitialHeight = transform.position.y;
	}

	protected override void DestroyCharacter() {
		if (m_transform == null) {
			return;
		}

		// The enemy is destroyed through its parent object, delayed by m_visibleTimeAfterDeath so
		// the body stays visible.
		Destroy(m_transform.parent.gameObject, m_visibleTimeAfterDeath);
	}

	protected override void HandleDeath() {
		if (m_vision != null) {
			m_vision.DeactivateVision();
		}

		if (m_weaponHandler != null) {
			// Passes m_arrested so the pickup spawn receives whether this death was an arrest.
			m_weaponHandler.SpawnWeaponPickup(0.0f, m_transform, m_arrested);
		}
	}

	/// <summary>
	/// Re-enables the navmesh object that death or arrest switched off, and selects a fresh
	/// waypoint.
	/// </summary>
	protected override void ResetProperties() {
		m_weaponHandler.Reset();
		m_navmeshController.gameObject.SetActive(true);
		SetNextPointIndex();
	}

	/// <summary>
	/// False when no list is set or when the index has run past its end.
	/// </summary>
	protected bool HasValidPatrolPoint() {
		if (m_patrolWayPoints == null || m_wayPointIndex >= m_patrolWayPoints.Count) {
			return false;
		}

		return true;
	}

	protected override void DeathTriggered() {
		base.DeathTriggered();
		SetAlertIndicatorActive(false);
	}

	/// <summary>
	/// The arrest path finishes only when base layer 0 first enters Arrested_Loop; storing that
	/// hash in m_previousState keeps HandleDeath and DestroyCharacter from running again on later
	/// frames.
	/// </summary>
	protected override void UpdateDying() {
		if (m_arrested) {
			int currentState = m_animator.GetCurrentAnimatorStateInfo(0).nameHash;
			if (currentState == m_arrestedState && currentState != m_previousState) {
				HandleDeath();

				m_previousState = m_arrestedState;
				m_dead = true;
				if (m_destroyOnDeath) {
					DestroyCharacter();
				}
			}
		} else {
			base.UpdateDying();
		}
	}

	protected override AudioClip GetVOClip(int category) {
		return UtilsAudio.GetRandomEnemyVOClip((TypeEnemyVO) category, TypeOfEnemy);
	}

	private void OnDestroy() {
		// Cancels pending Invoke calls, such as the ResetKnockDown scheduled by
		// TriggerKnockedState.
		CancelInvoke();
	}

	private void Awake() {
		InitialiseOnAwake();
	}

	/// <summary>
	/// Shooting needs, in order: a clear, path-close target from CanShootTarget, facing it, no
	/// tutorial lock, and a straight-line distance within range; every check must pass.
	/// </summary>
	private bool CanTriggerShoot() {
		if (!CanShootTarget()) {
			return false;
		}

		bool facingTarget = UtilsGame.IsFacingTarget(m_vision, m_transform.position, m_transform.forward);
		if (!facingTarget) {
			return false;
		}

		if (m_disableShootingForTutorial) {
			return false;
		}

		if (m_vision != null && m_vision.HasTarget()) {
			float distanceFromTarget = Vector3.Distance(m_transform.position, m_vision.GetTargetPosition());
			// With the defaults, a target 6.3 away fails this while chasing (limit 6.0) but passes
			// while already shooting (limit 6.5).
			float distanceMin = m_currentNavState == States.Shoot ? m_minDistanceToShoot + m_addedMinDistanceWhenShooting : m_minDistanceToShoot;
			if (distanceFromTarget > distanceMin) {
				return false;
			}
		}
		return true;
	}

	// Animation Callback Method
	private void ResetKnockDown() {
		m_animator.SetBool(m_knockDownVar, false);
	}

	/// <summary>
	/// Runs the handler for the current state, then copies the navmesh rotation onto the transform
	/// and eases the animator speed toward m_currentSpeed; states without a case return early and
	/// skip both.
	/// </summary>
	private void UpdateAIState() {
		if (m_dead) {
			return;
		}

		switch (m_currentNavState) {
		case States.Initialised:
			TriggerPatrolState();
			break;
		case States.Patrol:
			UpdatePatrolState();
			break;
		case States.PatrolIdle:
			UpdatePatrolIdleState();
			break;
		case States.Chase:
			UpdateChaseState();
			break;
		case States.Shoot:
			UpdateShootState();
			break;
		case States.AfterShoot:
			UpdateAfterShootState();
			break;
		case States.Hit:
			UpdateHitState();
			break;
		case States.KnockedDown:
			UpdateKnockDownState();
			break;
		case States.Tutorial:
			UpdateTutorialState();
			break;
		case States.Idle:
			UpdateIdleState();
			break;
		case States.GoToPoint:
			UpdateGoToPointState();
			break;
		default:
			return;
		}

		m_transform.rotation = m_navmeshController.Rotation;

		m_animator.SetFloat(m_speedVar, m_currentSpeed, m_speedDamp, Time.deltaTime);
	}

	/// <summary>
	/// The agent neither moves the transform nor uses root motion; instead, the animator's
	/// per-frame delta becomes a rigidbody velocity, and the agent is synced back to the body's
	/// position.
	/// </summary>
	private void UpdatePosition() {
		m_navmeshController.Agent.updatePosition = false;

		// we want to move the character by its rigidbody so we don't want the root motion
		m_animator.applyRootMotion = false;

		if (IsDead || m_dying) {
			// Stop the agent from moving if the player is dead
			m_navmeshController.Agent.velocity = Vector3.zero;
			m_rigidBody.velocity = Vector3.zero;
			m_rigidBody.freezeRotation = true;
			return;
		}

		m_navmeshController.Position = transform.position;
		m_navmeshController.Agent.velocity = m_rigidBody.velocity;
		// Dividing by deltaTime turns displacement into velocity; for example, 0.05 in a
		// 0.02-second frame gives 2.5, and a zero deltaTime gives zero instead of a division by
		// zero.
		Vector3 deltaPosition = Time.deltaTime > 0.0f ? m_animator.deltaPosition / Time.deltaTime : Vector3.zero;
		// Only x and z come from the animation; y keeps the rigidbody's own vertical velocity, so
		// gravity still applies.
		m_rigidBody.velocity = new Vector3(deltaPosition.x, m_rigidBody.velocity.y, deltaPosition.z);
	}

	/// <summary>
	/// The weapon is told the current target before the null check, so it also receives null when
	/// vision has no target.
	/// </summary>
	private bool CanShootTarget() {
		if (m_vision == null || m_weaponHandler == null) {
			return false;
		}

		BaseCharacter target = m_vision.GetTarget();

		// Update the target if the weapon needs to
		m_weaponHandler.UpdateCharacterTarget(target);

		if (target == null) {
			return false;
		}

		bool hasObstacle = UtilsGame.HasObstacleToTarger(m_layerAll, m_transform.position, target.Position, m_weaponHandler);
		if (hasObstacle) {
			return false;
		}

		hasObstacle = UtilsGame.HasObstacleToTarger(m_layersNoDestructible, m_transform.position, target.Position, m_weaponHandler);
		if (hasObstacle) {
			return false;
		}

		// Range is measured along the path: a target 4 away behind a wall, with a 9-long walk
		// around it, is out of range at 6.
		if (IsCloseToTarget(target.Position)) {
			return true;
		}

		return false;
	}

	private bool IsCloseToTarget(Vector3 targetPosition) {
		float minDistance = m_currentNavState == States.Shoot ? m_minDistanceToShoot + m_addedMinDistanceWhenShooting : m_minDistanceToShoot;
		return IsAtDistance(targetPosition, minDistance);
	}

	/// <summary>
	/// Distance is the navmesh path length from the agent, not a straight line.
	/// </summary>
	private bool IsAtDistance(Vector3 targetPosition, float minDistance) {
		if (m_navmeshController == null || m_transform == null) {
			return false;
		}

		float distance = UtilsMaths.CalculatePathLength(m_navmeshController.Agent, m_transform.position, targetPosition);
		return distance <= minDistance;
	}

	/// <summary>
	/// Update drives only movement; AI decisions run in FixedUpdate.
	/// </summary>
	private void Update() {
		MainEnemyUpdate();
	}

	private void FixedUpdate() {
		FixedUpdateEnemy();
	}

	/// <summary>
	/// Ignores null shooters and, while the tutorial shooting lock is on, any retargeting caused by
	/// damage.
	/// </summary>
	private void SetTarget(BaseCharacter shooter) {
		if (shooter == null) {
			return;
		}

		if (m_disableShootingForTutorial) {
			return;
		}

		m_vision.SetTarget(shooter);
	}

	/// <summary>
	/// With more than two waypoints, the next index is random and may equal the current one. With
	/// one or two, it steps in order and wraps (0, 1, 0). With a single waypoint the index stays 0,
	/// which TriggerPatrolState treats as no new waypoint.
	/// </summary>
	private void SetNextPointIndex() {
		if (m_patrolWayPoints == null || m_patrolWayPoints.Count == 0) {
			return;
		}

		if (m_patrolWayPoints.Count > 2) {
			int nextIndex = UnityEngine.Random.Range(0, m_patrolWayPoints.Count);
			if (m_usedPatrolCount.Count == m_patrolWayPoints.Count && m_usedPatrolCount[nextIndex] > 2) {
				while (m_wayPointIndex == nextIndex) {
					nextIndex = UnityEngine.Random.Range(0, m_patrolWayPoints.Count);
				}
				m_usedPatrolCount[m_wayPointIndex] = 0;
				m_usedPatrolCount[nextIndex] = 1;
			}
			m_wayPointIndex = nextIndex;
		} else {
			m_wayPointIndex += 1;
			if (m_wayPointIndex >= m_patrolWayPoints.Count) {
				m_wayPointIndex = 0;
			}
		}

		// Skipped while dying, so a dying enemy gets no new destination.
		if (HasValidPatrolPoint() && !m_dying && m_patrolWayPoints[m_wayPointIndex] != null) {
			SetDestination(m_patrolWayPoints[m_wayPointIndex].position);
		}
	}

	#region Async States

	/// <summary>
	/// Sets m_dying and freezes the rigidbody with gravity off; with animation it uses a random
	/// death trigger from m_deathVariables, otherwise the plain Dead trigger.
	/// </summary>
	protected void TriggerDeathState(bool playDeathAnimation) {
		m_currentNavState = States.Dead;
		SetAlertIndicatorActive(false);
		SetIndicatorActive(false);
		ReduceCollider();
		m_dying = true;

		if (m_rigidBody != null) {
			m_rigidBody.freezeRotation = true;
			m_rigidBody.velocity = Vector3.zero;
			m_rigidBody.useGravity = false;
		}

		if (playDeathAnimation) {
			if (m_deathVariables.Count > 0) {
				int deathIndex = UnityEngine.Random.Range(0, m_deathVariables.Count);
				m_animator.SetTrigger(m_deathVariables[deathIndex]);
			}
		} else {
			m_animator.SetTrigger("Dead");
		}
	}

	/// <summary>
	/// Stops in place with rotation off and sets NoTarget; UpdateIdleState is empty here, so the
	/// enemy stays idle unless it is overridden.
	/// </summary>
	protected virtual void TriggerIdleState() {
		if (IsDead) {
			return;
		}

		m_currentNavState = States.Idle;
		m_currentSpeed = 0.0f;

		m_navmeshController.SetSpeed(m_currentSpeed);
		m_timer = Time.time;
		m_navmeshController.Rotate = false;
		SetAlertIndicatorActive(false);
		SetIndicatorActive(true);

		if (m_animator != null) {
			m_animator.SetBool(m_noTargetVar, true);
		}
	}

	protected virtual void UpdateIdleState() {
	}

	/// <summary>
	/// Empty here; GoToPoint does nothing unless overridden.
	/// </summary>
	protected virtual void TriggerGoToPointState() {
	}

	protected virtual void UpdateGoToPointState() {
	}

	/// <summary>
	/// Stops and records the wait start in m_timer for UpdatePatrolIdleState.
	/// </summary>
	protected void TriggerPatrolIdleState() {
		if (IsDead) {
			return;
		}

		m_currentNavState = States.PatrolIdle;
		m_currentSpeed = 0.0f;

		m_navmeshController.SetSpeed(m_currentSpeed);
		m_timer = Time.time;
		m_navmeshController.Rotate = false;
		SetAlertIndicatorActive(false);
		SetIndicatorActive(true);
	}

	/// <summary>
	/// A visible target wins outside tutorial mode. Otherwise the enemy waits m_patrolWaitTime from
	/// m_timer; for example, entering at 12.0 with a 3-second wait resumes at 15.0. With no
	/// waypoints, it resumes at once.
	/// </summary>
	protected virtual void UpdatePatrolIdleState() {
		if (m_vision.HasTarget() && m_disableShootingForTutorial == false && m_inTutorialMode == false) {
			TriggerChaseState();
		} else if (m_patrolWayPoints == null || m_patrolWayPoints.Count == 0) {
			TriggerPatrolState();
		} else {
			float timePassed = Time.time - m_timer;
			if (timePassed >= m_patrolWaitTime) {
				TriggerPatrolState();
			}
		}
	}

	/// <summary>
	/// Coming from PatrolIdle, an unchanged waypoint index sends the enemy back to PatrolIdle for
	/// another wait, instead of walking to where it already stands.
	/// </summary>
	protected void TriggerPatrolState() {
		if (IsDead) {
			return;
		}

		if (m_currentNavState == States.PatrolIdle) {
			int currentIndex = m_wayPointIndex;
			SetNextPointIndex();
			if (currentIndex == m_wayPointIndex) {
				TriggerPatrolIdleState();
				return;
			}
		} else {
			SetNextPointIndex();
		}

		m_currentNavState = States.Patrol;
		SetIndicatorActive(true);
		SetAlertIndicatorActive(false);
		m_navmeshController.Rotate = true;
		m_currentSpeed = m_patrolSpeed;
		m_navmeshController.SetSpeed(m_currentSpeed);
	}

	/// <summary>
	/// Arrival needs both the reached flag and no pending path, so a freshly set destination is not
	/// mistaken for arrival.
	/// </summary>
	protected virtual void UpdatePatrolState() {
		if (m_vision == null || m_navmeshController == null) {
			return;
		}

		if (m_vision.HasTarget() && m_disableShootingForTutorial == false && m_inTutorialMode == false) {
			TriggerChaseState();
		} else if (m_navmeshController.GetReachedDestination() && !m_navmeshController.PathPending) {
			TriggerPatrolIdleState();
		}
	}

	protected void UpdateTutorialState() {
	}

	/// <summary>
	/// Blocked in tutorial mode; agent rotation is turned off because UpdateChaseState rotates
	/// along the path itself.
	/// </summary>
	protected void TriggerChaseState() {
		if (IsDead) {
			return;
		}

		if (m_inTutorialMode) {
			return;
		}

		m_currentNavState = States.Chase;
		m_currentSpeed = m_chaseSpeed;
		m_navmeshController.SetSpeed(m_chaseSpeed);
		m_navmeshController.Rotate = false;
		SetAlertIndicatorActive(true);
		SetIndicatorActive(false);

		if (m_triggeredSpotted == false) {
			m_triggeredSpotted = true;
			PlayVO((int) TypeEnemyVO.Spotted);
		}
	}

	protected void UpdateChaseState() {
		if (m_navmeshController == null || m_vision == null) {
			return;
		}

		// Rotate the character to where the navmesh intends him to eventually head
		m_navmeshController.RotateWithPath();

		// The destination follows the target's current position on every fixed step.
		m_navmeshController.SetDestination(m_vision.GetTargetPosition());

		if (CanTriggerShoot()) {
			TriggerShootState();
		} else if ((m_vision != null && m_vision.HasTarget() == false)) {
			m_triggeredSpotted = false;
			TriggerPatrolState();
		}
	}

	/// <summary>
	/// Falls back to patrol when vision has no target; otherwise it stops, stamps m_timer for the
	/// firing delay and starts the shot animation.
	/// </summary>
	protected void TriggerShootState() {
		if (IsDead) {
			return;
		}

		if (m_inTutorialMode) {
			return;
		}

		if (!m_vision.HasTarget()) {
			TriggerPatrolState();
			return;
		}

		m_currentNavState = States.Shoot;
		m_currentSpeed = 0.0f;
		m_navmeshController.SetSpeed(m_currentSpeed);
		m_timer = Time.time;

		if (m_animator != null) {
			m_animator.SetBool(m_noTargetVar, true);
			m_animator.SetTrigger(m_triggerShotVar);
		}
	}

	/// <summary>
	/// Range is rechecked every step: losing the shot returns to Chase and clears NoTarget, and the
	/// grenade launcher keeps aiming at the target's position until it fires.
	/// </summary>
	protected void UpdateShootState() {
		if (!CanTriggerShoot()) {
			TriggerChaseState();
			if (m_animator != null) {
				m_animator.SetBool(m_noTargetVar, false);
			}
		} else {
			if (m_weaponHandler.GetCurrentWeaponType() == WeaponTypes.GrenadeLauncher) {
				m_currentShootingDelay = m_shootingDelayGreande;
				m_weaponHandler.UpdateTarget(m_vision.GetTargetPosition());

			} else {
				m_currentShootingDelay = m_shootingDelay;
			}

			float timePassed = Time.time - m_timer;
			// Fires once the delay has passed since entering Shoot; for example, entered at 10.0,
			// a pistol fires on the first step at or after 10.2.
			if (timePassed >= m_currentShootingDelay) {
				m_weaponHandler.AIShoot();
				TriggerAfterShootState();
			}
		}
	}

	protected void TriggerAfterShootState() {
		if (IsDead) {
			return;
		}

		m_currentNavState = States.AfterShoot;
	}

	/// <summary>
	/// A target still in view restarts the chase at once; otherwise patrol resumes only after
	/// animator layer 1 has left both the shoot and recover states.
	/// </summary>
	protected void UpdateAfterShootState() {
		if (m_vision == null || m_animator == null) {
			TriggerPatrolState();
			return;
		}

		if (m_vision.HasTarget()) {
			TriggerChaseState();
			return;
		}
		
		if (m_weaponHandler != null) {
			m_weaponHandler.StopShootAnimation();
		}
		int currentState = m_animator.GetCurrentAnimatorStateInfo(1).nameHash;
		if (currentState != m_shootState && currentState != m_shootRecoverState) {
			TriggerPatrolState();
			return;
		}
	}

	/// <summary>
	/// Stops the agent; UpdateHitState pushes the body and ends the state after m_reactionDelay.
	/// </summary>
	protected void TriggerHitState() {
		if (IsDead) {
			return;
		}

		m_currentNavState = States.Hit;
		m_timer = Time.time;
		m_currentSpeed = 0.0f;
		m_navmeshController.SetSpeed(m_currentSpeed);
	}

	/// <summary>
	/// Ignored when dead, without a target, or already knocked down, so repeated knockdowns do not
	/// restart the timer.
	/// </summary>
	protected void TriggerKnockedState(PlayerWithGun target) {
		if (IsDead) {
			return;
		}

		if (target == null) {
			return;
		}

		if (m_currentNavState == States.KnockedDown) {
			return;
		}

		if (m_vision != null) {
			m_vision.SetTarget(target);
		}

		PlayVO((int) TypeEnemyVO.HitReaction);

		m_currentNavState = States.KnockedDown;
		m_timer = Time.time;
		m_currentSpeed = 0.0f;
		m_navmeshController.SetSpeed(m_currentSpeed);
		m_navmeshController.Rotate = false;

		// The destination is set to the current position and the rotation is pinned, so the agent
		// does not steer while the body is down.
		m_navmeshController.SetDestination(m_transform.position);
		m_navmeshController.Rotation = m_transform.rotation;

		m_animator.SetTrigger(m_knockDownVar);
		m_animator.SetBool(m_getUpVar, false);
		Invoke("ResetKnockDown", 0.05f); // Animation callback may not work if game isn't focused so reset here

		m_hitDirection = UtilsMaths.GetDirection(target.Position, Position, true);

		m_animator.SetFloat(m_speedVar, m_currentSpeed);

		m_waitingToTransitionToIdle = false;
		m_hasTriggeredGetUp = false;

		MeleeDamageInfo hitDamageInfo;
		if (UtilsWeapon.GetMeleeDamage(out hitDamageInfo)) {
			PoolManager.ActivatePoolItem(hitDamageInfo.GetNewHitEffectItem(), Position, m_transform.rotation);
		}
	}

	/// <summary>
	/// Pushes the navmesh transform along m_hitDirection at m_hitForce per second; with the
	/// defaults, the push lasts 0.4 seconds before a patrol wait.
	/// </summary>
	protected void UpdateHitState() {
		if (m_navmeshController == null) {
			return;
		}

		m_navmeshController.transform.Translate(m_hitDirection * m_hitForce * Time.deltaTime);

		float currentTime = Time.time - m_timer;
		if (currentTime >= m_reactionDelay) {
			GoToStateAfterHitOrKnocked();
		}
	}

	/// <summary>
	/// Two phases: slide at 1.5 times the hit force (3 per second with the defaults) until
	/// m_knockDownTime, then fire GetUp once and wait until base layer 0 is back in locomotion
	/// before leaving the state.
	/// </summary>
	protected void UpdateKnockDownState() {
		if (m_navmeshController == null) {
			return;
		}

		if (m_waitingToTransitionToIdle) {
			int currentState = m_animator.GetCurrentAnimatorStateInfo(0).nameHash;
			if (currentState == m_locomotionState) {
				GoToStateAfterHitOrKnocked();
				m_waitingToTransitionToIdle = false;
			}
		} else {
			if (m_hasTriggeredGetUp) {
				return;
			}

			m_navmeshController.transform.Translate(m_hitDirection * m_hitForce * Time.deltaTime * 1.5f);

			float currentTime = Time.time - m_timer;
			if (currentTime >= m_knockDownTime) {
				m_animator.SetTrigger(m_getUpVar);
				m_hasTriggeredGetUp = true;
				m_waitingToTransitionToIdle = true;
			}
		}
	}

	/// <summary>
	/// Skipped after death, so the body is no longer moved.
	/// </summary>
	protected void MainEnemyUpdate() {
		if (m_dead) {
			return;
		}

		UpdatePosition();
	}

	/// <summary>
	/// The base update runs before the state step on each fixed frame.
	/// </summary>
	protected void FixedUpdateEnemy() {
		if (m_dead) {
			return;
		}

		MainUpdate();
		UpdateAIState();
	}

	protected void SetAlertIndicatorActive(bool active) {
		if (m_alertIndicator == null) {
			return;
		}

		m_alertIndicator.gameObject.SetActive(active);
	}

	protected void SetDestination(Vector3 destination) {
		if (m_navmeshController != null) {
			m_navmeshController.SetDestination(destination);
		}
	}

	protected virtual void OnHealthChanged() {
	}

	/// <summary>
	/// A hit returns to a patrol wait, while a knockdown goes straight back to patrolling;
	/// overrides can change these exits.
	/// </summary>
	protected virtual void GoToStateAfterHitOrKnocked() {
		if (m_currentNavState == States.Hit) {
			TriggerPatrolIdleState();
		} else if (m_currentNavState == States.KnockedDown) {
			TriggerPatrolState();
		}
	}

	#endregion

}
