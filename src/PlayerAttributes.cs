/*
 * Holds the speed and health Attribute curves and, on each call, chooses the full or half
 * increase-rate lookup for a level; Initialise forwards to both attributes.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAttributes
{
    public Attribute m_speed = new Attribute();

    public Attribute m_health = new Attribute();

    public PlayerAttributes() { }

    public void Initialise()
    {
        m_speed.Initialise();
        m_health.Initialise();
    }

    public float GetSpeedValueForLevel(int level, bool fullIncreaseRate)
    {
        if (fullIncreaseRate)
        {
            return m_speed.GetValueForLevel(level);
        }

        return m_speed.GetValueForLevelHalfIncreaseRate(level);
    }

    public float GetHealthValueForLevel(int level, bool fullIncreaseRate)
    {
        if (fullIncreaseRate)
        {
            return m_health.GetValueForLevel(level);
        }

        return m_health.GetValueForLevelHalfIncreaseRate(level);
    }
}
