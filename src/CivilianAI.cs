/*
 * Drives a civilian who either waits in place calling for help or moves between waypoints through
 * a NavmeshController, and who reacts to damage with voice lines. Update runs the per-frame idle
 * and moving state machine and copies the controller's x, z and rotation onto the transform.
 * FixedUpdate runs the inherited MainUpdate for restart and dying. Idle lasts m_timeInIdleState
 * seconds before the next waypoint is chosen, and reaching it plays the help line and returns to
 * idle. Death stops the state machine, disables the controller object and raises the death event.
 */
using UnityEngine;
using System.Collections.Generic;
using Enums;

public class CivilianAI : BaseCharacter
{
	public CivilianType m_civilianType;
	public NavmeshController m_navmeshController;
	public float m_timeInIdleState = 10.0f;
	public float m_runningSpeed = 5.0f;
	public List<Transform> m_wayPoints = new List<Transform>();

	private enum State
	{
		None,
		Idle,
		IdleStatic,
		Moving,
		Dead
	};
	
	private State m_currentState;
	private float m_idleTimer;
	private Vector3 m_position;
	private int m_currentWayPointIndex = -1;

	private List<int> m_usedWayPointIndexCount = new List<int> ();

    /// <summary>
    /// The dying guard stops a second death from repeating the VO, stats and death event. The base
    /// call decides whether this hit was fatal.
    /// </summary>
    public override void ApplyDamage (bool deathByGrenade, BaseCharacter shooter, float damage, Vector3 damagePoint)
	{
		if (m_dying)
		{
			return;
		}
		
		base.ApplyDamage(deathByGrenade, shooter, damage, damagePoint);

		if (m_health.IsDead)
		{
			//VO
			PlayVO((int)TypeCivilianVO.Death);

			if (m_navmeshController != null)
			{
				m_navmeshController.gameObject.SetActive(false);
			}
			
			m_currentState = State.Dead;

			SendOnDeathEvent ();

            StatsManager.OnCivillianKilled();
		}
		else
		{
			PlayVO((int)TypeCivilianVO.Hit);
		}
    }

	public void TriggerPlayVO(TypeCivilianVO VOType)
	{
		// Being saved stops the repeating help line started in Start before the saved line plays.
		if (VOType == TypeCivilianVO.Saved)
		{
			CancelInvoke("PlayHelpVO");
		}
		
		PlayVO((int)VOType);
	}

	protected override AudioClip GetVOClip(int category)
	{
		return UtilsAudio.GetRandomCivilianVOClip((TypeCivilianVO)category, m_civilianType);
	}

	//Unity methods
	private bool HasWayPoints {get { return m_wayPoints.Count > 0; } }
	
	/// <summary>
	/// Cancels the repeating help VO so it stops with the object.
	/// </summary>
	private void OnDestroy()
	{
		CancelInvoke();
	}
	
	private void Awake()
	{
		m_scriptName = GetType().Name;
		InitialiseOnAwake();
		// Keeps the starting height, since Update overwrites only x and z from the controller.
		m_position = m_transform.position;

		for (int i = 0; i < m_wayPoints.Count; i ++) {
			if (m_wayPoints [i] == null) {
				m_wayPoints.RemoveAt (i);
			} else {
				m_usedWayPointIndexCount.Add (i);
			}
		}
	}

	private void Start()
	{
		if (HasWayPoints)
		{
			if (m_navmeshController == null)
			{
				UtilsErrors.ThrowNullRefException(m_scriptName, "NavMeshController script", name);
			}
			
			TriggerIdleState();
		}
		else
		{
			//since we are idle, play help VO at intervals
			InvokeRepeating("PlayHelpVO", 2.0f, 10.0f);
			m_currentState = State.IdleStatic;
		}
	}

	private void Update()
	{
		float speed = 0;
		
		switch (m_currentState)
		{
		case State.Idle:
			UpdateIdleState();
			break;
			
		case State.Moving:
			UpdateMovingState();
			speed = m_runningSpeed;
			break;
					
		case State.None:
		case State.Dead:
		default:
			// IdleStatic also lands here, so a civilian without waypoints never moves or changes
			// its speed parameter.
			return;
		}
		
		m_transform.rotation = m_navmeshController.Rotation;
		
		m_position.x = m_navmeshController.Position.x;
		m_position.z = m_navmeshController.Position.z;
		
		m_transform.position = m_position;
		
		// Speed is damped over 0.1 s toward the running speed or 0.
		m_animator.SetFloat(m_speedVar, speed, 0.1f, Time.deltaTime);
	}
	
	private void FixedUpdate()
	{
		MainUpdate();
	}
	
	//state machine
	private void TriggerIdleState()
	{
		m_idleTimer = Time.time;
		m_currentState = State.Idle;
		
		if (m_navmeshController != null)
		{
			m_navmeshController.SetSpeed(0);
			m_navmeshController.Rotate = false;
		}
	}
	
	private void UpdateIdleState()
	{
		float timer = Time.time - m_idleTimer;
		
		// Example: with the 10 s default, idle that began at 5 s switches to moving at 15 s.
		if (timer >= m_timeInIdleState)
		{
			TriggerMovingState();
		}
	}
	
	private void TriggerMovingState()
	{
		m_currentState = State.Moving;
		
		SetNextValidIndex();
		
		if (m_navmeshController != null)
		{
			m_navmeshController.Rotate = true;
			m_navmeshController.SetSpeed(m_runningSpeed);
		}
	}
	
	private void UpdateMovingState()
	{
		if (m_navmeshController == null)
		{
			TriggerIdleState();
			return;
		}

		if (m_navmeshController.GetReachedDestination())
		{
			PlayHelpVO();
			TriggerIdleState();
		}
	}
	
	//other members
	private void PlayHelpVO()
	{
		if (m_audioSourceVO == null)
		{
			return;
		}
		
		// Skipping while a line plays keeps the help call from cutting off hit or saved lines,
		// since PlayVO stops the current clip.
		if (m_audioSourceVO.isPlaying)
		{
			return; 
		}

		PlayVO((int)TypeCivilianVO.Help);
	}
	
	private void SetNextValidIndex()
	{
		if (!HasWayPoints)
		{
			return;
		}

		// With three or more waypoints, the next index is random. With one or two, it steps in
		// order and wraps, so two waypoints go -1, 0, 1, 0.
		if (m_wayPoints.Count > 2) {
			int randomIndex = UnityEngine.Random.Range (0, m_wayPoints.Count);

			if (m_usedWayPointIndexCount.Count == m_wayPoints.Count && m_usedWayPointIndexCount [randomIndex] > 2) {
				while (m_currentWayPointIndex == randomIndex) {
					randomIndex = UnityEngine.Random.Range (0, m_wayPoints.Count);
				}
				if (m_currentWayPointIndex >= 0) {
					m_usedWayPointIndexCount [m_currentWayPointIndex] = 0;
				}
				m_usedWayPointIndexCount [randomIndex] = 1;
			}
            m_currentWayPointIndex = randomIndex;
        } else {
			++m_currentWayPointIndex;
			if (m_currentWayPointIndex >= m_wayPoints.Count)
			{
				m_currentWayPointIndex = 0;
			}
		}

		// The destination is sent only when a controller exists, but the chosen index is kept
		// either way.
		if (m_navmeshController != null && m_wayPoints[m_currentWayPointIndex] != null)
		{
			m_navmeshController.SetDestination(m_wayPoints[m_currentWayPointIndex].position);
		}
	}



}
