// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): Plane, Ray, BoundingSphere and Rectangle.
using System;
using System.Globalization;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Plane, Ray, BoundingSphere and Rectangle are plain value types with public fields. A plane
    /// built from three points takes its normal and D from System.Numerics. Here BoundingSphere is
    /// only a center and a radius, without the containment and intersection methods that XNA's
    /// BoundingSphere has.
    /// </summary>
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }

        // Normal = normalize(cross(point2 - point1, point3 - point1)), D = -dot(Normal, point1).
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            N.Plane p = N.Plane.CreateFromVertices(point1.ToNumerics(), point2.ToNumerics(), point3.ToNumerics());
            Normal = Vector3.From(p.Normal);
            D = p.D;
        }


        public static bool operator ==(Plane a, Plane b) { return a.Normal == b.Normal && a.D == b.D; }
        public static bool operator !=(Plane a, Plane b) { return !(a == b); }

        public bool Equals(Plane other) { return this == other; }
        public override bool Equals(object obj) { return obj is Plane && this == (Plane)obj; }
        public override int GetHashCode() { return Normal.GetHashCode() ^ D.GetHashCode(); }
        public override string ToString()
        {
            CultureInfo c = CultureInfo.CurrentCulture;
            return string.Format(c, "{{Normal:{0} D:{1}}}", Normal.ToString(), D.ToString(c));
        }
    }

    [Serializable]
    public struct Ray : IEquatable<Ray>
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

        // The distance along Direction (in its units) to the plane; null when the ray runs
        // parallel to it or the plane lies behind the position.
        public float? Intersects(Plane plane)
        {
            float den = Vector3.Dot(Direction, plane.Normal);
            if (Math.Abs(den) < 1e-05f)
                return null;
            float distance = (-plane.D - Vector3.Dot(plane.Normal, Position)) / den;
            if (distance < 0f)
            {
                if (distance < -1e-05f)
                    return null;
                distance = 0f;
            }
            return distance;
        }

        public static bool operator ==(Ray a, Ray b) { return a.Position == b.Position && a.Direction == b.Direction; }
        public static bool operator !=(Ray a, Ray b) { return !(a == b); }

        public bool Equals(Ray other) { return this == other; }
        public override bool Equals(object obj) { return obj is Ray && this == (Ray)obj; }
        public override int GetHashCode() { return Position.GetHashCode() ^ Direction.GetHashCode(); }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{Position:{0} Direction:{1}}}", Position.ToString(), Direction.ToString());
        }
    }

    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }
    }

    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }

        public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }

        public bool Equals(Rectangle other) { return this == other; }
        public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
        public override int GetHashCode() { return X ^ Y << 8 ^ Width << 16 ^ Height << 24; }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
        }
    }
}
