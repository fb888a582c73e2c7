// Stands in for the engine's UnityEngine.AudioListener (global volume and pause; nothing is heard).
namespace UnityEngine
{
    /// <summary>The ears of the scene: global volume and pause of all audio sources.</summary>
    public class AudioListener : Behaviour
    {
        private static float s_volume = 1f;
        private static bool s_pause;
        private static float s_pausedSince;
        private static float s_pausedTotal;

        /// <summary>Master volume, 0..1.</summary>
        public static float volume { get { return s_volume; } set { s_volume = value; } }

        /// <summary>Pauses every audio source while true.</summary>
        public static bool pause
        {
            get
            {
                return s_pause;
            }
            set
            {
                if (value == s_pause)
                {
                    return;
                }
                if (value)
                {
                    s_pausedSince = Time.time;
                }
                else
                {
                    s_pausedTotal += Time.time - s_pausedSince;
                }
                s_pause = value;
            }
        }

        /// <summary>Seconds of Time.time spent paused so far, the current pause included.</summary>
        internal static float pausedSeconds
        {
            get { return s_pause ? s_pausedTotal + (Time.time - s_pausedSince) : s_pausedTotal; }
        }
    }
}
