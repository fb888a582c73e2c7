/*
 * One-shot trigger for the player. The first live player to enter raises both events and turns off
 * the box collider so it cannot fire again. After 0.15 s it runs Execute on every ActionBase that
 * Awake found on the object. Disabling, destroying or PermanentlyDisable cancels a pending run.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class Trigger_Actions : MonoBehaviour
{
    public delegate void OnTriggerActions();

    public event OnTriggerActions m_onTriggerActionsEvent;
    public event OnTriggerActions m_onTriggerEntered;

    public bool HasEnteredTrigger { get; private set; }

    protected BoxCollider m_boxCollider;

    protected List<ActionBase> m_actions;

    private bool m_bPermanentlyDisabled = false;

    public void PermanentlyDisable()
    {
        m_bPermanentlyDisabled = true;
        CancelInvoke();
    }

    /// <summary>
    /// The base version accepts only a player-tagged collider with a PlayerWithGun that is not
    /// dead. Subclasses can override this check.
    /// </summary>
    protected virtual void ExecuteOnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }
        
        PlayerWithGun player = other.GetComponent<PlayerWithGun>();

        if (player == null)
        {
            return;
        }

        if (player.IsDead)
        {
            return;
        }

        HasEnteredTrigger = true;
        
        SendEvents();

        //Disable the box collider
        m_boxCollider.enabled = false;

        // Invoke looks up the method by its name string, so renaming ExecuteAllActions would stop
        // the actions from running. With no actions, only the events fire.
        if (m_actions.Count > 0)
        {
            Invoke("ExecuteAllActions", 0.15f);
        }
    }

    protected void SendEvents()
    {
        // m_onTriggerEntered is raised before m_onTriggerActionsEvent.
        if (m_onTriggerEntered != null)
        {
            m_onTriggerEntered.Invoke();
        }
        
        if (m_onTriggerActionsEvent != null)
        {
            m_onTriggerActionsEvent.Invoke();
        }
    }

    protected void ExecuteAllActions()
    {
        foreach (ActionBase action in m_actions)
        {
            action.Execute();
        }
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    void Awake()
    {
        m_boxCollider = GetComponent<BoxCollider>();
        
        if (m_boxCollider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Box Collider", name);
        }
        else
        {
            // Forced to a trigger so entries arrive through OnTriggerEnter instead of as
            // collisions.
            m_boxCollider.isTrigger = true;
        }

        // The action list is fixed here, so ActionBase components added after Awake are never run.
        m_actions = new List<ActionBase>(GetComponents<ActionBase>());

        if (m_actions.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "Fail to find actions.", name);
        }

        HasEnteredTrigger = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Nothing clears this flag once PermanentlyDisable sets it.
        if (!m_bPermanentlyDisabled)
        {
            ExecuteOnTriggerEnter(other); 
        }       
    }
}
