/*
 * Listens to a linked TriggerSendEventOnEnter and, on the first entry, calls the enemies manager's
 * CallEnemies with m_excludeGroup and the entering player. It also subscribes to that player's
 * death. When the player dies, it calls CallEnemies again with whichever player is nearest to this
 * object.
 */
using UnityEngine;

public class TriggerCallRemainingEnemies : MonoBehaviour
{
    public TriggerSendEventOnEnter m_trigger;
    public EnemiesGroup m_excludeGroup;

    private PlayerManager m_playerManager;

    private void OnDestroy()
    {
        if (m_trigger != null)
        {
            m_trigger.m_onTriggerEnterEvent -= HandleOnTriggerEnterEvent;
        }
    }

    private void Awake()
    {
        if (m_trigger == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Trigger Send Event On Enter script", name);
        }
        else
        {
            m_trigger.m_onTriggerEnterEvent += HandleOnTriggerEnterEvent;
        }

        m_playerManager = FindObjectOfType<PlayerManager>();
        if (m_playerManager == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Player Manager", name);
        }
    }

    private void HandleOnTriggerEnterEvent(Collider other)
    {
        // The collider is disabled before any check, so the trigger fires once even when no
        // manager or PlayerWithGun is found.
        m_trigger.DisableCollider();

        if (m_playerManager == null)
        {
            return;
        }

        PlayerWithGun player = other.GetComponent<PlayerWithGun>();
        if (player == null)
        {
            return;
        }

        player.m_onDeath += HandleOnDeath;

        m_playerManager.m_enemiesManager.CallEnemies(m_excludeGroup, player);
    }

    private void HandleOnDeath(BaseCharacter character)
    {
        // The dead character passed in is ignored; the new target is chosen by distance from this
        // object.
        PlayerWithGun player = m_playerManager.GetNearestPlayer(transform.position);
        if(player == null)
        {
            return;
        }

        m_playerManager.m_enemiesManager.CallEnemies(m_excludeGroup, player);
    }
}
