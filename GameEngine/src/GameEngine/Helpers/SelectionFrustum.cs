/*
 * Builds six planes from six corner points and tests a point or an oriented box against them. Both
 * tests return false at the first plane the subject lies outside and true only when every plane
 * passes.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameEngine.Xml;

namespace GameEngine.Helpers
{
	public class SelectionFrustum
	{
		private Plane near, far, top, bottom, left, right;

		/// <summary>
		/// Each plane's normal follows the order of its three points, and the tests treat the
		/// normal's side as inside. Swapping two points in any call flips that plane and breaks the
		/// tests.
		/// </summary>
		public SelectionFrustum(Vector3 nearTopRight, Vector3 nearTopLeft, Vector3 nearBottomRight, Vector3 farBottomLeft, Vector3 farBottomRight, Vector3 farTopLeft)
		{
			near = new Plane(nearTopRight, nearBottomRight, nearTopLeft);
			far = new Plane(farBottomLeft, farBottomRight, farTopLeft);
			top = new Plane(nearTopRight, nearTopLeft, farTopLeft);
			bottom = new Plane(farBottomLeft, nearBottomRight, farBottomRight);
			left = new Plane(farTopLeft, nearTopLeft, farBottomLeft);
			right = new Plane(nearBottomRight, nearTopRight, farBottomRight);
		}

		/// <summary>
		/// Signed value: positive on the side the normal points to.
		/// </summary>
		public static float DistanceFromPointToPlane(ref Vector3 point, ref Plane plane)
		{
			return Vector3.Dot(Vector3.Normalize(plane.Normal), point) + plane.D;
		}

		/// <summary>
		/// Distance zero counts as inside, so a point lying exactly on a face is contained.
		/// </summary>
		public bool Contains(Vector3 point)
		{
			if (DistanceFromPointToPlane(ref point, ref near) < 0)
			{
				return false;
			}
			else if (DistanceFromPointToPlane(ref point, ref far) < 0)
			{
				return false;
			}
			else if (DistanceFromPointToPlane(ref point, ref top) < 0)
			{
				return false;
			}
			else if (DistanceFromPointToPlane(ref point, ref bottom) < 0)
			{
				return false;
			}
			else if (DistanceFromPointToPlane(ref point, ref left) < 0)
			{
				return false;
			}
			else if (DistanceFromPointToPlane(ref point, ref right) < 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A negative result from the box's plane test counts as outside that plane; any other
		/// value lets the next plane be tested.
		/// </summary>
		public bool Intersects(OrientedBoundingBox obox)
		{
			if (obox.Intersects(near) < 0)
			{
				return false;
			}
			else if (obox.Intersects(far) < 0)
			{
				return false;
			}
			else if (obox.Intersects(top) < 0)
			{
				return false;
			}
			else if (obox.Intersects(bottom) < 0)
			{
				return false;
			}
			else if (obox.Intersects(left) < 0)
			{
				return false;
			}
			else if (obox.Intersects(right) < 0)
			{
				return false;
			}
			return true;
		}
	}
}
