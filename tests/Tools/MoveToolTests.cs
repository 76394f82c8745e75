/*
 * Checks the editor's move tool on the tools level. Dragging a selected node moves it on the
 * ground, snapped to a 10 unit grid. Shift moves it freely, Control drops the Z part of the drag,
 * and Z switches dragging to the upright XY plane. Enter toggles the helper grid, and a press off
 * the selection hands control to the selection tool until the button comes up. DragBy turns a
 * world offset into screen start and end points, so drags are written in world units.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Tools
{
    public class MoveToolTests
    {
        static void DragBy(EditorSession session, string name, Vector3 by)
        {
            Vector3 from = session.Node(name).WorldPosition;
            // Both ends are projected from world points, so the drag follows the offset as the
            // camera draws it.
            session.Drag(session.ScreenOf(from), session.ScreenOf(from + by));
        }

        [Fact]
        public void DraggingTheSelectionMovesItOnTheGroundSnappedToTheGrid()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Select("Right");
                session.Tap(Keys.D2);
                Assert.Equal("MoveTool", session.Active());

                DragBy(session, "Right", new Vector3(42, 0, -19));
                // From (200, 0, 0), moving by (42, 0, −19) gives (242, 0, −19), which snaps to
                // (240, 0, −20).
                Assert.Equal(new Vector3(240, 0, -20), session.Node("Right").Position);
                // Only the selected node moves.
                Assert.Equal(new Vector3(0, 0, 0), session.Node("Middle").Position);
            }
        }

        [Fact]
        public void ShiftMovesFreelyCtrlKeepsToOneAxisAndZMovesUpright()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Select("Right");
                session.Tap(Keys.D2);

                session.Key(Keys.LeftShift, true);
                DragBy(session, "Right", new Vector3(46, 0, 0));
                session.Key(Keys.LeftShift, false);
                Vector3 free = session.Node("Right").Position;
                // A 46 unit free drag from 200 leaves X near 246, not a multiple of 10.
                Assert.InRange(free.X, 244f, 248f);
                Assert.NotEqual(0f, free.X % 10f);

                // Puts the node back at its start so the next drag begins from (200, 0, 0).
                session.Node("Right").Position = new Vector3(200, 0, 0);
                session.Key(Keys.LeftControl, true);
                DragBy(session, "Right", new Vector3(42, 0, -19));
                session.Key(Keys.LeftControl, false);
                // With Control the Z part of the drag is dropped, and X snaps from 242 to 240.
                Assert.Equal(new Vector3(240, 0, 0), session.Node("Right").Position);

                // Z: the XY plane, so the box leaves the ground and keeps its Z.
                session.Tap(Keys.Z);
                DragBy(session, "Right", new Vector3(-21, 31, 0));
                // From (240, 0, 0), (−21, 31, 0) gives (219, 31, 0), which snaps to (220, 30, 0).
                Assert.Equal(new Vector3(220, 30, 0), session.Node("Right").Position);
            }
        }

        [Fact]
        public void EnterTogglesTheHelperGridAndAClickOffTheSelectionSelectsAndComesBack()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Tap(Keys.D2);
                object tool = session.Editor.ToolHandler.ActiveTool;
                // HelperGridVisible is read by reflection, so the test needs no compile-time
                // reference to the move tool's type.
                Func<bool> gridVisible = () => (bool)tool.GetType().GetProperty("HelperGridVisible").GetValue(tool, null);
                session.Tap(Keys.Enter);
                Assert.True(gridVisible());
                session.Tap(Keys.Enter);
                Assert.False(gridVisible());

                // Nothing selected: the click selects and the move tool comes back.
                session.Select("Right");
                Assert.Equal("MoveTool", session.Active());
                Assert.True(session.Editor.ToolHandler.Selection.Contains(session.Node("Right")));

                // A press off the selection: the selection tool has it until the button comes up.
                session.MouseTo(session.ScreenOf("Middle"));
                session.Button(1, true);
                Assert.Equal("SelectionTool", session.Active());
                session.Button(1, false);
                Assert.Equal("MoveTool", session.Active());
                // Middle replaces Right as the only selection and is not moved by the press.
                Assert.Equal(new[] { session.Node("Middle") }, session.Editor.ToolHandler.Selection.Get3DSelection());
                Assert.Equal(new Vector3(0, 0, 0), session.Node("Middle").Position);
            }
        }
    }
}
