using UnityEngine;

public class ActionButtonMaterialOnOff:ActionBase
{
	// Script handles.
	public ActionSetMusicOnOff.AudioType m_audioType;
	
	// Objects for each state.
	public MaterialSwapHelper m_onObject;
	public MaterialSwapHelper m_offObject;
	
	private GameMenuItem m_menuItem;
	private MaterialSwapHelper[] m_materialsOn;
	private MaterialSwapHelper[] m_materialsOff;
	
	public override void Execute()
	{
		if(m_menuItem == null)
		{
			return;
		}
		
		if(m_onObject == null || m_offObject == null)
		{
			return;
		}
		
		// Determine state.
		bool on = false;
		if(m_audioType == ActionSetMusicOnOff.AudioType.Music)
		{
			on = UtilsAudio.EnabledMusic;
		}
		else if(m_audioType == ActionSetMusicOnOff.AudioType.SoundFX)
		{
			on = UtilsAudio.EnabledSoundFX;
		}
		else if(m_audioType == ActionSetMusicOnOff.AudioType.Subtitles)
		{
			on = UtilsAudio.EnabledSubtitles;
		}

		// The swapped material set decides how the menu item highlights, so it must change
		// together with which object is shown.
		if(on)
		{
			// On = custom button material mode.
			m_menuItem.m_materialSwaps = m_materialsOn;
			m_onObject.gameObject.SetActive(true);
			m_offObject.gameObject.SetActive(false);
		}
		else
		{
			// Off = default mode.
			m_menuItem.m_materialSwaps = m_materialsOff;
			m_onObject.gameObject.SetActive(false);
			m_offObject.gameObject.SetActive(true);
		}
	}

	void Start()
	{
		// Get dependencies.
		m_menuItem = GetComponent<GameMenuItem>();
		if(m_menuItem == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Menu Item", name);
		}

		if(m_onObject == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "On object", name);
		}
		else
		{
			// Single-item arrays are built once here and reused on every toggle.
			m_materialsOn = new MaterialSwapHelper[] { m_onObject, };
		}

		if(m_offObject == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Off object", name);
		}
		else
		{
			m_materialsOff = new MaterialSwapHelper[] { m_offObject, };
		}

		// Runs once at start so the button shows the current audio setting before any press.
		Execute();
	}
}
