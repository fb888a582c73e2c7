using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that mutes multiple audiosources.
/// </summary>
public class ActionMuteAudioSources : ActionBase
{
	/// <summary>
	/// A lists of level audio, the audio to mute..
	/// </summary>
	public List<AudioSource> m_levelAudio = new List<AudioSource>();

	/// <summary>
	/// Execute the action.
	/// </summary>
	public override void Execute()
	{
		// Go through the list and mute the AudioSources.
		foreach(AudioSource audioSource in m_levelAudio)
		{
			if(audioSource == null)
			{
				continue;
			}
			audioSource.mute = true;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Warn the user if nothing has been assigned to this script.
		if(m_levelAudio.Count == 0)
		{
			// Empty list only logs; Execute then mutes nothing.
			Debug.LogError(string.Format("{0}::Error: no audio sources have been added to the list - {1}",GetType().Name,name));
		}
	}
}
