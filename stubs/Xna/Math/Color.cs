// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): Color (packed A8R8G8B8) and Viewport, in the Graphics namespace as in 3.1.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Color stores one 32-bit value with alpha in the top byte, then red, green and blue, the
    /// A8R8G8B8 layout XNA 3.1 uses. Float and vector inputs are clamped to [0, 1] and scaled to
    /// bytes, so Color(0.5f, 0f, 0f) packs red as 128 (127.5 rounds to the even 128). Viewport
    /// holds a screen rectangle and a depth range, and Project and Unproject map points through
    /// world * view * projection, dividing by the w term.
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private uint packedValue;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) { packedValue = (uint)(a << 24 | r << 16 | g << 8 | b); }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }
        public Color(Vector3 vector) : this(vector.X, vector.Y, vector.Z, 1f) { }
        public Color(Vector4 vector) : this(vector.X, vector.Y, vector.Z, vector.W) { }

        public uint PackedValue { get { return packedValue; } set { packedValue = value; } }
        public byte R { get { return (byte)(packedValue >> 16); } }
        public byte G { get { return (byte)(packedValue >> 8); } }
        public byte B { get { return (byte)packedValue; } }
        public byte A { get { return (byte)(packedValue >> 24); } }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        // Components are clamped to [0, 1] and rounded to the nearest byte.
        private static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        /// <summary>
        /// This stub has only these nine named colors, while XNA's Color has the full named list.
        /// </summary>
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }

        public static bool operator ==(Color a, Color b) { return a.packedValue == b.packedValue; }
        public static bool operator !=(Color a, Color b) { return a.packedValue != b.packedValue; }

        public bool Equals(Color other) { return packedValue == other.packedValue; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return packedValue.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{R:{0} G:{1} B:{2} A:{3}}}", R, G, B, A);
        }
    }

    [Serializable]
    public struct Viewport
    {
        private int x, y, width, height;
        private float minDepth, maxDepth;

        public int X { get { return x; } set { x = value; } }
        public int Y { get { return y; } set { y = value; } }
        public int Width { get { return width; } set { width = value; } }
        public int Height { get { return height; } set { height = value; } }
        public float MinDepth { get { return minDepth; } set { minDepth = value; } }
        public float MaxDepth { get { return maxDepth; } set { maxDepth = value; } }

        public float AspectRatio
        {
            get { return (width == 0 || height == 0) ? 0f : (float)width / height; }
        }

        // Screen point (pixels, depth in [MinDepth, MaxDepth]) to object space.
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = Matrix.Invert(world * view * projection);
            Vector3 clip = new Vector3((source.X - x) / width * 2f - 1f,
                                       -((source.Y - y) / height * 2f - 1f),
                                       (source.Z - minDepth) / (maxDepth - minDepth));
            Vector3 v = Vector3.Transform(clip, m);
            float w = clip.X * m.M14 + clip.Y * m.M24 + clip.Z * m.M34 + m.M44;
            return v / w;
        }

        // Object space to screen point (pixels, depth in [MinDepth, MaxDepth]).
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector3 v = Vector3.Transform(source, m);
            float w = source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + m.M44;
            v /= w;
            return new Vector3((v.X + 1f) * 0.5f * width + x,
                               (1f - v.Y) * 0.5f * height + y,
                               v.Z * (maxDepth - minDepth) + minDepth);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Width:{2} Height:{3} MinDepth:{4} MaxDepth:{5}}}", x, y, width, height, minDepth, maxDepth);
        }
    }
}
