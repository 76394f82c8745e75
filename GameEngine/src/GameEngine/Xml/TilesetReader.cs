/*
 * Reads a TilesetWrapper from compiled content in a fixed order: the tileset document, then tile
 * documents keyed by string and tile type, then special tiles keyed by node type.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using System.Xml;

using GameEngine.Helpers;

namespace GameEngine.Xml
{
	public class TilesetReader : ContentTypeReader<TilesetWrapper>
	{
		protected override TilesetWrapper Read(ContentReader input, TilesetWrapper existingInstance)
		{
			// An instance that already exists is returned unchanged, and nothing is read from the
			// stream.
			if (existingInstance != null)
			{
				return existingInstance;
			}
			else
			{
				var wrapper = new TilesetWrapper();
				wrapper.Tilesets = input.ReadObject<XmlDocument>();
				wrapper.Tiles = input.ReadObject<Dictionary<string, Dictionary<LevelGeneration.TileType, List<XmlDocument>>>>();
				wrapper.SpecialTiles = input.ReadObject<Dictionary<string, Dictionary<SpecialTileNodeType, List<XmlDocument>>>>();

				existingInstance = wrapper;
				return wrapper;
			}
		}
	}
}
