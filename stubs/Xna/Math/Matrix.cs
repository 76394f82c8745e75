// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): Matrix and Quaternion (row vectors, v' = v * M), computed by System.Numerics.
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Matrix and Quaternion store their components as XNA does, but all arithmetic copies them
    /// into System.Numerics types and back. Those types use the same row-vector layout, so
    /// translation sits in M41 to M43 and a product a * b applies a first. Equality compares every
    /// component exactly, with no tolerance. Translation is the only property here with a setter.
    /// Right, Up, Forward and the other direction properties are read-only, while XNA lets them be
    /// set too.
    /// </summary>
    [Serializable]
    public struct Matrix : IEquatable<Matrix>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14,
                      float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34,
                      float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Identity
        {
            get { return new Matrix(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f); }
        }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public Vector3 Right { get { return new Vector3(M11, M12, M13); } }
        public Vector3 Left { get { return -Right; } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } }
        public Vector3 Down { get { return -Up; } }
        public Vector3 Backward { get { return new Vector3(M31, M32, M33); } }
        public Vector3 Forward { get { return -Backward; } }

        public static Matrix CreateScale(float scale) { return From(N.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(Vector3 scales) { return From(N.Matrix4x4.CreateScale(scales.ToNumerics())); }
        public static Matrix CreateTranslation(Vector3 position) { return From(N.Matrix4x4.CreateTranslation(position.ToNumerics())); }
        public static Matrix CreateRotationY(float radians) { return From(N.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateFromQuaternion(Quaternion quaternion) { return From(N.Matrix4x4.CreateFromQuaternion(quaternion.ToNumerics())); }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(N.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }
        public static void CreateLookAt(ref Vector3 cameraPosition, ref Vector3 cameraTarget, ref Vector3 cameraUpVector, out Matrix result)
        {
            result = CreateLookAt(cameraPosition, cameraTarget, cameraUpVector);
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }
        public static void CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance, out Matrix result)
        {
            result = CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance);
        }

        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            return From(N.Matrix4x4.CreateOrthographic(width, height, zNearPlane, zFarPlane));
        }
        public static void CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane, out Matrix result)
        {
            result = CreateOrthographic(width, height, zNearPlane, zFarPlane);
        }

        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4 result;
            N.Matrix4x4.Invert(matrix.ToNumerics(), out result);
            return From(result);
        }

        public static Matrix Transpose(Matrix matrix) { return From(N.Matrix4x4.Transpose(matrix.ToNumerics())); }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2) { return From(matrix1.ToNumerics() * matrix2.ToNumerics()); }
        public static bool operator ==(Matrix a, Matrix b) { return a.ToNumerics() == b.ToNumerics(); }
        public static bool operator !=(Matrix a, Matrix b) { return !(a == b); }

        public bool Equals(Matrix other) { return this == other; }
        public override bool Equals(object obj) { return obj is Matrix && this == (Matrix)obj; }
        public override int GetHashCode() { return ToNumerics().GetHashCode(); }
        public override string ToString()
        {
            CultureInfo c = CultureInfo.CurrentCulture;
            return string.Format(c, "{{ {{M11:{0} M12:{1} M13:{2} M14:{3}}} {{M21:{4} M22:{5} M23:{6} M24:{7}}} {{M31:{8} M32:{9} M33:{10} M34:{11}}} {{M41:{12} M42:{13} M43:{14} M44:{15}}} }}",
                M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        internal N.Matrix4x4 ToNumerics()
        {
            return new N.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }
        internal static Matrix From(N.Matrix4x4 m)
        {
            return new Matrix(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                              m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        }
    }

    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 vectorPart, float scalarPart) { X = vectorPart.X; Y = vectorPart.Y; Z = vectorPart.Z; W = scalarPart; }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public float Length() { return ToNumerics().Length(); }
        public void Normalize() { this = Normalize(this); }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return From(N.Quaternion.CreateFromAxisAngle(axis.ToNumerics(), angle)); }
        public static Quaternion CreateFromRotationMatrix(Matrix matrix) { return From(N.Quaternion.CreateFromRotationMatrix(matrix.ToNumerics())); }

        // The rotation value1 followed by the rotation value2 (value2 * value1).
        public static Quaternion Concatenate(Quaternion value1, Quaternion value2) { return From(N.Quaternion.Concatenate(value1.ToNumerics(), value2.ToNumerics())); }
        public static Quaternion Normalize(Quaternion quaternion) { return From(N.Quaternion.Normalize(quaternion.ToNumerics())); }

        public static Quaternion operator *(Quaternion quaternion1, Quaternion quaternion2) { return From(quaternion1.ToNumerics() * quaternion2.ToNumerics()); }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return ((X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode()) * 397 ^ W.GetHashCode(); }
        public override string ToString()
        {
            CultureInfo c = CultureInfo.CurrentCulture;
            return string.Format(c, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X.ToString(c), Y.ToString(c), Z.ToString(c), W.ToString(c));
        }

        internal N.Quaternion ToNumerics() { return new N.Quaternion(X, Y, Z, W); }
        internal static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }
    }
}
