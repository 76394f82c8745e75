/*
 * Drives the polygon drawing tool through an EditorSession. Key 5 picks the tool, left clicks add
 * ground points and a right click finishes the polygon as a new root node of PolygonTool's
 * selected type. The tests cover refusing a two-point polygon, grid snapping, free names, saving
 * and reopening, and editing the result with the modifier tool. They also cover Escape, T,
 * Backspace, Control and closing the polygon by clicking its first point. PolygonTool.SelectedType
 * is static, so each test sets it before drawing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Editor.Tools;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Polygons
{
    public class PolygonToolTests
    {
        /// <summary>
        /// Clicks (button 1 left, 3 right) where the ground point (x, 0, z) is drawn.
        /// </summary>
        internal static void ClickGround(EditorSession session, float x, float z, int button = 1)
        {
            // The projected point is rounded to whole pixels, because the mouse moves only by
            // pixels.
            Vector2 p = session.ScreenOf(new Vector3(x, 0, z));
            session.MouseTo(new Vector2((float)Math.Round(p.X), (float)Math.Round(p.Y)));
            session.Button(button, true);
            session.Button(button, false);
        }

        static PolygonNode Polygon(EditorSession session, string name)
        {
            // Returns null when no polygon has the name, and throws if more than one does.
            return session.Forest.Roots.OfType<PolygonNode>().SingleOrDefault(n => n.Name == name);
        }

        [Fact]
        public void ADrawnPolygonBecomesANodeThatSavesAndOpens()
        {
            // The level is saved to a temporary file, which is deleted once the session is
            // disposed.
            string file = Path.GetTempFileName();
            using (EditorSession session = new EditorSession())
            {
                PolygonTool.SelectedType = typeof(PolygonWallNode);
                session.Tap(Keys.D5);
                Assert.Equal("PolygonTool", session.Editor.ToolHandler.ActiveTool.Name);

                // Two points and a right click make nothing.
                ClickGround(session, 0, 0);
                ClickGround(session, 100, 0);
                ClickGround(session, 0, 0, 3);
                Assert.Empty(session.Forest.Roots);

                // Off-grid clicks snap to the 10 unit grid.
                ClickGround(session, 3, -2);
                ClickGround(session, 102, 1);
                ClickGround(session, 98, 103);
                ClickGround(session, 98, 103, 3);
                PolygonWallNode wall = Assert.IsType<PolygonWallNode>(Polygon(session, "Polygon1"));
                Vector2[] points = { new Vector2(0, 0), new Vector2(100, 0), new Vector2(100, 100) };
                Assert.Equal(points, wall.Points);
                session.Frame(2);

                session.Form.SaveLevel(file);
                session.Form.OpenLevel(file);
                PolygonWallNode loaded = Assert.IsType<PolygonWallNode>(Polygon(session, "Polygon1"));
                // Reopening builds new node objects, so the reloaded polygon is compared by its
                // points, not by reference.
                Assert.NotSame(wall, loaded);
                Assert.Equal(points, loaded.Points);

                // The next polygon takes a free name.
                ClickGround(session, -100, 0);
                ClickGround(session, -200, 0);
                ClickGround(session, -200, 100);
                ClickGround(session, -200, 100, 3);
                // Polygon1 exists after reopening, so the new polygon has to take Polygon2.
                PolygonNode second = Polygon(session, "Polygon2");

                // Its points are edited like those of a loaded polygon.
                session.Tap(Keys.D6);
                // (−201, 1) is next to the second polygon's point (−200, 0), which is index 1.
                ClickGround(session, -201, 1);
                global::Editor.SelectionPoint point = session.Editor.ToolHandler.Selection.GetPointSelection().Single();
                Assert.Same(second, point.Container);
                Assert.Equal(1, point.Index);
            }
            File.Delete(file);
        }

        [Fact]
        public void ControlBackspaceEscapeTAndClosingAtTheFirstPoint()
        {
            using (EditorSession session = new EditorSession())
            {
                PolygonTool.SelectedType = typeof(PolygonWallNode);
                session.Tap(Keys.D5);

                // Escape forgets the points, so the right click finishes nothing.
                ClickGround(session, 0, 0);
                ClickGround(session, 100, 0);
                ClickGround(session, 100, 100);
                session.Tap(Keys.Escape);
                ClickGround(session, 0, 100, 3);
                Assert.Empty(session.Forest.Roots);

                // T picks the next polygon type.
                int index = PolygonTool.SelectedTypeIndex;
                session.Tap(Keys.T);
                // T advances the index by one and wraps to 0 after the last type.
                Assert.Equal((index + 1) % PolygonTool.PolygonTypes.Count, PolygonTool.SelectedTypeIndex);
                Assert.Contains(typeof(PolygonNode), PolygonTool.PolygonTypes);
                Type type = PolygonTool.SelectedType;

                // Backspace drops (200, 0). The Control click at (103, 97) stays off the grid, and
                // the ranges asserted below allow for pixel rounding.
                ClickGround(session, 0, 0);
                ClickGround(session, 200, 0);
                session.Tap(Keys.Back);
                session.Key(Keys.LeftControl, true);
                ClickGround(session, 103, 97);
                session.Key(Keys.LeftControl, false);
                ClickGround(session, 0, 100);

                // A click on the first point asks; Yes closes the polygon.
                Timer yes = new Timer();
                yes.Interval = 300;
                yes.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        form.DialogResult = DialogResult.Yes;
                };
                yes.Start();
                ClickGround(session, 1, -1);
                yes.Dispose();

                PolygonNode polygon = Polygon(session, "Polygon1");
                Assert.IsType(type, polygon);
                Assert.Equal(3, polygon.Points.Count);
                Assert.Equal(new Vector2(0, 0), polygon.Points[0]);
                Assert.InRange(polygon.Points[1].X, 101f, 105f);
                Assert.InRange(polygon.Points[1].Y, 94f, 100f);
                Assert.Equal(new Vector2(0, 100), polygon.Points[2]);
                // Puts the shared static type back to PolygonWallNode so later tests start from
                // it.
                PolygonTool.SelectedType = typeof(PolygonWallNode);
            }
        }
    }
}
