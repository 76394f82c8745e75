/*
 * Moves a camera along named tracks, each a pair of equal-length arrays of positions and look-at
 * targets. RunTrack selects a track and resets progress. UpdateCamera then advances a parameter t
 * with elapsed time and blends three consecutive points until the track ends. It rebuilds the
 * inherited view and projection matrices every frame, moving or not.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Cameras
{
    public class ScriptableCamera : Camera
    {
        /// <summary>
        /// Maps a track id to an object array holding the positions at index 0 and the targets at
        /// index 1.
        /// </summary>
        private Dictionary<string, object[]> tracks;

        private bool inMovement;
        private Vector3[] positions;
        private Vector3[] targets;

        private float speed;
        private int index;
        private float t;

        public ScriptableCamera(float fieldOfView, Vector3 position, Vector3 target, Vector3 up, Viewport viewport, float nearPlane, float farPlane)
            : base(fieldOfView, position, target, up, viewport, nearPlane, farPlane)
        {
            tracks = new Dictionary<string, object[]>();
            inMovement = false;
            speed = 0.0f;
            index = 0;
            t = 0.0f;
        }

        public override void UpdateCamera(GameTime gameTime)
        {
            if (inMovement)
            {
                // speed is in curve parameter per second: at speed 1, 500 ms adds 0.5 and finishes
                // one segment.
                t += Util.ElapsedMillis(gameTime) * speed * 0.001f;
                ProgressCamera();
            }

            Matrix.CreateLookAt(ref Position, ref Target, ref Up, out view);
            Matrix.CreatePerspectiveFieldOfView(FieldOfView, viewPort.AspectRatio, nearPlane, farPlane, out projection);
        }

        private void ProgressCamera()
        {
            // Only the first half of each three-point curve is used before stepping one point on.
            // With four points, segments start at index 0 and then 1, and movement stops when
            // index 1 reaches 0.5. The frame that switches segment leaves Position and Target
            // unchanged.
            if (t < 0.5f)
            {
                // Interpolate ( P(I), P(I + 1), P(I + 2), t )
                Position = Interpolate(positions[index], positions[index + 1], positions[index + 2], t);
                Target = Interpolate(targets[index], targets[index + 1], targets[index + 2], t);
            }
            else
            {
                if (index >= positions.Length - 3)
                {
                    inMovement = false;
                    return;
                }
                t = 0.0f;
                index++;
            }
        }

        /*
         *  Introduces a new track that can be used with this camera
         * 
         */
        public void AddTrack(string id, Vector3[] positions, Vector3[] targets)
        {
            // The arrays are stored by reference and are not validated until RunTrack; a duplicate
            // id throws.
            tracks.Add(id, new object[] { positions, targets });
        }

        /*
         * Runs the track found by the given id.
         * Returns true if the track was found and flags itself as inMovement,
         * false otherwise.
         */
        public bool RunTrack(string id, float speed)
        {
            if (!tracks.TryGetValue(id, out object[] track))
                return false;

            Vector3[] trackPositions = (Vector3[])track[0];
            Vector3[] trackTargets = (Vector3[])track[1];

            // Both arrays must match and hold at least four points, since each step reads index +
            // 2 from both. A refused track leaves the running one as it is.
            if (trackPositions.Length != trackTargets.Length || trackPositions.Length < 4)
                return false;

            positions = trackPositions;
            targets = trackTargets;

            inMovement = true;
            this.speed = speed;
            t = 0.0f;
            index = 0;

            return true;
        }

        private Vector3 Interpolate(Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // The nested lerps evaluate a quadratic Bezier curve with p2 as the control point.
            return Vector3.Lerp(Vector3.Lerp(p1, p2, t), Vector3.Lerp(p2, p3, t), t);
        }

        /*
         * Removes a track by id.
         */
        public void RemoveTrack(string id)
        {
            // A running track keeps its arrays in positions and targets, so removing it does not
            // stop it.
            tracks.Remove(id);
        }

        /*
         * Stops the track. Does not remove the track!
         */
        public void Stop()
        {
            inMovement = false;
        }

        public bool InMovement { get => inMovement; }
    }
}
