/*
 * Destructible component that passes every impact to a MeshSwap set up in Awake from the inspector
 * lists and the inherited m_decal; the bullets-per-shot value is not passed on.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(StaticDecal))]
public class StaticMeshSwap : DestructibleStatic
{
    public List<DestructibleEffectStage> m_materialTypesPerStage = new List<DestructibleEffectStage>();
    public List<DestructibleMeshInfo> m_meshes = new List<DestructibleMeshInfo>();

    private MeshSwap m_meshSwap = new MeshSwap();

    protected override void HandleOnImpact(int bulletIndex, float damage, Vector3 position, Vector3 hitNormal, int noofBulletsPerShot, bool heavyWeapon)
    {
        m_meshSwap.ApplyDamage(bulletIndex, damage, position, hitNormal, heavyWeapon);
    }

    private void Awake()
    {
        InitialiseOnAwake();
        // The list is passed by reference and sorted in place, so m_meshes ends up ordered from
        // highest to lowest health.
        m_meshSwap.Initialise(transform, m_decal, m_meshes, m_materialTypesPerStage);
    }
}
