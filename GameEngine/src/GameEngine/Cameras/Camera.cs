/*
 * The base of the engine's cameras: a position, a look-at target and an up vector, a vertical
 * field of view, the viewport and the near and far planes. UpdateCamera rebuilds the View
 * (look-at) and the perspective Projection from these fields; subclasses override it to move the
 * camera first or to project differently. DrawInfo carries a Camera so that drawing code reads
 * View and Projection from whichever camera is in use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Cameras
{
    public class Camera
    {
        public Vector3 Position;
        public Vector3 Target;
        public Vector3 Up;
        public float FieldOfView;

        protected Matrix view;
        protected Matrix projection;
        protected Viewport viewPort;
        protected float nearPlane;
        protected float farPlane;

        public Camera(float fieldOfView, Vector3 position, Vector3 target, Vector3 up, Viewport viewport, float nearPlane, float farPlane)
        {
            this.FieldOfView = fieldOfView;
            this.Position = position;
            this.Target = target;
            this.Up = up;
            this.viewPort = viewport;
            this.nearPlane = nearPlane;
            this.farPlane = farPlane;
        }

        public Matrix View
        {
            get { return view; }
        }

        public Matrix Projection
        {
            get { return projection; }
        }

        /// <summary>
        /// The aspect ratio of the projection and the pixel area of GetPickingRay come from it, so
        /// it is set again whenever the drawing surface changes size.
        /// </summary>
        public Viewport Viewport
        {
            get { return viewPort; }
            set { viewPort = value; }
        }

        public virtual void UpdateCamera(GameTime gameTime)
        {
            Matrix.CreateLookAt(ref Position, ref Target, ref Up, out view);
            Matrix.CreatePerspectiveFieldOfView(FieldOfView, viewPort.AspectRatio, nearPlane, farPlane, out projection);
        }
    }
}
