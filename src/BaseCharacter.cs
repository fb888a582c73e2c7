/*
 * Provides the shared damage, death, reset and footstep logic for characters built on an Animator,
 * Health, Rigidbody and capsule collider. Damage enters through ApplyDamage, which lowers health,
 * plays a random hit animation and blood effects, and on death calls TriggerDeath to set the dying
 * flag and start a random death animation. FixedUpdate drives MainUpdate, which runs one of three
 * modes each step: waiting after Reset until the animator reaches Idle or Locomotion, watching the
 * dying animation for the Dead state, or calling the UpdateMove and UpdateState hooks. Subclasses
 * customise behaviour through the virtual hooks. The hit and death hash lists are static, so all
 * characters share them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Enums;

[RequireComponent (typeof(Health))]
[RequireComponent(typeof(Transform))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
public class BaseCharacter : Messenger
{
	/// <summary>
	/// Listeners receive the character that SendOnDeathEvent passes in.
	/// </summary>
	public delegate void OnDeathEvent(BaseCharacter character);
	public event OnDeathEvent m_onDeath;

	/// <summary>
	/// Minimum seconds between footstep clips, 0.25 by default. PlayFootstepAudio compares it with
	/// the time since the last clip played.
	/// </summary>
	public float m_footstepAudioDelay = 1.0f * 0.25f;
	/// <summary>
	/// Delay in seconds passed to Destroy once the Dead state is reached and m_destroyOnDeath is
	/// set.
	/// </summary>
	public float m_visibleTimeAfterDeath = 3.0f;
	public CapsuleCollider m_capsuleCollider;
	public GameObject m_visibleMesh;
	public bool m_destroyOnDeath;

	public Gender m_gender = Gender.Male;
	public CharacterVision m_vision;
	public OverwatchMesh m_overwatchMesh;
	public ModelIndicator m_indicator;
	public AudioSource m_audioSourceVO;
	public AudioSource m_audioSourceWeapons;
	public GameObject m_minimapIcon;

	/// <summary>
	/// Base characters report CharacterID.None and ignore assignments. The value is sent with the
	/// OnDeath message.
	/// </summary>
	public virtual CharacterID ID {get {return CharacterID.None;}set{}}

	public bool IsDead {get {return m_health.IsDead;}}
	public virtual bool IsArrested {get {return false;}}
	public float InitialHealth {get {return m_health.InitialValue;}}
	public float Health {get {return m_health.Value;}}
	/// <summary>
	/// Falls back to the world origin before InitialiseOnAwake has cached the transform.
	/// </summary>
	public Vector3 Position {get{return m_transform == null ? Vector3.zero : m_transform.position;}}

	public static readonly string m_baseLayer	= "Base Layer";
	public static readonly string m_upperBodyLayer = "UpperBody";

	/// <summary>
	/// Full-path hashes such as "Base Layer.Dead" are compared with the animator's current state
	/// hash on layer 0 in MainUpdate and UpdateDying.
	/// </summary>
	public static readonly int m_deadState = Animator.StringToHash(string.Format("{0}.Dead", m_baseLayer));
	public static readonly int m_idleState = Animator.StringToHash(string.Format("{0}.Idle", m_baseLayer));
	public static readonly int m_locomotionState = Animator.StringToHash(string.Format("{0}.Locomotion", m_baseLayer));

	/// <summary>
	/// Parameter hashes use bare names, unlike the state hashes above, which need the layer prefix.
	/// </summary>
	public static readonly int m_speedVar = Animator.StringToHash("Speed");
	public static readonly int m_restartVar = Animator.StringToHash("Restart");
	public static readonly int m_triggerShotVar = Animator.StringToHash("TriggerShot");
	public static readonly int m_heavyGunVar = Animator.StringToHash("HeavyGun");
	public static readonly int m_uziGunVar = Animator.StringToHash("Uzi");
	public static readonly int m_meleeAttackVar = Animator.StringToHash("MeleeAttack");

	protected static readonly UtilsAudio.AssetTypes m_assetType = UtilsAudio.AssetTypes.Player;
	protected static readonly int m_noofHitAnimations = 3;
	protected static readonly int m_noofDeathAnimations = 3;
	protected static readonly int m_noofBloodEffects = 4;

	/// <summary>
	/// Static and filled only by the first InitialiseOnAwake, so every character shares the same
	/// Hit1..Hit3 and Death1..Death3 hashes. The lists stay empty until that first call.
	/// </summary>
	protected static List<int> m_hitVariables = new List<int>();
	protected static List<int> m_hitStates = new List<int>();
	
	protected static List<int> m_deathVariables = new List<int>();
	protected static List<int> m_deathStates = new List<int>();

	protected Animator m_animator;
	protected Rigidbody m_rigidBody;
	protected Health m_health;
	protected Transform m_transform;

	/// <summary>
	/// m_dying is set when death starts and m_dead once the Dead animation state is reached.
	/// m_restarting covers the window between Reset and the animator reaching Idle or Locomotion.
	/// </summary>
	protected bool m_dying;
	protected bool m_dead;
	protected bool m_restarting;

	/// <summary>
	/// The last animator state that UpdateDying acted on. Reset sets it to -1 so the next entry
	/// into Dead is treated as new.
	/// </summary>
	protected int m_previousState;
	protected GameObject m_bloodDecalSystem;

	protected FloorType m_floorType;
	
	/// <summary>
	/// Static, so it holds the type name from whichever character ran Awake last. It is used in
	/// error messages.
	/// </summary>
	protected static string m_scriptName;
	protected AudioSource m_audioSource;
	private float m_footstepsTimer;
	/// <summary>
	/// -1 marks the shared mask as not yet built, and the first InitialiseOnAwake sets it.
	/// </summary>
	private static int m_bloodDecalLayer = -1;
	private static readonly float m_bloodDecalDistance = 30;

	public virtual bool CanBeDamaged()
	{
		return true;
	}

	public virtual bool IsRunning()
	{
		return false;
	}

	public virtual bool IsWalking()
	{
		return false;
	}

	/// <summary>
	/// Hits that arrive after death has begun are ignored. A grenade raises the damage to the full
	/// initial health: a character with 100 initial health takes 100, whatever amount was passed.
	/// </summary>
	public virtual void ApplyDamage(bool deathByGrenade, BaseCharacter shooter, float damage, Vector3 damagePoint)
	{
		if (m_dying)
		{
			return;
		}

		//kill instantly
		if (deathByGrenade)
		{
			damage = m_health.m_initialHealth;
		}
		OnDamage(damage);

		//blood particle effect
		PoolItem poolItem = UtilsEffects.GetRandomDestructibleEffectPoolItem(MaterialType.Blood);
		// The blood burst is placed at the impact point but takes the character's rotation.
		PoolManager.ActivatePoolItem(poolItem, damagePoint, m_transform.rotation);
	
		//create static decal
		UtilsEffects.SpawnStaticBloodDecal(m_bloodDecalDistance, m_bloodDecalLayer, transform);

		// TriggerDeath runs before the OnDeath message, so the dying flag is already set when
		// listeners react.
		if (m_health.IsDead)
		{
			TriggerDeath(deathByGrenade);
			SendEvent("OnDeath", ID);
		}
	}
	
	/// <summary>
	/// Hides the mesh and triggers the Restart animation. MainUpdate shows the mesh again and calls
	/// FinishReset once the base layer reaches Idle or Locomotion. When setAnimation is false, no
	/// trigger is sent, so the character stays hidden until the animator is already in one of those
	/// states.
	/// </summary>
	public void Reset(Vector3 initialPosition, bool setAnimation)
	{
		m_visibleMesh.SetActive(false);
		m_transform.position = initialPosition;
		m_health.Reset();
		ResetProperties();
		if (setAnimation)
		{
			m_animator.SetTrigger(m_restartVar);
		}
		m_restarting = true;
		m_dying = false;
		m_dead = false;
		// Clearing the previous state lets UpdateDying detect the Dead state again after a later
		// death.
		m_previousState = -1;
	}
	
	public void SetFloorType(FloorType floorType)
	{
		m_floorType = floorType;
	}
	
	public void PlayDeathAudio()
	{
		if (!UtilsAudio.EnabledSoundFX)
		{
			return;
		}

		UtilsAudio.PlayRandomAudioForPlayerAsset(UtilsAudio.AssetTypes.Player, m_gender, 
			AudioPlayer.Category.Death, m_transform.position, m_transform.rotation);
	}
	
	public void PlayFootstepAudio()
	{
		if (!UtilsAudio.EnabledSoundFX)
		{
			return;
		}

		// A clip that is still playing also blocks a new footstep, so footsteps never overlap on
		// this source.
		if (m_audioSource == null || m_audioSource.isPlaying)
		{
			return;
		}
		
		// Example: the last clip played at 10.0 s and the time is now 10.2 s. The gap of 0.2 s is
		// below the 0.25 s default, so nothing plays.
		float timer = Time.time - m_footstepsTimer;
		if (timer < m_footstepAudioDelay)
		{
			return;
		}

		AudioPlayer.Category category;
		bool isWalking = IsWalking();
		
		switch (m_floorType)
		{
			case FloorType.Concrete:
				category = isWalking ? AudioPlayer.Category.FootstepsWalkConcrete : AudioPlayer.Category.FootstepsRunConcrete;
				break;
			case FloorType.Carpet:
			// Any floor type other than Concrete, including the default, uses the carpet clips.
			default:
				category = isWalking ? AudioPlayer.Category.FootstepsWalkCarpet : AudioPlayer.Category.FootstepsRunCarpet;
				break;
		}

		AudioClip footstepsClip = UtilsAudio.GetRandomAudioForPlayerAsset(m_assetType, m_gender, category);
		if (footstepsClip != null)
		{
			m_audioSource.PlayOneShot(footstepsClip);
            // The timer advances only when a clip actually plays, so when no clip is found the
            // next call can try again at once.
            m_footstepsTimer = Time.time;
        }
	}
	
	public virtual Vector3 GetForwardFacing()
	{
		return m_transform.forward;
	}

	/// <summary>
	/// Subclass Awake methods call this directly. Missing required components are reported through
	/// UtilsErrors. The hash lists and blood decal mask are built only by the first character to
	/// run it.
	/// </summary>
	protected virtual void InitialiseOnAwake()
	{
		//setup the variables and states
		if (m_hitVariables.Count == 0)
		{
			for (int i = 1; i <= m_noofHitAnimations; ++i)
			{
				// Example: i = 2 gives the variable hash of "Hit2" and the state hash of
				// "UpperBody.Hit2".
				string stateName = string.Format("{0}{1}", "Hit", i);
				
				//calculate the var and state
				m_hitVariables.Add(Animator.StringToHash(stateName));
				m_hitStates.Add(Animator.StringToHash(string.Format("{0}.{1}", m_upperBodyLayer, stateName)));
			}
		}

		if (m_deathVariables.Count == 0)
		{
			for (int i = 1; i <= m_noofDeathAnimations; ++i)
			{
				string stateName = string.Format("{0}{1}", "Death", i);
				
				//calculate the var and state
				m_deathVariables.Add(Animator.StringToHash(stateName));
				m_deathStates.Add(Animator.StringToHash(string.Format("{0}.{1}", m_baseLayer, stateName)));
			}
		}

		m_animator = GetComponent<Animator>();
		m_rigidBody = GetComponent<Rigidbody>();
		m_health = GetComponent<Health>();
		m_transform = GetComponent<Transform>();

		if (m_animator == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "Animator component", name);
		}
		else
		{
			// With exactly two layers, the upper-body layer is set to full weight. Other layer
			// counts keep their authored weights.
			if (m_animator.layerCount == 2)
			{
				m_animator.SetLayerWeight(1, 1);
			}
		}
		
		if (m_rigidBody == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "RigidBody component", name);
		}
		
		if (m_health == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "Health Script component", name);
		}
		
		if (m_transform == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "Transform component", name);
		}
		
		if (m_visibleMesh == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "visible mesh", name);
		}
		
		if (m_capsuleCollider == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "capsule collider", name);
		}

        m_audioSource = GetComponent<AudioSource> ();

        if (m_audioSource == null) {
			UtilsErrors.ThrowNullRefException (m_scriptName, "Audio Source", name);
		}

		if (m_audioSourceVO == null)
		{
			UtilsErrors.ThrowNullRefException(m_scriptName, "Audio Source for VO", name);
		}

		// The weapons audio source is optional. When present, it is moved to its parent's origin.
		if (m_audioSourceWeapons != null)
		{
			m_audioSourceWeapons.transform.localPosition = Vector3.zero;
		}
		
		//initialise the blood decal layer if needed
		if (m_bloodDecalLayer == -1)
		{
			m_bloodDecalLayer = CollisionLayer.m_all;
			m_bloodDecalLayer |= ~CollisionLayer.m_wall;
			m_bloodDecalLayer |= ~CollisionLayer.m_door;
		}
	}

	protected void SetIndicatorActive(bool active)
	{
		if (m_indicator == null)
		{
			return;
		}
		
		m_indicator.OnSelected(true);
		m_indicator.gameObject.SetActive(active);
	}

	protected virtual AudioClip GetVOClip(int category)
	{
		return null;
	}

	/// <summary>
	/// Returns the clip length in seconds so callers can wait for it. Returns 0 when sound is off,
	/// no VO source exists or the subclass supplies no clip. A line that is already playing is
	/// stopped and replaced.
	/// </summary>
	protected float PlayVO(int category)
	{
		if (!UtilsAudio.EnabledSoundFX)
		{
			return 0;
		}

		if (m_audioSourceVO == null)
		{
			return 0;
		}
		
		AudioClip voClip = GetVOClip(category);
		if (voClip == null)
		{
			return 0;
		}
		
		m_audioSourceVO.Stop();
		m_audioSourceVO.clip = voClip;
		m_audioSourceVO.Play();
        
        return voClip.length;
	}
	
	/// <summary>
	/// Reads layer 0 each step. The previous-state guard makes the death handling run once, on the
	/// first step the Dead state is seen.
	/// </summary>
	protected virtual void UpdateDying()
	{
		//check state
		int triggerState = m_animator.GetCurrentAnimatorStateInfo(0).nameHash;
		
		if (triggerState == m_deadState && m_previousState != m_deadState)
		{
			HandleDeath();
			
			m_previousState = m_deadState;
			m_dead = true;
			
			if (m_destroyOnDeath)
			{
				if (m_bloodDecalSystem != null)
				{
					m_bloodDecalSystem = null;
				}
				
				DestroyCharacter();
			}
		}
	}
	
	protected void MainUpdate()
	{
		if (m_restarting)
		{
			// The Restart trigger set in Reset brings the animator back to Idle or Locomotion.
			// Until then, no movement or state updates run.
			int triggerState = m_animator.GetCurrentAnimatorStateInfo(0).nameHash;
			
			if (triggerState == m_idleState || triggerState == m_locomotionState)
			{
                ResetCollider();
                // Restores the upper-body weights that EndStateSetup zeroed at death and leaves
                // the base layer alone.
                SetLayersWeight(1, false);
				
				m_restarting = false;
				m_visibleMesh.SetActive(true);
				FinishReset();
			}
		}
		else if (m_dying)
		{
			UpdateDying();
		}
		else
		{
			//update the vision
			if (m_vision != null)
			{
				// CharacterVision uses this facing when it filters targets by angle.
				m_vision.OwnerFacing = GetForwardFacing();
			}

			UpdateMove();
			UpdateState();
		}
	}
	
	protected virtual void UpdateMove()
	{
	}

	protected virtual void UpdateState()
	{
	}
	
	protected virtual void ResetProperties()
	{
	}
	
	protected virtual void FinishReset()
	{
	}

	/// <summary>
	/// Disables the capsule collider and the vision component once the Dead state is reached.
	/// </summary>
	protected virtual void HandleDeath()
	{
		ReduceCollider();
		if (m_vision != null)
		{
			m_vision.DeactivateVision();
		}
	}

	protected void SendOnDeathEvent()
	{
		if (m_onDeath != null)
		{
			m_onDeath(this);
		}
	}

	private void Awake()
	{
		m_scriptName = GetType().Name;
		InitialiseOnAwake();
	}
	
	private void FixedUpdate()
	{
		MainUpdate();
	}
	
	private void TriggerDeath(bool deathByGrenade)
	{
		// EndStateSetup sets the dying flag first, so the death animation and effects fire once
		// per death.
		if (m_dying)
		{
			return;
		}

        HideMinimapIconOnDeath();

        EndStateSetup();
		
		//enable death animations
		if (m_deathVariables.Count > 0)
		{
			// Range with int bounds excludes the upper bound, so with three entries the index is
			// 0, 1 or 2.
			int i = UnityEngine.Random.Range(0, m_deathVariables.Count);
			m_animator.SetTrigger(m_deathVariables[i]);
		}
		
		PoolItem poolItem = null;
		
		//death by grenade
		if (deathByGrenade)
		{
			// A grenade death hides the body and adds an explosion sound and decal. The ordinary
			// blood decal below spawns for every death.
			if (m_visibleMesh != null)
			{
				m_visibleMesh.SetActive(false);
			}
			
            UtilsAudio.PlayRandomAudioForAsset(AudioPrefabAsset.PrefabType.SingleHit, UtilsAudio.AssetTypes.Effects, 4, Position, Quaternion.identity);

			//blood decal
			poolItem = UtilsEffects.GetRandomDecalEffectPoolItem(DecalType.BodyExplosion);
			PoolManager.ActivatePoolItem(poolItem, m_transform.position, m_transform.rotation);
		}
		
		//black blood
		poolItem = UtilsEffects.GetRandomDecalEffectPoolItem(DecalType.Blood);
		PoolManager.ActivatePoolItem(poolItem, m_transform.position, m_transform.rotation);
	}

    protected virtual void HideMinimapIconOnDeath()
    {
        if (m_minimapIcon != null)
        {
            m_minimapIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the dying flag before DeathTriggered runs. If health is still above zero, it is drained
    /// by its own value (for example 40 damage at 40 health), so IsDead holds whichever path led
    /// here.
    /// </summary>
    protected void EndStateSetup()
	{
		m_dying = true;
		
		DeathTriggered();
		
		if (!m_health.IsDead) {
			m_health.OnDamage(m_health.Value);
		}
		//restore the default settings
		SetLayersWeight(0, false);

		m_animator.SetFloat(m_speedVar, 0);
	}
	
	protected virtual void DeathTriggered()
	{
		SetIndicatorActive(false);
	}

	/// <summary>
	/// Example: with two layers, weight 0 and setBaseLayer false, only layer 1 changes.
	/// </summary>
	protected void SetLayersWeight(float weight, bool setBaseLayer)
	{
		for (int i = 0; i < m_animator.layerCount; ++i)
		{
			//skip base layer if desired
			if (i == 0 && !setBaseLayer)
			{
				continue;
			}
			
			m_animator.SetLayerWeight(i, weight);
		}
	}
	
	protected virtual void ReduceCollider()
	{
		if (m_capsuleCollider != null)
		{
			m_capsuleCollider.enabled = false;
		}
	}
	
	protected virtual void ResetCollider()
	{
		if (m_capsuleCollider != null)
		{
			m_capsuleCollider.enabled = true;
		}
	}
	
	/// <summary>
	/// Destroy is delayed, so the body stays visible for m_visibleTimeAfterDeath seconds.
	/// </summary>
	protected virtual void DestroyCharacter()
	{
		Destroy(gameObject, m_visibleTimeAfterDeath);
	}

	/// <summary>
	/// Lowers health, picks one of the shared hit triggers at random and sends OnHealthChanged with
	/// false.
	/// </summary>
	protected void OnDamage(float damage)
	{
		m_health.OnDamage(damage);
		
		//trigger the hit animation
		if (m_hitVariables.Count > 0)
		{
			int i = UnityEngine.Random.Range(0, m_hitVariables.Count);
			m_animator.SetTrigger(m_hitVariables[i]);
		}

        SendEvent("OnHealthChanged", false);
    }
	
}
