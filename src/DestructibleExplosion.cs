using UnityEngine;

/// <summary>
/// Destructible explosion component
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class DestructibleExplosion : MonoBehaviour
{
    // Defines the area where the damage is applied at full power
    private float m_totalDestructionDistance;

    // Sphere collider used to determine if destructible object are within that sphere
    private SphereCollider m_sphereCollider;

    // Applies the explosion effect
    public void ApplyExplosion()
    {
        // Awake leaves the collider null when the component is missing, and then no explosion is
        // applied at all.
        if (m_sphereCollider == null)
        {
            return;
        }

        // Trigger the sphere cast according to the collider radius
        Collider[] colliders = Physics.OverlapSphere(transform.position, m_sphereCollider.radius, CollisionLayer.m_all);

        for (int i = 0; i < colliders.Length; i++)
        {
            // Get layer
            int layer = colliders[i].gameObject.layer;
            // Distance is measured from transform pivots, not from the closest point on the
            // collider.
            float distance = Vector3.Distance(colliders[i].transform.position, transform.position);

            // If is out of the radius range returns
            if (distance > m_sphereCollider.radius)
            {
                continue;
            }

            // Determine full destruction according to the distance from the object
            bool totalDestruction = distance <= m_totalDestructionDistance;

            // If has hit a character or it is the player, then applies damage
            if (HasHitCharacter(layer, distance, totalDestruction, colliders[i]))
            {
                continue;
            }

            // If has hit a door, then applies damage
            if (HasHitDoor(layer, distance, totalDestruction, colliders[i]))
            {
                continue;
            }

            // If has hit a destructible object then applies damage
            if (HasHitDestructible(layer, distance, totalDestruction, colliders[i]))
            {
                continue;
            }

            // If has hit a wall then applies damage
            if (HasHitWall(layer, distance, totalDestruction, colliders[i]))
            {
                continue;
            }
        }

        // Disables the collider
        m_sphereCollider.enabled = false;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        m_sphereCollider = GetComponent<SphereCollider>();
        if (m_sphereCollider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Sphere Collider component", name);
            return;
        }
        // Objects within half the radius take damage equal to their full health; for example, a
        // radius of 10 gives full destruction up to 5 units away.
        m_totalDestructionDistance = 0.5f * m_sphereCollider.radius;
    }

    /// <summary>
    /// Calculates the damage based on the distance and health.
    /// This formula is linear, using percentage
    /// </summary>
    /// <param name="distance">Distance from the explosion source.</param>
    /// <param name="health">Health of the item.</param>
    /// <returns>Returns the damage value to apply</returns>
    private float CalculateDamage(float distance, float health)
    {
        // Calculate the percentage from distance over the radius
        float percentage1 = distance * 100.0f / m_sphereCollider.radius;

        // Invert the percentage
        float percentage2 = 100.0f - percentage1;

        // Determine the power of the explosion
        float power = percentage2 * health / 100.0f;

        return power;
    }

    /// <summary>
    /// Checks if the raycast has hit a door 
    /// </summary>
    /// <param name="totalDestruction">if is the total destruction</param>
    /// <param name="layer">Collision layer of the hit surface</param>
    /// <param name="distance">Sphere cast distance hit information</param>
    /// <param name="collider">Collider of the object</param>
    /// <returns>Returns true if the cast has hit a door</returns>
    private bool HasHitDoor(int layer, float distance, bool totalDestruction, Collider collider)
    {
        if (layer != CollisionLayer.m_door)
        {
            return false;
        }

        // Try to get the Door component the collider
        Door door = collider.GetComponent<Door>();
        if (door == null)
        {
            return false;
        }

        // Damage scales with the door's own health, so every door at a given distance loses the
        // same share of its health.
        float damage = totalDestruction ? door.Health : CalculateDamage(distance, door.Health);

        // Apply damage without instancing the bullet hit, make it without a decal
        door.ApplyDamageNoDecal(damage, door.transform.position);
        return true;
    }

    /// <summary>
    /// Checks if the raycast has hit a character 
    /// </summary>
    /// <param name="totalDestruction">if is the total destruction</param>
    /// <param name="layer">Collision layer of the hit surface</param>
    /// <param name="distance">Sphere cast distance hit information</param>
    /// <param name="collider">Collider of the object</param>
    /// <returns>Returns true if the cast has hit a character or player</returns>
    private bool HasHitCharacter(int layer, float distance, bool totalDestruction, Collider collider)
    {
        if (layer != CollisionLayer.m_player && layer != CollisionLayer.m_enemy && layer != CollisionLayer.m_civilian)
        {
            return false;
        }

        BaseCharacter baseCharacter = collider.GetComponent<BaseCharacter>();
        if (baseCharacter == null)
        {
            return false;
        }

        float damage = totalDestruction ? baseCharacter.Health : CalculateDamage(distance, baseCharacter.Health);

        // Apply damage to the base character without any particle effect because explosion has its own effect
        baseCharacter.ApplyDamage(totalDestruction, null, damage, baseCharacter.Position);
        return true;
    }

    /// <summary>
    /// Checks if the raycast has hit a destructible component
    /// </summary>
    /// <param name="totalDestruction">if is the total destruction</param>
    /// <param name="layer">Collision layer of the hit surface</param>
    /// <param name="distance">Sphere cast distance hit information</param>
    /// <param name="collider">Collider of the object</param>
    /// <returns>Returns true if the cast has hit a destructible component</returns>
    private bool HasHitDestructible(int layer, float distance, bool totalDestruction, Collider collider)
    {
        if (layer != CollisionLayer.m_destructible)
        {
            return false;
        }

        DestructibleMeshSwap destructible = collider.GetComponent<DestructibleMeshSwap>();
        if (destructible != null)
        {
            // CurrentHealth is used here instead of InitialHealth, so repeated explosions each
            // remove a share of what remains.
            float powerDamage = totalDestruction ? destructible.CurrentHealth : CalculateDamage(distance, destructible.CurrentHealth);

            // Apply damage without instancing the bullet
            destructible.ApplyDamage(0, powerDamage, destructible.transform.position, Vector3.up, true);
        }
        else
        {
            FracturedChunk chunk = collider.GetComponent<FracturedChunk>();
            if (chunk == null)
            {
                return false;
            }

            // Chunks have no health, so a fixed base of 80 is scaled by distance instead.
            float powerChunkDamage = totalDestruction ? 80.0f : CalculateDamage(distance, 80.0f);

            // Fixed damage to the chuck since it has its velocity calculation for the explosion
            chunk.Impact(chunk.transform.position, powerChunkDamage, m_sphereCollider.radius - distance, true);

            // Update the chunk impact information, just the material hit and decal
            UtilsWeapon.OnImpactWithChunk(0, chunk, chunk.transform.position);
        }

        return true;
    }

    /// <summary>
    /// Checks if the raycast has hit a destructible wall
    /// </summary>
    /// <param name="totalDestruction">if is the total destruction</param>
    /// <param name="layer">Collision layer of the hit surface</param>
    /// <param name="distance">Sphere cast distance hit information</param>
    /// <param name="collider">Collider of the object</param>
    /// <returns>Returns true if the cast has hit a destructible wall</returns>
    private bool HasHitWall(int layer, float distance, bool totalDestruction, Collider collider)
    {
        if (layer != CollisionLayer.m_wall)
        {
            return false;
        }

        // Check if it is a destructible static
        DestructibleStatic destructible = collider.GetComponent<DestructibleStatic>();
        if (destructible == null)
        {
            return false;
        }

        // Apply a full destruction no decal effect
        destructible.OnExplosionImpact(true);
        return true;
    }
}
