/*
 * Groups a weapon's clip-size attribute with three damage curves; GetDamageInfo picks the curve
 * for the damage type and returns its min, max and difference at a level.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAttributes
{
    public Attribute m_clipSize;

    public AttributeDamage m_damageOnPlayer;

    public AttributeDamage m_damageOnDestructibles;

    public AttributeDamage m_damageOnFractured;

    public WeaponAttributes() { }

    public void Initialise()
    {
        // Only the clip size is initialised here, and only when it is assigned.
        if (m_clipSize != null)
        {
            m_clipSize.Initialise();
        }
    }

    public void GetDamageInfo
    (
        out float min,
        out float max,
        out float diff,
        int level,
        UtilsWeapon.DamageType damageType,
        bool fullIncreaseRate)
    {
        // The outputs start at zero, so an unhandled damage type returns 0, 0 and 0.
        min = 0.0f;
        max = 0.0f;
        diff = 0.0f;
        switch(damageType)
        {
            case UtilsWeapon.DamageType.Character:
                m_damageOnPlayer.GetValueForLevel(out min, out max, out diff, level, fullIncreaseRate);
                break;
            case UtilsWeapon.DamageType.Destructible:
                m_damageOnDestructibles.GetValueForLevel(out min, out max, out diff, level, fullIncreaseRate);
                break;
            case UtilsWeapon.DamageType.Environment:
                m_damageOnFractured.GetValueForLevel(out min, out max, out diff, level, fullIncreaseRate);
                break;
            default:
                break;
        }
    }
}
