// Stands in for the engine's UnityEngine.AudioSource (nothing is heard: playing lasts the clip's length on Time.time).
namespace UnityEngine
{
    /// <summary>Plays clips: "playing" from Play until Stop or until the clip's length has passed (looping never ends).</summary>
    public class AudioSource : Behaviour
    {
        private AudioClip m_clip;
        private float m_volume = 1f;
        private bool m_mute;
        private bool m_loop;
        private bool m_playOnAwake = true;
        private bool m_playing;
        private float m_playStart;
        private float m_oneShotEnd = float.NegativeInfinity;

        /// <summary>The clip Play plays; changing it stops playback.</summary>
        public AudioClip clip
        {
            get
            {
                return m_clip;
            }
            set
            {
                if (m_clip != value)
                {
                    m_playing = false;
                }
                m_clip = value;
            }
        }

        /// <summary>Volume, 0..1.</summary>
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }

        /// <summary>Silences the source without stopping it.</summary>
        public bool mute { get { return m_mute; } set { m_mute = value; } }

        /// <summary>Whether Play repeats the clip until stopped.</summary>
        public bool loop { get { return m_loop; } set { m_loop = value; } }

        /// <summary>Whether the clip plays by itself each time the source is switched on.</summary>
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }

        /// <summary>Whether the clip or a one-shot is playing.</summary>
        public bool isPlaying
        {
            get
            {
                float now = AudioClock();
                bool clipPlaying = m_playing && m_clip != null && (m_loop || now - m_playStart < m_clip.length);
                return clipPlaying || now < m_oneShotEnd;
            }
        }

        /// <summary>Plays clip from its start (nothing without a clip; a disabled source is warned about).</summary>
        public void Play()
        {
            if (!CanPlay() || m_clip == null)
            {
                return;
            }
            m_playing = true;
            m_playStart = AudioClock();
        }

        /// <summary>Stops the clip and any one-shots.</summary>
        public void Stop()
        {
            m_playing = false;
            m_oneShotEnd = float.NegativeInfinity;
        }

        /// <summary>Plays a clip once over whatever plays, without changing clip.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>Plays a clip once at volumeScale over whatever plays, without changing clip.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay())
            {
                return;
            }
            float end = AudioClock() + clip.length;
            if (end > m_oneShotEnd)
            {
                m_oneShotEnd = end;
            }
        }

        /// <summary>Switched on: plays the clip when playOnAwake.</summary>
        internal override void OnSwitchedOn()
        {
            if (m_playOnAwake && m_clip != null)
            {
                Play();
            }
        }

        /// <summary>Switched off: playback stops.</summary>
        internal override void OnSwitchedOff()
        {
            Stop();
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        /// <summary>Time.time less the time spent under AudioListener.pause: audio does not advance while paused.</summary>
        private static float AudioClock()
        {
            return Time.time - AudioListener.pausedSeconds;
        }
    }
}
