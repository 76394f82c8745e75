/*
 * An outline on the ground plane: a list of 2D points relative to the node's position, where a
 * point's X runs along world X and its Y along world Z. The editor adds, removes and drags points
 * and can reverse the winding; each change marks the node dirty so that subclasses rebuild what
 * they made from the outline. The points are saved as a Points child element holding one Point
 * element per point.
 */
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;

namespace GameEngine.Xml
{
    public class PolygonNode : ObjectNode
    {
        private List<Vector2> points = new List<Vector2>();

        /// <summary>
        /// Set by Dirty; subclasses clear it once they have rebuilt from the points.
        /// </summary>
        protected bool dirtied;

        public PolygonNode(string name) : base(name)
        {
        }

        public List<Vector2> Points
        {
            get { return points; }
        }

        public void AddPoint(int index, Vector2 point)
        {
            points.Insert(index, point);
            Dirty();
        }

        public void RemovePoint(int index)
        {
            points.RemoveAt(index);
            Dirty();
        }

        /// <summary>
        /// Reverses the order of the points, which turns the outline's facing around.
        /// </summary>
        public void ChangeWinding()
        {
            points.Reverse();
            Dirty();
        }

        public void Dirty()
        {
            dirtied = true;
        }

        #region XML handling

        public override void PopulateXml(XmlElement element, XmlDocument document)
        {
            XmlElement pointsElement = document.CreateElement("Points");
            foreach (Vector2 point in points)
            {
                pointsElement.AppendChild(XmlHelper.CreateElement("Point", point, document));
            }
            element.AppendChild(pointsElement);

            base.PopulateXml(element, document);
        }

        /// <summary>
        /// A Points element replaces the whole outline; without one the points are kept.
        /// </summary>
        public override void SetFromXml(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement && child.Name == "Points")
                {
                    points.Clear();
                    foreach (XmlNode pointNode in child.ChildNodes)
                    {
                        XmlElement pointElement = pointNode as XmlElement;
                        if (pointElement != null && pointElement.HasAttribute("Vector2"))
                        {
                            points.Add(XmlHelper.ParseVector2(pointElement));
                        }
                    }
                    Dirty();
                }
            }

            base.SetFromXml(element);
        }

        #endregion
    }
}
