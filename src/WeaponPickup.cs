using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles the pickup for the weapon.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class WeaponPickup : BasePickup
{
    public Enums.WeaponTypes m_weaponType;
    public int m_initialAmmo = 1;
    public List<MeshRenderer> m_meshRenderers = new List<MeshRenderer>();
    public Animator m_animator;

    private static readonly int m_showVar   = Animator.StringToHash("Show");
    private static readonly int m_hideVar   = Animator.StringToHash("Hide");

    private bool m_enabledTimer;
    private float m_timer;
    private float m_visibilityDelay;

    public int Ammo
    {
        get;
        set;
    }

    /// <summary>
    /// Defines the number of seconds when object should be visible.
    /// </summary>
    public void SetVisibleAfter(float seconds)
    {
        // Zero or negative delays show the meshes at once. Otherwise Update reveals them once the
        // delay has passed.
        if (seconds <= 0)
        {
            SetRenderersVisibility(true);
        }
        else
        {
            m_timer             = Time.time;
            m_visibilityDelay   = seconds;
            m_enabledTimer      = true;
        }
    }

    /// <summary>
    /// Visble/Hide all meshes
    /// </summary>
    public override void SetVisible(bool visible)
    {
        SetRenderersVisibility(visible);
    }

    /// <summary>
    /// Playes drop animation by pusing it with introduction velocity
    /// </summary>
    public void AddVelocity(Vector3 forward)
    {
        // The floor collision component lives on the parent, so an unparented pickup ignores the
        // push.
        if(transform.parent == null)
        {
            return;
        }

        PickupFloorCollision floorCollision = transform.parent.GetComponent<PickupFloorCollision>();
        if(floorCollision != null)
        {
            floorCollision.AddVelocity(forward);
        }
    }

    /// <summary>
    /// Warpper to default pickup awake to add local intiialisation.
    /// </summary>
    private void Awake()
    {
        m_pickupType    = Enums.PickupType.Weapon;
        // Ammo starts from the inspector value, and whoever drops the pickup can override it
        // afterwards.
        Ammo            = m_initialAmmo;
        RegisterInput();

        // Make sure animator has been assigend
        if (m_animator == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Animator", this.name);
        }

        // Make sure we have mesh renderes to disable
        if(m_meshRenderers.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "No mesh renderers have been added to the list.", this.name);
        }

        // By default at start hide all instructions meshes
        SetRenderersVisibility(false);
    }

    private void Update()
    {
        if(!m_enabledTimer)
        {
            return;
        }

        // process visibility delay
        float timeDiff = Time.time - m_timer;
        if(timeDiff >= m_visibilityDelay)
        {
            SetRenderersVisibility(true);
            // The timer is disarmed after firing once, so later calls to SetVisible(false) are not
            // overridden.
            m_enabledTimer = false;
        }
    }

    /// <summary>
    /// Turns the mesh renderers on or off.
    /// </summary>
    private void SetRenderersVisibility(bool visible)
    {
        foreach (MeshRenderer renderer in m_meshRenderers)
        {
            // Null list entries are skipped, so stale inspector slots do not throw.
            if (renderer == null)
            {
                continue;
            }

            renderer.enabled = visible;
        }
    }

    // wrapper to enable animator and set target
    private void OnTriggerEnter(Collider other)
    {
        // Only objects tagged as the player trigger the show animation and the pickup target.
        // Other colliders are ignored on both enter and exit.
        if(!other.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        m_animator.SetTrigger(m_showVar);
        SetTarget(other);
        OnPickupEnter();
    }

    // wrapper to disable animator and remove target
    private void OnTriggerExit(Collider other)
    {
        if(!other.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        m_animator.SetTrigger(m_hideVar);
        ResetTarget(other);
    }
}
