// Stand-in for the engine's Matrix4x4 math type.
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>4x4 matrix acting on column vectors. Fields are mRC (row R, column C); the
    /// one-index indexer is column-major (index = row + column * 4), as in the engine.</summary>
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
            m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
            m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
            m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m20;
                    case 3: return m30;
                    case 4: return m01;
                    case 5: return m11;
                    case 6: return m21;
                    case 7: return m31;
                    case 8: return m02;
                    case 9: return m12;
                    case 10: return m22;
                    case 11: return m32;
                    case 12: return m03;
                    case 13: return m13;
                    case 14: return m23;
                    case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }
        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
                return m;
            }
        }

        public bool isIdentity { get { return this == identity; } }

        /// <summary>
        /// Unity's GetColumn and GetRow throw IndexOutOfRangeException with "Invalid column index!"
        /// or "Invalid row index!". Here an index outside 0..3 reaches the element indexer instead,
        /// which throws the same exception type with "Invalid matrix index!".
        /// </summary>
        public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
        public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
        public void SetColumn(int i, Vector4 v) { this[0, i] = v.x; this[1, i] = v.y; this[2, i] = v.z; this[3, i] = v.w; }
        public void SetRow(int i, Vector4 v) { this[i, 0] = v.x; this[i, 1] = v.y; this[i, 2] = v.z; this[i, 3] = v.w; }

        public Matrix4x4 transpose
        {
            get
            {
                Matrix4x4 r = new Matrix4x4();
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        r[i, j] = this[j, i];
                return r;
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float s = 0f;
                    for (int k = 0; k < 4; k++) s += lhs[i, k] * rhs[k, j];
                    r[i, j] = s;
                }
            return r;
        }

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 v)
        {
            return new Vector4(
                lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
                lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
                lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
                lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);
        }

        /// <summary>Transforms a point, with the projective divide by w.</summary>
        public Vector3 MultiplyPoint(Vector3 v)
        {
            float px = m00 * v.x + m01 * v.y + m02 * v.z + m03;
            float py = m10 * v.x + m11 * v.y + m12 * v.z + m13;
            float pz = m20 * v.x + m21 * v.y + m22 * v.z + m23;
            float pw = m30 * v.x + m31 * v.y + m32 * v.z + m33;
            float inv = 1f / pw;
            return new Vector3(px * inv, py * inv, pz * inv);
        }

        /// <summary>Transforms a point by the affine part only (no projective divide).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z + m03,
                m10 * v.x + m11 * v.y + m12 * v.z + m13,
                m20 * v.x + m21 * v.y + m22 * v.z + m23);
        }

        /// <summary>Transforms a direction (translation ignored).</summary>
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        /// <summary>Translation * Rotation * Scale.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (yy + zz)) * s.x;
            m.m10 = 2f * (xy + wz) * s.x;
            m.m20 = 2f * (xz - wy) * s.x;
            m.m01 = 2f * (xy - wz) * s.y;
            m.m11 = (1f - 2f * (xx + zz)) * s.y;
            m.m21 = 2f * (yz + wx) * s.y;
            m.m02 = 2f * (xz + wy) * s.z;
            m.m12 = 2f * (yz - wx) * s.z;
            m.m22 = (1f - 2f * (xx + yy)) * s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        public static Matrix4x4 Scale(Vector3 v)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f;
            return m;
        }

        /// <summary>Orthographic projection to clip space -1..1 (camera looking down -Z).</summary>
        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (right - left);
            m.m11 = 2f / (top - bottom);
            m.m22 = -2f / (zFar - zNear);
            m.m03 = -(right + left) / (right - left);
            m.m13 = -(top + bottom) / (top - bottom);
            m.m23 = -(zFar + zNear) / (zFar - zNear);
            return m;
        }

        /// <summary>Perspective projection (vertical field of view in degrees; camera looking down -Z).</summary>
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = f / aspect;
            m.m11 = f;
            m.m22 = -(zFar + zNear) / (zFar - zNear);
            m.m23 = -2f * zFar * zNear / (zFar - zNear);
            m.m32 = -1f;
            return m;
        }

        public float determinant { get { return (float)DeterminantD(this); } }
        public static float Determinant(Matrix4x4 m) { return m.determinant; }

        static double DeterminantD(Matrix4x4 m)
        {
            double[] a = ToArray(m);
            double det = 0;
            for (int c = 0; c < 4; c++) det += a[c] * Cofactor(a, 0, c);
            return det;
        }

        static double[] ToArray(Matrix4x4 m)
        {
            // Row-major copy: a[r * 4 + c].
            double[] a = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    a[r * 4 + c] = m[r, c];
            return a;
        }

        static double Cofactor(double[] a, int row, int col)
        {
            double[] s = new double[9];
            int k = 0;
            for (int r = 0; r < 4; r++)
            {
                if (r == row) continue;
                for (int c = 0; c < 4; c++)
                {
                    if (c == col) continue;
                    s[k++] = a[r * 4 + c];
                }
            }
            double minor = s[0] * (s[4] * s[8] - s[5] * s[7])
                         - s[1] * (s[3] * s[8] - s[5] * s[6])
                         + s[2] * (s[3] * s[7] - s[4] * s[6]);
            return ((row + col) & 1) == 0 ? minor : -minor;
        }

        /// <summary>The inverse; a singular matrix gives the zero matrix.</summary>
        public Matrix4x4 inverse { get { return Inverse(this); } }

        public static Matrix4x4 Inverse(Matrix4x4 m)
        {
            double[] a = ToArray(m);
            double[] cof = new double[16];
            double det = 0;
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    cof[r * 4 + c] = Cofactor(a, r, c);
            for (int c = 0; c < 4; c++) det += a[c] * cof[c];
            if (det == 0 || double.IsNaN(det) || double.IsInfinity(det)) return zero;
            Matrix4x4 inv = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    inv[r, c] = (float)(cof[c * 4 + r] / det); // adjugate = transposed cofactors
            return inv;
        }

        public static Matrix4x4 Transpose(Matrix4x4 m) { return m.transpose; }

        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            return lhs.GetColumn(0) == rhs.GetColumn(0) && lhs.GetColumn(1) == rhs.GetColumn(1)
                && lhs.GetColumn(2) == rhs.GetColumn(2) && lhs.GetColumn(3) == rhs.GetColumn(3);
        }
        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) { return !(lhs == rhs); }

        public bool Equals(Matrix4x4 other)
        {
            for (int i = 0; i < 16; i++) if (!this[i].Equals(other[i])) return false;
            return true;
        }
        public override bool Equals(object other) { return other is Matrix4x4 && Equals((Matrix4x4)other); }
        public override int GetHashCode()
        {
            return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
        }

        public override string ToString() { return ToString("F5"); }
        public string ToString(string format)
        {
            StringBuilder sb = new StringBuilder();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    if (c > 0) sb.Append('\t');
                    sb.Append(Mathf.Fmt(this[r, c], format));
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
