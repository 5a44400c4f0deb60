// Stands in for Unity's math value types and helpers (Vector2/3/4, Quaternion, Color, Rect,
// Mathf, Random, LayerMask), the small engine enums and Touch, and the field/class attributes
// that the game scripts use.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Vectors and Color compare equal within a squared distance of 1e-10, and both lerps clamp t
    /// to [0, 1]. Quaternion keeps the Euler angles it was built from instead of composing
    /// rotations, and Random draws from one shared System.Random.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator -(Vector2 a)
        {
            return new Vector2(-a.x, -a.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator *(float d, Vector2 a)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        // Equal when the two points are closer than 1e-5.
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return dx * dx + dy * dy < 1e-10f;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        // t is clamped to [0, 1].
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // Equal when the two points are closer than 1e-5.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
            return dx * dx + dy * dy + dz * dz < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        // Formats as "(1.0, 2.0, 0.0)": one decimal, whatever the current culture.
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // x, y, z, w map to r, g, b, a.
        public static implicit operator Color(Vector4 v)
        {
            return new Color(v.x, v.y, v.z, v.w);
        }

        public static implicit operator Vector4(Color c)
        {
            return new Vector4(c.r, c.g, c.b, c.a);
        }
    }

    // Rotations are stored, not composed: eulerAngles gives back exactly the angles Euler was
    // called with (zero for identity and for a default value). x, y, z, w are the matching
    // quaternion components, rotating about z, then x, then y.
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        Vector3 euler;

        public static Quaternion identity
        {
            get
            {
                Quaternion q = new Quaternion();
                q.w = 1f;
                return q;
            }
        }

        public Vector3 eulerAngles
        {
            // Unity derives eulerAngles from the rotation and returns each angle in [0, 360), so
            // Euler(0, 0, -90) reads back as 270 there but as -90 here.
            get { return euler; }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double toRad = Math.PI / 360.0; // half angle in radians
            double sx = Math.Sin(x * toRad), cx = Math.Cos(x * toRad);
            double sy = Math.Sin(y * toRad), cy = Math.Cos(y * toRad);
            double sz = Math.Sin(z * toRad), cz = Math.Cos(z * toRad);

            // Product of the y, x and z axis rotations, in that order.
            Quaternion q = new Quaternion();
            q.w = (float)(cy * cx * cz + sy * sx * sz);
            q.x = (float)(cy * sx * cz + sy * cx * sz);
            q.y = (float)(sy * cx * cz - cy * sx * sz);
            q.z = (float)(cy * cx * sz - sy * sx * cz);
            q.euler = new Vector3(x, y, z);
            return q;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

        public static Color operator +(Color p, Color q)
        {
            return new Color(p.r + q.r, p.g + q.g, p.b + q.b, p.a + q.a);
        }

        public static Color operator -(Color p, Color q)
        {
            return new Color(p.r - q.r, p.g - q.g, p.b - q.b, p.a - q.a);
        }

        public static Color operator *(Color c, float d)
        {
            return new Color(c.r * d, c.g * d, c.b * d, c.a * d);
        }

        public static Color operator *(float d, Color c)
        {
            return new Color(c.r * d, c.g * d, c.b * d, c.a * d);
        }

        // Equal when all four channels are within 1e-5 of each other (as 4D points).
        public static bool operator ==(Color p, Color q)
        {
            float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color p, Color q)
        {
            return !(p == q);
        }
    }

    // An axis-aligned rectangle from its lower-left corner (x, y) and its size.
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        public Vector2 min { get { return new Vector2(xMin, yMin); } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } }
        public Vector2 center { get { return new Vector2(x + 0.5f * width, y + 0.5f * height); } }

        // Edges that only touch do not count as an overlap.
        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        // t is clamped to [0, 1].
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    // One shared generator, seeded from the UNITY_SEED environment variable when it holds an int,
    // else from the clock.
    public static class Random
    {
        static System.Random generator = CreateGenerator();

        static System.Random CreateGenerator()
        {
            int seed;
            string text = Environment.GetEnvironmentVariable("UNITY_SEED");
            if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seed))
                return new System.Random(seed);
            return new System.Random(unchecked((int)DateTime.Now.Ticks));
        }

        // Replaces the generator with a new one seeded with seed.
        public static void InitState(int seed)
        {
            // The same seed gives a different sequence than in Unity, whose generator is not
            // System.Random.
            generator = new System.Random(seed);
        }

        // A value in [min, maxExclusive); min when the range is empty.
        public static int Range(int min, int maxExclusive)
        {
            if (maxExclusive <= min)
                return min;
            return generator.Next(min, maxExclusive);
        }

        // A value in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // A value in [0, 1], both ends included.
        public static float value
        {
            get
            {
                const int steps = 1 << 24;
                return generator.Next(0, steps + 1) / (float)steps;
            }
        }

        // A point inside the sphere of radius 1 about the origin.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.x * p.x + p.y * p.y + p.z * p.z <= 1f)
                        return p;
                }
            }
        }
    }

    // A bit mask of layers; LayerNames (index = layer number) is filled by the host.
    public struct LayerMask
    {
        public static string[] LayerNames = new string[32];

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask m)
        {
            return m.mask;
        }

        public static implicit operator LayerMask(int i)
        {
            LayerMask m = new LayerMask();
            m.mask = i;
            return m;
        }

        // The layer number named layerName, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            string[] names = LayerNames;
            if (layerName == null || names == null)
                return -1;
            for (int i = 0; i < names.Length && i < 32; i++)
            {
                if (names[i] == layerName)
                    return i;
            }
            return -1;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    /// <summary>
    /// The numbers behind these names are not Unity's, where OSXEditor is 0, so an int cast to or
    /// stored from this enum names a different platform.
    /// </summary>
    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    /// <summary>
    /// The numbers behind these names differ from Unity's, where Afrikaans is 0 and English is 10,
    /// so ints cast to or stored from this enum do not match.
    /// </summary>
    public enum SystemLanguage
    {
        English,
        Korean,
        Japanese,
        Chinese,
        ChineseSimplified,
        ChineseTraditional,
        French,
        German,
        Spanish,
        Italian,
        Portuguese,
        Russian,
        Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    // Names a component the marked MonoBehaviour needs on its GameObject (read by
    // GameObject.AddComponent through m_Type0).
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Unity's RequireComponent also takes two or three types, filling m_Type1 and m_Type2,
        /// while this one has a single constructor and field.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
