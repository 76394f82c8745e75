/*
 * Checks how clicks and box drags choose the editor's selection, and that the property grid, the
 * camera target and a tool picked from the menu follow it. A click picks the nearest node under
 * the cursor, a second click on the same spot picks the next node behind, and a click on bare
 * ground clears everything. With Ctrl held, clicks and boxes toggle nodes, and the selection keeps
 * nodes in the order they were added.
 */
using System.Linq;
using System.Windows.Forms;
using Editor;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Tools
{
    public class SelectionToolTests
    {
        [Fact]
        public void AClickSelectsTheNearestObjectUnderTheCursorAndGroundClearsIt()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                SelectionHandler selection = session.Editor.ToolHandler.Selection;
                PropertyGrid grid = session.Form.Controls.OfType<PropertyGrid>().Single();

                session.Select("Right");
                Assert.Equal(new[] { session.Node("Right") }, selection.Get3DSelection());
                Assert.Same(session.Node("Right"), grid.SelectedObject);
                // Selecting a node also shows it in the property grid and moves the camera target
                // to Right's position.
                Assert.Equal(new Vector3(200, 0, 0), session.Editor.camera.Target);

                // Front stands before Left on the ray through Left's centre: the nearer one wins,
                // and a second click there takes the one behind the selected one.
                session.Select("Left");
                Assert.Equal(new[] { session.Node("Front") }, selection.Get3DSelection());
                session.Select("Left");
                Assert.Equal(new[] { session.Node("Left") }, selection.Get3DSelection());

                // (0, 0, 300) is ground with no node on it, so the click empties both the
                // selection and the grid.
                session.Click(session.ScreenOf(new Vector3(0, 0, 300)));
                Assert.Equal(0, selection.Count);
                Assert.Null(grid.SelectedObject);
            }
        }

        [Fact]
        public void AToolChosenFromTheMenuKeepsTheSelection()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Select("Right");
                // On its way up to the menu the pointer crosses the ground.
                session.MouseTo(new Vector2(300, 5));
                session.ClickMenu("Tools", "MoveTool");

                // Neither the pointer crossing the ground nor the menu choice drops Right from the
                // selection.
                Assert.Equal("MoveTool", session.Active());
                Assert.Equal(new[] { session.Node("Right") }, session.Editor.ToolHandler.Selection.Get3DSelection());
            }
        }

        [Fact]
        public void ABoxSelectsWhatIsInsideAndCtrlAddsOrTakesAway()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                SelectionHandler selection = session.Editor.ToolHandler.Selection;

                session.BoxMiddleAndRight();
                // The box holds only Middle and Right, so Left and Front stay out.
                Assert.Equal(new[] { "Middle", "Right" }, selection.Get3DSelection().Select(n => n.Name));

                session.Key(Keys.LeftControl, true);
                session.Select("Left");
                // Ctrl-clicking at Left picks Front, the nearest node there, and appends it at the
                // end.
                Assert.Equal(new[] { "Middle", "Right", "Front" }, selection.Get3DSelection().Select(n => n.Name));
                session.Select("Middle");
                // A Ctrl-click on a node that is already selected removes it, and the rest keep
                // their order.
                Assert.Equal(new[] { "Right", "Front" }, selection.Get3DSelection().Select(n => n.Name));
                // A box with Ctrl turns over what it holds: Right goes, Middle comes back.
                session.BoxMiddleAndRight();
                Assert.Equal(new[] { "Front", "Middle" }, selection.Get3DSelection().Select(n => n.Name));
                session.Key(Keys.LeftControl, false);
            }
        }
    }
}
