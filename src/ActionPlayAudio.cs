using UnityEngine;

public class ActionPlayAudio:ActionBase
{
	public bool m_play = true;
	
	/// <summary>
	/// Replaced by the Inspector-assigned source.
	/// </summary>
	public AudioSource m_audioSource = new AudioSource();
	
	public override void Execute()
	{
		//  Are audio effects enabled?
		if(!UtilsAudio.EnabledSoundFX)
		{
			return;
		}
		
		if(m_audioSource == null)
		{
			return;
		}
		
		if(m_play)
		{
			// Play the sound.
			m_audioSource.Play();
		}
		else
		{
			m_audioSource.Stop();
		}
	}
	
	void Awake()
	{
		if(m_audioSource == null)
		{
			Debug.LogError(string.Format("{0}::Error: Invalid audio source - {1}",GetType().Name,name));
		}
	}
}
