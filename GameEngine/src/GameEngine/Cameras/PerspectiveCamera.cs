/*
 * Holds a perspective camera's position, target and projection settings, and can orbit the
 * position around the world origin using spherical coordinates. Orbit first derives the radius and
 * angles from the current Position, then offsets the angles and writes the new Position.
 * UpdateMatrices must be called afterwards to rebuild View and Projection from the fields.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Cameras
{
    public class PerspectiveCamera
    {
        public Vector3 Target;
        public Vector3 Position;
        public Vector3 Up = Vector3.Up;

        public Matrix View, Projection;

        private float fieldOfView;
        public float FieldOfView { get { return fieldOfView; } set { fieldOfView = value; } }

        private Viewport viewPort;
        public Viewport Viewport { get { return viewPort; } set { viewPort = value; } }

        private float nearPlane;
        public float NearPlane { get { return nearPlane; } set { nearPlane = value; } }

        private float farPlane;
        public float FarPlane { get { return farPlane; } set { farPlane = value; } }

        // Used in spherical coordinates orbit
        public float r; // Radius
        /// <summary>
        /// Angle around the Y axis, measured from +Z toward +X.
        /// </summary>
        public double theta;
        /// <summary>
        /// Angle down from +Y, so 0 is straight above the origin and pi is straight below.
        /// </summary>
        public double phi;
        public double newX, newY, newZ;

        public PerspectiveCamera()
        { }

        public PerspectiveCamera(float fieldOfView, Vector3 position, Vector3 target, Vector3 up, Viewport vp, float nearPlane, float farPlane)
        {
            this.fieldOfView = fieldOfView;

            this.Position = position;
            this.Target = target;
            this.Up = up;

            this.viewPort = vp;
            this.nearPlane = nearPlane;
            this.farPlane = farPlane;
        }

        /*
         * @param horizontalOffSet   Amount of offset from previous horizontal positioning
         * @param verticalOffSet     Amount of offset from previous vertical positioning
         * @return none
         * Orbits the position around the origin.
         * Calculates X, Y and Z from R,Theta,Phi spherical coordinates.
         */
        public void Orbit(float horizontalOffSet, float verticalOffSet)
        {
            // Angles are recomputed from Position on each call, so changes made to Position
            // directly are respected. For example, Position (0,0,10) with offsets pi/2 and 0 gives
            // theta pi/2 and Position (10,0,0).
            UpdateSphericalCoordinates();
            theta = theta + horizontalOffSet;
            phi = phi + verticalOffSet;

            // The radius stays r, so the camera keeps its distance from the origin; Target is left
            // unchanged.
            newZ = r * Math.Cos(theta) * Math.Sin(phi);
            newX = r * Math.Sin(theta) * Math.Sin(phi);
            newY = r * Math.Cos(phi);

            Position = new Vector3((float)newX, (float)newY, (float)newZ);
        }

        public void UpdateSphericalCoordinates()
        {
            r = Position.Length();
            theta = Math.Atan2(Position.X, Position.Z);
            phi = Math.Acos(Position.Y / r);
            // These rebuild the position from the angles just derived, matching Position up to
            // rounding.
            newZ = r * Math.Cos(theta) * Math.Sin(phi);
            newX = r * Math.Sin(theta) * Math.Sin(phi);
            newY = r * Math.Cos(phi);
        }

        public void UpdateMatrices()
        {
            Matrix.CreateLookAt(ref Position, ref Target, ref Up, out View);
            Matrix.CreatePerspectiveFieldOfView(fieldOfView, Viewport.AspectRatio, nearPlane, farPlane, out Projection);
        }

    }


}
