/*
 * Makes its collider a trigger. When a player-tagged collider with a PlayerWithGun enters, it
 * raises m_onEnter with this trigger's fixed m_direction and that player's ID.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerWithDirection : MonoBehaviour 
{
    public Enums.Direction m_direction;
    public delegate void OnEnter(Enums.Direction direction, Enums.CharacterID playerID);
    public event OnEnter m_onEnter = null;

    private Collider m_collider;

    private void Start()
    {
        m_collider = GetComponent<Collider>();
        if (m_collider != null)
        {
            m_collider.isTrigger = true;
        }
    }

    private void OnTriggerEnter(Collider other)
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

        // Entries that arrive with no subscriber are dropped.
        if(m_onEnter != null)
        {
            m_onEnter(m_direction, player.ID);
        }
    }
}
