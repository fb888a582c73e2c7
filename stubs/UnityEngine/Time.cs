// Stands in for the engine's UnityEngine.Time (frame and game clocks, advanced by EngineHost's frames).
using System;

namespace UnityEngine
{
    /// <summary>The game's clocks; EngineHost advances them one frame at a time.</summary>
    public static class Time
    {
        private const float k_maximumDeltaTime = 1f / 3f;

        private static float s_timeScale = 1f;
        private static float s_fixedDeltaTime = 0.02f;
        private static bool s_inFixedStep;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Scaled seconds of the last frame (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime
        {
            get { return s_inFixedStep ? s_fixedDeltaTime : frameDeltaTime; }
        }

        private static float frameDeltaTime { get; set; }

        /// <summary>Unscaled seconds of the last frame.</summary>
        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Unscaled seconds since the start.</summary>
        public static float unscaledTime { get; private set; }

        /// <summary>Rate at which scaled time passes (0 pauses).</summary>
        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = Math.Max(0f, value); }
        }

        /// <summary>Seconds of a fixed (physics) step.</summary>
        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = Math.Max(0.0001f, value); }
        }

        /// <summary>Scaled time at the current fixed step.</summary>
        public static float fixedTime { get; private set; }

        /// <summary>Unscaled seconds since the start (advanced by frames, not the wall clock).</summary>
        public static float realtimeSinceStartup { get; private set; }

        /// <summary>Scaled seconds since the last level loaded.</summary>
        public static float timeSinceLevelLoad
        {
            get { return time - s_levelLoadTime; }
        }

        private static float s_levelLoadTime;

        /// <summary>Frames run so far.</summary>
        public static int frameCount { get; private set; }

        /// <summary>Starts a frame of dt unscaled seconds.</summary>
        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            frameDeltaTime = dt * s_timeScale;
            time += frameDeltaTime;
            if (time - fixedTime > k_maximumDeltaTime)
            {
                fixedTime = time - k_maximumDeltaTime;
            }
        }

        /// <summary>Fixed steps owed for this frame (scaled time), each advancing fixedTime.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedTime + s_fixedDeltaTime > time + 1e-5f)
            {
                s_inFixedStep = false;
                return false;
            }
            fixedTime += s_fixedDeltaTime;
            s_inFixedStep = true;
            return true;
        }

        internal static void MarkLevelLoaded()
        {
            s_levelLoadTime = time;
        }

        /// <summary>Everything back to 0, time scale 1.</summary>
        internal static void Reset()
        {
            time = 0f;
            frameDeltaTime = 0f;
            unscaledDeltaTime = 0f;
            unscaledTime = 0f;
            fixedTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            s_levelLoadTime = 0f;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
            s_inFixedStep = false;
        }
    }
}
