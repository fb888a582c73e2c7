/*
 * Records what an aim or shot hit, with one slot per kind of target plus the raw ray point. Both
 * getters check the slots in the same order: character, destructible, fractured chunk, static
 * destructible, door. The reported type and position therefore describe the same object. With no
 * slot set they fall back to the ray point and None.
 */
using UnityEngine;

public class TargetInfo
{
    public Vector3			m_rayTargetPoint = Vector3.zero;
    public Vector3          m_hitNormal;
    public BaseCharacter    m_shooter;
    public BaseCharacter    m_characterTarget;
    public FracturedChunk   m_environmentTarget;
    public Door             m_doorTarget;
    public DestructibleMeshSwap m_destructibleTarget;
    public DestructibleStatic   m_staticDestrictibleTarget;

    /// <summary>
    /// Clears the point and the targets but keeps m_shooter and m_hitNormal.
    /// </summary>
    public void Reset()
    {
        m_rayTargetPoint = Vector3.zero;
        m_characterTarget = null;
        m_environmentTarget = null;
        m_destructibleTarget = null;
        m_staticDestrictibleTarget = null;
        m_doorTarget = null;
    }

    public Vector3 GetTargePosition()
    {
        if(m_characterTarget != null)
        {
            // A character target reports its x and z at a fixed height of 1 instead of its own y.
            return new Vector3(m_characterTarget.Position.x, 1, m_characterTarget.Position.z);
        }
        else if(m_destructibleTarget != null)
        {
            return m_destructibleTarget.transform.position;
        }
        else if(m_environmentTarget != null)
        {
            return m_environmentTarget.transform.position;
        }
        else if(m_staticDestrictibleTarget != null)
        {
            return m_staticDestrictibleTarget.transform.position;
        }
        else if(m_doorTarget != null)
        {
            return m_doorTarget.transform.position;
        }

        // Nothing hit
        return m_rayTargetPoint;
    }

    public Enums.TargetType GetTargeType()
    {
        if(m_characterTarget != null)
        {
            return Enums.TargetType.Character;
        }
        else if(m_destructibleTarget != null)
        {
            return Enums.TargetType.Destructible;
        }
        else if(m_environmentTarget != null)
        {
            return Enums.TargetType.Environment;
        }
        else if(m_staticDestrictibleTarget != null)
        {
            return Enums.TargetType.StaticDestructible;
        }
        else if(m_doorTarget != null)
        {
            return Enums.TargetType.Door;
        }

        // Nothing hit
        return Enums.TargetType.None;
    }
}
