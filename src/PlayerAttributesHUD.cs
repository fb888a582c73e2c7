using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read-only bars of one cop's saved attribute levels (health, speed, damage, clip size), shown
/// beside the cop on the selection screens. A saved level of N shows segments 0..N-1 as purchased,
/// as the attributes screen's bars do.
/// </summary>
public class PlayerAttributesHUD : MonoBehaviour
{
    /// <summary>
    /// The cop whose attributes are shown; when empty, the name of the attributes screen action
    /// under this HUD is used.
    /// </summary>
    public string m_playerName;

    public List<BarMaterials> m_healthBars = new List<BarMaterials>();
    public List<BarMaterials> m_speedBars = new List<BarMaterials>();
    public List<BarMaterials> m_damageBars = new List<BarMaterials>();
    public List<BarMaterials> m_clipSizeBars = new List<BarMaterials>();

    /// <summary>
    /// Reads the cop's saved levels and fills the bars; does nothing while there is no save data
    /// for the cop.
    /// </summary>
    public void UpdateAttributes()
    {
        if (string.IsNullOrEmpty(m_playerName))
        {
            return;
        }

        PlayerAttributeLevels attributes = SaveLoad.GetPlayerAttributes(m_playerName);
        if (attributes == null)
        {
            return;
        }

        SetBars(m_healthBars, attributes.GetLevel(Enums.PlayerAtrributeType.Health));
        SetBars(m_speedBars, attributes.GetLevel(Enums.PlayerAtrributeType.Speed));
        SetBars(m_damageBars, attributes.GetLevel(Enums.PlayerAtrributeType.Damage));
        SetBars(m_clipSizeBars, attributes.GetLevel(Enums.PlayerAtrributeType.ClipSize));
    }

    private void Awake()
    {
        if (string.IsNullOrEmpty(m_playerName))
        {
            // The HUD's menu item opens the attributes screen for this cop, so it names the cop.
            ActionShowAttributesScreen action = gameObject.GetComponentInChildrenIncludeInactive<ActionShowAttributesScreen>();
            if (action != null)
            {
                m_playerName = action.m_playerName;
            }
        }

        if (string.IsNullOrEmpty(m_playerName))
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Player Name", name);
        }
    }

    private static void SetBars(List<BarMaterials> bars, int level)
    {
        for (int i = 0; i < bars.Count; i++)
        {
            if (bars[i] == null)
            {
                continue;
            }

            bars[i].SetState(i < level ? BarMaterials.States.Purchased : BarMaterials.States.Normal);
        }
    }
}
