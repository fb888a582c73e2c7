/*
 * Fades every listed audio source up or down together. Fade starts the fade and sets its
 * direction, and Update then calls UtilsAudio.FadeClip on each source every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadeClips : MonoBehaviour
{
    public enum FadeType
    {
        FadeUp,
        FadeDown
    }
	
    public List<AudioSource> m_audioSources;
    private bool m_fade;
    public float m_speed = 1.0f;
    private FadeType m_fadeType = FadeType.FadeDown;

    public void Fade(FadeType fadeType)
    {
        m_fade = true;
        m_fadeType = fadeType;
    }
	
	private void Awake()
	{
		if (m_audioSources.Count == 0)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "No audio clips have been added to the list.", name);
			
		}
	}

    /// <summary>
    /// Nothing in this class clears m_fade. After the first Fade call, FadeClip runs on every
    /// source every frame, and a later Fade call only changes the direction.
    /// </summary>
    private void Update()
    {
        if (!m_fade)
            return;
		foreach(AudioSource audioSource in m_audioSources)
		{
        	UtilsAudio.FadeClip(audioSource, m_fadeType, m_speed);
		}
    }
}
