/*
 * Opens level files from the test Data folder in an EditorSession and checks what lands in the
 * node forest and that clicks select objects and polygon corners. It also checks that saving,
 * reopening and cancelled file dialogs leave the level as expected. The level's XML, rebuilt from
 * the forest's roots, serves as a snapshot for telling whether anything changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Editor;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Editor
{
    public class LevelTests
    {
        static string Data(string file)
        {
            // Fixtures are read from Data/Editor beside the test assembly, and the save test
            // writes its file there as well.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Editor", file);
        }

        static string Xml(EditorSession session)
        {
            return XmlHelper.CreateDocument(session.Forest.Roots).OuterXml;
        }

        [Fact]
        public void AnOpenedLevelIsInTheForestSelectableAndEditable()
        {
            using (EditorSession session = new EditorSession())
            {
                session.Form.OpenLevel(Data("level.xml"));
                session.Frame();

                // Map is keyed by name, including dotted names such as Crate.Marker, and its keys
                // are sorted first so the check does not depend on the map's order.
                Assert.Equal(new[] { "Crate", "Crate.Marker", "Door", "Door.Handle", "Floor", "Lamp", "Tile", "Wall" },
                    session.Forest.Map.Keys.OrderBy(k => k));
                // The door's scale of 2 on each axis and the crate's model come from loading the
                // file.
                Assert.Equal(new Vector3(2, 2, 2), ((ObjectNode)session.Forest.Map["Door"]).Scale);
                Assert.NotNull(((ModelNode)session.Forest.Map["Crate"]).Model);

                // A click on the crate selects it.
                ObjectNode crate = (ObjectNode)session.Forest.Map["Crate"];
                // ScreenOf projects the crate's world position to a screen point, so the click
                // lands on it in the current view.
                session.Click(session.ScreenOf(crate.WorldPosition));
                Assert.Equal(new[] { crate }, session.Editor.ToolHandler.Selection.Get3DSelection());

                // With the polygon modifier, a click on a corner of each polygon selects that point.
                session.Tap(Keys.D6);
                // D6 has switched to the polygon modifier, as the check on the active tool below
                // confirms. The selection then holds points, tested as a polygon plus point index
                // 2.
                PolygonNode floor = (PolygonNode)session.Forest.Map["Floor"];
                PolygonNode wall = (PolygonNode)session.Forest.Map["Wall"];
                session.Click(session.ScreenOf(new Vector3(-200, 0, 100)));
                Assert.True(session.Editor.ToolHandler.Selection.Contains(floor, 2));
                session.Click(session.ScreenOf(new Vector3(50, 0, 300)));
                Assert.True(session.Editor.ToolHandler.Selection.Contains(wall, 2));
                Assert.Equal("PolygonModifierTool", session.Editor.ToolHandler.ActiveTool.Name);

                // Another level replaces the first.
                session.Form.OpenLevel(Data("other.xml"));
                // Opening does not merge: afterwards both the map and the roots hold only the new
                // level's single node.
                Assert.Equal(new[] { "Lonely" }, session.Forest.Map.Keys);
                Assert.Equal(new[] { "Lonely" }, session.Forest.Roots.Select(n => n.Name));
            }
        }

        [Fact]
        public void ASavedLevelOpensAgainWithTheChangeAndNothingElse()
        {
            // The saved file goes into the fixture folder and is deleted in finally, even when an
            // assertion fails.
            string saved = Data("saved.xml");
            try
            {
                using (EditorSession session = new EditorSession())
                {
                    session.Form.OpenLevel(Data("level.xml"));
                    string before = Xml(session);
                    ((ObjectNode)session.Forest.Map["Crate"]).Position = new Vector3(250, 0, -50);
                    session.Form.SaveLevel(saved);

                    // After reopening, the crate keeps its moved position and the map still holds
                    // 8 nodes. Moving it back to 200,0,0 must then reproduce the XML taken before
                    // the move, which shows the save changed nothing else.
                    session.Form.OpenLevel(saved);
                    ObjectNode crate = (ObjectNode)session.Forest.Map["Crate"];
                    Assert.Equal(new Vector3(250, 0, -50), crate.Position);
                    Assert.Equal(8, session.Forest.Map.Count);
                    crate.Position = new Vector3(200, 0, 0);
                    Assert.Equal(before, Xml(session));
                }
            }
            finally
            {
                File.Delete(saved);
            }
        }

        // Closes the modal file dialog that the menu opens, as the user's Cancel would.
        static void CancelNextDialog(EditorSession session, List<string> closed)
        {
            // PerformClick blocks while the modal dialog runs, so the timer must be started before
            // the click; a Windows Forms timer ticks on the UI thread, which the dialog's message
            // loop keeps serving. Every 300 ms it looks for a modal form other than the main one,
            // and when it finds one it records the title, closes the form and stops, so each call
            // handles one dialog.
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != session.Form && f.Modal);
                if (dialog != null)
                {
                    timer.Stop();
                    closed.Add(dialog.Text);
                    dialog.Close();
                }
            };
            timer.Start();
        }

        [Fact]
        public void CancellingTheOpenOrSaveDialogChangesNothing()
        {
            using (EditorSession session = new EditorSession())
            {
                session.Form.OpenLevel(Data("level.xml"));
                string before = Xml(session);
                // The folder listing is taken before the dialogs, so the last check proves that no
                // file was written.
                string[] files = Directory.GetFiles(Data(""));

                List<string> closed = new List<string>();
                CancelNextDialog(session, closed);
                session.Menu("File", "Open...").PerformClick();
                CancelNextDialog(session, closed);
                session.Menu("File", "Save...").PerformClick();

                // The recorded titles show which dialogs were closed: Open for the open item and
                // Save As for the save item.
                Assert.Equal(new[] { "Open", "Save As" }, closed);
                Assert.Equal(before, Xml(session));
                Assert.Equal(8, session.Forest.Map.Count);
                Assert.Equal(files, Directory.GetFiles(Data("")));
            }
        }
    }
}
