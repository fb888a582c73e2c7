/*
 * Abstract base for pickups that a player collects with the PickUp input. Subclasses pass
 * colliders to SetTarget and ResetTarget, which track the one player-tagged PlayerWithGun in
 * m_targetPlayer. While registered with GameInput, a PickUp message runs OnPickup, which asks that
 * player to take the pickup. DestroyPickupWithDelay unregisters input before it destroys the
 * parent object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public abstract class BasePickup : MonoBehaviour, IInputListener
{
    public delegate void OnPickedUp();
    /// <summary>
    /// Raised only when the target player's OnPickup returns true, and skipped when nothing has
    /// subscribed.
    /// </summary>
    public event OnPickedUp m_onpickedupEvent;
    
    protected Enums.PickupType m_pickupType;
    
    protected PlayerWithGun m_targetPlayer;

    public Enums.PickupType GetPickupType()
    {
        return m_pickupType;
    }

    /// <summary>
    /// GameInput sends every message to each listener, so all IDs other than PickUp are dropped
    /// here.
    /// </summary>
    public void OnInputEvent(Enums.InputMessageID ID, object parameter)
    {
        if (ID != Enums.InputMessageID.PickUp)
        {
            return;
        }

        OnPickup();
    }

    public void DestroyPickup()
    {
        DestroyPickupWithDelay(0f);
    }

    /// <summary>
    /// Unregisters first so a pickup that is about to go gets no more PickUp messages. Only the
    /// parent object is destroyed, so a pickup with no parent stops listening but stays in the
    /// scene.
    /// </summary>
    public void DestroyPickupWithDelay(float delay)
    {
        UnRegisterInput();
        
        if (transform.parent != null)
        {
            Object.Destroy(transform.parent.gameObject, delay);
        }
    }

    public virtual void SetVisible(bool visible)
    {

    }
    
    protected void RegisterInput()
    {
        GameInput.RegisterListener(this);
    }

    protected void UnRegisterInput()
    {
        GameInput.UnRegisterListener(this);
    }

    /// <summary>
    /// Colliders without the player tag leave the current target as it is. A player-tagged collider
    /// with no PlayerWithGun sets the target to null.
    /// </summary>
    protected void SetTarget(Collider target)
    {
        if (!target.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        m_targetPlayer = target.GetComponent<PlayerWithGun>();
    }
    
    /// <summary>
    /// Any player-tagged collider clears the target, not only the one that set it.
    /// </summary>
    protected void ResetTarget(Collider target)
    {
        if (!target.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        m_targetPlayer = null;
    }

    protected void OnPickup()
    {
        if (m_targetPlayer == null)
        {
            return;
        }

        if (m_targetPlayer.OnPickup(this))
        {
            //Send Events
            if (m_onpickedupEvent != null)
            {
                m_onpickedupEvent();
            }
        }
    }
    
    /// <summary>
    /// Skips the enter notice when no player is targeted or the targeted player is dead.
    /// </summary>
    protected void OnPickupEnter()
    {
        if (m_targetPlayer == null)
        {
            return;
        }

        if (m_targetPlayer.IsDead)
        {
            return;
        }
        
        m_targetPlayer.OnPickupEnter(this);
    }
}
