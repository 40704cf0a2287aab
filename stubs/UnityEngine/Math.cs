// Stand-in for Unity: vectors, quaternions, colours, rays, Mathf, Random, Time and Debug.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public void Normalize() { this = normalized; }

        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        /// <summary>Turns current toward target by at most maxRadiansDelta, changing its length by at most maxMagnitudeDelta.</summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float from = current.magnitude, to = target.magnitude;
            if (from < 1e-5f || to < 1e-5f) return current;
            Vector3 a = current / from, b = target / to;
            float angle = (float)Math.Acos(Mathf.Clamp(Dot(a, b), -1, 1));
            Vector3 dir = b;
            if (angle > maxRadiansDelta)
            {
                Vector3 axis = Cross(a, b);
                if (axis.sqrMagnitude < 1e-10f) axis = Math.Abs(a.y) < 0.99f ? up : Cross(a, right);
                dir = Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis) * a;
            }
            return dir * (from + Mathf.Clamp(to - from, -maxMagnitudeDelta, maxMagnitudeDelta));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
        internal string ToString(string format) { return string.Format("({0}, {1}, {2})", x.ToString(format), y.ToString(format), z.ToString(format)); }

        internal N.Vector3 Numeric { get { return new N.Vector3(x, y, z); } }
        internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return From(N.Quaternion.CreateFromAxisAngle(axis.normalized.Numeric, angle * Mathf.Deg2Rad));
        }

        /// <summary>The rotation whose forward is the given direction and whose up stays as near world up as it can.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero) return identity;
            Vector3 r = Vector3.Cross(Vector3.up, f);
            if (r.sqrMagnitude < 1e-8f) r = Vector3.Cross(Vector3.forward, f);
            r.Normalize();
            Vector3 u = Vector3.Cross(f, r);
            var m = new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
            return From(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
        }

        internal static Quaternion Inverse(Quaternion q) { return From(N.Quaternion.Inverse(q.Numeric)); }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(N.Quaternion.Multiply(a.Numeric, b.Numeric)); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.Numeric, q.Numeric)); }
        public static bool operator ==(Quaternion a, Quaternion b) { return Math.Abs(N.Quaternion.Dot(a.Numeric, b.Numeric)) > 0.999999f; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
        public override bool Equals(object o) { return o is Quaternion q && this == q; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }

        private N.Quaternion Numeric { get { return new N.Quaternion(x, y, z, w); } }
        private static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }

        public override string ToString() { return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
    }

    public static class Mathf
    {
        internal const float Deg2Rad = (float)(Math.PI / 180);
        internal const float Rad2Deg = (float)(180 / Math.PI);

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        internal static float Clamp(float v, float min, float max) { return Math.Min(max, Math.Max(min, v)); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
    }

    /// <summary>Random numbers from a fixed seed, so a run repeats exactly.</summary>
    public static class Random
    {
        private static System.Random _random = new System.Random(1234);

        public static float value { get { return (float)_random.NextDouble(); } }

        /// <summary>An int from min up to max, max left out; it draws as value does.</summary>
        public static int Range(int min, int max) { return min + (int)(_random.NextDouble() * (max - min)); }
    }

    /// <summary>Frames are a fixed 1/60 s; the frame loop advances the count.</summary>
    public static class Time
    {
        internal static int frameCount;

        internal static bool inFixedStep;

        /// <summary>1/60 s a frame; inside FixedUpdate, Unity's fixed step of 0.02 s.</summary>
        public static float deltaTime { get { return inFixedStep ? 0.02f : 1f / 60; } }
        /// <summary>
        /// This counts frames only, so inside the fixed step it still gives frame time, whereas
        /// Unity there returns the fixed-step time.
        /// </summary>
        public static float time { get { return frameCount / 60f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Both draw calls do nothing in this stub, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
