/*
 * Switches which destructible groups are enabled as players pass between two directional triggers.
 * Each trigger reports its direction. Once both directions have been seen, their order decides
 * whether the next groups are enabled and the previous ones disabled, or the reverse, and the
 * crossing player's ID is recorded or dropped. Selecting a character through the PlayerManager
 * reapplies this state for that character.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerFracturedChunks : MonoBehaviour 
{
    public TriggerWithDirection m_frontCollider;
    public TriggerWithDirection m_backCollider;

    public List<BaseDestructibleGroup> m_nextGroups;
    public List<BaseDestructibleGroup> m_previousGroups;

    private Collider m_collider;
    /// <summary>
    /// With m_enable false, the two operations swap roles: EnableFront disables the next groups and
    /// enables the previous ones.
    /// </summary>
    public bool m_enable = true;
    private List<Enums.CharacterID> m_playerIDs = new List<Enums.CharacterID>();
    private List<Enums.Direction> m_directions = new List<Enums.Direction>();

    /// <summary>
    /// This must be called by other code; without it, character selection never reapplies the
    /// groups.
    /// </summary>
    public void InitialiseDelegate(PlayerManager manager)
    {
        if (manager != null)
        {
            manager.m_onNewCharacterSelected += Handlem_OnNewCharacterSelected;
        }
    }

    private void Start()
    {
        m_collider = GetComponent<Collider>();
        if (m_collider != null)
        {
            m_collider.isTrigger = true;
        }

        if(m_frontCollider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Front Collider", name);
        }
        else
        {
            m_frontCollider.m_onEnter += OnTriggerEnterEvent;
        }

        if (m_backCollider == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Back Collider", name);
        }
        else
        {
            m_backCollider.m_onEnter += OnTriggerEnterEvent;
        }

        if (m_nextGroups == null || m_nextGroups.Count == 0)
        {
            UtilsErrors.ThrowError(GetType().Name, "Next Groups list is null or empty.", name);
        }
    }

    private void SetEnableGroup(bool enable, List<BaseDestructibleGroup> groups)
    {
        if (groups == null || groups.Count == 0)
        {
            return;
        }

        foreach(BaseDestructibleGroup group in groups)
        {
            if (group != null)
            {
                group.SetEnabledGroup(enable);
            }
        }
    }

    private void OnTriggerEnterEvent(Enums.Direction direction, Enums.CharacterID playerID)
    {
        // A repeated direction is ignored, so entering the same side again does not complete a
        // pair.
        if (m_directions.Contains(direction))
        {
            return;
        }

        m_directions.Add(direction);

        if (m_directions.Count == 2)
        {
            // Back then Front enables the next groups and records the ID of the player whose entry
            // completed the pair. Front then Back resets the groups and drops that ID.
            if (m_directions[0] == Enums.Direction.Back)
            {
                EnableFront();

                if (!m_playerIDs.Contains(playerID))
                {
                    m_playerIDs.Add(playerID);
                }
            }
            else
            {
                Reset();

                if (m_playerIDs.Contains(playerID))
                {
                    m_playerIDs.Remove(playerID);
                }
            }

            // The list is cleared so the next two entries are judged afresh. Directions from all
            // players share this one list.
            m_directions.Clear();
        }
    }

    private void EnableFront()
    {
        SetEnableGroup(m_enable, m_nextGroups);
        SetEnableGroup(!m_enable, m_previousGroups);
    }

    private void Reset()
    {
        SetEnableGroup(!m_enable, m_nextGroups);
        SetEnableGroup(m_enable, m_previousGroups);
    }

    private void Handlem_OnNewCharacterSelected (Enums.CharacterID ID, bool selected)
    {
        if (!selected)
        {
            return;
        }

        if (m_playerIDs.Count == 0)
        {
            return;
        }

        // When as many IDs are recorded as GameManager.MaxCharacters, the groups stay as they are.
        if(m_playerIDs.Count == GameManager.MaxCharacters)
        {
            return;
        }

        if (!m_playerIDs.Contains(ID))
        {
            Reset();
        }
        else
        {
            Reset();
            EnableFront();
        }
    }
}
