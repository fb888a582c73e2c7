using UnityEngine;

/// <summary>
/// Action that toggles music or sound effects, saves the choice and refreshes the matching
/// indicator items.
/// </summary>
public class ActionSetMusicOnOff : ActionBase
{
	// -- Enums.
	public enum AudioType
	{
		Music,
		SoundFX,
		/// <summary>
		/// Subtitles has no branch, so that type does nothing.
		/// </summary>
		Subtitles
	}

	// -- Member Variables.
	public AudioType	m_audioType		= AudioType.Music;

	private MusicItem[]		m_musicItems;
	private SoundFXItem[]	m_soundFXItems;

	public override void Execute()
	{
		// -- Is the audio type music?
		if(AudioType.Music == m_audioType)
		{
			// -- Switch audio on or off.
			UtilsAudio.EnabledMusic = !UtilsAudio.EnabledMusic;
	
			// -- Save the option.
			SaveLoad.SaveMusicSettings();

			if(null != m_musicItems)
			{
				// -- Loop around the music items and update their visuals.
				foreach(MusicItem musicItem in m_musicItems)
				{
					musicItem.OnMusicStateChanged();
				}
			}
		}
		else if(AudioType.SoundFX == m_audioType)
		{
			// -- Switch audio on or off.
			UtilsAudio.EnabledSoundFX = !UtilsAudio.EnabledSoundFX;
			
			// -- Save the option.
			SaveLoad.SaveAudioSFXSettings();

			if(null != m_soundFXItems)
			{
				// -- Loop around the soundfx items and update their visuals.
				foreach(SoundFXItem soundFXItem in m_soundFXItems)
				{
					soundFXItem.OnSoundFXStateChanged();
				}
			}
		}
	}

	private void Awake()
	{
		if(AudioType.Music == m_audioType)
		{
			// Items are gathered once in Awake; items created later are not refreshed.
			m_musicItems = GameObject.FindObjectsOfType<MusicItem>();
		}
		else if(AudioType.SoundFX == m_audioType)
		{
			m_soundFXItems = GameObject.FindObjectsOfType<SoundFXItem>();
		}
	}
}
