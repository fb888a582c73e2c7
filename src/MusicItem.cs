/*
 * Plays level music on the same object's AudioSource. The mute state follows the global music
 * setting or an explicit audible flag.
 */
using UnityEngine;

public class MusicItem : MonoBehaviour
{
    public AudioMusic.Category m_musicCategory;
    private AudioSource m_audioSource;
    public bool m_playOnAwake = true;
	
	public void OnMusicStateChanged()
	{
		if(null != m_audioSource)
		{
			m_audioSource.mute = !UtilsAudio.EnabledMusic;
		}
	}

	public bool IsAudible()
	{
		if(null == m_audioSource) return false;
		return !m_audioSource.mute;
	}

	public void SetAudible(bool bAudioSourceIsAudible)
	{
		if(null != m_audioSource)
		{
			m_audioSource.mute = !bAudioSourceIsAudible;
		}
	}
	
    /// <summary>
    /// The source is only fetched here in Start. Before Start runs, the other methods find
    /// m_audioSource null and do nothing, and IsAudible returns false.
    /// </summary>
    private void Start()
    {
        m_audioSource = GetComponent<AudioSource>();
        if (m_audioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source", name);
            return;
        }
        // A clip set on the AudioSource is kept. Only an empty source is filled from the music
        // category.
        if (m_audioSource.clip == null)
        {
            m_audioSource.clip = UtilsAudio.GetMusicClipByCategory(m_musicCategory);
        }

        m_audioSource.mute = !UtilsAudio.EnabledMusic;
        if (m_playOnAwake)
            m_audioSource.Play();

    }
}
