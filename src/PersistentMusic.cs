/*
 * Keeps a single music object alive across scene loads and destroys any later duplicates; it can
 * fade its AudioSource down and then destroy itself.
 */
using UnityEngine;

[RequireComponent( typeof( AudioSource ) )]
public class PersistentMusic : MonoBehaviour
{
	private static PersistentMusic m_music = null;

	private bool m_fade = false;

	private static AudioSource m_audioSource;
	private float m_fadeSpeed = 1.0f;

	/////

	public void FadeAndDestroy()
	{
		m_fade = true;
	}

	private void Awake()
	{
		if( m_music == null )
		{
			DontDestroyOnLoad( gameObject );
			m_music = this;

			m_audioSource = GetComponent< AudioSource >();
		}
		else
		{
			Destroy( gameObject );
		}
	}

	private void Update()
	{
		if( m_fade == false )
		{
			return;
		}

		// Runs every frame while fading; the object is destroyed only once FadeClip reports the
		// fade complete.
		bool fadeComplete = UtilsAudio.FadeClip( m_audioSource, FadeClips.FadeType.FadeDown, m_fadeSpeed );
		if( fadeComplete == true )
		{
			m_fade = false;
			Destroy( gameObject );
		}
	}
}
