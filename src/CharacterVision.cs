/*
 * Finds and keeps one target for its owner. FixedUpdate searches on a one-second delay while no
 * target is held. FindTargets gathers colliders on the target layer inside the alert sphere. It
 * keeps those with the right tag that are within attack distance, in clear line of sight, alive,
 * damageable, and in front of OwnerFacing or within its vision angle. The nearest of those becomes
 * the target, and when it dies the nearest remaining entry from the last search takes over.
 */
using UnityEngine;
using Enums;
using System.Collections.Generic;

[RequireComponent(typeof(Transform))]
public class CharacterVision : MonoBehaviour
{
	public CharacterType m_targetType = CharacterType.Enemy;
	public float m_minAttackDistance = 13.0f;
	public float m_alertDistance = 15.0f;
	public float m_visionAngle = 90;
	
	public Vector3 OwnerFacing {get; set;}
	
	/// <summary>
	/// Returned by GetTargetPosition when no live target is held, so callers can compare against
	/// it.
	/// </summary>
	public static Vector3 InvalidPosition = new Vector3(1000, 1000, 1000);
	/// <summary>
	/// Static, so SetOffsetY on any instance changes the height used by every vision component.
	/// </summary>
	public static float m_offsetY = 1.6f;
	
	private float m_timer;
	private Transform m_transform;
	private BaseCharacter m_target;
	private int m_targetLayer;

	private bool m_activeVision = true;
	
	/// <summary>
	/// Seconds between searches while no target is held.
	/// </summary>
	private float m_delayBetweenFindingTargets = 1.0f;
	
	private class Target
	{
		public float m_distance;
		public BaseCharacter m_target;
	}
	
	private List<Target> m_targets = new List<Target>();
	
	public void ActivateVision()
	{
		enabled = true;
		m_activeVision = true;
	}
	
	public void DeactivateVision()
	{
		enabled = false;
		m_activeVision = false;
	}
	
	public BaseCharacter GetTarget()
	{
		if (HasTarget())
		{
			return m_target;
		}
		
		return null;
	}
	
	public Vector3 GetTargetPosition()
	{
		return HasTarget() ? m_target.Position : InvalidPosition;
	}
	
	public bool HasTarget()
	{
		return (m_target != null) && (!m_target.IsDead);
	}
	
	public float GetRadius()
	{
		return m_alertDistance;
	}
	
	public void SetTarget(BaseCharacter target)
	{
		m_target = target;
	}
	
	/// <summary>
	/// Removes the current target from the candidate list and restarts the search delay, so the
	/// next search waits a full second.
	/// </summary>
	public void ResetTarget()
	{
		int index = m_targets.FindIndex(item => item.m_target == m_target);
		if (index != -1)
		{
			m_targets.RemoveAt(index);
		}
		
		m_target = null;
		m_timer = Time.time;
	}

	public void SetOffsetY(float offset)
	{
		m_offsetY = offset;
	}

	public void SetHearingRadiusAttribute(float hearingRadius)
	{
		m_alertDistance = hearingRadius;
	}

	public void SetVisionAngleAttribute(float visionAngle)
	{
		m_visionAngle = visionAngle;
	}
	
	private void Awake()
	{
		// Any target type other than Enemy searches the player layer.
		if (m_targetType == CharacterType.Enemy)
		{
			m_targetLayer = CollisionLayer.m_enemyLayer;
		}
		else
		{
			m_targetLayer = CollisionLayer.m_playerLayer;
		}
		
		m_transform = GetComponent<Transform>();
		ResetTarget();
	}
	
	private void Start()
	{
		m_timer = Time.time;
	}
	
	private void FixedUpdate()
	{
		if (!m_activeVision)
		{
			return;
		}
		if (m_target == null)
		{
			float timer = Time.time - m_timer;
			
			if (timer >= m_delayBetweenFindingTargets)
			{
				FindTargets();			
				m_timer = Time.time;
			}
		}
		else if (m_target.IsDead) 
		{
			ResetTarget();
			// Falls back to the nearest remaining candidate from the last search without a new
			// search. That candidate is not rechecked here.
			if (m_targets.Count > 0)
			{
				m_target = m_targets[0].m_target;
			}
		}
		if (!enabled)
		{
			ResetTarget();
		}
	}

	private void FindTargets()
	{
		m_targets.Clear();
		if (m_transform == null)
		{
			return;
		}
		Collider[] alerted = Physics.OverlapSphere(m_transform.position, m_alertDistance, m_targetLayer);
		Vector3 ownerPosition = m_transform.position;
		// Both ends get the same fixed height, so distance and line of sight ignore vertical
		// offsets.
		ownerPosition.y = m_offsetY;
		
		foreach (Collider detected in alerted)
		{
			if (m_targetType == CharacterType.Enemy && !detected.CompareTag(UtilsGame.m_enemyTag))
			{
				continue;
			}
			
			if (m_targetType == CharacterType.Player && !detected.CompareTag(UtilsGame.m_playerTag))
			{
				continue;
			}
			
			Vector3 detectedPosition = detected.transform.position;
			detectedPosition.y = m_offsetY;
			float distance = Vector3.Distance(detectedPosition, ownerPosition);
			
			//target not within attack distance, move on
			if (distance > m_minAttackDistance)
			{
				continue;
			}
			
			//something could be blocking the target
			RaycastHit hitInfo;
			// A linecast that hits nothing is also skipped, so the target itself must block the
			// line to count.
			if (!Physics.Linecast(ownerPosition, detectedPosition, out hitInfo, CollisionLayer.m_all))
			{
				continue;
			}
			
			//we did not hit the target directly - move on
			if ((1 << hitInfo.collider.gameObject.layer) != m_targetLayer)
			{
				continue;
			}

			BaseCharacter target = detected.gameObject.GetComponent<BaseCharacter>();
			
			if (target == null || target.IsDead)
			{
				continue;
			}

			//check if this character can be damaged
			if (!target.CanBeDamaged())
			{
				continue;
			}
			
			//already within min-attack-distance - make sure we are facing the target
			Vector3 directionToTarget = UtilsMaths.GetDirection(m_transform.position, target.Position, true);
			
			//if we are in front of the target - add it to the target list
			float dot = Vector3.Dot(directionToTarget, OwnerFacing);
			// A positive dot means less than 90 degrees off the facing. Otherwise the angle check
			// applies: with the default 90, a target exactly side-on passes, and raising
			// m_visionAngle to 120 also accepts one 110 degrees off.
			if (dot > 0)
			{
				AddTarget(target, distance);
			}
			else
			{
				//just check if within the vision angle
				float angle = Vector3.Angle(directionToTarget, OwnerFacing);
				if (angle <= m_visionAngle)
				{
					AddTarget(target, distance);
				}
			}		
		}
		
		if (m_targets.Count > 0)
		{
			// Sorted ascending by distance, so index 0 is the nearest (a target at 4 m comes
			// before one at 7 m).
			m_targets.Sort(CompareByDistance);
			m_target = m_targets[0].m_target;
		}
	}
	
	private void AddTarget(BaseCharacter target, float distance)
	{
		Target t = new Target();
		t.m_target = target;
		t.m_distance = distance;
		m_targets.Add(t);
	}
	
	private static int CompareByDistance(Target first, Target second)
	{
		return first.m_distance.CompareTo(second.m_distance);
	}
}
