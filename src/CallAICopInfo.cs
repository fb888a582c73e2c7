using UnityEngine;

/// <summary>
/// Where the partner cop is called to: the point to run to and, when one was clicked, the
/// destructible to shoot there.
/// </summary>
public class CallAICopInfo
{
    /// <summary>
    /// The point the partner runs to.
    /// </summary>
    public Vector3 m_destination;

    /// <summary>
    /// The stage destructible to shoot at the destination; null when none.
    /// </summary>
    public DestructibleMeshSwap m_destructibleTarget;
}
