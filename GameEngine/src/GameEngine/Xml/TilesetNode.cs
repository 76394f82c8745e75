/*
 * A tileset's description: how wide a tile is and how wide the exits in its sides are. Tiles find
 * their tileset through their Tag, or else through TilesetManager.CurrentTileset.
 */
using System.Xml;

namespace GameEngine.Xml
{
    public class TilesetNode : SceneNode
    {
        public TilesetNode(string name) : base(name)
        {
        }

        public float TileSize { get; set; }

        public float ExitSize { get; set; }

        public override void PopulateXml(XmlElement element, XmlDocument document)
        {
            element.SetAttribute("TileSize", TileSize.ToString());
            element.SetAttribute("ExitSize", ExitSize.ToString());
            base.PopulateXml(element, document);
        }

        public override void SetFromXml(XmlElement element)
        {
            if (element.HasAttribute("TileSize"))
            {
                TileSize = float.Parse(element.Attributes["TileSize"].Value);
            }
            if (element.HasAttribute("ExitSize"))
            {
                ExitSize = float.Parse(element.Attributes["ExitSize"].Value);
            }
            base.SetFromXml(element);
        }
    }

    public static class TilesetManager
    {
        /// <summary>
        /// The tileset used by tiles that carry none of their own.
        /// </summary>
        public static TilesetNode CurrentTileset { get; set; }
    }
}
