/*
 * Plays the AudioSource on the same object and mutes it whenever UtilsAudio.EnabledSoundFX is off.
 * If the source has no clip, UtilsAudio supplies one by m_category. Start sets up and plays the
 * source the first time, and OnEnable replays it on later enables. OnSoundFXStateChanged brings
 * the mute back in line when the setting changes.
 */
using UnityEngine;

public class SoundFXItem : MonoBehaviour
{
    public AudioMusic.Category m_category;

    private AudioSource m_audioSource;

    public bool m_playOnAwake = true;

    public void OnSoundFXStateChanged()
    {
        if(m_audioSource != null)
            m_audioSource.mute = !UtilsAudio.EnabledSoundFX;
    }
    
    public bool IsAudible()
    {
        // With no source found, the item counts as inaudible.
        if (null == m_audioSource) return false;
        return !m_audioSource.mute;
    }

    public void SetAudible(bool bAudioSourceIsAudible)
    {
        if (null == m_audioSource) return;

        m_audioSource.mute = !bAudioSourceIsAudible;
    }

    void Start()
    {
        m_audioSource = GetComponent<AudioSource>();

        if (m_audioSource == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Audio Source", name);
            return;
        }

        if (m_audioSource.clip == null)
        {
            m_audioSource.clip = UtilsAudio.GetMusicClipByCategory(m_category);
        }

        m_audioSource.mute = !UtilsAudio.EnabledSoundFX;
        
        if (m_playOnAwake && m_audioSource.clip != null)
        {
            m_audioSource.Play();
        }
    }

    /// <summary>
    /// On the first enable, OnEnable runs before Start, so m_audioSource is still null and this
    /// returns. Start then does the first play. Later enables play from here without setting the
    /// mute again.
    /// </summary>
    void OnEnable()
    {
        if (m_audioSource == null)
        {
            return;
        }
        
        if (m_audioSource.clip == null)
        {
            m_audioSource.clip = UtilsAudio.GetMusicClipByCategory(m_category);
        }
        
        if (m_playOnAwake && m_audioSource.clip != null)
        {
            m_audioSource.Play();
        }
    }
}
