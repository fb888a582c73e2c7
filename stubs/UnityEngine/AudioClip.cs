// Stands in for the engine's UnityEngine.AudioClip (sound art: only its length is kept).
namespace UnityEngine
{
    /// <summary>A sound; no samples are kept, only the length they would last.</summary>
    public class AudioClip : Object
    {
        private int m_samples;
        private int m_frequency;

        /// <summary>Length in seconds.</summary>
        public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }

        /// <summary>A clip of lengthSamples samples per channel at frequency Hz.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_samples = lengthSamples;
            clip.m_frequency = frequency;
            return clip;
        }
    }
}
