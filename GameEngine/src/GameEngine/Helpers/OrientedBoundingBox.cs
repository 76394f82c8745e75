/*
 * Models a box with a centre, half-size extents and a rotation matrix, and answers geometric
 * queries against it. The eight corner properties, the box-box and ray tests, the plane distance
 * and the axis-aligned bound all read the same three fields, so they stay consistent whenever
 * Center, Extent or Rotation change. The rotation is treated as orthonormal throughout: its
 * transpose is used as its inverse to move vectors into the box's local frame. Box-box tests use
 * the separating axis method; ray tests clip the ray against three slabs.
 */
using System;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameEngine;
using GameEngine.Xml;
using GameEngine.Helpers;

namespace GameEngine.Helpers {
	public class OrientedBoundingBox {
		public Vector3 Center = new Vector3(0.0f);
		/// <summary>
		/// Half-sizes, not full sizes: corners sit at Center plus or minus each component along the
		/// rotated axes, so extent (1,1,1) gives a box 2 units wide on every side.
		/// </summary>
		private Vector3 extent = Vector3.One;

		/// <summary>
		/// Its Right, Up and Backward rows are the box's local X, Y and Z axes, which the ray test
		/// reads directly.
		/// </summary>
		private Matrix rotation = Matrix.Identity;

		public OrientedBoundingBox() {
		}

		public OrientedBoundingBox(Vector3 center, Vector3 extent, Matrix rotation) {
			this.Center = center;
			this.extent = extent;
			this.rotation = rotation;
		}

		public Vector3 Extent {
			get {
				return extent;
			}
			set {
				// Absolute values keep every half-size non-negative, so a negative input still
				// describes the same box.
				extent.X = Math.Abs(value.X);
				extent.Y = Math.Abs(value.Y);
				extent.Z = Math.Abs(value.Z);
			}
		}
		public Matrix Rotation {
			get {
				return rotation;
			}
			set {
				rotation = value;
			}
		}

		/// <summary>
		/// Each corner picks a sign per local axis and rotates that offset: Right/Left is +X/-X,
		/// Top/Bottom is +Y/-Y, Near/Far is +Z/-Z.
		/// </summary>
		public Vector3 NearTopRight {
			get { return Center + Vector3.Transform(extent, Rotation); }
		}
		public Vector3 FarTopRight {
			get { return Center + Vector3.Transform(new Vector3(extent.X, extent.Y, -extent.Z), Rotation); }
		}
		public Vector3 NearBottomRight {
			get { return Center + Vector3.Transform(new Vector3(extent.X, -extent.Y, extent.Z), Rotation); }
		}
		public Vector3 FarBottomRight {
			get { return Center + Vector3.Transform(new Vector3(extent.X, -extent.Y, -extent.Z), Rotation); }
		}
		public Vector3 NearTopLeft {
			get { return Center + Vector3.Transform(new Vector3(-extent.X, extent.Y, extent.Z), Rotation); }
		}
		public Vector3 FarTopLeft {
			get { return Center + Vector3.Transform(new Vector3(-extent.X, extent.Y, -extent.Z), Rotation); }
		}
		public Vector3 NearBottomLeft {
			get { return Center + Vector3.Transform(new Vector3(-extent.X, -extent.Y, extent.Z), Rotation); }
		}
		public Vector3 FarBottomLeft {
			get { return Center + Vector3.Transform(new Vector3(-extent.X, -extent.Y, -extent.Z), Rotation); }
		}

		/// <summary>
		/// Tolerance shared by the box-box parallel check and the ray test's parallel-slab check.
		/// </summary>
		public static readonly float Epsilon = 0.000001f;

		private bool selected = false;

		/// <summary>
		/// Only stored and returned here; no query in this class reads it.
		/// </summary>
		public bool Selected {
			get {
				return this.selected;
			}
			set {
				this.selected = value;
			}
		}

        /// <summary>
        /// Tests up to 15 candidate axes and returns false as soon as one separates the boxes. For
        /// each axis, t is the centre distance projected on it and ra and rb are each box's
        /// projected radius. Example: two unrotated unit boxes centred at the origin and at (3,0,0)
        /// give t = 3, ra = 1, rb = 1, so 3 &gt; 2 on the first test returns false.
        /// </summary>
        public bool Intersects(OrientedBoundingBox other) {
			Vector3 a = this.extent;
			Vector3 b = other.Extent;

			float ra, rb, t;

			bool parallel = false;

			// Entry (i,j) holds the dot product of this box's axis i with the other box's axis j;
			// the absolute copy turns these into positive weights for projecting radii.
			Matrix AxisA = this.rotation * Matrix.Transpose(other.Rotation);
			Matrix AbsAxisA = new Matrix();

			AbsAxisA.M11 = Math.Abs(AxisA.M11);
			AbsAxisA.M12 = Math.Abs(AxisA.M12);
			AbsAxisA.M13 = Math.Abs(AxisA.M13);

			AbsAxisA.M21 = Math.Abs(AxisA.M21);
			AbsAxisA.M22 = Math.Abs(AxisA.M22);
			AbsAxisA.M23 = Math.Abs(AxisA.M23);

			AbsAxisA.M31 = Math.Abs(AxisA.M31);
			AbsAxisA.M32 = Math.Abs(AxisA.M32);
			AbsAxisA.M33 = Math.Abs(AxisA.M33);

			// An entry reaching 1 within Epsilon means an axis of one box lines up with an axis of
			// the other, which makes some cross-product axes near zero and their tests unreliable.
			if (AbsAxisA.M11 + Epsilon >= 1.0) { parallel = true; }
			if (AbsAxisA.M12 + Epsilon >= 1.0) { parallel = true; }
			if (AbsAxisA.M13 + Epsilon >= 1.0) { parallel = true; }

			if (AbsAxisA.M21 + Epsilon >= 1.0) { parallel = true; }
			if (AbsAxisA.M22 + Epsilon >= 1.0) { parallel = true; }
			if (AbsAxisA.M23 + Epsilon >= 1.0) { parallel = true; }

			if (AbsAxisA.M31 + Epsilon >= 1.0) { parallel = true; }
			if (AbsAxisA.M32 + Epsilon >= 1.0) { parallel = true; }
			if (AbsAxisA.M33 + Epsilon >= 1.0) { parallel = true; }


			// Centre offset expressed in this box's local frame, so its components are distances
			// along this box's own axes.
			Vector3 D = Vector3.Transform((other.Center - this.Center), Matrix.Transpose(this.Rotation));


			// The first three tests use this box's own axes, where its radius is just the matching
			// extent.
			t = Math.Abs(D.X);
			ra = a.X;
			rb = (b.X * AbsAxisA.M11) + (b.Y * AbsAxisA.M12) + (b.Z * AbsAxisA.M13);
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.Y);
			ra = a.Y;
			rb = (b.X * AbsAxisA.M21) + (b.Y * AbsAxisA.M22) + (b.Z * AbsAxisA.M23);
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.Z);
			ra = a.Z;
			rb = (b.X * AbsAxisA.M31) + (b.Y * AbsAxisA.M32) + (b.Z * AbsAxisA.M33);
			if (t > ra + rb) {
				return false;
			}


			// The next three tests use the other box's axes; the offset is projected onto each by
			// taking a column of AxisA.
			t = Math.Abs(D.X * AxisA.M11 + D.Y * AxisA.M21 + D.Z * AxisA.M31);
			ra = a.X * AbsAxisA.M11 + a.Y * AbsAxisA.M21 + a.Z * AbsAxisA.M31;
			rb = b.X;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.X * AxisA.M12 + D.Y * AxisA.M22 + D.Z * AxisA.M32);
			ra = a.X * AbsAxisA.M12 + a.Y * AbsAxisA.M22 + a.Z * AbsAxisA.M32;
			rb = b.Y;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.X * AxisA.M13 + D.Y * AxisA.M23 + D.Z * AxisA.M33);
			ra = a.X * AbsAxisA.M13 + a.Y * AbsAxisA.M23 + a.Z * AbsAxisA.M33;
			rb = b.Z;
			if (t > ra + rb) {
				return false;
			}


			// if the faces are parallel, the cross products are zero and can be ignored. We are finished
			if (parallel) {
				return true; // return an intersection, NOT separation
			}


			// The remaining nine tests use the cross product of one axis from each box; they run
			// only when no pair of axes was parallel.
			t = Math.Abs(D.Z * AxisA.M21 - D.Y * AxisA.M31);
			ra = a.Y * AbsAxisA.M31 + a.Z * AbsAxisA.M21;
			rb = b.Y * AbsAxisA.M13 + b.Z * AbsAxisA.M12;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.Z * AxisA.M22 - D.Y * AxisA.M32);
			ra = a.Y * AbsAxisA.M32 + a.Z * AbsAxisA.M22;
			rb = b.X * AbsAxisA.M13 + b.Z * AbsAxisA.M11;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.Z * AxisA.M23 - D.Y * AxisA.M33);
			ra = a.Y * AbsAxisA.M33 + a.Z * AbsAxisA.M23;
			rb = b.X * AbsAxisA.M12 + b.Y * AbsAxisA.M11;
			if (t > ra + rb) {
				return false;
			}


			t = Math.Abs(D.X * AxisA.M31 - D.Z * AxisA.M11);
			ra = a.X * AbsAxisA.M31 + a.Z * AbsAxisA.M11;
			rb = b.Y * AbsAxisA.M23 + b.Z * AbsAxisA.M22;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.X * AxisA.M32 - D.Z * AxisA.M12);
			ra = a.X * AbsAxisA.M32 + a.Z * AbsAxisA.M12;
			rb = b.X * AbsAxisA.M23 + b.Z * AbsAxisA.M21;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.X * AxisA.M33 - D.Z * AxisA.M13);
			ra = a.X * AbsAxisA.M33 + a.Z * AbsAxisA.M13;
			rb = b.X * AbsAxisA.M22 + b.Y * AbsAxisA.M21;
			if (t > ra + rb) {
				return false;
			}


			t = Math.Abs(D.Y * AxisA.M11 - D.X * AxisA.M21);
			ra = a.X * AbsAxisA.M21 + a.Y * AbsAxisA.M11;
			rb = b.Y * AbsAxisA.M33 + b.Z * AbsAxisA.M32;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.Y * AxisA.M12 - D.X * AxisA.M22);
			ra = a.X * AbsAxisA.M22 + a.Y * AbsAxisA.M12;
			rb = b.X * AbsAxisA.M33 + b.Z * AbsAxisA.M31;
			if (t > ra + rb) {
				return false;
			}

			t = Math.Abs(D.Y * AxisA.M13 - D.X * AxisA.M23);
			ra = a.X * AbsAxisA.M23 + a.Y * AbsAxisA.M13;
			rb = b.X * AbsAxisA.M32 + b.Y * AbsAxisA.M31;
			if (t > ra + rb) {
				return false;
			}

			// No tested axis separated the boxes. Because each check uses a strict >, boxes that
			// only touch count as intersecting.
			return true;


		}

		public bool Intersects(Ray ray) {
			float exit, entry;
			// Runs the full ray test and discards the entry and exit distances.
			return Intersects(ray, out exit, out entry);
		}

		/// <summary>
		/// Slab method: each local axis gives a pair of parallel planes, and the ray's parameter
		/// interval is narrowed to the part inside every pair. Example: unrotated unit box at the
		/// origin, ray from (-5,0,0) along +X. The X slab gives 4 and 6; the Y and Z slabs are
		/// parallel to the ray and contain its origin, so the result is true with entry 4 and exit
		/// 6.
		/// </summary>
		public bool Intersects(Ray ray, out float exitDistance, out float entryDistance) {

			// The interval starts unbounded and each non-parallel slab can only shrink it.
			entryDistance = float.MinValue;
			exitDistance = float.MaxValue;

			Vector3 D = Center - ray.Position;
			for (int i = 0; i < 3; i++) {
				Vector3 axis;
				float extent;
                switch (i) {
                    case 1: extent = this.extent.Y; axis = this.rotation.Up; break;
                    case 2: extent = this.extent.Z; axis = this.rotation.Backward; break;
                    default: extent = this.extent.X; axis = this.rotation.Right; break;
                }

                // e is the box centre's distance from the ray origin along the axis, and f is how
                // fast the ray moves along that axis per unit of its parameter.
                float e = Vector3.Dot(axis, D);
				float f = Vector3.Dot(ray.Direction, axis);

				// A ray parallel to the slab never crosses its planes, so it hits only if its
				// origin already lies between them (local offset -e within plus or minus extent).
				if (Math.Abs(f) < Epsilon) {
					if (-e - extent > 0 || -e + extent < 0) {
						return false;
					}
				}
				else {
					// Ray parameters at which the ray crosses the near and far planes of this
					// slab, measured in multiples of ray.Direction.
					float s0 = (e - extent) / f;
					float s1 = (e + extent) / f;


					// When f is negative the ray crosses the planes in the opposite order, so the
					// swap keeps s0 as the entry.
					if (s0 > s1) {
						float tempS = s0;
						s0 = s1;
						s1 = tempS;
					}

					if (s0 > entryDistance) {
						entryDistance = s0;
					}
					if (s1 < exitDistance) {
						exitDistance = s1;
					}

					// Fails if the whole hit lies behind the origin or the slabs' intervals do not
					// overlap. An origin inside the box leaves entryDistance negative and still
					// passes.
					if (exitDistance < 0.0f || entryDistance > exitDistance) {
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns 0 when the box straddles the plane, otherwise the signed gap between the plane
		/// and the nearest face. Example: unrotated unit box at the origin, plane normal (0,1,0)
		/// and D = -5: d = 1 and s = -5, so the result is -4.
		/// </summary>
		public float Intersects(Plane plane) {
			// The normal is moved into the box's frame so the box's projected radius d is a simple
			// sum over its extents.
			Vector3 normal = Vector3.Transform(plane.Normal, Matrix.Transpose(Rotation));
			float d = Math.Abs(extent.X * normal.X) + Math.Abs(extent.Y * normal.Y) + Math.Abs(extent.Z * normal.Z);

			float s = Vector3.Dot(Vector3.Normalize(plane.Normal), Center) + plane.D;
			
			// The centre lies closer to the plane than the box's projected radius, so the box
			// spans both sides.
			if (Math.Abs(s) < d) { return 0; }
			if (s < 0) { return s + d; }
			
			return s - d;
		}

		/// <summary>
		/// Half-sizes of the smallest axis-aligned box holding this box. Each world axis sums the
		/// local extents weighted by the absolute components of the local axes. Example: extent
		/// (1,1,1) rotated 45 degrees about Y gives X and Z of about 1.414 each and Y of 1.
		/// </summary>
		public Vector3 MaxAAExtent() {
			Matrix m = Matrix.Transpose(rotation);
			m.M11 = Math.Abs(m.M11);
			m.M12 = Math.Abs(m.M12);
			m.M13 = Math.Abs(m.M13);
			m.M21 = Math.Abs(m.M21);
			m.M22 = Math.Abs(m.M22);
			m.M23 = Math.Abs(m.M23);
			m.M31 = Math.Abs(m.M31);
			m.M32 = Math.Abs(m.M32);
			m.M33 = Math.Abs(m.M33);

			return new Vector3 {
				X = Vector3.Dot(extent, m.Right),
				Y = Vector3.Dot(extent, m.Up),
				Z = Vector3.Dot(extent, m.Backward)
			};
		}
	}
}
