/*
 * The editor's mouse cursor: its position in viewport pixels, the two helper grids it snaps to,
 * and the points where the camera's picking ray under it (or any given ray) meets the ground plane
 * y = 0 (returned as x, z) or the upright plane z = 0 (returned as x, y). A ray parallel to the
 * plane, or pointing away from it, gives null. Initialize must run before the plane positions and
 * Draw2D are used.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Cameras;

namespace GameEngine.Helpers
{
    public static class Cursor
    {
        public static Vector2 Position;

        private static Texture2D texture;
        private static Grid xyGrid;
        private static Grid xzGrid;
        private static OrthoOrbitCamera camera;

        private static readonly Plane xzPlane = new Plane(Vector3.Up, 0f);
        private static readonly Plane xyPlane = new Plane(Vector3.Backward, 0f);

        public static Grid XyGrid
        {
            get { return xyGrid; }
        }

        public static Grid XzGrid
        {
            get { return xzGrid; }
        }

        public static void Initialize(Texture2D cursorTexture, Grid xyGrid, Grid xzGrid, OrthoOrbitCamera camera)
        {
            Cursor.texture = cursorTexture;
            Cursor.xyGrid = xyGrid;
            Cursor.xzGrid = xzGrid;
            Cursor.camera = camera;
        }

        /// <summary>
        /// The unsnapped ground position under the cursor.
        /// </summary>
        public static Vector2? GetXZPlanePosition()
        {
            return GetXZPlanePosition(false);
        }

        public static Vector2? GetXZPlanePosition(bool snap)
        {
            return GetXZPlanePosition(camera.GetPickingRay(Position), snap);
        }

        public static Vector2? GetXZPlanePosition(Ray ray, bool snap)
        {
            Vector3? point = PlanePoint(ray, xzPlane);
            if (point == null)
                return null;
            Vector2 position = new Vector2(point.Value.X, point.Value.Z);
            return snap ? xzGrid.Snap(position) : position;
        }

        public static Vector2? GetXYPlanePosition(Ray ray, bool snap)
        {
            Vector3? point = PlanePoint(ray, xyPlane);
            if (point == null)
                return null;
            Vector2 position = new Vector2(point.Value.X, point.Value.Y);
            return snap ? xyGrid.Snap(position) : position;
        }

        private static Vector3? PlanePoint(Ray ray, Plane plane)
        {
            float? d = ray.Intersects(plane);
            if (d == null)
                return null;
            return ray.Position + ray.Direction * d.Value;
        }

        /// <summary>
        /// Draws the cursor texture with its top left corner (the arrow's tip) at Position; call
        /// between SpriteBatch.Begin and End.
        /// </summary>
        public static void Draw2D(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, Position, Color.White);
        }
    }
}
