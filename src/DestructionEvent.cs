using UnityEngine;

public class DestructionEvent : MonoBehaviour
{
    // if we call cancel collision from monster, like in save a boat, the monster wont register hit on player..
    public void OnCollisionEvent(FracturedChunk.CollisionInfo info)
    {
        // This cancels only collisions with the player, so other bodies still receive the chunk's
        // collision event.
        if(info.collisionInfo.collider.CompareTag (UtilsGame.m_playerTag))
        {
            info.bCancelCollisionEvent = true;
        }
    }
}
