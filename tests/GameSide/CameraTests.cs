/*
 * Checks two camera classes through their public behaviour: a ScriptableCamera that runs named
 * tracks of paired position and target points, and a PerspectiveCamera that orbits. The track test
 * builds tracks with Line, asks for missing, short and unequal ones, then steps a valid one with a
 * fixed 125 ms GameTime until InMovement turns false. The orbit test starts at (3, 4, 12), 13
 * units from the origin, and requires that distance to survive each Orbit call.
 */
using System;
using GameEngine.Cameras;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GameSide
{
    public class CameraTests
    {
        static readonly Viewport viewport = new Viewport { Width = 800, Height = 600, MaxDepth = 1f };

        /// <summary>
        /// Builds count points 10 apart along X at height 5 and the given depth, so count 4 gives X
        /// = 0, 10, 20, 30. Positions use z 0 and targets z -1, which is why the loop expects every
        /// target one unit behind its position.
        /// </summary>
        static Vector3[] Line(float z, int count)
        {
            Vector3[] points = new Vector3[count];
            for (int i = 0; i < count; i++)
                points[i] = new Vector3(10f * i, 5f, z);
            return points;
        }

        [Fact]
        public void ScriptableCameraRunsATrackToItsEndAndRefusesBadTracks()
        {
            ScriptableCamera camera = new ScriptableCamera(MathHelper.PiOver4, Vector3.Zero, Vector3.Forward, Vector3.Up, viewport, 1f, 1000f);
            camera.AddTrack("short", Line(0f, 3), Line(-1f, 3));
            camera.AddTrack("unequal", Line(0f, 5), Line(-1f, 4));
            camera.AddTrack("pan", Line(0f, 4), Line(-1f, 4));
            // The three refusals show that a track needs as many target points as position points
            // and more than three of each. A refused run must also leave the camera still.
            Assert.False(camera.RunTrack("missing", 1f));
            Assert.False(camera.RunTrack("short", 1f));
            Assert.False(camera.RunTrack("unequal", 1f));
            Assert.False(camera.InMovement);

            Assert.True(camera.RunTrack("pan", 1f));
            // Each update advances 125 ms. The assertion below expects the four-point track to
            // finish in 8 such frames, one second in all at speed 1.
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(125), TimeSpan.Zero, TimeSpan.FromMilliseconds(125));
            float lastX = 0f;
            int frames = 0;
            // The 100-frame cap makes a camera that never stops fail on the frame count instead of
            // hanging the test.
            while (camera.InMovement && frames < 100)
            {
                camera.UpdateCamera(frame);
                frames++;
                Assert.True(camera.Position.X >= lastX);
                Assert.Equal(camera.Position + new Vector3(0f, 0f, -1f), camera.Target);
                lastX = camera.Position.X;
            }
            Assert.Equal(8, frames);

            // A bad track asked for while one runs leaves that one running.
            Assert.True(camera.RunTrack("pan", 1f));
            Assert.False(camera.RunTrack("unequal", 1f));
            for (frames = 0; camera.InMovement && frames < 100; frames++)
                camera.UpdateCamera(frame);
            Assert.Equal(8, frames);
            // Ending past X 10 shows the run went beyond the first pair of points.
            Assert.True(lastX > 10f, "the second segment was run");
            // The View matrix must match a look-at built from the final Position and Target, so it
            // is refreshed on the last step as well.
            Assert.Equal(Matrix.CreateLookAt(camera.Position, camera.Target, Vector3.Up), camera.View);
            // An update after the track ends must not move the camera.
            camera.UpdateCamera(frame);
            Assert.Equal(lastX, camera.Position.X);
        }

        [Fact]
        public void PerspectiveCameraOrbitKeepsTheDistanceToTheOrigin()
        {
            PerspectiveCamera camera = new PerspectiveCamera(MathHelper.PiOver4, new Vector3(3f, 4f, 12f), Vector3.Zero, Vector3.Up, viewport, 1f, 1000f);
            camera.Orbit(0.7f, 0.3f);
            // 3² + 4² + 12² = 169, so the starting length is 13. It is compared to three decimal
            // places.
            Assert.Equal(13f, camera.Position.Length(), 3);
            Assert.True(Vector3.Distance(camera.Position, new Vector3(3f, 4f, 12f)) > 1f);
            camera.Orbit(MathHelper.PiOver2, 0f);
            Assert.Equal(13f, camera.Position.Length(), 3);
        }
    }
}
