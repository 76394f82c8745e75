/*
 * A scene node that acts as a point light. It keeps a color, radius and intensity and reports its
 * world position as the light position. It writes only non-default values to level XML and reads
 * them back. On each draw it hands itself to the frame's point-light list when visible, and the
 * base ObjectNode handles the rest of XML and update.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameEngine.Physics;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace GameEngine.Xml
{
	public class PointLightNode : ObjectNode, IPointLight, INodeRenderable, INodeUpdateable
	{
        /// <summary>
        /// Both defaults serve twice: PopulateXml compares against them, so an unchanged light
        /// writes no radius or intensity attribute, and SetFromXml keeps them when that attribute
        /// is absent.
        /// </summary>
        public const float DefaultRadius = 100.0f;
        public const float DefaultIntensity = 1.0f;

		public PointLightNode(string name) : base(name)
		{
			LightIntensity = DefaultIntensity;
			LightRadius = DefaultRadius;
            Color = Color.White;
            IsVisible = true;
		}

        public Color Color { get; set; }

        /// <summary>
        /// Hidden from design-time property grids; the value is derived from WorldPosition, so it
        /// has no setter.
        /// </summary>
        [Browsable(false)]
        public Vector3 LightPosition
        {
            get { return WorldPosition; }
        }

        public float LightRadius { get; set; }

        public float LightIntensity { get; set; }

        #region XML handling

        /// <summary>
        /// Writes only values that differ from white, 100 and 1, then lets the base add its own
        /// attributes. For example, radius 250 writes LightRadius="250", while radius 100 writes
        /// nothing.
        /// </summary>
        public override void PopulateXml(XmlElement element, XmlDocument document)
        {
            if (Color != Color.White)
            {
                XmlHelper.SetAttribute(element, "Color", Color.ToVector4());
            }
            if (LightRadius != DefaultRadius)
            {
                element.SetAttribute("LightRadius", LightRadius.ToString());
            }
            if (LightIntensity != DefaultIntensity)
            {
                element.SetAttribute("LightIntensity", LightIntensity.ToString());
            }

            base.PopulateXml(element, document);
        }

        /// <summary>
        /// Absent attributes leave the current values in place; a value float.Parse cannot read
        /// throws before the base class reads its part.
        /// </summary>
        public override void SetFromXml(XmlElement element)
        {
            if (element.HasAttribute("LightRadius"))
            {
                LightRadius = float.Parse(element.Attributes["LightRadius"].Value);
            }
            if (element.HasAttribute("LightIntensity"))
            {
                LightIntensity = float.Parse(element.Attributes["LightIntensity"].Value);
            }
            if (element.HasAttribute("Color"))
            {
                Color = new Color(XmlHelper.ParseVector4(element.Attributes["Color"]));
            }

            base.SetFromXml(element);
        }
        #endregion


		public override void Update(GameTime dt, DrawInfo drawInfo)
		{
			base.Update(dt, drawInfo);
		}

        public bool IsVisible { get; set; }

        /// <summary>
        /// Renders nothing itself: a visible light adds itself to drawInfo.PointLights for a later
        /// pass to use, and an invisible one is skipped for this frame.
        /// </summary>
        public void Draw(GameTime dt, DrawInfo drawInfo)
        {
            if (IsVisible)
            {
                drawInfo.PointLights.Add(this);
            }
        }
	}

}
