/*
 * Holds the player's upgrade levels for health, speed, damage and clip size, plus one ownership
 * and equipped record per weapon type. Levels start at 1 and change by one through
 * IncreaseAttribute and DecreaseAttribute. The value methods turn a level into a number via the
 * shared PlayerAttributes or a weapon's WeaponAttributes. Clone and Copy move state between
 * instances. Equipping goes through WeaponAttributeLevel.IsEquipped, which refuses to equip an
 * unowned weapon, so ownership has to be set before the equipped flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerAttributeLevels
{
    public int m_healthLevel = 1;

    public int m_speedLevel = 1;

    public int m_damageLevel = 1;

    public int m_clipSizeLevel = 1;

    public List<WeaponAttributeLevel> m_weaponLevels = new List <WeaponAttributeLevel>();

    /// <summary>
    /// Builds the weapon list from every enum value except None and Melee, and the FindIndex check
    /// keeps a single record per type. The pistol starts owned and equipped, set on the fields
    /// directly.
    /// </summary>
    public PlayerAttributeLevels()
    {
        foreach(Enums.WeaponTypes weaponType in Enum.GetValues(typeof(Enums.WeaponTypes)))
        {
            if (weaponType == Enums.WeaponTypes.None ||
                weaponType == Enums.WeaponTypes.Melee)
            {
                continue;
            }

            // Check any existing weapon attribute levels.
            int index = m_weaponLevels.FindIndex(item => item.WeaponType == weaponType);
            if (index != -1)
            {
                // No work required. Weapon already accounted for.
                continue;
            }

            // Create weapon and add it to the list.
            WeaponAttributeLevel weapon = new WeaponAttributeLevel();
            weapon.WeaponType = weaponType;
            if (weaponType == Enums.WeaponTypes.Pistol)
            {
                // Player always starts with a pistol.
                weapon.m_isOwned = true;
                weapon.m_equipped = true;
            }

            m_weaponLevels.Add(weapon);
        }
    }

    public void IncreaseAttribute(Enums.PlayerAtrributeType attributeType)
    {
        SetAttribute(attributeType, 1);
    }

    public void DecreaseAttribute(Enums.PlayerAtrributeType attributeType)
    {
        SetAttribute(attributeType, -1);
    }

    /// <summary>
    /// An unknown type logs an error and returns 1, the starting level.
    /// </summary>
    public int GetLevel(Enums.PlayerAtrributeType attributeType)
    {
        switch (attributeType)
        {
            case Enums.PlayerAtrributeType.Damage:
                return m_damageLevel;
            case Enums.PlayerAtrributeType.Health:
                return m_healthLevel;
            case Enums.PlayerAtrributeType.Speed:
                return m_speedLevel;
            case Enums.PlayerAtrributeType.ClipSize:
                return m_clipSizeLevel;
            default:
                Debug.LogError(string.Format("{0} - Failed to get attribute level. Invalid attribute type. {1}", GetType().Name, attributeType));
                return 1;
        }
    }

    /// <summary>
    /// The new instance already holds the constructor's default weapon list, so only types present
    /// there get their flags copied, and extra records in this list are dropped. Ownership is
    /// copied before the equipped flag because the IsEquipped setter ignores true on an unowned
    /// weapon.
    /// </summary>
    public PlayerAttributeLevels Clone()
    {
        PlayerAttributeLevels clone = new PlayerAttributeLevels();

        // Set main attributes.
        clone.m_damageLevel = m_damageLevel;
        clone.m_healthLevel = m_healthLevel;
        clone.m_speedLevel = m_speedLevel;
        clone.m_clipSizeLevel = m_clipSizeLevel;

        // Set weapon attributes.
        // Clone requried weapon attributes.
        foreach(WeaponAttributeLevel currWeaponLevel in m_weaponLevels)
        {
            foreach(WeaponAttributeLevel cloneWeaponLevel in clone.m_weaponLevels)
            {
                if (cloneWeaponLevel.WeaponType == currWeaponLevel.WeaponType)
                {
                    cloneWeaponLevel.IsOwned = currWeaponLevel.IsOwned;
                    cloneWeaponLevel.IsEquipped = currWeaponLevel.IsEquipped;
                    break;
                }
            }
        }

        return clone;
    }

    /// <summary>
    /// A null source is ignored. Missing weapon records are appended and existing ones updated, but
    /// WeaponAttributeLevel.Copy takes only type and ownership, so the equipped flags come from the
    /// final SetIsEquipped call. For example, if the source has nothing equipped,
    /// GetEquippedWeaponType gives None and SetIsEquipped(None) clears every flag, unless a None
    /// record exists.
    /// </summary>
    public void Copy(PlayerAttributeLevels attributes)
    {        
        if (attributes == null)
        {
            return;
        }

        // Copy main attributes.
        m_damageLevel = attributes.m_damageLevel;
        m_healthLevel = attributes.m_healthLevel;
        m_speedLevel = attributes.m_speedLevel;
        m_clipSizeLevel = attributes.m_clipSizeLevel;

        // Copy weapon attributes over.
        // Add any missing weapons.
        foreach(WeaponAttributeLevel item in attributes.m_weaponLevels)
        {
            // Check if weapon is in list.
            int index = m_weaponLevels.FindIndex(weapon => weapon.WeaponType == item.WeaponType);
            if (index == -1)
            {
                // Weapon not in list. Add it.
                WeaponAttributeLevel newWeaponInstance = new WeaponAttributeLevel();
                newWeaponInstance.Copy(item);
                m_weaponLevels.Add(newWeaponInstance);
            }
            else
            {
                // Copy weapon instance over.
                m_weaponLevels[index].Copy(item);
            }
        }

        // Set equipped weapon.
        SetIsEquipped(attributes.GetEquippedWeaponType());
    }

    /// <summary>
    /// Returns 0 when no PlayerAttributes are configured; otherwise returns the health value for
    /// m_healthLevel at the chosen rate.
    /// </summary>
    public float GetHealthLevelValue(bool fullIncreaseRate)
    {
        PlayerAttributes attributes = UtilsGame.GetPlayerAttributes();
        if (attributes == null)
        {
            return 0.0f;
        }

        return attributes.GetHealthValueForLevel(m_healthLevel, fullIncreaseRate);
    }

    /// <summary>
    /// Follows the same pattern as health, returning 0 without PlayerAttributes.
    /// </summary>
    public float GetSpeedLevelValue(bool fullIncreaseRate)
    {
        PlayerAttributes attributes = UtilsGame.GetPlayerAttributes();
        if (attributes == null)
        {
            return 0.0f;
        }

        return attributes.GetSpeedValueForLevel(m_speedLevel, fullIncreaseRate);
    }

    /// <summary>
    /// The result is the weapon's clip-size attribute read at the shared m_clipSizeLevel. When
    /// UtilsWeapon has no data for the type, it returns 1.0, meaning 100%.
    /// </summary>
    public float GetWeaponValueForLevel(Enums.WeaponTypes weaponType, bool fullIncreaseRate)
    {
        WeaponAttributes attributes = GetWeaponAttributes(weaponType);
        if (attributes == null)
        {
            // Return 100% if the attributes are not setup.
            return 1.0f;
        }

        if (fullIncreaseRate)
        {
            return attributes.m_clipSize.GetValueForLevel(m_clipSizeLevel);
        }

        return attributes.m_clipSize.GetValueForLevelHalfIncreaseRate(m_clipSizeLevel);
    }

    /// <summary>
    /// The first record of the type decides, and a type with no record counts as not owned.
    /// </summary>
    public bool IsWeaponOwned(Enums.WeaponTypes weaponType)
    {
        foreach(WeaponAttributeLevel weapon in m_weaponLevels)
        {
            if (weapon.WeaponType != weaponType)
            {
                continue;
            }

            return weapon.m_isOwned;
        }

        return false;
    }

    /// <summary>
    /// As with ownership, the first matching record decides, and a missing type returns false.
    /// </summary>
    public bool IsEquipped(Enums.WeaponTypes weaponType)
    {
        foreach(WeaponAttributeLevel weapon in m_weaponLevels)
        {
            if (weapon.WeaponType != weaponType)
            {
                continue;
            }

            return weapon.m_equipped;
        }

        return false;
    }

    /// <summary>
    /// Updates every record of the type and leaves its equipped flag as it was.
    /// </summary>
    public void SetWeaponIsOwned(bool owned, Enums.WeaponTypes weaponType)
    {
        foreach(WeaponAttributeLevel itemWeapon in m_weaponLevels)
        {
            if (itemWeapon == null)
            {
                continue;
            }

            if  (itemWeapon.WeaponType != weaponType)
            {
                continue;
            }

            itemWeapon.m_isOwned = owned;
        }
    }

    /// <summary>
    /// Returns the first equipped record in list order, or None when nothing is equipped.
    /// </summary>
    public Enums.WeaponTypes GetEquippedWeaponType()
    {
        foreach(WeaponAttributeLevel itemWeapon in m_weaponLevels)
        {
            if (itemWeapon == null)
            {
                continue;
            }

            if (itemWeapon.IsEquipped)
            {
                return itemWeapon.WeaponType;
            }
        }

        return Enums.WeaponTypes.None;
    }

    /// <summary>
    /// Makes equipping exclusive by clearing every other record. The target becomes equipped only
    /// if it is owned, so asking for a type whose m_isOwned is false leaves nothing equipped.
    /// </summary>
    public void SetIsEquipped(Enums.WeaponTypes weaponType)
    {
        foreach(WeaponAttributeLevel itemWeapon in m_weaponLevels)
        {
            if (itemWeapon == null)
            {
                continue;
            }

            if  (itemWeapon.WeaponType != weaponType)
            {
                itemWeapon.IsEquipped = false;
                continue;
            }

            itemWeapon.IsEquipped = true;
        }
    }

    /// <summary>
    /// Adds the value without clamping; for example, DecreaseAttribute on a level of 1 gives 0.
    /// MaxNoofLevels is not consulted here, and an unknown type only logs an error.
    /// </summary>
    private void SetAttribute(Enums.PlayerAtrributeType attributeType, int value)
    {
        switch (attributeType)
        {
            case Enums.PlayerAtrributeType.Damage:
                m_damageLevel += value;
                break;
            case Enums.PlayerAtrributeType.Health:
                m_healthLevel += value;
                break;
            case Enums.PlayerAtrributeType.Speed:
                m_speedLevel += value;
                break;
            case Enums.PlayerAtrributeType.ClipSize:
                m_clipSizeLevel += value;
                break;
            default:
                Debug.LogError(string.Format("{0} - Failed to get attribute level. Invalid attribute type. {1}", GetType().Name, attributeType));
                break;
        }
    }

    /// <summary>
    /// Returns null when UtilsWeapon has no damage entry for the type.
    /// </summary>
    private WeaponAttributes GetWeaponAttributes(Enums.WeaponTypes weaponType)
    {
        WeaponDamage weapon;
        if (!UtilsWeapon.GetWeponDamage(out weapon, weaponType))
        {
            return null;
        }
        return weapon.m_attributes;
    }

    /// <summary>
    /// Nothing in this class checks levels against this bound.
    /// </summary>
    public static readonly int MaxNoofLevels = 20;
}
