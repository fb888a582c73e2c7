/*
 * Serializable set of per-event score values, some of them negative, plus multipliers for the
 * hardcore and nightmare difficulty modes.
 */
using System;

[Serializable]
public class ScoringAsset
{
    public int m_scorePerKill = 1000;
    public int m_scorePerCivilainKilled = -2000;
    public int m_scorePerArrest = 2000;
    public int m_scorePerLevelRestart = -50;
    public int m_scorePerCopDeath = -25;

    public int m_hardcoreMultiplier = 2;
    public int m_nightmareMultiplier = 4;
}
