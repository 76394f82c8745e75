/*
 * A wall raised from a polygon's outline: every edge, including the closing one, becomes a
 * vertical textured quad from the ground up to Height, built by PolygonWallNormals. Like a tile's
 * floor, the wall queues itself into the frame's geometry list when drawn. Changing the outline or
 * any wall setting rebuilds the wall on the next update.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using GameEngine.Designer;
using GameEngine.Helpers;

namespace GameEngine.Xml
{
    public class PolygonWallNode : PolygonNode, INodeLoadable, INodeRenderable, INodeUpdateable
    {
        /// <summary>
        /// DefaultHeight is also the saving threshold: PopulateXml leaves Height out of the XML
        /// when it equals this value, and a node read without the attribute keeps it.
        /// </summary>
        public const float DefaultHeight = 50.0f;

        private float height = DefaultHeight;

        [Category("Wall")]
        public float Height
        {
            get { return height; }
            set
            {
                // Every wall setter returns early on an equal value. SetFromXml assigns through
                // these setters, so reading back the same values does not call Dirty and force a
                // rebuild.
                if (height == value) { return; }
                height = value;
                Dirty();
            }
        }

        private string wallTextureAsset;

        [Category("Wall")]
        [TypeConverter(typeof(TextureChooser))]
        [DisplayName("Texture")]
        public string WallTexture
        {
            get { return wallTextureAsset; }
            set
            {
                if (wallTextureAsset == value) { return; }
                wallTextureAsset = value;
                Dirty();
            }
        }

        /// <summary>
        /// Passed as is to PolygonWallNormals.Generate together with textureSize; zero is the
        /// default and is not written to the XML.
        /// </summary>
        private Vector2 textureOffset;

        [Category("Wall")]
        [DisplayName("Texture Offset")]
        public Vector2 WallTextureOffset
        {
            get { return textureOffset; }
            set
            {
                if (textureOffset == value) { return; }
                textureOffset = value;
                Dirty();
            }
        }

        private Vector2 textureSize;

        [Category("Wall")]
        [DisplayName("Texture Size")]
        public Vector2 WallTextureSize
        {
            get { return textureSize; }
            set
            {
                if (textureSize == value) { return; }
                textureSize = value;
                Dirty();
            }
        }

        private Vector4 wallColor = Vector4.One;

        [Category("Wall")]
        [DisplayName("Wall Color")]
        public Vector4 WallColor
        {
            get { return wallColor; }
            set
            {
                if (wallColor == value) { return; }
                wallColor = value;
                Dirty();
            }
        }

        private PolygonWallNormals wall;
        private Texture2D texture;
        /// <summary>
        /// Records whether the texture came from the content manager. UnloadContent then disposes
        /// only the one-pixel texture this node created and leaves a loaded asset to its manager.
        /// </summary>
        private bool hasTexture;
        /// <summary>
        /// One draw info is kept and reused: Draw refreshes its world matrix and queues the same
        /// object each frame.
        /// </summary>
        private GeometryDrawInfo gdi = new GeometryDrawInfo();

        /// <summary>
        /// Kept from LoadContent so that Update can rebuild after Dirty without being handed them
        /// again.
        /// </summary>
        private ContentManager content;
        private GraphicsDevice device;

        public PolygonWallNode(string name) : base(name)
        {
        }

        public override void PopulateXml(XmlElement element, XmlDocument document)
        {
            if (Height != DefaultHeight)
            {
                element.SetAttribute("Height", Height.ToString());
            }
            if (!String.IsNullOrEmpty(WallTexture))
            {
                element.SetAttribute("WallTexture", WallTexture);
            }
            if (WallTextureOffset != Vector2.Zero)
            {
                XmlHelper.SetAttribute(element, "WallTextureOffset", WallTextureOffset);
            }
            if (WallTextureSize != Vector2.Zero)
            {
                XmlHelper.SetAttribute(element, "WallTextureSize", WallTextureSize);
            }
            if (WallColor != Vector4.One)
            {
                XmlHelper.SetAttribute(element, "WallColor", WallColor);
            }
            base.PopulateXml(element, document);
        }

        public override void SetFromXml(XmlElement element)
        {
            if (element.HasAttribute("Height"))
            {
                // Goes through the property, so a changed height also marks the node dirty.
                Height = float.Parse(element.Attributes["Height"].Value);
            }
            if (element.HasAttribute("WallTexture"))
            {
                WallTexture = element.Attributes["WallTexture"].Value;
            }
            if (element.HasAttribute("WallTextureOffset"))
            {
                WallTextureOffset = XmlHelper.ParseVector2(element.Attributes["WallTextureOffset"]);
            }
            if (element.HasAttribute("WallTextureSize"))
            {
                WallTextureSize = XmlHelper.ParseVector2(element.Attributes["WallTextureSize"]);
            }
            if (element.HasAttribute("WallColor"))
            {
                WallColor = XmlHelper.ParseVector4(element.Attributes["WallColor"]);
            }
            base.SetFromXml(element);
        }

        public void LoadContent(ContentManager content, GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
            this.content = content;
            // Without a content manager nothing is built or drawn. dirtied is left set here, and
            // Update clears it afterwards.
            if (content == null) { return; }
            // Without a texture asset the wall is drawn in its color.
            hasTexture = Util.TryLoad<Texture2D>(content, WallTexture, out texture);
            // For example, a WallColor of (1, 0, 0, 1) with no loadable asset gives a single red
            // pixel, so the same textured draw path still applies.
            if (!hasTexture)
            {
                texture = new Texture2D(graphicsDevice, 1, 1);
                texture.SetData(new Color[1] { new Color(wallColor) });
            }
            // Reads the fields directly. Each setter assigns its field before calling Dirty, so
            // the values here are always current.
            wall = PolygonWallNormals.Generate(graphicsDevice, Points, height, textureOffset, textureSize, wallColor);

            gdi.geometry = wall;
            gdi.texture = texture;
            // An empty string stands for "no asset", so textureAsset is never null.
            gdi.textureAsset = WallTexture ?? string.Empty;
            // Clearing here means that a load right after SetFromXml dirtied the node does not
            // cause a second rebuild on the first Update.
            dirtied = false;
        }

        public void UnloadContent()
        {
            Util.NullDispose(ref wall);
            if (!hasTexture)
            {
                Util.NullDispose(ref texture);
            }
        }

        public override void Update(GameTime time, DrawInfo drawInfo)
        {
            // A change rebuilds everything from the stored content and device. For example,
            // setting Height from 50 to 80 dirties the node, and the next Update regenerates the
            // quads at 80.
            if (dirtied)
            {
                UnloadContent();
                LoadContent(content, device);
                // Cleared here as well, because LoadContent returns before clearing it when
                // content is null.
                dirtied = false;
            }
            base.Update(time, drawInfo);
        }

        public void Draw(GameTime dt, DrawInfo drawInfo)
        {
            // Nothing is queued before LoadContent has built the wall.
            if (wall != null)
            {
                // World is read on every draw, so moving the node moves the wall without a
                // rebuild.
                gdi.world = World;
                drawInfo.Gdis.Add(gdi);
            }
        }
    }
}
