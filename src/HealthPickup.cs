/*
 * Shows a pickup's prompt when a player-tagged collider enters its trigger and hides it on exit.
 * Once PlayerManager reports player setup, it sets the health it grants from the difficulty and
 * the players' average health. Its mesh renderers can be switched on at once or after a delay
 * polled in Update. Health stays 0 until that setup event fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Could be independant pickup script handling man hit from base with a timer, but kept for ease
[RequireComponent(typeof(BoxCollider))]
public class HealthPickup : BasePickup
{
    public Animator                 m_animator;
    public List<MeshRenderer>       m_meshRenderers             = new List<MeshRenderer>();
    public Enums.HealthPickupTypes  m_healthPickupType;

    /// <summary>
    /// The trigger parameter hashes are computed once and shared by all instances.
    /// </summary>
    private static readonly int     m_showVar                   = Animator.StringToHash("Show");
    private static readonly int     m_hideVar                   = Animator.StringToHash("Hide");

    private bool                    m_enabledTimer;
    private float                   m_timer;
    private float                   m_visibilityDelay;
    private PlayerManager           m_playerManager;

    public float                    Health { get; set; }

    /// <summary>
    /// A delay of zero or less shows the renderers at once; otherwise Update turns them on after
    /// the delay. Hiding goes only through SetVisible(false).
    /// </summary>
    public void SetVisibleAfter(float seconds)
    {
        if(seconds <= 0)
        {
            SetRenderersVisibility(true);
            return;
        }

        m_timer = Time.time;
        m_visibilityDelay = seconds;
        m_enabledTimer = true;
    }

    public override void SetVisible(bool visible)
    {
        SetRenderersVisibility(visible);
    }

    private void Awake ()
    {
        // Any type other than HealthPack maps to SurvivorPack.
        m_pickupType = (m_healthPickupType == Enums.HealthPickupTypes.HealthPack) ? Enums.PickupType.HealthPack : Enums.PickupType.SurvivorPack;

        // Init pickup
        RegisterInput();

        // Ensure component has been setup correctly
        if(m_animator == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Animator", name);
        }
        if(m_meshRenderers.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "No mesh renderers have been added to the list.", name);
        }

        // Setup Health packs health based on the current difficulity mode and the health of the players
        m_playerManager = GameObject.FindObjectOfType<PlayerManager>();

        // Without a PlayerManager in the scene the handler is never attached and Health stays 0.
        if(m_playerManager != null)
        {
            m_playerManager.m_onPlayersSetup += HandleOnPlayersSetup;
        }

        Health = 0;
    }

    private void HandleOnPlayersSetup(float healthAverage)
    {
        // A difficulty mode not listed below leaves the percentage at 0, which gives no health.
        float healthPercentageToGive = 0;

        switch (GameManager.CurrentDifficultyMode)
        {
            case Enums.DifficultyModes.Normal:

                healthPercentageToGive = UnityEngine.Random.Range(40.0f, 50.0f);
                break;

            case Enums.DifficultyModes.Hardcore:

                healthPercentageToGive = UnityEngine.Random.Range(30.0f, 40.0f);
                break;

            case Enums.DifficultyModes.Nightmare:

                healthPercentageToGive = UnityEngine.Random.Range(10.0f, 20.0f);
                break;
        }

        // Example: Normal rolls a value from 40 to 50, say 45, and an average of 200 gives 90; the
        // clamp keeps the result between 0 and the average.
        Health = Mathf.Clamp((healthPercentageToGive * healthAverage) / 100.0f, 0, healthAverage);
    }

    private void Update()
    {
        if(!m_enabledTimer)
        {
            return;
        }

        float diff = Time.time - m_timer;

        if(diff >= m_visibilityDelay)
        {
            SetRenderersVisibility(true);
            m_enabledTimer = false;
        }
    }
    private void SetRenderersVisibility(bool visible)
    {
        foreach (MeshRenderer renderer in m_meshRenderers)
        {
            if (renderer == null)
            {
                continue;
            }

            renderer.enabled = visible;
        }
    }

    private void OnTriggerEnter(Collider other)
    {        
        // Only player-tagged colliders start the show animation and target setup; exit mirrors
        // this with the hide trigger and ResetTarget.
        if (!other.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        // Play animation to show text
        m_animator.SetTrigger(m_showVar);

        // Setup target/screen text
        SetTarget(other);

        OnPickupEnter();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag(UtilsGame.m_playerTag))
        {
            return;
        }

        // Hide animation
        m_animator.SetTrigger(m_hideVar);

        // Hide screen text
        ResetTarget(other);
    }
}
