/*
 * Refers to one vertex of a PolygonNode by its index in the Points list. It converts that 2D
 * vertex to and from a 3D position by placing its X and Y on the world X and Z axes at height 0,
 * offset by the polygon's WorldPosition.
 */
using System;
using System.Linq;
using GameEngine.Xml;
using Microsoft.Xna.Framework;

namespace Editor
{
    public class SelectionPoint
    {
        PolygonNode container;
        int index;
        public PolygonNode Container
        {
            get { return container; }
            set { container = value; }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        public Vector2 Value
        {
            get 
            {
                // Reading is guarded: a missing container or an index out of range yields
                // Vector2.Zero. The setter has no such guard.
                if (container == null || index < 0 || index >= container.Points.Count)
                    return Vector2.Zero; 

                return container.Points[index]; 
            }
            set { container.Points[index] = value; }
        }
        public Vector3 Value3D
        {
            get 
            {
                // The 2D Y becomes 3D Z, and 3D Y is always 0. Setting drops the incoming Y.
                return new Vector3(Value.X, 0, Value.Y);
            }
            set 
            {
                Value = new Vector2(value.X, value.Z);
            }
        }
        public Vector3 WorldPosition
        {
            get
            {
                if (container != null)
                    return Value3D + container.WorldPosition;

                return Vector3.Zero;
            }
            set
            {
                Value3D = value - container.WorldPosition;
            }
        }
        public SelectionPoint(PolygonNode container, int index)
        {
            this.container = container;
            this.index = index;
        }
        /// <summary>
        /// Two points are equal when they refer to the same container object and the same index.
        /// This overload is not an override of object.Equals.
        /// </summary>
        public bool Equals(SelectionPoint other)
        {
            if (other == null) return false;
            return container == other.container && index == other.index;
        }
    }
}
