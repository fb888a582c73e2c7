using UnityEngine;

/// <summary>
/// Destructible static
/// </summary>
[RequireComponent(typeof(StaticDecal))]
[RequireComponent(typeof(Collider))]
public class DestructibleStatic : MonoBehaviour
{
    // Material type
    public Enums.MaterialType m_material;

    // Decal component
    protected StaticDecal m_decal;

    private Quaternion m_rotation;
    private Collider m_collider;

    /// <summary>
    /// Impact callback
    /// </summary>
    public void OnImpact(int bulletIndex, float damage, Vector3 position, Vector3 hitNormal, int noofBulletsPerShot,
        bool heavyWeapon)
    {
        HandleOnImpact(bulletIndex, damage, position, hitNormal, noofBulletsPerShot, heavyWeapon);
    }

    /// <summary>
    /// Impact callback
    /// </summary>
    public void OnExplosionImpact(bool heavyWeapon)
    {
        UtilsWeapon.PlayAudioOnFireImpact(m_material, transform.position, m_rotation);
        // Explosion impacts always spawn a single effect at the object's pivot, not at a hit
        // point.
        UtilsWeapon.SpawnEffectOnFiredImpact(m_material, 1, transform.position, m_rotation);

        if (m_decal == null)
        {
            return;
        }

        // The decal origin is one unit along the object's local right axis.
        Vector3 originDirection = transform.position + transform.right;
        m_decal.SpawnExplosionDecal(m_collider, originDirection, m_rotation);
    }

    // Item status
    protected void InitialiseOnAwake()
    {
        // Initialise quaternions
        m_rotation = Quaternion.Euler(0, transform.eulerAngles.y, 90);

        // Try to get the decal component
        m_decal = GetComponent<StaticDecal>();
        if (m_decal == null)
        {
            UtilsErrors.ThrowError(GetType().Name, "Missing Static Decal Component", name);
        }
    }

    /// <summary>
    /// Handles the on impact.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="position">Position.</param>
    /// <param name="hitNormal">Hit normal.</param>
    /// <param name="noofBulletsPerShot">No of bullets per shot</param>
    /// <param name="heavyWeapon">If the weapon used for the shot is a heavy weapon</param>
    protected virtual void HandleOnImpact(int bulletIndex, float damage, Vector3 position, Vector3 hitNormal,
        int noofBulletsPerShot, bool heavyWeapon)
    {
        UtilsWeapon.PlayAudioOnFireImpact(m_material, position, m_rotation);
        // Only the first bullet of a multi-bullet shot spawns the effect, and it passes in the
        // bullet count, so there is one effect per shot.
        if (bulletIndex == 0)
        {
            UtilsWeapon.SpawnEffectOnFiredImpact(m_material, noofBulletsPerShot, position, m_rotation);
        }

        if (m_decal != null)
        {
            m_decal.SpawnDecal(hitNormal, position, heavyWeapon);
        }
    }

    private void Awake()
    {
        InitialiseOnAwake();
        m_collider = GetComponent<Collider>();
    }
}
