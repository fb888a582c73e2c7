/*
 * Waits for a living, unselected player character to enter this collider, then polls that
 * character's AI every frame until it reports reaching its target. At that point the stage
 * completes once: it sends events, stops the AI, hides the player manager's indicator and, 0.15
 * seconds later, runs every ActionBase gathered from this object in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class StageCheckAIReachedTarget : Trigger_Actions
{
    private bool m_completed = false;
    private PlayerWithGun m_player;
    private PlayerManager m_playerManager;

    protected override void ExecuteOnTriggerEnter(Collider other)
    {
        if (m_completed)
        {
            return;
        }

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

        if (player.IsSelected)
        {
            return;
        }

        // A later qualifying entry replaces the tracked player until the stage completes.
        m_player = player;
    }

    private void Awake()
    {
        m_playerManager = FindObjectOfType<PlayerManager>();
        if(m_playerManager == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
        }

        // The actions come from components on this same object and are gathered once.
        m_actions = new List<ActionBase>(GetComponents<ActionBase>());
        if (m_actions.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "Fail to find actions.", name);
        }
    }

    private void Update()
    {
        if (m_completed)
        {
            return;
        }

        if (m_player == null)
        {
            return;
        }

        if (m_player.AIHasReachedTarget())
        {
            // This is set first, so the trigger and all later frames ignore everything after
            // completion.
            m_completed = true;

            SendEvents();

            m_player.StopAI();

            if(m_playerManager != null)
            {
                m_playerManager.HideIndicator();
            }

            if(m_actions.Count > 0)
            {
                Invoke ("ExecuteAllActions", 0.15f);
            }
        }
    }

    private void ExecuteAllActions()
    {
        foreach (ActionBase action in m_actions)
        {
            action.Execute ();
        }
    }
}
