/*
 * Holds one tile's floor settings as a node that is saved to and loaded from XML attributes, built
 * into a textured floor quad, and submitted for drawing. Every property setter except TileType
 * marks the node dirty only when the value actually changes. Update then unloads and reloads the
 * content, so edits show up on the next frame. LoadContent must run before that reload can work,
 * because it keeps the content manager and device the reload needs.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using GameEngine.Designer;
using GameEngine.LevelGeneration;
using GameEngine.Helpers;

namespace GameEngine.Xml {
    public class TileInfoNode : ObjectNode, INodeLoadable, INodeRenderable, INodeUpdateable {
        /// <summary>
        /// Tiles with this type leave out the TileType attribute when saved.
        /// </summary>
        public const TileType DefaultTileType = TileType.End;

        /// <summary>
        /// Set by the property setters and cleared by Update. The constructor moves CameraOffset
        /// from zero to DefaultCameraOffset, so every new node starts dirty and rebuilds on its
        /// first Update.
        /// </summary>
        private bool dirtied;

        public TileType TileType {
            get;
            set;
        }

        private string floorTextureAsset;

        [Category("Tile")]
        [TypeConverter(typeof(TextureChooser))]
        [DisplayName("Texture")]
        public string FloorTexture {
            get {
                return this.floorTextureAsset;
            }
            set {
                // Assigning the current value returns before Dirty, so repeated assignments cause
                // no rebuild.
                if (floorTextureAsset == value) { return; }
                floorTextureAsset = value;
                Dirty();
            }
        }

        private Vector2 floorOffset;

        [DisplayName("Texture Offset")]
        [Category("Tile")]
        public Vector2 FloorTextureOffset {
            get {
                return floorOffset;
            }
            set {
                if (floorOffset == value) { return; }
                floorOffset = value;
                Dirty();
            }
        }

        private Vector2 floorSize;

        [Category("Tile")]
        [DisplayName("Texture Size")]
        public Vector2 FloorTextureSize {
            get {
                return floorSize;
            }
            set {
                if (floorSize == value) { return; }
                floorSize = value;
                Dirty();
            }
        }

        /// <summary>
        /// Starts as all ones, the same value that PopulateXml treats as default and skips.
        /// </summary>
        private Vector4 floorColor = Vector4.One;

        [Category("Tile")]
        [DisplayName("Floor Color")]
        public Vector4 FloorColor {
            get {
                return floorColor;
            }
            set {
                if (floorColor == value) { return; }
                floorColor = value;
                Dirty();
            }
        }
        private QuadNormal floor;

        private Texture2D texture;

        private bool hasTexture;
        
        private SpecialTileNodeType specialType;

        [DisplayName("Special Type")]
        [Category("Tile")]
        public SpecialTileNodeType SpecialType {
            get {
                return this.specialType;
            }
            set {
                if (specialType == value) { return; }
                specialType = value;
                Dirty();
            }
        }

        /// <summary>
        /// The constructor's starting value and the baseline PopulateXml compares against; changing
        /// it changes which offsets get written.
        /// </summary>
        public Vector3 DefaultCameraOffset = new Vector3(0, 260, 100);

        private Vector3 cameraOffset;

        [DisplayName("Camera Offset")]
        [Category("Tile")]
        public Vector3 CameraOffset {
            get {
                return this.cameraOffset;
            }
            set {
                if (cameraOffset == value) { return; }
                cameraOffset = value;
                Dirty();
            }
        }

        public TileInfoNode(string name) : base(name) {
            TileType = DefaultTileType;
            CameraOffset = DefaultCameraOffset;
        }

        /// <summary>
        /// Writes only values that differ from their defaults, then lets the base class add its own
        /// attributes.
        /// </summary>
        public override void PopulateXml(XmlElement element, XmlDocument document) {
            if (TileType != DefaultTileType) {
                element.SetAttribute("TileType", TileType.ToString());
            }
            if (!String.IsNullOrEmpty(FloorTexture)) {
                element.SetAttribute("FloorTexture", FloorTexture);
            }
            if (FloorTextureOffset != Vector2.Zero) {
                XmlHelper.SetAttribute(element, "FloorTextureOffset", FloorTextureOffset);
            }
            if (FloorTextureSize != Vector2.Zero) {
                XmlHelper.SetAttribute(element, "FloorTextureSize", FloorTextureSize);
            }
            if (FloorColor != Vector4.One) {
                XmlHelper.SetAttribute(element, "FloorColor", FloorColor);
            }
            if (SpecialType != SpecialTileNodeType.None) {
                element.SetAttribute("SpecialType", SpecialType.ToString());
            }
            if (CameraOffset != DefaultCameraOffset) {
                XmlHelper.SetAttribute(element, "CameraOffset", CameraOffset);
            }
            base.PopulateXml(element, document);
        }

        /// <summary>
        /// Reads each attribute if present and assigns it through its property, so loaded values
        /// mark the node dirty. Enum.Parse throws on a name the enum lacks.
        /// </summary>
        public override void SetFromXml(XmlElement element) {
            if (element.HasAttribute("TileType")) {
                TileType = (TileType)Enum.Parse(typeof(TileType), element.Attributes["TileType"].Value);
            }
            if (element.HasAttribute("FloorTexture")) {
                FloorTexture = element.Attributes["FloorTexture"].Value;
            }
            if (element.HasAttribute("FloorTextureOffset")) {
                FloorTextureOffset = XmlHelper.ParseVector2(element.Attributes["FloorTextureOffset"]);
            }
            if (element.HasAttribute("FloorTextureSize")) {
                FloorTextureSize = XmlHelper.ParseVector2(element.Attributes["FloorTextureSize"]);
            }
            if (element.HasAttribute("FloorColor")) {
                FloorColor = XmlHelper.ParseVector4(element.Attributes["FloorColor"]);
            }
            if (element.HasAttribute("SpecialType")) {
                SpecialType = (SpecialTileNodeType)Enum.Parse(typeof(SpecialTileNodeType), element.Attributes["SpecialType"].Value);
            }
            if (element.HasAttribute("CameraOffset")) {
                CameraOffset = XmlHelper.ParseVector3(element.Attributes["CameraOffset"]);
            }
            base.SetFromXml(element);
        }

        private void Dirty() {
            dirtied = true;
        }

        private Effect fxGBuffer;
        private ContentManager content;
        private GraphicsDevice device;
        private TilesetNode tileSet;
        public void LoadContent(ContentManager content, GraphicsDevice graphicsDevice) {
            device = graphicsDevice;
            this.content = content;
            // Uses the tileset stored in Tag when there is one, otherwise the manager's current
            // tileset.
            tileSet = Tag as TilesetNode;
            if (tileSet == null) { tileSet = TilesetManager.CurrentTileset; }
            // Returning here leaves floor null, so Draw adds nothing until a later load succeeds.
            if (content == null || tileSet == null) { return; }
            Util.Load<Effect>(content, "enginefx\\RenderGBuffer", out fxGBuffer);
            // If the asset cannot be loaded, a 1x1 texture in the floor colour is created instead.
            // The node owns that texture, not the content manager.
            hasTexture = Util.TryLoad<Texture2D>(content, FloorTexture, out texture);
            if (!hasTexture) {
                texture = new Texture2D(graphicsDevice, 1, 1);
                texture.SetData(new Color[1] { new Color(floorColor) });
            }
            // The quad lies in the XZ plane and is sized by the tileset's TileSize, with the
            // texture offset, texture size and colour applied.
            floor = QuadNormal.GenerateXZ(graphicsDevice, tileSet.TileSize, 0, floorOffset, floorSize, floorColor);

            // One draw-info object is reused across frames; Draw only updates its world matrix.
            gdi.geometry = floor;
            gdi.texture = texture;
            gdi.textureAsset = FloorTexture;
        }
        public void UnloadContent() {
            Util.NullDispose(ref floor);
            // Only the fallback texture is disposed here; a loaded texture is left to its content
            // manager.
            if (!hasTexture) {
                Util.NullDispose(ref texture);
            }
        }

        private bool visible = true;
        public bool IsVisible {
            get {
                return visible;
            }
            set {
                visible = value;
            }
        }

        private GeometryDrawInfo gdi = new GeometryDrawInfo();

        public override void Update(GameTime time, DrawInfo drawInfo) {
            if (dirtied) {
                // Unloading first disposes the old quad and fallback texture before LoadContent
                // replaces them with ones built from the current property values.
                UnloadContent();
                LoadContent(content, device);
                dirtied = false;
            }
            base.Update(time, drawInfo);
        }

        public void Draw(GameTime dt, DrawInfo drawInfo) {
            // Both a built quad and a set texture name are required, so a tile using only the
            // fallback texture is never submitted.
            if (floor != null && FloorTexture != null) {
                gdi.world = World;
                drawInfo.Gdis.Add(gdi);
            }
        }
    }
}
