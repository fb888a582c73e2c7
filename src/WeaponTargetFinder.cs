/*
 * Finds what a weapon shot would hit by casting horizontal physics rays and sorting the first
 * collider hit into a category: character, destructible, fractured chunk, static destructible wall
 * or door. The result is written into a TargetInfo supplied by the caller. FindTarget casts a
 * single ray; FindConeTarget and FindTunnelTarget fall back to fans of extra rays, either rotated
 * or shifted sideways, until one of them finds a target. Every ray goes through PerformRaycast,
 * which takes the first matching category in a fixed order. The two layer masks are static and
 * shared by every instance.
 */
using UnityEngine;
public class WeaponTargetFinder
{
	private string m_name;
	/// <summary>
	/// Mask for the second raycast that looks past destructibles. The constructor builds it once
	/// and then inverts it, so it keeps every layer except the ones listed there.
	/// </summary>
	private static int m_layersToIgnore = -1;

	/// <summary>
	/// Mask for the main raycast, passed to Physics.Raycast as the set of layers the ray may hit:
	/// destructibles, walls, doors and the opposing side's characters.
	/// </summary>
	private static int m_layersToIgnoreNegative = -1;

	/// <summary>
	/// Number of tunnel rays per side. With the 0.05 spacing, the outermost sideways offset is 25 ×
	/// 0.05 = 1.25 units.
	/// </summary>
	private static readonly int m_numberOfRaycastsPerSide = 25;

	private static readonly float m_raycastSpacing = 0.05f;

	/// <summary>
	/// This value is negative, so cone and tunnel end points lie 10 units opposite to the weapon
	/// point's m_forward.
	/// </summary>
	private static readonly float m_lineLength = -10f;

	/// <summary>
	/// Number of angle steps in the cone search; each step tries both sides.
	/// </summary>
	private static readonly int m_noofAttempts = 10;
	public WeaponTargetFinder(string ownerName, Enums.CharacterType characterType)
	{
		this.m_name = ownerName;
		// The value -1 marks the masks as not yet built, so only the first finder constructed
		// builds them. That first finder's characterType then decides, for every later finder,
		// whether the player layer or the enemy and civilian layers can be hit.
		if (WeaponTargetFinder.m_layersToIgnore == -1)
		{
			WeaponTargetFinder.m_layersToIgnore = CollisionLayer.m_destructibleLayer;
			WeaponTargetFinder.m_layersToIgnore |= 1 << LayerMask.NameToLayer("Default");
			WeaponTargetFinder.m_layersToIgnore |= 1 << LayerMask.NameToLayer("floor");
			WeaponTargetFinder.m_layersToIgnore |= 1 << LayerMask.NameToLayer("pickup");
			WeaponTargetFinder.m_layersToIgnore |= 1 << LayerMask.NameToLayer("cartridge");
			WeaponTargetFinder.m_layersToIgnore |= 1 << LayerMask.NameToLayer("weapon");
			WeaponTargetFinder.m_layersToIgnore |= 1 << LayerMask.NameToLayer("melee");
			WeaponTargetFinder.m_layersToIgnoreNegative = CollisionLayer.m_destructibleLayer;
			WeaponTargetFinder.m_layersToIgnoreNegative |= 1 << LayerMask.NameToLayer("wall");
			WeaponTargetFinder.m_layersToIgnoreNegative |= 1 << LayerMask.NameToLayer("door");
			if (characterType == Enums.CharacterType.Enemy)
			{
				WeaponTargetFinder.m_layersToIgnoreNegative |= 1 << LayerMask.NameToLayer("player");
			}
			else
			{
				WeaponTargetFinder.m_layersToIgnoreNegative |= 1 << LayerMask.NameToLayer("enemy");
				WeaponTargetFinder.m_layersToIgnoreNegative |= 1 << LayerMask.NameToLayer("civilian");
			}
			// Only this mask is inverted; m_layersToIgnoreNegative stays a plain list of layers
			// that can be hit.
			WeaponTargetFinder.m_layersToIgnore = ~WeaponTargetFinder.m_layersToIgnore;
		}
	}
	public bool FindTarget(ref TargetInfo targetInfo, Vector3 fromPoint, Vector3 toPoint, Weapon.CollisionType collisionType)
	{
		if (targetInfo == null)
		{
			return false;
		}
		// Resetting before the cast means a false result leaves targetInfo cleared, apart from
		// anything PerformRaycast wrote before it rejected the hit, such as the hit normal.
		targetInfo.Reset();
		return this.PerformRaycast(ref targetInfo, fromPoint, toPoint, collisionType);
	}
	public bool FindConeTarget(ref TargetInfo targetInfo, Vector3 forwardTarget, WeaponHandler.WeaponPoint from, float angle, Weapon.CollisionType collisionType)
	{
		// A zero forwardTarget skips the direct shot and goes straight to the cone fan.
		if (forwardTarget != Vector3.zero && this.FindTarget(ref targetInfo, from.m_position, forwardTarget, collisionType))
		{
			Debug.DrawLine(from.m_position, targetInfo.m_rayTargetPoint, Color.magenta);
			return true;
		}
		for (uint attempt = 0u; attempt < WeaponTargetFinder.m_noofAttempts; attempt += 1u)
		{
			// The angle grows linearly. With angle 5, the attempts use 5, 10, … 50 degrees, and
			// each tries the positive angle first and then its mirrored negative before widening.
			float coneAngle = angle + angle * attempt;
			Vector3 conePoint = WeaponTargetFinder.GetConePoint(from, coneAngle);
			Debug.DrawLine(from.m_position, conePoint, Color.magenta);
			if (this.FindTarget(ref targetInfo, from.m_position, conePoint, collisionType))
			{
				return true;
			}
			conePoint = WeaponTargetFinder.GetConePoint(from, -coneAngle);
			Debug.DrawLine(from.m_position, conePoint, Color.magenta);
			if (this.FindTarget(ref targetInfo, from.m_position, conePoint, collisionType))
			{
				return true;
			}
		}
		return false;
	}
	public bool FindTunnelTarget(ref TargetInfo targetInfo, Vector3 forwardTarget, WeaponHandler.WeaponPoint shootingPoint, Weapon.CollisionType collisionType)
	{
		// The direct shot resets targetInfo, but the tunnel rays below call PerformRaycast
		// directly and do not reset it again.
		if (this.FindTarget(ref targetInfo, shootingPoint.m_position, forwardTarget, collisionType))
		{
			Debug.DrawLine(shootingPoint.m_position, targetInfo.m_rayTargetPoint, Color.yellow);
			return true;
		}
		// This check is needed because a false result from FindTarget does not distinguish a null
		// targetInfo from a miss, and PerformRaycast writes to targetInfo without checking it.
		if (targetInfo == null)
		{
			return false;
		}
		// Rays alternate right then left at growing offsets, so the parallel lines nearest the
		// centre are tried first.
		for (int i = 0; i < WeaponTargetFinder.m_numberOfRaycastsPerSide; i++)
		{
			Vector3 tunnelPoint = WeaponTargetFinder.GetTunnelPoint(false, i, WeaponTargetFinder.m_raycastSpacing, shootingPoint);
			Debug.DrawLine(shootingPoint.m_position, tunnelPoint, Color.yellow);
			if (this.PerformRaycast(ref targetInfo, shootingPoint.m_position, tunnelPoint, collisionType))
			{
				return true;
			}
			tunnelPoint = WeaponTargetFinder.GetTunnelPoint(true, i, WeaponTargetFinder.m_raycastSpacing, shootingPoint);
			Debug.DrawLine(shootingPoint.m_position, tunnelPoint, Color.yellow);
			if (this.PerformRaycast(ref targetInfo, shootingPoint.m_position, tunnelPoint, collisionType))
			{
				return true;
			}
		}
		return false;
	}
	public static Vector3 GetTunnelPoint(bool negative, int index, float raycastSpacing, WeaponHandler.WeaponPoint fromPoint)
	{
		Vector3 side = negative ? (fromPoint.m_right * -1f) : fromPoint.m_right;
		// The offset is spacing × (index + 1), so index 0 is already 0.05 off-centre and index 24
		// is 1.25 off-centre.
		float offset = raycastSpacing + index * raycastSpacing;
		Vector3 sidePoint = fromPoint.m_position + side * offset;
		// The sideways-shifted start point is carried along m_forward by m_lineLength, giving the
		// end point of a parallel ray.
		return sidePoint + fromPoint.m_forward * WeaponTargetFinder.m_lineLength;
	}
	public static Vector3 GetConePoint(WeaponHandler.WeaponPoint fromPoint, float angle)
	{
		// The rotation is about the world Y axis by angle degrees, so a positive and a negative
		// angle give mirrored directions in the horizontal plane.
		Quaternion rotation = Quaternion.Euler(0f, angle, 0f);
		Vector3 direction = rotation * fromPoint.m_forward;
		Vector3 conePoint = fromPoint.m_position + direction * WeaponTargetFinder.m_lineLength;
		// Setting y to the origin's height keeps the cone point level with the weapon.
		conePoint.y = fromPoint.m_position.y;
		return conePoint;
	}
	private bool PerformRaycast(ref TargetInfo targetInfo, Vector3 origin, Vector3 target, Weapon.CollisionType collisionType)
	{
		RaycastHit raycastHit;
		Vector3 rayOrigin = origin;
		// Both ends are moved to the fixed height CharacterVision.m_offsetY, so every ray is
		// horizontal at that height, whatever y values were passed in.
		rayOrigin.y = CharacterVision.m_offsetY;
		Vector3 rayTarget = target;
		rayTarget.y = CharacterVision.m_offsetY;
		Vector3 direction = UtilsMaths.GetDirection(rayOrigin, rayTarget, true);
		// The ray has unlimited length, and the mask restricts hits to the listed layers, so the
		// first collider on those layers decides the outcome.
		if (!Physics.Raycast(rayOrigin, direction, out raycastHit, float.PositiveInfinity, WeaponTargetFinder.m_layersToIgnoreNegative))
		{
			return false;
		}
		if (raycastHit.collider == null)
		{
			return false;
		}
		if (this.IsFarAway(rayOrigin, raycastHit.collider.transform.position))
		{
			return false;
		}
		// The normal is stored before the self-hit check, so it is kept even when the hit is
		// rejected.
		targetInfo.m_hitNormal = raycastHit.normal;
		// A hit on a collider with the same name as the owner counts as no target only for
		// CollisionType.Default; other collision types go on to classification.
		if (raycastHit.collider.name == this.m_name && collisionType == Weapon.CollisionType.Default)
		{
			return false;
		}
		// Categories are tried in a fixed order: player, civilian, enemy, destructible, then
		// static destructible wall, then door. The first match wins.
		if (this.FindPlayerTarget(ref targetInfo, raycastHit, collisionType))
		{
			return true;
		}
		if (this.FindCivilianTarget(ref targetInfo, raycastHit, collisionType))
		{
			return true;
		}
		if (this.FindEnemyTarget(ref targetInfo, raycastHit, collisionType))
		{
			return true;
		}
		if (this.FindDestructibleTarget(ref targetInfo, raycastHit, collisionType))
		{
			// The destructible hit is kept. A second ray along the same line, using the inverted
			// mask, passes over destructibles and the other listed layers, so a player or enemy
			// behind the destructible is also recorded in targetInfo.
			if (Physics.Raycast(rayOrigin, direction, out raycastHit, float.PositiveInfinity, WeaponTargetFinder.m_layersToIgnore))
			{
				if (this.FindPlayerTarget(ref targetInfo, raycastHit, collisionType))
				{
					return true;
				}
				if (this.FindEnemyTarget(ref targetInfo, raycastHit, collisionType))
				{
					return true;
				}
			}
			// Returns true even when nothing lies behind, because the destructible itself counts
			// as a target.
			return true;
		}
		return this.FindStaticDestructibleTarget(ref targetInfo, raycastHit, collisionType) || this.FindDoorTarget(ref targetInfo, raycastHit, collisionType);
	}
	/// <summary>
	/// Accepts a FracturedChunk on the hit collider or on its direct parent; higher ancestors are
	/// not searched.
	/// </summary>
	private bool FindEnvironmentTarget(ref TargetInfo targetInfo, RaycastHit hit, Collider hitCollider)
	{
		FracturedChunk component = hitCollider.GetComponent<FracturedChunk>();
		if (component != null)
		{
			targetInfo.m_environmentTarget = component;
			targetInfo.m_rayTargetPoint = hit.point;
			return true;
		}
		if (hitCollider.transform.parent == null)
		{
			return false;
		}
		component = hitCollider.transform.parent.GetComponent<FracturedChunk>();
		if (component == null)
		{
			return false;
		}
		targetInfo.m_rayTargetPoint = hit.point;
		targetInfo.m_environmentTarget = component;
		return true;
	}
	private bool FindDoorTarget(ref TargetInfo targetInfo, RaycastHit hit, Weapon.CollisionType collisionType)
	{
		// Each Find* helper first checks the collider's layer, then requires the expected
		// component on that same collider. Only when both pass does it write the hit point and the
		// target.
		if (hit.collider.gameObject.layer != CollisionLayer.m_door)
		{
			return false;
		}
		Door component = hit.collider.GetComponent<Door>();
		if (component == null)
		{
			return false;
		}
		targetInfo.m_rayTargetPoint = hit.point;
		targetInfo.m_doorTarget = component;
		return true;
	}
	private bool FindDestructibleTarget(ref TargetInfo targetInfo, RaycastHit hit, Weapon.CollisionType collisionType)
	{
		if (hit.collider.gameObject.layer != CollisionLayer.m_destructible)
		{
			return false;
		}
		// Tagged destructibles must carry DestructibleMeshSwap and do not fall back to the
		// fractured-chunk check. Untagged colliders on the destructible layer are checked only as
		// fractured chunks.
		if (hit.collider.CompareTag(UtilsGame.m_destructibleTag))
		{
			DestructibleMeshSwap component = hit.collider.GetComponent<DestructibleMeshSwap>();
			if (component == null)
			{
				return false;
			}
			targetInfo.m_rayTargetPoint = hit.point;
			targetInfo.m_destructibleTarget = component;
			return true;
		}
		return this.FindEnvironmentTarget(ref targetInfo, hit, hit.collider);
	}
	private bool FindStaticDestructibleTarget(ref TargetInfo targetInfo, RaycastHit hit, Weapon.CollisionType collisionType)
	{
		if (hit.collider.gameObject.layer != CollisionLayer.m_wall)
		{
			return false;
		}
		DestructibleStatic component = hit.collider.GetComponent<DestructibleStatic>();
		if (component == null)
		{
			return false;
		}
		targetInfo.m_rayTargetPoint = hit.point;
		targetInfo.m_staticDestrictibleTarget = component;
		return true;
	}
	private bool FindPlayerTarget(ref TargetInfo targetInfo, RaycastHit hit, Weapon.CollisionType collisionType)
	{
		if (hit.collider.gameObject.layer != CollisionLayer.m_player)
		{
			return false;
		}
		// With AvoidAllPlayers a player hit is rejected, but the ray is not continued past the
		// player.
		if (collisionType == Weapon.CollisionType.AvoidAllPlayers)
		{
			return false;
		}
		BaseCharacter component = hit.collider.GetComponent<BaseCharacter>();
		if (component == null)
		{
			return false;
		}
		targetInfo.m_rayTargetPoint = hit.point;
		targetInfo.m_characterTarget = component;
		return true;
	}
	private bool FindEnemyTarget(ref TargetInfo targetInfo, RaycastHit hit, Weapon.CollisionType collisionType)
	{
		if (hit.collider.gameObject.layer != CollisionLayer.m_enemy)
		{
			return false;
		}
		if (collisionType == Weapon.CollisionType.AvoidAllEnemies)
		{
			return false;
		}
		BaseCharacter component = hit.collider.GetComponent<BaseCharacter>();
		if (component == null)
		{
			return false;
		}
		targetInfo.m_rayTargetPoint = hit.point;
		targetInfo.m_characterTarget = component;
		return true;
	}
	private bool FindCivilianTarget(ref TargetInfo targetInfo, RaycastHit hit, Weapon.CollisionType collisionType)
	{
		// Civilians have no avoid option, so they are accepted for every collision type.
		if (hit.collider.gameObject.layer != CollisionLayer.m_civilian)
		{
			return false;
		}
		BaseCharacter component = hit.collider.GetComponent<BaseCharacter>();
		if (component == null)
		{
			return false;
		}
		targetInfo.m_rayTargetPoint = hit.point;
		targetInfo.m_characterTarget = component;
		return true;
	}
	private bool IsFarAway(Vector3 position1, Vector2 position2)
	{
		return false;
	}
}
