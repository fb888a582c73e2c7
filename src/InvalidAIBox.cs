/*
 * When the player enters or stays inside this trigger, moves them to a set point. Stay checks
 * pause for two seconds after each move so the push is not repeated every physics step.
 */
using UnityEngine;

public class InvalidAIBox : MonoBehaviour
{
    public Transform m_validPositionToMovePlayerAI;
    /// <summary>
    /// False by default, so only OnTriggerEnter can push until a first push has scheduled the
    /// re-enable.
    /// </summary>
    private bool m_checkTriggerStay;

    private void OnDestroy()
    {
        CancelInvoke();
    }

    private void ForcePlayerPosition(Collider collision)
    {
        if (m_validPositionToMovePlayerAI == null)
        {
            // no valid position
            return;
        }

        if (!collision.CompareTag(UtilsGame.m_playerTag))
        {
            // Not player
            return;
        }

        PlayerWithGun player = collision.GetComponent<PlayerWithGun>();

        if (player == null)
        {
            // Not player script, odd
            return;
        }

        // The flag is cleared before the move and switched back on by name after 2 seconds;
        // renaming EnableStayTriggerCheck would break that string-based Invoke.
        m_checkTriggerStay = false;

        player.ForceMoveToPoint(m_validPositionToMovePlayerAI.position);

        // prevent spamming
        Invoke("EnableStayTriggerCheck", 2);
    }

    private void OnTriggerEnter(Collider collision)
    {
        ForcePlayerPosition(collision);
    }

    private void OnTriggerStay(Collider collision)
    {
        if (!m_checkTriggerStay)
        {
            return;
        }

        ForcePlayerPosition(collision);
    }

    private void EnableStayTriggerCheck()
    {
        m_checkTriggerStay = true;
    }
}
