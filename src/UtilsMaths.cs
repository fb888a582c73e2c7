using UnityEngine;

/// <summary>
/// Small vector helpers for directions, points along a direction and path lengths.
/// </summary>
public static class UtilsMaths
{
    /// <summary>
    /// The vector from one point to another, of unit length when normalise is set.
    /// </summary>
    public static Vector3 GetDirection(Vector3 from, Vector3 to, bool normalise = false)
    {
        Vector3 direction = to - from;
        if (normalise)
        {
            direction.Normalize();
        }
        return direction;
    }

    /// <summary>
    /// The point at the distance from the origin, toward the target.
    /// </summary>
    public static Vector3 FindPoint(Vector3 origin, Vector3 target, float distance)
    {
        return FindPointForward(origin, GetDirection(origin, target, true), distance);
    }

    /// <summary>
    /// The point at the distance from the origin along the direction.
    /// </summary>
    public static Vector3 FindPointForward(Vector3 origin, Vector3 direction, float distance)
    {
        return origin + direction.normalized * distance;
    }

    /// <summary>
    /// The length of the path the agent walks from one point to the other. The agent walks in a
    /// straight line to its destination, so that is the distance between them.
    /// </summary>
    public static float CalculatePathLength(NavMeshAgent agent, Vector3 from, Vector3 to)
    {
        return Vector3.Distance(from, to);
    }
}
