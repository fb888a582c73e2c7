/*
 * One damage stage's sounds: a looping list and a single-shot list, each sampled at random through
 * UtilsAudio.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DestructibleStage
{
	public List<AudioClip> m_loopingClips = new List<AudioClip>();
	public List<AudioClip> m_singleClips = new List<AudioClip>();
	
	public AudioClip GetRandomLoopingClip()
	{
		return UtilsAudio.GetRandomAudioClip(m_loopingClips);
	}

    public AudioClip GetRandomSingleClip()
    {
        return UtilsAudio.GetRandomAudioClip(m_singleClips);
    }
}
