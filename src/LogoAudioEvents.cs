/*
 * Plays a logo intro clip on an assigned audio source when PlayIntro is called, if sound effects
 * are enabled.
 */
using UnityEngine;

public class LogoAudioEvents : MonoBehaviour
{
	public AudioClip m_introClip;
	public AudioSource m_audioSource;
	
	public void PlayIntro()
	{
		PlayClip(m_introClip);
	}
	
	public void PlayBack()
	{
		// Empty
	}
	
	private void Awake()
	{
		if (m_audioSource == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source", name);
		}
		if (m_introClip == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Intro Clip", name);
		}
	}
	
	/// <summary>
	/// A request for the clip that is already playing is ignored, so repeated calls do not restart
	/// it. Otherwise the source is stopped, given the new clip and played from the start.
	/// </summary>
	private	void PlayClip(AudioClip clip)
	{
        if (m_audioSource == null || clip == null)
            return;

        if (!UtilsAudio.EnabledSoundFX)
            return;

        // if the clip is already playing, then do nothing
        if(m_audioSource.isPlaying == true && (m_audioSource.clip == clip))
            return;

		// else
		m_audioSource.Stop();
		m_audioSource.clip = clip;
        m_audioSource.Play();
	}
}
