/*
 * Places decal prefabs such as holes and cracks on a wall, sized and positioned to stay within its
 * collider. SpawnDecal picks a random prefab of this component's type and aligns it with the hit
 * normal. It scales the prefab while still unparented, then parents it and clamps it along the
 * wall. SpawnExplosionDecal instead places two copies at random points on opposite sides of the
 * wall. Heavy impacts use their own scale range, which Awake caps at a fixed maximum.
 */
using UnityEngine;

public class StaticDecal : MonoBehaviour
{
    /// <summary>
    /// Local offset on the wall's thin axis for explosion decals; the two copies use minus and plus
    /// this value.
    /// </summary>
    private static readonly float m_distanceFromCollider = 0.2f;

    private static readonly float m_minExplosionScale = 0.15f;
    private static readonly float m_maxExplosionScale = 0.2f;

    private static readonly float m_absoluteMaxHeavyImpactScale = 0.15f;

    public Enums.StaticDecalType m_decalType;
    public bool m_useMinMaxY;
    public float m_minY = 1.0f;
    public float m_maxY = 2.0f;
    /// <summary>
    /// When false, every spawn call returns without creating anything.
    /// </summary>
    public bool m_canSpawnOnWall = true;
    public float m_minScale = 0.05f;
    public float m_maxScale = 0.1f;
    public float m_minHeavyImpactScale = 0.2f;
    public float m_maxHeavyImpactScale = 0.3f;

    /// <summary>
    /// Parents the decal to this object's own transform.
    /// </summary>
    public void SpawnDecal(Vector3 hitNormal, Vector3 position, bool heavyWeapon)
    {
        SpawnDecal(transform, hitNormal, position, heavyWeapon);
    }

    public void SpawnDecal(Transform parent, Vector3 hitNormal, Vector3 position, bool heavyWeapon)
    {
        SpawnDecal(m_decalType, parent, hitNormal, position, heavyWeapon);
    }

    public void SpawnDecal(Enums.StaticDecalType decalType, Transform parent, Vector3 hitNormal, Vector3 position, bool heavyWeapon)
    {
        if (!m_canSpawnOnWall)
        {
            return;
        }

        //pick a random one (cracked, bullet hole, shatter)
        GameObject go = UtilsEffects.GetRandomStaticDecalEffect(decalType);
        if (go == null)
        {
            return;
        }
       
        // Turns the prefab's up axis onto the surface normal.
        Quaternion roation = Quaternion.FromToRotation(Vector3.up, hitNormal);
        //if we parent it the scale will change when we spawn it as child, so dont parent it..
        GameObject copy = (GameObject)GameObject.Instantiate(go, GetPositionWithRandomHeight(position) + hitNormal * 0.05f, roation);

        Collider parentCollider = (parent == null ? null : parent.gameObject.GetComponent<Collider>());
        Renderer decalRenderer = (copy == null ? null : copy.GetComponent<Renderer>());

        SetDecalScale(copy, heavyWeapon, parentCollider, decalRenderer);

        /* we dont want to apply rotation and scale when setting parent,
         * the scale would change. */
        if (parent != null)
        {
            // Parenting after scaling keeps the world scale just set; clamping, not randomising,
            // keeps the hit point along the wall unless the decal would overhang.
            copy.transform.parent = parent;
            PositionWithinBounds(copy, decalRenderer, parentCollider, 0, false);
        }
    }

    public void SpawnExplosionDecal(Collider parentCollider, Vector3 position, Quaternion rotation)
    {
        if (!m_canSpawnOnWall)
        {
            return;
        }

        //pick a random cracked or shatter
        GameObject go = UtilsEffects.GetRandomStaticDecalEffect(m_decalType);
        if(go == null)
        {
            return;
        }

        //cant use real raycast distance since demolisher
        //is too far away from where the actual hit was.

        //left and right
        for (int i = 0; i < 2; i++)
        {
            //if we parent it the scale will change when we spawn it as child, so dont parent it..
            GameObject copy = (GameObject)GameObject.Instantiate(go, position, rotation);
            if (copy == null)
            {
                return;
            }
            Renderer renderer = (copy == null ? null : copy.GetComponent<Renderer>());
            SetExplosionScale(copy, parentCollider, renderer);

            /* we dont want to apply rotation and scale when setting parent,
            * the scale would change. */
            if (parentCollider != null)
            {
                // Copy 0 goes on the negative side of the wall and copy 1 on the positive side,
                // each at a random point along it.
                float randomDistance = (i == 0 ? -m_distanceFromCollider : m_distanceFromCollider);
                copy.transform.parent = parentCollider.transform;
                PositionWithinBounds(copy, renderer, parentCollider, randomDistance, true);
            }
        }
    }

    /// <summary>
    /// With the default limits of 0.2 and 0.3, both become 0.15, so heavy decals then start at
    /// exactly 0.15 before fitting.
    /// </summary>
    private void Awake()
    {
        if (m_maxHeavyImpactScale > m_absoluteMaxHeavyImpactScale)
        {
            m_maxHeavyImpactScale = m_absoluteMaxHeavyImpactScale;
        }

        if (m_minHeavyImpactScale > m_absoluteMaxHeavyImpactScale)
        {
            m_minHeavyImpactScale = m_absoluteMaxHeavyImpactScale;
        }
    }

    private Vector3 GetPositionWithRandomHeight(Vector3 position)
    {
        float randomHeight = Random.Range(m_minY, m_maxY);
        Vector3 returnPosition = position;
        returnPosition.y = randomHeight;

        return returnPosition;
    }

    private void SetExplosionScale(GameObject decal, Collider parentCollider, Renderer decalRenderer)
    {
        if (decal == null)
        {
            return;
        }

        float scale = Random.Range(m_minExplosionScale, m_maxExplosionScale);
        scale = GetScaleWithinBoundaries(parentCollider, decalRenderer, scale, decal.transform.localScale);
        decal.transform.localScale = new Vector3(scale, scale, scale);
    }
    
    private void SetDecalScale(GameObject decal, bool heavyWeapon, Collider parentCollider, Renderer decalRenderer)
    {
        if (decal == null)
        {
            return;
        }

        float scale;
        if (heavyWeapon)
        {
            scale = Random.Range(m_minHeavyImpactScale, m_maxHeavyImpactScale);
        }
        else
        {
            scale = Random.Range(m_minScale, m_maxScale);
        }
        scale = GetScaleWithinBoundaries(parentCollider, decalRenderer, scale, decal.transform.localScale);
        decal.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Shrinks a uniform scale so the decal is no wider than the parent collider on x and on z. The
    /// width at the wanted scale is bounds size divided by current local scale times the wanted
    /// scale. For example, bounds 0.5 at local scale 1 and wanted scale 3 give 1.5, more than a
    /// parent size of 1, so that axis allows only 1 x 1 / 0.5 = 2. The smaller axis limit is
    /// returned.
    /// </summary>
    private float GetScaleWithinBoundaries(Collider parentCollider, Renderer decalRenderer, float scale, Vector3 localScale)
    {
        // With no collider or renderer to compare against, the scale is used unchanged.
        if (parentCollider == null || decalRenderer == null)
        {
            return scale;
        }

        float parentHalfExtentZ = parentCollider.bounds.size.z;
        float decalHalfExtentZ = decalRenderer.bounds.size.z;
        float oldDecalWidth = (scale * decalHalfExtentZ) / localScale.z;
        float newDecalScaleZ = scale;

        if (oldDecalWidth > parentHalfExtentZ)
        {
            newDecalScaleZ = ((parentHalfExtentZ * localScale.z) / decalHalfExtentZ);
        }

        float parentHalfExtentX = parentCollider.bounds.size.x;
        float decalHalfExtentX = decalRenderer.bounds.size.x;
        float oldDecalWidthX = (scale * decalHalfExtentX) / localScale.x;
        float newDecalScaleX = scale;

        if (oldDecalWidthX > parentHalfExtentX)
        {
            newDecalScaleX = ((parentHalfExtentX * localScale.x) / decalHalfExtentX);
        }

        if (newDecalScaleX < scale || newDecalScaleZ < scale)
        {
            return Mathf.Min(newDecalScaleX, newDecalScaleZ);
        }

        return scale;
    }

    /// <summary>
    /// Treats the longer horizontal side of the collider bounds as the wall's length, places the
    /// decal randomly or clamped along it, and writes a nonzero distance as the local coordinate on
    /// the other axis.
    /// </summary>
    private void PositionWithinBounds(GameObject decal, Renderer decalRenderer, Collider parentCollider, float distanceFromCollider, bool random)
    {
        if (decal == null)
        {
            return;
        }

        if (decalRenderer == null || parentCollider == null)
        {
            return;
        }

        Bounds parentBounds = parentCollider.bounds;
        Bounds decalBounds = decalRenderer.bounds;
        Vector3 decalPosition = decal.transform.position;
        Vector3 localDecalPosition = decal.transform.localPosition;

        Vector3 minimum = Vector3.zero;
        Vector3 maximum = Vector3.zero;
        GetRange(ref minimum, ref maximum, parentBounds, decalBounds);

        // Height is random either within m_minY to m_maxY or within the collider's height less the
        // decal's half height at each end.
        if (m_useMinMaxY)
        {
            decalPosition.y = Random.Range(m_minY, m_maxY);
        }
        else
        {
            decalPosition.y = Random.Range(minimum.y, maximum.y);
        }

        if (parentBounds.size.z >= parentBounds.size.x)
        {
            if (random)
            {
                decalPosition.z = Random.Range(minimum.z, maximum.z);
                decal.transform.position = decalPosition;
            }
            else
            {
                decalPosition.z = Mathf.Clamp(decalPosition.z, minimum.z, maximum.z);
                decal.transform.position = decalPosition;
            }

            if (distanceFromCollider != 0)
            {
                localDecalPosition = decal.transform.localPosition;
                localDecalPosition.x = distanceFromCollider;

                decal.transform.localPosition = localDecalPosition;
            }
        }
        else
        {
            if (random)
            {
                decalPosition.x = Random.Range(minimum.x, maximum.x);
                decal.transform.position = decalPosition;
            }
            else
            {
                decalPosition.x = Mathf.Clamp(decalPosition.x, minimum.x, maximum.x);
                decal.transform.position = decalPosition;
            }

            if (distanceFromCollider != 0)
            {
                localDecalPosition = decal.transform.localPosition;
                localDecalPosition.z = distanceFromCollider;
                decal.transform.localPosition = localDecalPosition;
            }
        }

        // The same random height is written again as the local y, so with this flag m_minY and
        // m_maxY end up relative to the parent.
        if (m_useMinMaxY)
        {
            localDecalPosition = decal.transform.localPosition;
            localDecalPosition.y = decalPosition.y;
            decal.transform.localPosition = localDecalPosition;
        }
    }

    /// <summary>
    /// Shrinks the collider bounds by the decal's half size on each axis, so a decal centred in the
    /// range stays inside; e.g. collider x from 0 to 4 and decal extent 0.5 give 0.5 to 3.5.
    /// </summary>
    private void GetRange(ref Vector3 minimum, ref Vector3 maximum, Bounds colliderBounds, Bounds decalBounds)
    {
        minimum.x = colliderBounds.min.x + decalBounds.extents.x;
        maximum.x = colliderBounds.max.x - decalBounds.extents.x;
                
        minimum.y = colliderBounds.min.y + decalBounds.extents.y;
        maximum.y = colliderBounds.max.y - decalBounds.extents.y;

        minimum.z = colliderBounds.min.z + decalBounds.extents.z;
        maximum.z = colliderBounds.max.z - decalBounds.extents.z;
    }
}
