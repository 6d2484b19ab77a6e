// Stand-in engine (not Unity): vectors, rotations and other maths, written from Unity's documented behaviour.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        // Approximate equality: the difference is shorter than 1e-5.
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized => Normalize(this);

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Normalize(Vector3 value)
        {
            float mag = value.magnitude;
            return mag > 1e-5f ? value / mag : zero;
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>Unsigned angle in degrees (0..180); 0 when either vector is (nearly) zero.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            float denominator = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15f)
            {
                return 0f;
            }
            float cos = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
            return MathF.Acos(cos) * Mathf.Rad2Deg;
        }

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        {
            float sqrMag = vector.sqrMagnitude;
            return sqrMag > maxLength * maxLength ? vector * (maxLength / MathF.Sqrt(sqrMag)) : vector;
        }

        public static Vector3 Max(Vector3 a, Vector3 b) =>
            new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

        public static Vector3 Min(Vector3 a, Vector3 b) =>
            new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        // Approximate equality: the difference is shorter than 1e-5. Equals stays exact.
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-5f * 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Euler angles in degrees, each in [0, 360); Euler(eulerAngles) rebuilds the rotation.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                // For q = qY * qX * qZ (half angles): (w + x, y - z) has length sqrt2*cos(pitch/2 - 45deg) and
                // angle (yaw - roll)/2; (w - x, y + z) has length sqrt2*cos(pitch/2 + 45deg) and angle (yaw + roll)/2.
                double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                if (n < 1e-12)
                {
                    return Vector3.zero;
                }
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double p = Math.Sqrt((qw + qx) * (qw + qx) + (qy - qz) * (qy - qz));
                double m = Math.Sqrt((qw - qx) * (qw - qx) + (qy + qz) * (qy + qz));
                double pitch = 2 * Math.Atan2(p, m) - Math.PI / 2;
                double diff = 2 * Math.Atan2(qy - qz, qw + qx);
                double sum = 2 * Math.Atan2(qy + qz, qw - qx);
                // Gimbal lock (pitch at +-90): only one of yaw -/+ roll matters; put it all in yaw, roll 0.
                if (m < 1e-6)
                {
                    sum = diff;
                }
                else if (p < 1e-6)
                {
                    diff = sum;
                }
                double yaw = (sum + diff) / 2, roll = (sum - diff) / 2;
                return new Vector3(To360(pitch), To360(yaw), To360(roll));
            }
            set => this = Euler(value);
        }

        private static float To360(double radians)
        {
            float deg = (float)(radians * (180.0 / Math.PI));
            deg %= 360f;
            if (deg < 0f)
            {
                deg += 360f;
            }
            return deg >= 360f ? 0f : deg;
        }

        /// <summary>Rotation by z degrees about Z, then x about X, then y about Y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
            Quaternion qx = new Quaternion(MathF.Sin(hx), 0f, 0f, MathF.Cos(hx));
            Quaternion qy = new Quaternion(0f, MathF.Sin(hy), 0f, MathF.Cos(hy));
            Quaternion qz = new Quaternion(0f, 0f, MathF.Sin(hz), MathF.Cos(hz));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = Vector3.Normalize(axis);
            if (n.sqrMagnitude == 0f)
            {
                return identity;
            }
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float s = MathF.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float sqr = Dot(q, q);
            if (sqr == 0f)
            {
                return identity;
            }
            return new Quaternion(-q.x / sqr, -q.y / sqr, -q.z / sqr, q.w / sqr);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        /// <summary>Rotation whose +Z is forward and whose +Y is as close to up as possible.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = Vector3.Normalize(forward);
            // A zero forward gives identity here without a message, while Unity also logs that the
            // look rotation viewing vector is zero.
            if (f.sqrMagnitude == 0f)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(upwards, f);
            if (r.sqrMagnitude < 1e-12f)
            {
                // Up is parallel to forward: fall back to the shortest arc from +Z to forward.
                Vector3 axis = Vector3.Cross(Vector3.forward, f);
                if (axis.sqrMagnitude < 1e-12f)
                {
                    return f.z > 0f ? identity : new Quaternion(0f, 1f, 0f, 0f);
                }
                return AngleAxis(Vector3.Angle(Vector3.forward, f), axis);
            }
            r = Vector3.Normalize(r);
            Vector3 u = Vector3.Cross(f, r);

            // Matrix columns are r, u, f; convert to a quaternion.
            float m00 = r.x, m01 = u.x, m02 = f.x;
            float m10 = r.y, m11 = u.y, m12 = f.y;
            float m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        /// <summary>Normalized linear interpolation along the shorter path; t is clamped.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = Dot(a, b) < 0f ? -1f : 1f;
            return Normalize(new Quaternion(
                a.x + (sign * b.x - a.x) * t,
                a.y + (sign * b.y - a.y) * t,
                a.z + (sign * b.z - a.z) * t,
                a.w + (sign * b.w - a.w) * t));
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = MathF.Sqrt(Dot(q, q));
            return mag < float.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        /// <summary>Hamilton product: applies b first, then a.</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        /// <summary>Rotates the point by the rotation.</summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + 2w(q x v) + 2 q x (q x v), with q the vector part.
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - 1e-6f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => MathF.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static float Min(params float[] values)
        {
            // An empty array throws IndexOutOfRangeException here when values[0] is read, while
            // Unity's Mathf.Min returns 0 for no values.
            float m = values[0];
            foreach (float v in values)
            {
                m = Min(m, v);
            }
            return m;
        }

        public static float Max(params float[] values)
        {
            // An empty array throws IndexOutOfRangeException here when values[0] is read, while
            // Unity's Mathf.Max returns 0 for no values.
            float m = values[0];
            foreach (float v in values)
            {
                m = Max(m, v);
            }
            return m;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f); // Unity's documented yellow
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);

        // Approximate equality, as for vectors.
        public static bool operator ==(Color x, Color y)
        {
            Color d = x - y;
            return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 1e-5f * 1e-5f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Extents * 2f;
            set => m_Extents = value * 0.5f;
        }

        /// <summary>Half the size.</summary>
        public Vector3 extents
        {
            get => m_Extents;
            set => m_Extents = value;
        }

        public Vector3 min => m_Center - m_Extents;
        public Vector3 max => m_Center + m_Extents;

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        /// <summary>True when the boxes overlap or touch.</summary>
        public bool Intersects(Bounds bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x
                && aMin.y <= bMax.y && aMax.y >= bMin.y
                && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }

    /// <summary>One shared pseudo-random generator, reseeded by InitState.</summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// A seed starts a System.Random sequence, so the numbers for a given seed differ from
        /// those Unity's own generator gives.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>Random int in [min, max); min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        /// <summary>Random float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            float result = min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));
            return min <= max ? Mathf.Clamp(result, min, max) : Mathf.Clamp(result, max, min);
        }
    }
}
