// Stands in for the engine's UnityEngine.AsyncOperation (a level loading over frames).

namespace UnityEngine
{
    /// <summary>A level loading in the background: progress climbs over frames and stops at 0.9 until activation is allowed.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private const float k_progressPerFrame = 0.3f;
        private const float k_loadedProgress = 0.9f;

        internal readonly string m_levelName;
        internal readonly int m_levelIndex;

        internal AsyncOperation(string levelName, int levelIndex)
        {
            m_levelName = levelName;
            m_levelIndex = levelIndex;
            allowSceneActivation = true;
        }

        /// <summary>0..0.9 while loading, 1 once the level is active.</summary>
        public float progress { get; private set; }

        /// <summary>True once the level has been activated.</summary>
        public bool isDone { get; private set; }

        /// <summary>While false, loading stops at 0.9 and the level is not activated.</summary>
        public bool allowSceneActivation { get; set; }

        /// <summary>Loading priority; kept only.</summary>
        public int priority { get; set; }

        /// <summary>One frame of loading; true when the level should now be activated.</summary>
        internal bool Advance()
        {
            if (isDone)
            {
                return false;
            }
            progress = System.Math.Min(k_loadedProgress, progress + k_progressPerFrame);
            return progress >= k_loadedProgress && allowSceneActivation;
        }

        internal void MarkDone()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
