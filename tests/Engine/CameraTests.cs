/*
 * Tests the editor's orbit camera: picking rays and cursor ground positions against where points
 * are drawn, then panning, orbiting and zooming, then grid snapping and resizing. EditorCamera
 * builds a camera as the editor does for each mode, and ScreenOf projects a world point to
 * viewport pixels. Each test can then check the camera's inverse mapping against its forward
 * projection. Other engine tests reuse both helpers.
 */
using System;
using GameEngine;
using GameEngine.Cameras;
using GameEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.Engine
{
    public class CameraTests
    {
        // The editor's camera on an 800x600 view, switched and placed for the mode as its view toggle does.
        internal static OrthoOrbitCamera EditorCamera(CameraMode mode)
        {
            // Every camera starts in Tactical at (0, 1250, 1250) looking at the origin. Ortho2D
            // then gets a point straight above the origin and -Z as up, as the view toggle places
            // it.
            OrthoOrbitCamera camera = new OrthoOrbitCamera(MathHelper.PiOver4, new Vector3(0, 1250, 1250), Vector3.Zero, Vector3.Up, new Viewport { Width = 800, Height = 600, MaxDepth = 1 }, 1f, 100000f, CameraMode.Tactical);
            camera.SetMode(mode);
            if (mode == CameraMode.Ortho2D)
            {
                camera.Position = new Vector3(0, 250, 0);
                camera.Up = -Vector3.UnitZ;
            }
            camera.UpdateCamera(null);
            return camera;
        }

        internal static Vector2 ScreenOf(Camera camera, Vector3 world)
        {
            Vector3 p = camera.Viewport.Project(world, camera.Projection, camera.View, Matrix.Identity);
            return new Vector2(p.X, p.Y);
        }

        [Fact]
        public void ThePickingRayAndTheCursorFindWhatIsDrawnUnderTheMouse()
        {
            Grid grid = new Grid(4, 4, 10, Color.White);
            Vector3 point = new Vector3(43, 0, -27);
            // Runs every CameraMode. The ray through the projected point must aim at it, and the
            // cursor's ground position must land within half a unit of (43, -27). With snapping on
            // the 10-unit grid it becomes (40, -30).
            foreach (CameraMode mode in Enum.GetValues(typeof(CameraMode)))
            {
                OrthoOrbitCamera camera = EditorCamera(mode);
                Cursor.Initialize(null, grid, grid, camera);
                Cursor.Position = ScreenOf(camera, point);
                Ray ray = camera.GetPickingRay(Cursor.Position);
                PlacementTests.Near(Vector3.Normalize(point - ray.Position), ray.Direction);
                Assert.True(Vector2.Distance(new Vector2(43, -27), Cursor.GetXZPlanePosition().Value) < 0.5f);
                Assert.Equal(new Vector2(40, -30), Cursor.GetXZPlanePosition(true).Value);
            }
            // Orthographic: every ray looks straight down.
            PlacementTests.Near(Vector3.Down, EditorCamera(CameraMode.Ortho2D).GetPickingRay(Vector2.Zero).Direction);

            // A ray from (23, 16, 9) along -Z meets the XY plane at (23, 16), which snaps to (20,
            // 20). A ray heading away from its plane, or running parallel to it, gives null.
            Assert.Equal(new Vector2(20, 20), Cursor.GetXYPlanePosition(new Ray(new Vector3(23, 16, 9), Vector3.Forward), true));
            Assert.Null(Cursor.GetXYPlanePosition(new Ray(new Vector3(0, 5, 50), Vector3.Backward), false));
            Assert.Null(Cursor.GetXZPlanePosition(new Ray(new Vector3(0, 5, 50), Vector3.Forward), false));
        }

        [Fact]
        public void OrbitPanAndZoomMoveTheCameraAsTheEditorAsks()
        {
            foreach (CameraMode mode in new[] { CameraMode.Tactical, CameraMode.Ortho2D })
            {
                // Panning by the mouse movement (as Tool.MousePanning does) keeps the target under the mouse.
                OrthoOrbitCamera camera = EditorCamera(mode);
                Vector3 target = camera.Target, offset = camera.Position - camera.Target;
                Vector2 before = ScreenOf(camera, target);
                // Pushing by (-30, 20, 0) must shift where the target is drawn by (+30, +20)
                // pixels. The position-to-target offset must stay the same, so the camera
                // translates rather than turns.
                camera.PushInDirection(new Vector3(-30, 20, 0));
                camera.UpdateCamera(null);
                Assert.True(Vector2.Distance(before + new Vector2(30, 20), ScreenOf(camera, target)) < 0.05f);
                PlacementTests.Near(offset, camera.Position - camera.Target);
            }

            // Turns about the vertical axis and down from the top keep the distance to the target.
            Vector3 center = new Vector3(1, 2, 3);
            PlacementTests.Near(center + new Vector3(10, 0, 0), OrthoOrbitCamera.Orbit(center + new Vector3(0, 0, 10), center, MathHelper.PiOver2, 0));
            PlacementTests.Near(center + new Vector3(0, 10, 0), OrthoOrbitCamera.Orbit(center + new Vector3(0, 0, 10), center, 0, -MathHelper.PiOver2));
            OrthoOrbitCamera tactical = EditorCamera(CameraMode.Tactical);
            tactical.Orbit(0.03f, 0.03f);
            // Orbiting keeps the starting distance to the origin target: |(0, 1250, 1250)| =
            // 1250·√2 ≈ 1767.77.
            Assert.Equal(1250 * Math.Sqrt(2), tactical.Position.Length(), 2);

            // Zooming moves toward the target, never past the near plane; in Ortho2D it narrows the view too.
            OrthoOrbitCamera top = EditorCamera(CameraMode.Ortho2D);
            float width = ScreenOf(top, new Vector3(50, 0, 0)).X - 400;
            top.Zoom(125);
            top.UpdateCamera(null);
            PlacementTests.Near(new Vector3(0, 125, 0), top.Position);
            Assert.Equal(2 * width, ScreenOf(top, new Vector3(50, 0, 0)).X - 400, 2);
            // Zoom(-875) backs out from 125 to 1000. Zoom(5000) would pass the target, so the
            // camera stops at height 1, the near distance it was built with.
            top.Zoom(-875);
            PlacementTests.Near(new Vector3(0, 1000, 0), top.Position);
            top.Zoom(5000);
            PlacementTests.Near(new Vector3(0, 1, 0), top.Position);
        }

        [Fact]
        public void GridsSnapToTheirSpacingAndResizeKeepingTheirSize()
        {
            GraphicsDevice device = DrawingTests.Device();
            Grid grid = new Grid(4, 4, 10, Color.White);
            grid.Initialize(device, DrawingTests.Content().Load<Effect>("primitives"));
            Assert.Equal(new Vector2(20, -20), grid.Snap(new Vector2(17, -17)));
            Assert.Equal(new[] { 10f, -10f, 20f, 0f }, new[] { grid.Snap(14), grid.Snap(-14), grid.Snap(15), grid.Snap(4.9f) });

            // Each ResizeLarger halves the spacing: from 10 to 5, where 7 snaps to 5 and 8 to 10,
            // and three more give 0.625. Five ResizeSmaller calls double it back to 20. The
            // 40-unit grid keeps its size throughout: 9 lines each way (36 vertices) at spacing 5,
            // 3 lines (12 vertices) at 20, both reaching 20.
            grid.ResizeLarger();
            Assert.Equal(new[] { 5f, 10f }, new[] { grid.Snap(7), grid.Snap(8) });
            Assert.Equal(20, Reach(grid, device, 36));
            for (int i = 0; i < 3; i++)
                grid.ResizeLarger();
            Assert.Equal(1.25f, grid.Snap(1.3f));
            for (int i = 0; i < 5; i++)
                grid.ResizeSmaller();
            Assert.Equal(20f, grid.Snap(25));
            Assert.Equal(20, Reach(grid, device, 12));
        }

        // How far the lines of the drawn grid (count vertices) reach either way along X.
        static float Reach(Grid grid, GraphicsDevice device, int count)
        {
            grid.Update();
            grid.Draw(new DrawInfo { GraphicsDevice = device, Camera = EditorCamera(CameraMode.Tactical) });
            VertexPositionColor[] vertices = new VertexPositionColor[count];
            device.Vertices[0].VertexBuffer.GetData(vertices);
            float reach = 0;
            foreach (VertexPositionColor vertex in vertices)
                reach = Math.Max(reach, Math.Abs(vertex.Position.X));
            return reach;
        }
    }
}
