// Stands in for the engine's UnityEngine.Mathf (float maths helpers).
using System;

namespace UnityEngine
{
    /// <summary>Float maths helpers, with the engine's semantics (degrees, clamped Lerp, Sign of 0 is 1).</summary>
    public static class Mathf
    {
        /// <summary>Pi.</summary>
        public const float PI = (float)Math.PI;
        /// <summary>Positive infinity.</summary>
        public const float Infinity = float.PositiveInfinity;
        /// <summary>Degrees to radians factor.</summary>
        public const float Deg2Rad = PI / 180f;
        /// <summary>Radians to degrees factor.</summary>
        public const float Rad2Deg = 180f / PI;
        /// <summary>Smallest positive float.</summary>
        public static readonly float Epsilon = float.Epsilon;

        /// <summary>Sine of an angle in radians.</summary>
        public static float Sin(float f) { return (float)Math.Sin(f); }
        /// <summary>Cosine of an angle in radians.</summary>
        public static float Cos(float f) { return (float)Math.Cos(f); }
        /// <summary>Tangent of an angle in radians.</summary>
        public static float Tan(float f) { return (float)Math.Tan(f); }
        /// <summary>Arc-sine in radians.</summary>
        public static float Asin(float f) { return (float)Math.Asin(f); }
        /// <summary>Arc-cosine in radians.</summary>
        public static float Acos(float f) { return (float)Math.Acos(f); }
        /// <summary>Arc-tangent in radians.</summary>
        public static float Atan(float f) { return (float)Math.Atan(f); }
        /// <summary>Angle in radians whose tangent is y/x.</summary>
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        /// <summary>Square root.</summary>
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        /// <summary>Absolute value.</summary>
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>Absolute value.</summary>
        public static int Abs(int value) { return Math.Abs(value); }
        /// <summary>Smaller of two values.</summary>
        public static float Min(float a, float b) { return a < b ? a : b; }
        /// <summary>Smallest of the values (0 when none).</summary>
        public static float Min(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float min = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < min)
                {
                    min = values[i];
                }
            }
            return min;
        }
        /// <summary>Smaller of two values.</summary>
        public static int Min(int a, int b) { return a < b ? a : b; }
        /// <summary>Smallest of the values (0 when none).</summary>
        public static int Min(params int[] values)
        {
            if (values.Length == 0)
            {
                return 0;
            }
            int min = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < min)
                {
                    min = values[i];
                }
            }
            return min;
        }
        /// <summary>Larger of two values.</summary>
        public static float Max(float a, float b) { return a > b ? a : b; }
        /// <summary>Largest of the values (0 when none).</summary>
        public static float Max(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float max = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > max)
                {
                    max = values[i];
                }
            }
            return max;
        }
        /// <summary>Larger of two values.</summary>
        public static int Max(int a, int b) { return a > b ? a : b; }
        /// <summary>Largest of the values (0 when none).</summary>
        public static int Max(params int[] values)
        {
            if (values.Length == 0)
            {
                return 0;
            }
            int max = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > max)
                {
                    max = values[i];
                }
            }
            return max;
        }

        /// <summary>Nearest integer, halves to even (as the engine does).</summary>
        public static float Round(float f) { return (float)Math.Round(f); }
        /// <summary>Nearest integer, halves to even.</summary>
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        /// <summary>Largest integer not above f.</summary>
        public static float Floor(float f) { return (float)Math.Floor(f); }
        /// <summary>Largest integer not above f.</summary>
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        /// <summary>Smallest integer not below f.</summary>
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        /// <summary>Smallest integer not below f.</summary>
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        /// <summary>1 when f is positive or zero, -1 when negative.</summary>
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        /// <summary>Value limited to [min, max].</summary>
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }
        /// <summary>Value limited to [min, max].</summary>
        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }
        /// <summary>Value limited to [0, 1].</summary>
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        /// <summary>Linear interpolation, t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        /// <summary>Interpolates angles in degrees along the shortest way.</summary>
        public static float LerpAngle(float a, float b, float t)
        {
            return a + DeltaAngle(a, b) * Clamp01(t);
        }
        /// <summary>Moves current toward target by at most maxDelta.</summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + Sign(target - current) * maxDelta;
        }
        /// <summary>Shortest difference between two angles in degrees, in [-180, 180].</summary>
        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return delta;
        }
        /// <summary>Whether two floats are equal within a small relative tolerance.</summary>
        public static bool Approximately(float a, float b)
        {
            return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
        }
        /// <summary>t wrapped into [0, length).</summary>
        public static float Repeat(float t, float length)
        {
            return t - Floor(t / length) * length;
        }
        /// <summary>t bounced back and forth between 0 and length.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Abs(t - length);
        }

        /// <summary>Critically damped spring toward target over frame time Time.deltaTime.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }
        /// <summary>Critically damped spring toward target, speed limited.</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }
        /// <summary>Critically damped spring toward target (the engine's formula).</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return current;
            }
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTarget = target;
            float maxChange = maxSpeed * smoothTime;
            change = Clamp(change, -maxChange, maxChange);
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (originalTarget - current > 0f == output > originalTarget)
            {
                output = originalTarget;
                currentVelocity = (output - originalTarget) / deltaTime;
            }
            return output;
        }
    }
}
