/*
 * Holds the tileset XML with tile and special-tile documents, keyed first by string and then by
 * type; the dictionaries start empty while Tilesets starts null.
 */
using System.Collections.Generic;
using GameEngine.LevelGeneration;
using System.Xml;
using GameEngine.Xml;

namespace GameEngine.Helpers
{
	public class TilesetWrapper
	{
		public Dictionary<string, Dictionary<TileType, List<XmlDocument>>> Tiles { get; set; }
		public Dictionary<string, Dictionary<SpecialTileNodeType, List<XmlDocument>>> SpecialTiles { get; set; }
		public XmlDocument Tilesets { get; set; }

		public TilesetWrapper()
		{
			Tiles = new Dictionary<string, Dictionary<TileType, List<XmlDocument>>>();
			SpecialTiles = new Dictionary<string, Dictionary<SpecialTileNodeType, List<XmlDocument>>>();
		}
	}
}
