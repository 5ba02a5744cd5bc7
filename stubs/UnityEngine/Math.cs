// Stand-in for Unity's value types and math: Vector2, Vector3, Quaternion, Color, Color32, Rect,
// Mathf, Random (seeded by a setting) and Time (game time in fixed frame steps).
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { var m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    /// <summary>Rotations about the z axis only, which is all a 2D screen uses.</summary>
    public struct Quaternion
    {
        public float z;

        public static Quaternion identity { get { return new Quaternion(); } }

        /// <summary>
        /// Only the z angle is kept and x and y are ignored, unlike Unity, where Euler combines
        /// rotations about all three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { z = z }; }

        /// <summary>
        /// Gives the signed z angle in degrees between the two directions projected onto the x-y
        /// plane, e.g. from (1,0) to (0,1) is 90; Unity's version works in full 3D.
        /// </summary>
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            var angle = Math.Atan2(to.y, to.x) - Math.Atan2(from.y, from.x);
            return new Quaternion { z = (float)(angle * 180 / Math.PI) };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion { z = a.z + b.z }; }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q.z * Math.PI / 180;
            var c = (float)Math.Cos(r);
            var s = (float)Math.Sin(r);
            return new Vector3(c * v.x - s * v.y, s * v.x + c * v.y, v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }

        public bool Contains(Vector3 point) { return Contains((Vector2)point); }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random random;

        /// <summary>The seed, from the setting GAME_SEED, else from the clock.</summary>
        public static int Seed = int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out var s) ? s : Environment.TickCount;

        public static void InitState(int seed) { random = new System.Random(seed); }

        static System.Random Generator { get { return random ?? (random = new System.Random(Seed)); } }

        /// <summary>Overrides the next draws, so a test can pin a branch; null returns to the generator.</summary>
        public static Func<float> Override;

        /// <summary>
        /// An Override, when set, answers every draw, including both Range overloads, ahead of any
        /// seed given to InitState; Unity's Random has no such hook.
        /// </summary>
        public static float value { get { return Override != null ? Override() : (float)Generator.NextDouble(); } }

        public static float Range(float min, float max) { return min + value * (max - min); }

        public static int Range(int min, int max) { return max <= min ? min : Math.Min(max - 1, min + (int)(value * (max - min))); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame advances by the fixed Host.FrameStep, unlike Unity, where deltaTime is the
        /// measured time since the last frame.
        /// </summary>
        public static float deltaTime { get { return Host.FrameStep; } }
    }
}
