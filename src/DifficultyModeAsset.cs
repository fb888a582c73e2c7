/*
 * Serializable record pairing one difficulty mode with three materials and a string key.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyModeAsset
{
    public Enums.DifficultyModes m_mode;
    public Material m_active;
    public Material m_innactive;
    public Material m_detailed;
    public string m_modeKey;
}
