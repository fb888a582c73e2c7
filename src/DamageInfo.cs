using System;
using UnityEngine;

[Serializable]
public class DamageInfo
{
    // Complete empirical design.
    public float             m_minimumDamage;
    public float             m_maximumDamage;
    
    /// <summary>
    /// Cached, so it goes stale if min or max change until CalculateDamageRange runs again.
    /// </summary>
    private float            m_damageDifference;
    public float             DamageDifference
    {
        get { return m_damageDifference; }
    }

    /// <summary>
    /// With default fields min and max are zero, giving a difference of zero.
    /// </summary>
    public DamageInfo()
    {
        // Initialise difference
        CalculateDamageRange();
    }

    public void CalculateDamageRange()
    {
        m_damageDifference = GetDamageDifference(m_minimumDamage, m_maximumDamage);
    }

    public static float GetDamageDifference(float min, float max)
    {
        float diff = max - min;
        // Keeps the span non-negative; e.g. min 10, max 15 gives 5, and min
        // 5, max 20 gives 15.
        diff = Mathf.Max(diff, 0f);

        return diff;
    }
}
