/*
 * Checks that TilesetReader, reached through a subclass that exposes its protected Read, puts the
 * three collections carried by a ContentReader into a TilesetWrapper by reference. It also checks
 * that when Read is handed an existing wrapper, it returns that same object untouched.
 */
using System.Collections.Generic;
using System.Xml;
using GameEngine.Helpers;
using GameEngine.LevelGeneration;
using GameEngine.Xml;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace Tests.GameSide
{
    public class ContentTests
    {
        /// <summary>
        /// Subclass whose Run method calls the protected Read so the test can reach it.
        /// </summary>
        class OpenTilesetReader : TilesetReader
        {
            public TilesetWrapper Run(ContentReader input, TilesetWrapper existing)
            {
                return Read(input, existing);
            }
        }

        [Fact]
        public void TilesetReaderBuildsAWrapperFromTheContentAndKeepsAnExistingOne()
        {
            XmlDocument tilesets = new XmlDocument();
            tilesets.LoadXml("<Tilesets />");
            var tiles = new Dictionary<string, Dictionary<TileType, List<XmlDocument>>>();
            tiles.Add("cave", new Dictionary<TileType, List<XmlDocument>>());
            var special = new Dictionary<string, Dictionary<SpecialTileNodeType, List<XmlDocument>>>();

            // With null for the existing wrapper, Read builds a new one. The Assert.Same checks
            // below prove the wrapper holds the very instances passed in, not copies.
            TilesetWrapper wrapper = new OpenTilesetReader().Run(new ContentReader(tilesets, tiles, special), null);
            Assert.Same(tilesets, wrapper.Tilesets);
            Assert.Same(tiles, wrapper.Tiles);
            Assert.Same(special, wrapper.SpecialTiles);

            TilesetWrapper existing = new TilesetWrapper();
            // With an existing wrapper and an empty ContentReader, Read returns that wrapper:
            // Tilesets stays null and Tiles stays empty.
            Assert.Same(existing, new OpenTilesetReader().Run(new ContentReader(), existing));
            Assert.Null(existing.Tilesets);
            Assert.Empty(existing.Tiles);
        }
    }
}
