// Stands in for the engine's UnityEngine.ParticleSystem (nothing is simulated: play state and start settings only).
namespace UnityEngine
{
    /// <summary>A particle effect; keeps whether it plays and its start settings.</summary>
    public class ParticleSystem : Component
    {
        private bool m_playing;
        private float m_startRotation;

        /// <summary>Initial rotation of new particles, in radians.</summary>
        public float startRotation { get { return m_startRotation; } set { m_startRotation = value; } }

        /// <summary>Whether it plays (from Play until Stop).</summary>
        public bool isPlaying { get { return m_playing; } }

        /// <summary>Starts this system and the ones under it.</summary>
        public void Play()
        {
            Play(true);
        }

        /// <summary>Starts this system, and the ones under it when withChildren.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.m_playing = true;
            }
        }

        /// <summary>Stops this system and the ones under it.</summary>
        public void Stop()
        {
            Stop(true);
        }

        /// <summary>Stops this system, and the ones under it when withChildren.</summary>
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.m_playing = false;
            }
        }

        private ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }
}
