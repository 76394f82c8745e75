/*
 * Switches editor tools through SetTool, the Tools menu and the number keys. After each switch it
 * checks the active tool, the single checked Tools menu item, the selection mode and the
 * ToolChanged events, and it checks that unknown names and keys change none of them.
 */
using System.Collections.Generic;
using System.Linq;
using Editor;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Editor
{
    public class ToolTests
    {
        /// <summary>
        /// The order matches the number keys, from D1 for SelectionTool through D6 for
        /// PolygonModifierTool.
        /// </summary>
        static readonly string[] names = { "SelectionTool", "MoveTool", "RotateTool", "ScaleTool", "PolygonTool", "PolygonModifierTool" };

        static List<string> RecordToolChanges(EditorSession session)
        {
            List<string> changes = new List<string>();
            session.Editor.ToolChanged += (sender, e) => changes.Add(e.OldTool + ">" + e.NewTool);
            return changes;
        }

        static void AssertActive(EditorSession session, string name)
        {
            Assert.Equal(name, session.Editor.ToolHandler.ActiveTool.Name);
            // Exactly one Tools menu item may be checked, and it must be the active tool's.
            Assert.Equal(new[] { name }, names.Where(n => session.Menu("Tools", n).Checked));
        }

        [Fact]
        public void SetToolTheToolsMenuAndTheNumberKeysSwitchTools()
        {
            using (EditorSession session = new EditorSession())
            {
                List<string> changes = RecordToolChanges(session);
                SelectionHandler selection = session.Editor.ToolHandler.Selection;

                // The polygon modifier's ToolStart puts the selection into point mode, its ToolEnd restores it.
                session.Editor.SetTool("PolygonModifierTool");
                AssertActive(session, "PolygonModifierTool");
                Assert.Equal(SelectionMode.SelectPoints, selection.SelectionMode);
                session.Frame(2);
                session.Menu("Tools", "MoveTool").PerformClick();
                AssertActive(session, "MoveTool");
                Assert.Equal(SelectionMode.Select3D, selection.SelectionMode);
                session.Frame(2);
                // Each switch raises one ToolChanged event, recorded as an old>new pair.
                Assert.Equal(new[] { "SelectionTool>PolygonModifierTool", "PolygonModifierTool>MoveTool" }, changes);

                changes.Clear();
                // Here i runs from 2 to 7, so i % 6 gives 2,3,4,5,0,1: keys D3 to D6, then D1 and
                // D2, each selecting the tool at that index. Starting from MoveTool, this yields
                // six changes that end back at MoveTool.
                for (int i = 2; i < 8; i++)
                {
                    session.Tap(Keys.D1 + i % 6);
                    AssertActive(session, names[i % 6]);
                }
                session.Frame(2);
                Assert.Equal(new[] { "MoveTool>RotateTool", "RotateTool>ScaleTool", "ScaleTool>PolygonTool",
                    "PolygonTool>PolygonModifierTool", "PolygonModifierTool>SelectionTool", "SelectionTool>MoveTool" }, changes);
            }
        }

        [Fact]
        public void AnUnknownToolNameOrNumberChangesNothing()
        {
            using (EditorSession session = new EditorSession())
            {
                session.Editor.SetTool("RotateTool");
                session.Frame(2);
                List<string> changes = RecordToolChanges(session);

                // D7 and D0 lie outside D1 to D6 and the name matches no tool, so none of the
                // three raises an event or moves the check mark.
                session.Editor.SetTool("NoSuchTool");
                session.Tap(Keys.D7);
                session.Tap(Keys.D0);
                session.Frame(2);

                AssertActive(session, "RotateTool");
                Assert.Empty(changes);
            }
        }
    }
}
