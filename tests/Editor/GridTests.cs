/*
 * Drives an EditorSession through direct calls, key taps and View menu clicks to check that the XY
 * and XZ grids show, hide and change spacing. It also checks that the View menu check marks and
 * the GridVisibilityChanged events follow each change, and it reads spacing indirectly through
 * what each grid's Snap makes of the value 6.
 */
using System.Collections.Generic;
using Editor;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Editor
{
    public class GridTests
    {
        [Fact]
        public void CallsKeysAndTheViewMenuShowAndHideTheGrids()
        {
            using (EditorSession session = new EditorSession())
            {
                EditorControl editor = session.Editor;
                List<string> changes = new List<string>();
                // Each visibility change is recorded as grid name and new value, so the final
                // assertion also proves that every step raised exactly one event, in order.
                editor.GridVisibilityChanged += (sender, e) => changes.Add(e.WhichGrid + "=" + e.NewValue);
                System.Func<string> shown = () => editor.XYGridVisible + "," + editor.XZGridVisible + " menu "
                    + session.Menu("View", "XY grid").Checked + "," + session.Menu("View", "XZ grid").Checked;

                // The XY grid starts hidden here, so toggling shows it. Later F1 toggles the XY
                // grid and F2 the XZ grid, and each View menu item toggles its own grid.
                editor.ToggleGridVisibility("xy");
                Assert.Equal("True,True menu True,True", shown());
                editor.SetGridVisibility("xz", false);
                Assert.Equal("True,False menu True,False", shown());
                session.Tap(Keys.F1);
                Assert.Equal("False,False menu False,False", shown());
                session.Tap(Keys.F2);
                Assert.Equal("False,True menu False,True", shown());
                session.Menu("View", "XY grid").PerformClick();
                session.Menu("View", "XZ grid").PerformClick();
                Assert.Equal("True,False menu True,False", shown());
                Assert.Equal(new[] { "xy=True", "xz=False", "xy=False", "xz=True", "xy=True", "xz=False" }, changes);
            }
        }

        // With the spacing at 10 a value of 6 snaps to 10; at 5 it snaps to 5, at 20 to 0.
        static string Spacings(EditorControl editor)
        {
            return editor.xyGrid.Snap(6f) + "," + editor.xzGrid.Snap(6f);
        }

        [Fact]
        public void GridResizeKeysAndTheViewMenuResizeTheGrids()
        {
            using (EditorSession session = new EditorSession())
            {
                EditorControl editor = session.Editor;
                Assert.Equal("10,10", Spacings(editor));
                // By the snaps that follow, Larger takes a spacing of 10 to 5 and Smaller takes it
                // to 20. Add and Subtract act only on the XY grid, and PageUp and PageDown only on
                // the XZ grid: Add takes XY from 20 to 10, and two PageDowns take XZ from 5 to 10
                // to 20.
                editor.GridResize("xz", EditorControl.GridChange.Larger);
                Assert.Equal("10,5", Spacings(editor));
                editor.GridResize("xy", EditorControl.GridChange.Smaller);
                Assert.Equal("0,5", Spacings(editor));
                session.Tap(Keys.Add);
                session.Tap(Keys.PageDown);
                session.Tap(Keys.PageDown);
                Assert.Equal("10,0", Spacings(editor));
                session.Tap(Keys.Subtract);
                session.Tap(Keys.PageUp);
                Assert.Equal("0,10", Spacings(editor));
                // The menu items act on both grids at once, so from 20 and 10 Grid larger gives 10
                // and 5.
                session.Menu("View", "Grid larger").PerformClick();
                Assert.Equal("10,5", Spacings(editor));
                session.Menu("View", "Grid smaller").PerformClick();
                Assert.Equal("0,10", Spacings(editor));
            }
        }
    }
}
