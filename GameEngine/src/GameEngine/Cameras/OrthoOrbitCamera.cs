/*
 * The editor's camera. It orbits its position around the target in spherical coordinates, pans
 * position and target together across the screen, zooms by moving toward the target, and turns a
 * screen point into a picking ray. Tactical and Perspective modes project in perspective; Ortho2D
 * projects orthographically, showing as much as the perspective view shows at the target's
 * distance, so zooming (which changes that distance) shrinks or grows the orthographic view too.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Cameras
{
    public class OrthoOrbitCamera : Camera
    {
        private CameraMode mode;

        public OrthoOrbitCamera(float fieldOfView, Vector3 position, Vector3 target, Vector3 up, Viewport viewport, float nearPlane, float farPlane, CameraMode mode)
            : base(fieldOfView, position, target, up, viewport, nearPlane, farPlane)
        {
            this.mode = mode;
        }

        public CameraMode Mode
        {
            get { return mode; }
        }

        /// <summary>
        /// Only changes the projection; the caller places the camera for the new mode.
        /// </summary>
        public void SetMode(CameraMode mode)
        {
            this.mode = mode;
        }

        public override void UpdateCamera(GameTime gameTime)
        {
            Matrix.CreateLookAt(ref Position, ref Target, ref Up, out view);
            if (mode == CameraMode.Ortho2D)
            {
                float height = ViewHeight();
                Matrix.CreateOrthographic(height * viewPort.AspectRatio, height, nearPlane, farPlane, out projection);
            }
            else
            {
                Matrix.CreatePerspectiveFieldOfView(FieldOfView, viewPort.AspectRatio, nearPlane, farPlane, out projection);
            }
        }

        /// <summary>
        /// The world height that the perspective projection shows at the target's distance.
        /// </summary>
        private float ViewHeight()
        {
            return 2f * Vector3.Distance(Position, Target) * (float)Math.Tan(FieldOfView / 2f);
        }

        /// <summary>
        /// Orbits the position around the target, keeping its distance.
        /// </summary>
        public void Orbit(float horizontalOffset, float verticalOffset)
        {
            Position = Orbit(Position, Target, horizontalOffset, verticalOffset);
        }

        /// <summary>
        /// Returns position orbited around target: horizontalOffset turns it about the Y axis and
        /// verticalOffset moves it down from +Y, at the same distance from target.
        /// </summary>
        public static Vector3 Orbit(Vector3 position, Vector3 target, float horizontalOffset, float verticalOffset)
        {
            Vector3 offset = position - target;
            float r = offset.Length();
            // A point on the target stays there (its angles are undefined).
            if (r == 0)
                return position;

            double theta = Math.Atan2(offset.X, offset.Z) + horizontalOffset;
            double phi = Math.Acos(offset.Y / r) + verticalOffset;

            offset = new Vector3((float)(r * Math.Sin(theta) * Math.Sin(phi)),
                (float)(r * Math.Cos(phi)),
                (float)(r * Math.Cos(theta) * Math.Sin(phi)));
            return target + offset;
        }

        /// <summary>
        /// Moves position and target together in screen space: X along the camera's right, Y along
        /// its up and Z forward. One unit is one pixel at the target's distance, so the scene
        /// follows the mouse.
        /// </summary>
        public void PushInDirection(Vector3 direction)
        {
            Vector3 forward = Vector3.Normalize(Target - Position);
            Vector3 right = Vector3.Normalize(Vector3.Cross(forward, Up));
            Vector3 up = Vector3.Cross(right, forward);

            float scale = ViewHeight() / viewPort.Height;
            Vector3 move = (right * direction.X + up * direction.Y + forward * direction.Z) * scale;
            Position += move;
            Target += move;
        }

        /// <summary>
        /// Moves the position toward the target by amount (away when negative), never closer than
        /// the near plane.
        /// </summary>
        public void Zoom(float amount)
        {
            Vector3 offset = Position - Target;
            float distance = offset.Length();
            float newDistance = Math.Max(distance - amount, nearPlane);
            Position = Target + offset * (newDistance / distance);
        }

        /// <summary>
        /// The ray through what is drawn at screenPoint (in viewport pixels), from the near plane
        /// toward the far plane. Needs the matrices of the last UpdateCamera.
        /// </summary>
        public Ray GetPickingRay(Vector2 screenPoint)
        {
            Vector3 near = viewPort.Unproject(new Vector3(screenPoint.X, screenPoint.Y, 0f), projection, view, Matrix.Identity);
            Vector3 far = viewPort.Unproject(new Vector3(screenPoint.X, screenPoint.Y, 1f), projection, view, Matrix.Identity);
            return new Ray(near, Vector3.Normalize(far - near));
        }
    }
}
