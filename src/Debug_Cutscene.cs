using UnityEngine;

/// <summary>
/// Sets the debug flag and default save data on Awake so a cutscene can be played directly without
/// the menus.
/// </summary>
public class Debug_Cutscene : MonoBehaviour 
{
	public  static bool DEBUG = false;

	public string m_currentLevel;

	public bool m_musicOn = true;

	public bool m_soundEffectsOn = true;

	// Use this for initialization
	void Awake () 
	{
		// Initialise with default data
		// Enabled needs to happen more early that it would in Awake below
		DEBUG = true;
        SaveLoad.DEBUGONLY_InitialiseWithDefaultData();

		UtilsAudio.EnabledMusic 	= m_musicOn;
		UtilsAudio.EnabledSoundFX   = m_soundEffectsOn;
	
		// Falls back to a fixed level when none is set.
		GameManager.CurrentLevel =  string.IsNullOrEmpty(m_currentLevel) ? "SkyScraper_basement" : m_currentLevel;
    }
}
