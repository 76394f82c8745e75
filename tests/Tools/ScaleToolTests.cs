/*
 * Checks the scale tool, chosen with the 4 key: dragging up grows the selection and dragging down
 * shrinks it. The change applies to every axis, or only to the axes whose keys are held during the
 * drag. A selection of several nodes also spreads apart from their shared centre by the same
 * factor.
 */
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Tools
{
    public class ScaleToolTests
    {
        [Fact]
        public void DraggingUpScalesTheSelectionOnAllAxes()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Select("Right");
                session.Tap(Keys.D4);
                Assert.Equal("ScaleTool", session.Active());

                session.DragFrom("Right", 0, -100);
                // A 100-pixel drag up multiplies Right's scale of 30 by 1.1, giving 33, while
                // Middle, which is not selected, keeps 30.
                ToolsLevel.Near(new Vector3(33, 33, 33), session.Node("Right").Scale);
                ToolsLevel.Near(new Vector3(30, 30, 30), session.Node("Middle").Scale);
            }
        }

        [Fact]
        public void HeldAxisKeysChooseTheAxesAndSeveralSpreadFromTheirCentre()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Select("Right");
                session.Tap(Keys.D4);

                session.Key(Keys.X, true);
                session.Key(Keys.C, true);
                session.DragFrom("Right", 0, 100);
                session.Key(Keys.X, false);
                session.Key(Keys.C, false);
                // With X and C held, the 0.9 shrink from a 100-pixel drag down reaches only X and
                // Y, so Z stays at 30.
                ToolsLevel.Near(new Vector3(27, 27, 30), session.Node("Right").Scale);

                session.Node("Right").Scale = new Vector3(30, 30, 30);
                session.Tap(Keys.D1);
                session.BoxMiddleAndRight();
                session.Tap(Keys.D4);
                session.DragFrom("Right", 0, -100);
                ToolsLevel.Near(new Vector3(33, 33, 33), session.Node("Middle").Scale);
                // Offsets of ±100 from the centre (100, 0, 0) grow by 1.1 to ±110.
                ToolsLevel.Near(new Vector3(-10, 0, 0), session.Node("Middle").Position);
                ToolsLevel.Near(new Vector3(210, 0, 0), session.Node("Right").Position);
            }
        }
    }
}
