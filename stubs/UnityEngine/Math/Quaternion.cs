// Stand-in for the engine's Quaternion math type.
using System;

namespace UnityEngine
{
    /// <summary>Rotation quaternion (x, y, z vector part, w scalar part). Euler angles are in
    /// degrees and applied Z first, then X, then Y (q = qY * qX * qZ), as in the engine.
    /// == is true when the dot product exceeds 1 - 1e-6, as in the engine; Equals is exact.</summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 1e-6f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
        }

        public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        /// <summary>Rotates the point (the rotation is assumed to be of unit length).</summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // t = 2 (q.xyz x v); v' = v + w t + q.xyz x t
            float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
            float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
            float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
            return new Vector3(
                point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
                point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
                point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1f - kEpsilon; }
        public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        /// <summary>Angle in degrees between two rotations (0..180).</summary>
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            if (dot > 1f - kEpsilon) return 0f;
            return (float)(Math.Acos(dot) * 2.0 * (180.0 / Math.PI));
        }

        /// <summary>The inverse rotation (conjugate divided by the squared norm).</summary>
        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = Dot(rotation, rotation);
            if (n <= 0f) return rotation;
            float inv = 1f / n;
            return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
        }

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = (float)Math.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }
        public Quaternion normalized { get { return Normalize(this); } }
        public void Normalize() { this = Normalize(this); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (mag < 1e-12) return identity;
            double half = angle * (Math.PI / 180.0) * 0.5;
            double s = Math.Sin(half) / mag;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            Quaternion q = Normalize(this);
            if (q.w < 0f) q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
            double s = Math.Sqrt(Math.Max(0.0, 1.0 - (double)q.w * q.w));
            angle = (float)(2.0 * Math.Acos(Math.Min(1.0, q.w)) * (180.0 / Math.PI));
            if (s < 1e-6)
            {
                axis = new Vector3(1f, 0f, 0f);
                return;
            }
            axis = new Vector3((float)(q.x / s), (float)(q.y / s), (float)(q.z / s));
        }

        /// <summary>Rotation by z degrees about Z, then x about X, then y about Y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double d2r = Math.PI / 180.0 * 0.5;
            double hx = x * d2r, hy = y * d2r, hz = z * d2r;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qY * qX * qZ expanded.
            double qw = cy * cx * cz + sy * sx * sz;
            double qx = cy * sx * cz + sy * cx * sz;
            double qy = sy * cx * cz - cy * sx * sz;
            double qz = cy * cx * sz - sy * sx * cz;
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
        }
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        /// <summary>Euler angles in degrees, each in 0..360 (a value a hair below zero stays as it is).</summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value.x, value.y, value.z); }
        }

        public void SetEulerAngles(float x, float y, float z) { this = Euler(x, y, z); }

        static Vector3 ToEuler(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-30) return Vector3.zero;
            double qx = q.x / n, qy = q.y / n, qz = q.z / n, qw = q.w / n;
            // Rotation matrix of the quaternion; it equals Ry * Rx * Rz.
            double m00 = 1 - 2 * (qy * qy + qz * qz);
            double m02 = 2 * (qx * qz + qw * qy);
            double m10 = 2 * (qx * qy + qw * qz);
            double m11 = 1 - 2 * (qx * qx + qz * qz);
            double m12 = 2 * (qy * qz - qw * qx);
            double m20 = 2 * (qx * qz - qw * qy);
            double m22 = 1 - 2 * (qx * qx + qy * qy);

            double sinX = Math.Max(-1.0, Math.Min(1.0, -m12));
            double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
            double ax = Math.Atan2(sinX, cosX);
            double ay, az;
            if (cosX > 1e-6)
            {
                ay = Math.Atan2(m02, m22);
                az = Math.Atan2(m10, m11);
            }
            else
            {
                // Gimbal lock: only y + z (or y - z) is defined; put it all in y.
                az = 0.0;
                ay = Math.Atan2(-m20, m00);
            }
            return new Vector3(MakePositive(ax), MakePositive(ay), MakePositive(az));
        }

        static float MakePositive(double radians)
        {
            const double twoPi = 2.0 * Math.PI;
            if (radians < -0.0001) radians += twoPi;
            else if (radians > twoPi - 0.0001) radians -= twoPi;
            float deg = (float)(radians * (180.0 / Math.PI));
            if (deg >= 360f) deg -= 360f;
            return deg;
        }

        /// <summary>Rotation whose forward (Z) axis points along forward and whose up (Y) axis is as
        /// close to upwards as possible. A zero forward gives identity.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fl = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            // A forward vector shorter than 1e-12 returns identity here and nothing is logged.
            // Unity also returns identity in this case, but it first logs that the look rotation
            // viewing vector is zero.
            if (fl < 1e-12) return identity;
            fx /= fl; fy /= fl; fz /= fl;
            // right = up x forward
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rl < 1e-9)
            {
                // Up is parallel to forward: turn the forward axis onto forward by the shortest arc.
                return FromToRotation(Vector3.forward, new Vector3((float)fx, (float)fy, (float)fz));
            }
            rx /= rl; ry /= rl; rz /= rl;
            // up = forward x right
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;
            return FromBasis(rx, ry, rz, ux, uy, uz, fx, fy, fz);
        }
        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

        public void SetLookRotation(Vector3 view) { this = LookRotation(view); }
        public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

        /// <summary>Quaternion of the rotation matrix whose columns are the given X, Y and Z axes.</summary>
        internal static Quaternion FromBasis(double m00, double m10, double m20, double m01, double m11, double m21, double m02, double m12, double m22)
        {
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            if (qw < 0) { qx = -qx; qy = -qy; qz = -qz; qw = -qw; }
            double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
        }

        /// <summary>Shortest-arc rotation turning fromDirection onto toDirection.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 a = fromDirection.normalized;
            Vector3 b = toDirection.normalized;
            if (a == Vector3.zero || b == Vector3.zero) return identity;
            float dot = Vector3.Dot(a, b);
            if (dot < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(a, b);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
        }
        public void SetFromToRotation(Vector3 fromDirection, Vector3 toDirection) { this = FromToRotation(fromDirection, toDirection); }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

        /// <summary>Spherical interpolation along the shorter arc.</summary>
        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            if (dot < 0) { dot = -dot; bx = -bx; by = -by; bz = -bz; bw = -bw; }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(Math.Min(dot, 1.0));
                double sin = Math.Sin(theta);
                wa = Math.Sin((1 - t) * theta) / sin;
                wb = Math.Sin(t * theta) / sin;
            }
            double rx = wa * a.x + wb * bx, ry = wa * a.y + wb * by, rz = wa * a.z + wb * bz, rw = wa * a.w + wb * bw;
            double n = Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
            if (n < 1e-30) return identity;
            return new Quaternion((float)(rx / n), (float)(ry / n), (float)(rz / n), (float)(rw / n));
        }

        /// <summary>Normalised linear interpolation along the shorter arc (t clamped).</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float sign = Dot(a, b) < 0f ? -1f : 1f;
            Quaternion r = new Quaternion(
                a.x + (sign * b.x - a.x) * t,
                a.y + (sign * b.y - a.y) * t,
                a.z + (sign * b.z - a.z) * t,
                a.w + (sign * b.w - a.w) * t);
            return Normalize(r);
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f) return to;
            return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
        }

        public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
        public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
        public override int GetHashCode() { return Mathf.HashOf(x, y, z, w); }

        public override string ToString() { return ToString("F1"); }
        public string ToString(string format)
        {
            return "(" + Mathf.Fmt(x, format) + ", " + Mathf.Fmt(y, format) + ", " + Mathf.Fmt(z, format) + ", " + Mathf.Fmt(w, format) + ")";
        }
    }
}
