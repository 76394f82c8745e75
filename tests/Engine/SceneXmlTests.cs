/*
 * Tests the XML scene format. level.xml loads into typed nodes with every property checked, and an
 * included file fills in what the including element leaves out. Writing the loaded roots out and
 * loading them again must give the same nodes and the same XML. The data files come from a
 * Data/Engine folder beside the test binaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using GameEngine.LevelGeneration;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.Engine
{
    public class SceneXmlTests
    {
        static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Data", "Engine"));

        [Fact]
        public void ALevelLoadsWithItsIncludeAndReadsBackTheSameOnceWritten()
        {
            List<SceneNode> loaded = XmlTest.LoadTest(Path.Combine(Folder, "level.xml"));
            Check(loaded);

            string saved = Path.Combine(Folder, "saved.xml");
            // The round trip must reproduce every checked value and byte-identical XML, so nothing
            // read may be lost or changed on write.
            XmlHelper.CreateDocument(loaded).Save(saved);
            List<SceneNode> reloaded = XmlTest.LoadTest(saved);
            Check(reloaded);
            Assert.Equal(XmlHelper.CreateDocument(loaded).OuterXml, XmlHelper.CreateDocument(reloaded).OuterXml);
        }

        static void Check(List<SceneNode> roots)
        {
            // Roots keep the order of the file. The casts below fail if a node is read as the
            // wrong type.
            Assert.Equal(new[] { "Tiles", "Room", "Tile", "Area", "Wall" }, roots.Select(n => n.Name));
            TilesetNode tiles = (TilesetNode)roots[0];
            Assert.Equal(100f, tiles.TileSize);
            Assert.Equal(20f, tiles.ExitSize);

            ObjectNode room = (ObjectNode)roots[1];
            Assert.Equal(new Vector3(10, 0, 5), room.Position);
            // (0, 0.6, 0, 0.8) is a unit quaternion, since 0.36 + 0.64 = 1, and it turns about Y
            // only.
            Assert.Equal(new Quaternion(0, 0.6f, 0, 0.8f), room.Rotation);
            Assert.Equal(new Vector3(2, 2, 2), room.Scale);
            Assert.Equal("models\\crate", ((ModelNode)room.ChildNodes["Crate"]).ModelAsset);
            Assert.Equal(new Vector3(1, 0, 0), ((ModelNode)room.ChildNodes["Crate"]).Position);
            PointLightNode lamp = (PointLightNode)room.ChildNodes["Lamp"];
            Assert.Equal(Color.Red, lamp.Color);
            Assert.Equal(250f, lamp.LightRadius);
            Assert.Equal(2f, lamp.LightIntensity);

            // The included file gives the door its scale and child; the element's own name and position win.
            ObjectNode door = (ObjectNode)room.ChildNodes[2];
            Assert.Equal("Room.Door", door.Path);
            Assert.Equal("door.xml", door.Include);
            Assert.Equal(new Vector3(5, 0, 0), door.Position);
            Assert.Equal(new Vector3(1, 3, 1), door.Scale);
            Assert.Equal("models\\door", ((ModelNode)door.ChildNodes.Single()).ModelAsset);
            Assert.Equal("Room.Door.Frame", door.ChildNodes[0].Path);

            TileInfoNode tile = (TileInfoNode)roots[2];
            Assert.Equal(TileType.SouthWest | TileType.NorthEast, tile.TileType);
            Assert.Equal("floor", tile.FloorTexture);
            Assert.Equal(new Vector2(1, 2), tile.FloorTextureOffset);
            Assert.Equal(new Vector2(4, 4), tile.FloorTextureSize);
            Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 1), tile.FloorColor);
            Assert.Equal(new Vector3(0, 200, 50), tile.CameraOffset);

            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3) }, ((PolygonNode)roots[3]).Points);
            PolygonWallNode wall = (PolygonWallNode)roots[4];
            Assert.Equal(4, wall.Points.Count);
            Assert.Equal(new Vector2(5, -5), wall.Points[1]);
            Assert.Equal(30f, wall.Height);
            Assert.Equal("brick", wall.WallTexture);
            Assert.Equal(new Vector2(1, 0), wall.WallTextureOffset);
            Assert.Equal(new Vector2(8, 8), wall.WallTextureSize);
            Assert.Equal(new Vector4(0.2f, 0.4f, 0.6f, 1), wall.WallColor);
        }

        [Fact]
        public void AnAssetInASubfolderIncludesFromItsOwnFolder()
        {
            ContentManager content = DrawingTests.Content();
            content.RootDirectory = Folder;
            // Loads by asset name through a ContentManager rooted at the data folder. The door in
            // Levels/room gets its scale of 2 from an include that is resolved against Levels.
            ObjectNode door = (ObjectNode)XmlTest.LoadTest("Levels/room", content).Single();
            Assert.Equal(new Vector3(2, 2, 2), door.Scale);
        }

        [Fact]
        public void AMatrixWrittenAsRowsReadsBack()
        {
            // Sixteen distinct values, one of them negative and fractional, so a swapped row and
            // column or a lost sign would fail the equality.
            Matrix matrix = new Matrix(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, -16.5f);
            Assert.Equal(matrix, XmlHelper.ParseMatrix(XmlHelper.CreateElement("World", matrix, new XmlDocument())));
        }
    }
}
