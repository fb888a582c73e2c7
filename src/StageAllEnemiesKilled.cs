/*
 * Completes when the assigned PlayerManager reports that all enemies are killed. Awake subscribes
 * and runs the base setup, and Start shows this stage on the HUD.
 */
using UnityEngine;

public class StageAllEnemiesKilled : StageBase
{
    public PlayerManager m_playerManager;

    private void Awake()
    {
        if (m_playerManager == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
        }
        else
        {
            // Without a PlayerManager no subscription is made, so this stage never completes
            // through this handler.
            m_playerManager.m_onAllEnemiesKilled += HandleOnAllEnemiesKilled;
        }

        InitialiseOnAwake();
    }

    private void Start()
    {
        SetHudActive();
    }

    private void HandleOnAllEnemiesKilled()
    {
        TriggerCompleted();
    }
}
