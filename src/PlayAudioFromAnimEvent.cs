/*
 * Lets animation events start or stop a clip on an assigned audio source.
 */
using UnityEngine;

public class PlayAudioFromAnimEvent : MonoBehaviour
{
    public AudioSource m_audioSource;
	
	/// <summary>
	/// Each call replaces the clip and restarts playback. Nothing plays when the clip or source is
	/// missing or sound effects are disabled.
	/// </summary>
	public void PlayAudio(AudioClip clip)
	{
        if (clip == null || m_audioSource == null)
            return;

        if (!UtilsAudio.EnabledSoundFX)
            return;
		
		m_audioSource.clip = clip;
		m_audioSource.Play();
	}
	
	public void StopAudio()
	{
		if (m_audioSource != null)
			m_audioSource.Stop();
	}
	
	private void Awake()
	{		
		if (m_audioSource == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source", name);
		}
	}
}
