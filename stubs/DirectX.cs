// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX): only the math types and members that src/
// calls, written from those callers. Not Microsoft's code.
using System;

namespace Microsoft.DirectX
{
    public class DirectXException : Exception
    {
        public DirectXException() { }
        public DirectXException(string message) : base(message) { }
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Empty { get { return new Vector2(); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

        /// <summary>Z of the cross product: positive when b lies clockwise of a on screen (y down).</summary>
        public static float Ccw(Vector2 a, Vector2 b) { return a.X * b.Y - a.Y * b.X; }
        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
        public static Vector2 Multiply(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
        public void Add(Vector2 v) { X += v.X; Y += v.Y; }
        public void Multiply(float s) { X *= s; Y *= s; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 v, float s) { return Multiply(v, s); }
        public static Vector2 operator *(float s, Vector2 v) { return Multiply(v, s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() << 1); }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Empty { get { return new Vector3(); } }

        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() << 1) ^ (Z.GetHashCode() << 2); }
    }

    /// <summary>Row-vector 4x4 matrix, as Direct3D uses it.</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity
        {
            get { Matrix m = new Matrix(); m.M11 = m.M22 = m.M33 = m.M44 = 1f; return m; }
        }

        public static Matrix Scaling(Vector3 v)
        {
            Matrix m = Identity; m.M11 = v.X; m.M22 = v.Y; m.M33 = v.Z; return m;
        }

        public static Matrix RotationX(float a)
        {
            Matrix m = Identity; float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            m.M22 = c; m.M23 = s; m.M32 = -s; m.M33 = c; return m;
        }

        public static Matrix RotationY(float a)
        {
            Matrix m = Identity; float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c; return m;
        }

        public static Matrix RotationZ(float a)
        {
            Matrix m = Identity; float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            m.M11 = c; m.M12 = s; m.M21 = -s; m.M22 = c; return m;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return new Matrix
            {
                M11 = r[0], M12 = r[1], M13 = r[2], M14 = r[3], M21 = r[4], M22 = r[5], M23 = r[6], M24 = r[7],
                M31 = r[8], M32 = r[9], M33 = r[10], M34 = r[11], M41 = r[12], M42 = r[13], M43 = r[14], M44 = r[15],
            };
        }

        private float[] ToArray()
        {
            return new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
        }
    }

    public static class Geometry
    {
        public static float DegreeToRadian(float degree) { return degree * (float)Math.PI / 180f; }
    }
}
