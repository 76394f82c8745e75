/*
 * Checks the editor camera's keyboard and mouse controls on the tools level. Arrow keys shift it
 * by one unit, W A S D orbit it at a fixed distance from its target, and Backspace toggles a
 * top-down Ortho2D mode. Home returns it to (0, 1250, 1250) in perspective or to (0, 250, 0)
 * top-down, looking at the origin in both cases. The wheel shortens the distance to the target,
 * the middle button pans, and Alt with the middle button orbits the selected node.
 */
using GameEngine.Cameras;
using Microsoft.Xna.Framework;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Tools
{
    public class CameraControlTests
    {
        [Fact]
        public void ArrowsMoveWasdOrbitsBackspaceGoesTopDownAndHomeComesBack()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                OrthoOrbitCamera camera = session.Editor.camera;
                session.Type(Keys.Left);
                // One Left press leaves the camera at X 1, and Up then raises Y by one unit.
                Assert.Equal(new Vector3(1, 1250, 1250), camera.Position);
                session.Type(Keys.Up);
                Assert.Equal(new Vector3(1, 1251, 1250), camera.Position);

                // The orbit keys move the camera but must keep this distance to the target, to two
                // decimal places.
                float distance = Vector3.Distance(camera.Position, camera.Target);
                session.Tap(Keys.D);
                Assert.True(camera.Position.X > 1);
                Assert.Equal(distance, Vector3.Distance(camera.Position, camera.Target), 2);
                session.Tap(Keys.W);
                Assert.True(camera.Position.Y > 1251);

                session.Tap(Keys.Back);
                Assert.Equal(CameraMode.Ortho2D, camera.Mode);
                // In top-down mode the camera sits 250 units above the origin.
                Assert.Equal(new Vector3(0, 250, 0), camera.Position);
                session.Type(Keys.Left);
                session.Tap(Keys.Home);
                // Home undoes the arrow move and keeps the top-down position.
                Assert.Equal(new Vector3(0, 250, 0), camera.Position);
                Assert.Equal(Vector3.Zero, camera.Target);

                session.Tap(Keys.Back);
                Assert.NotEqual(CameraMode.Ortho2D, camera.Mode);
                session.Type(Keys.Right);
                session.Tap(Keys.Home);
                // After leaving top-down mode, Home brings back the perspective home position.
                Assert.Equal(new Vector3(0, 1250, 1250), camera.Position);
                Assert.Equal(Vector3.Zero, camera.Target);
            }
        }

        [Fact]
        public void TheWheelZoomsTheMiddleButtonPansAndWithAltOrbitsTheSelection()
        {
            using (EditorSession session = ToolsLevel.Open())
            {
                OrthoOrbitCamera camera = session.Editor.camera;
                Vector2 centre = session.ScreenOf(Vector3.Zero);
                session.MouseTo(centre);
                float distance = Vector3.Distance(camera.Position, camera.Target);
                session.Button(4, true);
                session.Button(4, false);
                // Button 4 acts as one wheel step and cuts the distance to the target by exactly
                // 60.
                Assert.Equal(distance - 60, Vector3.Distance(camera.Position, camera.Target), 2);

                Vector3 position = camera.Position;
                session.Button(2, true);
                session.MouseTo(centre + new Vector2(50, 0));
                session.Button(2, false);
                Assert.True(camera.Target.X < -10);
                // Dragging 50 pixels right moves the target more than 10 units toward negative X.
                // The target started at the origin, so the position moved by the same amount as
                // the target.
                Assert.Equal(position + camera.Target, camera.Position);

                session.Select("Right");
                Vector3 right = session.Node("Right").WorldPosition;
                position = camera.Position;
                distance = Vector3.Distance(position, right);
                session.Key(Keys.LeftAlt, true);
                session.MouseTo(session.ScreenOf("Right"));
                session.Button(2, true);
                session.MouseTo(session.ScreenOf("Right") + new Vector2(40, 30));
                session.Button(2, false);
                session.Key(Keys.LeftAlt, false);
                Assert.NotEqual(position, camera.Position);
                // Alt orbiting makes the selected node the target and keeps the camera's distance
                // to it.
                Assert.Equal(distance, Vector3.Distance(camera.Position, right), 2);
                Assert.Equal(right, camera.Target);
            }
        }
    }
}
