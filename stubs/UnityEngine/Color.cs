// Stands in for the engine's UnityEngine.Color (RGBA colour in floats 0..1).
using System;

namespace UnityEngine
{
    /// <summary>An RGBA colour with float components in 0..1.</summary>
    public struct Color : IEquatable<Color>
    {
        /// <summary>Red.</summary>
        public float r;
        /// <summary>Green.</summary>
        public float g;
        /// <summary>Blue.</summary>
        public float b;
        /// <summary>Alpha.</summary>
        public float a;

        /// <summary>Colour from components.</summary>
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>Opaque colour from components.</summary>
        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        /// <summary>Solid red.</summary>
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        /// <summary>Solid green.</summary>
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        /// <summary>Solid blue.</summary>
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        /// <summary>Solid white.</summary>
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        /// <summary>Solid black.</summary>
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        /// <summary>The engine's yellow.</summary>
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
        /// <summary>Solid cyan.</summary>
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        /// <summary>Solid magenta.</summary>
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        /// <summary>Half grey.</summary>
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        /// <summary>Half grey.</summary>
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        /// <summary>Fully transparent black.</summary>
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        /// <summary>Linear interpolation, t clamped to [0, 1].</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>Component-wise sum.</summary>
        public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        /// <summary>Component-wise difference.</summary>
        public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
        /// <summary>Component-wise product.</summary>
        public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
        /// <summary>Scaling.</summary>
        public static Color operator *(Color a, float b) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }
        /// <summary>Scaling.</summary>
        public static Color operator *(float b, Color a) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }
        /// <summary>Division by a number.</summary>
        public static Color operator /(Color a, float b) { return new Color(a.r / b, a.g / b, a.b / b, a.a / b); }
        /// <summary>Approximately equal.</summary>
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r;
            float dg = lhs.g - rhs.g;
            float db = lhs.b - rhs.b;
            float da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }
        /// <summary>Not approximately equal.</summary>
        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        /// <summary>Exact equality of components.</summary>
        public bool Equals(Color other)
        {
            return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        }

        /// <summary>Exact equality of components.</summary>
        public override bool Equals(object other)
        {
            return other is Color && Equals((Color)other);
        }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode()
        {
            return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1;
        }

        /// <summary>"RGBA(r, g, b, a)" with three decimals.</summary>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
