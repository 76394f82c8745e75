/*
 * Drives the editor's polygon modifier tool through an EditorSession. It opens a one-square level,
 * switches to the tool with key 6, and checks click and box selection of points, snapped and
 * Shift-free dragging, adding and removing points, reversing their order and leaving the tool.
 * Clicks are aimed at screen positions computed from ground coordinates, so the inputs are world
 * units. The polygon's Points are local to a node at (100, 0, 0), so world (200, 100) is local
 * (100, 100).
 */
using System;
using System.IO;
using System.Linq;
using Editor;
using Editor.Tools;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Polygons
{
    public class PolyModifierToolTests
    {
        // A square of side 100 whose node stands at (100, 0, 0): world corners (100, 0), (200, 0),
        // (200, 100), (100, 100).
        static readonly string square = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Polygons", "Square.xml");

        /// <summary>
        /// Opens the level, switches tools and checks the tool name and point mode. The square is
        /// the level's only root.
        /// </summary>
        static PolygonNode OpenSquare(EditorSession session)
        {
            session.Form.OpenLevel(square);
            session.Tap(Keys.D6);
            Assert.Equal("PolygonModifierTool", session.Editor.ToolHandler.ActiveTool.Name);
            Assert.Equal(SelectionMode.SelectPoints, session.Editor.ToolHandler.Selection.SelectionMode);
            return (PolygonNode)session.Forest.Roots.Single();
        }

        /// <summary>
        /// The mouse takes whole pixels, so the projected point is rounded to the nearest one. This
        /// is why the tests aim a unit or so off the exact corner.
        /// </summary>
        static void MoveToGround(EditorSession session, float x, float z)
        {
            Vector2 p = session.ScreenOf(new Vector3(x, 0, z));
            session.MouseTo(new Vector2((float)Math.Round(p.X), (float)Math.Round(p.Y)));
        }

        /// <summary>
        /// Selected indices are sorted, so the result does not depend on the order the selection
        /// returns them in.
        /// </summary>
        static int[] Selected(EditorSession session)
        {
            return session.Editor.ToolHandler.Selection.GetPointSelection().Select(p => p.Index).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void PointsAreSelectedByClickAndBoxAndMovedSnapped()
        {
            using (EditorSession session = new EditorSession())
            {
                PolygonNode polygon = OpenSquare(session);

                // World (201, 1) lies next to corner (200, 0), which is point 1.
                PolygonToolTests.ClickGround(session, 201, 1);
                Assert.Equal(new[] { 1 }, Selected(session));
                Assert.Equal("PolygonModifierTool", session.Editor.ToolHandler.ActiveTool.Name);

                // A press away from the selected points drags a box.
                MoveToGround(session, 80, 80);
                // The box from (80, 80) to (220, 120) contains only the world corners (200, 100)
                // and (100, 100), which are points 2 and 3.
                session.Button(1, true);
                MoveToGround(session, 220, 120);
                session.Button(1, false);
                Assert.Equal(new[] { 2, 3 }, Selected(session));
                Assert.Equal("PolygonModifierTool", session.Editor.ToolHandler.ActiveTool.Name);

                // Dragging one selected point moves both, snapped to the grid.
                MoveToGround(session, 200, 100);
                session.Button(1, true);
                MoveToGround(session, 233, 148);
                session.Button(1, false);
                // The dragged corner ends at world (233, 148), which snaps to (230, 150), local
                // (130, 150). Point 3 moves by the same (30, 50), from (0, 100) to (30, 150).
                Assert.Equal(new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(130, 150), new Vector2(30, 150) }, polygon.Points);

                // Shift drags free of the grid.
                session.Key(Keys.LeftShift, true);
                MoveToGround(session, 230, 150);
                session.Button(1, true);
                MoveToGround(session, 263, 150);
                session.Button(1, false);
                session.Key(Keys.LeftShift, false);
                // Dragging 33 units unsnapped from 130 leaves X near 163, not a multiple of 10.
                Assert.InRange(polygon.Points[2].X, 161f, 165f);
                Assert.NotEqual(0f, polygon.Points[2].X % 10f);
                // Both selected points must have moved by the same offset.
                Assert.Equal(polygon.Points[2] - new Vector2(130, 150), polygon.Points[3] - new Vector2(30, 150));

                // Escape empties the selection; leaving the tool restores the object selection.
                session.Tap(Keys.Escape);
                Assert.Empty(Selected(session));
                session.Tap(Keys.D1);
                Assert.Equal(SelectionMode.Select3D, session.Editor.ToolHandler.Selection.SelectionMode);
            }
        }

        [Fact]
        public void PointsAreAddedAndRemovedAndTheWindingReversed()
        {
            using (EditorSession session = new EditorSession())
            {
                PolygonNode polygon = OpenSquare(session);
                // Enter switches the tool to adding points, as the later Enter back to selecting
                // confirms.
                session.Tap(Keys.Enter);

                // A left click adds the cursor's snapped point on the nearest edge.
                PolygonToolTests.ClickGround(session, 151, -3);
                // The click at world (151, −3) is nearest the edge from (100, 0) to (200, 0). It
                // snaps to (150, 0), local (50, 0), and is inserted between points 0 and 1.
                Assert.Equal(new[] { new Vector2(0, 0), new Vector2(50, 0), new Vector2(100, 0), new Vector2(100, 100), new Vector2(0, 100) }, polygon.Points);

                // A right click removes the nearest point, but never below three.
                PolygonToolTests.ClickGround(session, 201, 101, 3);
                PolygonToolTests.ClickGround(session, 151, 1, 3);
                PolygonToolTests.ClickGround(session, 99, 1, 3);
                // The first two right clicks remove local (100, 100) and (50, 0). The third, near
                // local (0, 0), is refused because only three points remain.
                Assert.Equal(new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(0, 100) }, polygon.Points);

                MoveToGround(session, 150, 50);
                session.Tap(Keys.R);
                // R reverses the point order, so the last point becomes the first.
                Assert.Equal(new[] { new Vector2(0, 100), new Vector2(100, 0), new Vector2(0, 0) }, polygon.Points);

                // Enter goes back to selecting, where a click selects instead of adding.
                session.Tap(Keys.Enter);
                // After the reversal, local (0, 0) is point 2, so this click selects it and the
                // point count stays at 3.
                PolygonToolTests.ClickGround(session, 99, 1);
                Assert.Equal(3, polygon.Points.Count);
                Assert.Equal(new[] { 2 }, Selected(session));
            }
        }
    }
}
