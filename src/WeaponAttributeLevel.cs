/*
 * Tracks one weapon's type, ownership and equipped state; equipping requires ownership, and the
 * non-serialized m_name mirrors the type's name.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAttributeLevel
{
    [NonSerialized]
    public string m_name;

    public bool m_isOwned = false;
    public bool m_equipped = false;

    [HideInInspector] public Enums.WeaponTypes m_weaponType = Enums.WeaponTypes.None;

    public WeaponAttributeLevel() { }

    public Enums.WeaponTypes WeaponType
    {
        get
        {
            return m_weaponType;
        }
        set
        {
            m_weaponType = value;
            // Keeps m_name in step with the type; writing m_weaponType directly, as Copy does,
            // skips this.
            m_name = WeaponType.ToString();
        }
    }

    public bool IsOwned
    {
        get
        {
            return m_isOwned;
        }
        set
        {
            m_isOwned = value;
        }
    }

    public bool IsEquipped
    {
        get
        {
            return m_equipped;            
        }
        set
        {
            bool equipped = value;
            // Silently ignores equipping an unowned weapon, while unequipping always succeeds.
            if (!m_isOwned && equipped)
            {
                // Can't equip weapontype because its not owned.
                return;
            }
            m_equipped = equipped;
        }
    }

    public WeaponAttributeLevel Clone()
    {
        return new WeaponAttributeLevel()
        {
            WeaponType = m_weaponType,
            m_isOwned = this.m_isOwned,
            m_equipped = this.m_equipped,
        };
    }

    /// <summary>
    /// Copies the type and ownership only; m_equipped and m_name keep their old values.
    /// </summary>
    public void Copy(WeaponAttributeLevel item)
    {
        if (item == null)
        {
            return;
        }

        m_weaponType = item.m_weaponType;
        m_isOwned = item.m_isOwned;
    }
}
