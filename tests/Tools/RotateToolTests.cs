/*
 * Checks the rotate tool, chosen with the 3 key, on the tools test level. A sideways drag turns
 * the selection by an angle that grows with the horizontal pixels moved, and the angle is snapped
 * to multiples of π/8 unless Shift is held. X, Z and C pick the turn axis. A selection of several
 * nodes turns about their shared centre, and each node takes the same rotation.
 */
using Editor;
using Editor.Tools;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Tools
{
    public class RotateToolTests
    {
        [Fact]
        public void DraggingSidewaysTurnsTheSelectionInStepsOf22AndAHalfDegrees()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                session.Select("Right");
                session.Tap(Keys.D3);
                Assert.Equal("RotateTool", session.Active());

                // 100 pixels to the left are 0.5 rad, which snaps to one step.
                session.DragFrom("Right", -100, 0);
                // Right alone turns about its own position, so it stays at (200, 0, 0); -0.5 rad
                // is -1.27 steps of π/8, which rounds to -1.
                ToolsLevel.Near(Quaternion.CreateFromAxisAngle(Vector3.UnitY, -MathHelper.Pi / 8), session.Node("Right").Rotation);
                ToolsLevel.Near(new Vector3(200, 0, 0), session.Node("Right").Position);
            }
        }

        [Fact]
        public void TheAngleSnapsToTheNearestStepKeysChooseTheAxisShiftTurnsFreelyAndSeveralTurnAboutTheCentre()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                RotateTool tool = session.Editor.ToolHandler.GetTool<RotateTool>();
                // SnapAngle rounds to the nearest step of π/8 (about 0.393 rad): 0.6 is 1.53 steps
                // and rounds to 2, giving π/4, while 0.19 is 0.48 steps and rounds to 0.
                Assert.Equal(MathHelper.Pi / 4, tool.SnapAngle(0.6f), 4);
                Assert.Equal(-MathHelper.Pi / 4, tool.SnapAngle(-0.6f), 4);
                Assert.Equal(0f, tool.SnapAngle(0.19f), 4);

                session.Select("Right");
                session.Tap(Keys.D3);
                session.Tap(Keys.X);
                Assert.Equal(Axis.X, tool.RotationAxis);
                session.Tap(Keys.Z);
                Assert.Equal(Axis.Z, tool.RotationAxis);
                session.Tap(Keys.C);
                Assert.Equal(Axis.Y, tool.RotationAxis);

                session.Key(Keys.LeftShift, true);
                session.DragFrom("Right", 100, 0);
                session.Key(Keys.LeftShift, false);
                // With Shift held the 100-pixel drag gives 0.5 rad unrounded, about Y because C
                // set that axis again.
                ToolsLevel.Near(Quaternion.CreateFromAxisAngle(Vector3.UnitY, 0.5f), session.Node("Right").Rotation);

                // Middle and Right turn a quarter about (100, 0, 0): 314 pixels are 1.57 rad.
                session.Node("Right").Rotation = Quaternion.Identity;
                session.Tap(Keys.D1);
                session.BoxMiddleAndRight();
                session.Tap(Keys.D3);
                session.DragFrom("Right", -314, 0);
                ModelNode middle = session.Node("Middle"), right = session.Node("Right");
                // -1.57 rad rounds to four steps, which is -π/2; about the centre, Middle's offset
                // (-100, 0, 0) turns to (0, 0, -100) and Right's offset (100, 0, 0) turns to (0,
                // 0, 100).
                ToolsLevel.Near(new Vector3(100, 0, -100), middle.Position);
                ToolsLevel.Near(new Vector3(100, 0, 100), right.Position);
                ToolsLevel.Near(Quaternion.CreateFromAxisAngle(Vector3.UnitY, -MathHelper.PiOver2), middle.Rotation);
                ToolsLevel.Near(middle.Rotation, right.Rotation);
            }
        }
    }
}
