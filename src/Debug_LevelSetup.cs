/*
 * Holds debug settings for a level, set in the Inspector: level and section names, the two
 * playable characters, each player's attribute levels and starting weapon, infinite ammo, and
 * audio and subtitle toggles. The static fields sit beside matching instance fields, so shared
 * values can be read without a reference to the component.
 */
using UnityEngine;
using System;

[Serializable]
public class DebugPlayerAttributeLevels
{
    /// <summary>
    /// Range limits each Inspector slider to levels 1 through 20, and every level defaults to 1.
    /// </summary>
    [Range(1, 20)]
    public int m_healthLevel = 1;

    [Range(1, 20)]
    public int m_damageLevel = 1;

    [Range(1, 20)]
    public int m_speedLevel = 1;

    [Range(1, 20)]
    public int m_clipLevel = 1;
}

public class Debug_LevelSetup : MonoBehaviour 
{
    public enum DEBUGCharacters
    {
        Borland,
        Green,
        Murphy,
        Katsuo,
        Kowalski,
        Williams
    }


    public static bool DEBUG = false;

    public string m_currentLevel;
    public string m_currentSection;


	public static bool InfiniteAmmo;
	public bool m_infiniteAmmo;

    /// <summary>
    /// The defaults pick two different characters for player one and player two.
    /// </summary>
    public DEBUGCharacters m_CopOne = DEBUGCharacters.Kowalski;
    public DEBUGCharacters m_CopTwo = DEBUGCharacters.Murphy;

    public static DebugPlayerAttributeLevels PlayerOneAttributes;
    public static DebugPlayerAttributeLevels PlayerTwoAttributes;

    public DebugPlayerAttributeLevels m_playerOneAttributes = new DebugPlayerAttributeLevels();
    public DebugPlayerAttributeLevels m_playerTwoAttributes = new DebugPlayerAttributeLevels();

    public Enums.WeaponTypes m_playerOneWeapon;
    public Enums.WeaponTypes m_playerTwoWeapon;

    public bool m_musicOn = true;

	public bool m_soundEffectsOn = true;

	public bool m_subtitlesOn = true;
}
