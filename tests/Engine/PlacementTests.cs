/*
 * Tests how object nodes compose their placement through their parents. It also checks how
 * oriented bounding boxes meet rays, other boxes and planes. Last, it checks how a selection
 * frustum built from four picking rays holds what lies under a screen rectangle. Near compares
 * vectors within a tolerance and is shared with the other engine tests.
 */
using System;
using GameEngine.Cameras;
using GameEngine.Helpers;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Engine
{
    public class PlacementTests
    {
        /// <summary>
        /// Passes when the points are closer than tolerance (0.001 by default), and prints both
        /// points on failure.
        /// </summary>
        internal static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void AChildIsPlacedAndBoxedThroughItsParent()
        {
            ObjectNode parent = new ObjectNode("Parent") { Position = new Vector3(10, 0, 0), Scale = new Vector3(2), Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2) };
            ObjectNode child = new ObjectNode("Child") { Position = new Vector3(1, 0, 0), Scale = new Vector3(1, 2, 3) };
            parent.ChildNodes.Add(new SceneNode("Group"));
            parent.ChildNodes[0].ChildNodes.Add(child);

            // One unit along the parent's X is two units along world -Z.
            Near(new Vector3(10, 0, -2), child.WorldPosition);
            // The child's local +Y is scaled by 2 by its own scale and by 2 more by the parent's,
            // so one unit up reaches height 4.
            Near(Vector3.Transform(new Vector3(0, 1, 0), child.World), new Vector3(10, 4, -2));
            OrientedBoundingBox box = child.OrientedBoundingBox;
            // The extent is the child's scale times the parent's, (1,2,3)×2. Turned a quarter
            // about Y, its axis-aligned extent swaps X and Z to give (6, 4, 2).
            Near(new Vector3(2, 4, 6), box.Extent);
            Near(new Vector3(6, 4, 2), child.MaxAAExtent());
            float exit, entry;
            // In the world the box spans x 4..16, y 0..8 and z -4..0. A ray at x 15.9 therefore
            // enters after 50 units and leaves after 54, and exit is the first out value. A ray at
            // x 16.1 misses.
            Assert.True(box.Intersects(new Ray(new Vector3(15.9f, 3.9f, 50), Vector3.Forward), out exit, out entry));
            Assert.Equal(50f, entry, 3);
            Assert.Equal(54f, exit, 3);
            Assert.False(box.Intersects(new Ray(new Vector3(16.1f, 0, 50), Vector3.Forward)));

            // The world point is (0, 0, 4) from the parent. Halving it for the parent's scale and
            // turning it back a quarter gives local (-2, 0, 0). Moving the parent afterwards
            // carries the child and its box along.
            child.WorldPosition = new Vector3(10, 0, 4);
            Near(new Vector3(-2, 0, 0), child.Position);
            parent.Position = new Vector3(0, 7, 0);
            Near(new Vector3(0, 7, 4), child.WorldPosition);
            Near(new Vector3(0, 7, 4), child.OrientedBoundingBox.Center);
        }

        [Fact]
        public void BoxesMeetRaysBoxesAndPlanes()
        {
            Matrix turn = Matrix.CreateRotationY(MathHelper.Pi / 6);
            OrientedBoundingBox a = new OrientedBoundingBox(Vector3.Zero, new Vector3(1, 1, 0.2f), turn);
            // Boxes placed along a's own axes: inside its long side, and off its thin side.
            Assert.True(a.Intersects(new OrientedBoundingBox(Vector3.Transform(new Vector3(0.9f, 0, 0), turn), new Vector3(0.1f), Matrix.Identity)));
            Assert.False(a.Intersects(new OrientedBoundingBox(Vector3.Transform(new Vector3(0, 0, 0.5f), turn), new Vector3(0.1f), Matrix.Identity)));
            Assert.True(a.Intersects(new OrientedBoundingBox(new Vector3(1.5f, 0, 0), Vector3.One, turn)));

            Assert.False(a.Intersects(new Ray(new Vector3(0, 0, 5), Vector3.Backward)));
            Assert.False(a.Intersects(new Ray(new Vector3(0, 1.5f, 5), Vector3.Forward)));

            // Signed gap to the plane: 0 when the box crosses it.
            OrientedBoundingBox b = new OrientedBoundingBox(new Vector3(0, 5, 0), new Vector3(1, 2, 3), Matrix.CreateRotationY(MathHelper.PiOver2));
            // Turned a quarter, b spans x -3..3 and y 3..7. The plane x = -2.5 (normal·p + D = 0)
            // crosses the box, giving 0. For x = 4, b's nearest face is 1 short of the plane,
            // giving -1.
            Assert.Equal(3f, b.Intersects(new Plane(Vector3.Up, 0)), 3);
            Assert.Equal(-3f, b.Intersects(new Plane(Vector3.Down, 0)), 3);
            Assert.Equal(0f, b.Intersects(new Plane(Vector3.Right, 2.5f)));
            Assert.Equal(-1f, b.Intersects(new Plane(Vector3.Right, -4)), 3);
        }

        [Fact]
        public void TheSelectionFrustumHoldsWhatIsDrawnInsideTheRectangle()
        {
            OrthoOrbitCamera camera = CameraTests.EditorCamera(CameraMode.Tactical);
            Vector2 center = CameraTests.ScreenOf(camera, Vector3.Zero);
            Vector2 topLeft = center - new Vector2(50, 40), bottomRight = center + new Vector2(50, 40);
            // As SelectionTool.UpdateSelectionFrustum builds it.
            Ray topLeftRay = camera.GetPickingRay(topLeft), topRightRay = camera.GetPickingRay(new Vector2(bottomRight.X, topLeft.Y));
            Ray bottomLeftRay = camera.GetPickingRay(new Vector2(topLeft.X, bottomRight.Y)), bottomRightRay = camera.GetPickingRay(bottomRight);
            // The near corners are the rays' starts and the far corners lie 10000 along them,
            // given in the order SelectionFrustum takes.
            SelectionFrustum frustum = new SelectionFrustum(topRightRay.Position, topLeftRay.Position, bottomRightRay.Position,
                bottomLeftRay.Position + 10000 * bottomLeftRay.Direction, bottomRightRay.Position + 10000 * bottomRightRay.Direction, topLeftRay.Position + 10000 * topLeftRay.Direction);

            Vector2 ground = Cursor.GetXZPlanePosition(camera.GetPickingRay(center + new Vector2(70, 0)), false).Value;
            Vector3 outside = new Vector3(ground.X, 0, ground.Y);
            Assert.True(frustum.Contains(new Vector3(20, 0, 0)));
            Assert.False(frustum.Contains(outside));
            Assert.False(frustum.Contains(camera.Position));
            Assert.False(frustum.Contains(camera.Target + (camera.Target - camera.Position) * 10));
            Assert.True(frustum.Intersects(new OrientedBoundingBox(Vector3.Zero, new Vector3(5), Matrix.Identity)));
            Assert.False(frustum.Intersects(new OrientedBoundingBox(outside, new Vector3(5), Matrix.Identity)));
            Assert.True(frustum.Intersects(new OrientedBoundingBox(outside, new Vector3(60, 5, 5), Matrix.Identity)));
            Assert.False(frustum.Intersects(new OrientedBoundingBox(new Vector3(0, 0, 300), new Vector3(5), Matrix.Identity)));
        }
    }
}
