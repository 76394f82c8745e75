/*
 * Tests the drawing path on a real 800x600 device. Wall and floor nodes build vertex buffers and
 * queue GeometryDrawInfo entries on the DrawInfo, and GeometryDrawer then draws and empties that
 * queue. TilesetDebug places tile-edge markers according to the tile type's flags. Device and
 * Content are shared with the other engine tests.
 */
using System;
using System.ComponentModel.Design;
using GameEngine;
using GameEngine.Cameras;
using GameEngine.Helpers;
using GameEngine.LevelGeneration;
using GameEngine.Xml;
using GamePrototype;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.Engine
{
    public class DrawingTests
    {
        internal static GraphicsDevice Device()
        {
            return new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, IntPtr.Zero, new PresentationParameters { BackBufferWidth = 800, BackBufferHeight = 600 });
        }

        internal static ContentManager Content()
        {
            return new ContentManager(new ServiceContainer());
        }

        /// <summary>
        /// Reads count vertices back from the start of a geometry's vertex buffer so their
        /// positions can be checked.
        /// </summary>
        static VertexPositionNormalTexture[] Vertices(Geometry geometry, int count)
        {
            VertexPositionNormalTexture[] data = new VertexPositionNormalTexture[count];
            geometry.buffer.GetData(data);
            return data;
        }

        [Fact]
        public void WallsAndFloorsAreQueuedThenDrawnSortedByTexture()
        {
            GraphicsDevice device = Device();
            ContentManager content = Content();
            DrawInfo di = new DrawInfo { GraphicsDevice = device, Camera = CameraTests.EditorCamera(CameraMode.Tactical) };

            PolygonWallNode wall = new PolygonWallNode("Wall") { Position = new Vector3(0, 0, 5), Height = 30, WallTexture = "brick" };
            wall.AddPoint(0, new Vector2(0, 0));
            wall.AddPoint(1, new Vector2(10, 0));
            wall.AddPoint(2, new Vector2(10, 10));
            wall.LoadContent(content, device);
            wall.Draw(null, di);
            Geometry raised = di.Gdis[0].geometry;
            // Three edges, (0,0)-(10,0)-(10,10) and back to (0,0), give four vertices each, 12 in
            // all, drawn as 6 triangles. Positions stay local, with the 30 height in Y. The wall's
            // Position (0, 0, 5) appears only in the world matrix that is queued.
            VertexPositionNormalTexture[] vertices = Vertices(raised, 12);
            // Edge by edge, top then bottom, back to the first point.
            Assert.Equal(new[] { new Vector3(0, 30, 0), new Vector3(10, 0, 0), new Vector3(0, 30, 0) }, new[] { vertices[0].Position, vertices[2].Position, vertices[9].Position });
            Assert.Equal(new[] { 12, 6 }, new[] { raised.vertexCount, raised.primitiveCount });
            Assert.Equal(wall.World, di.Gdis[0].world);

            // Without a texture the floor takes a 1x1 texture of its colour; its size is the tileset's tile size.
            TileInfoNode tile = new TileInfoNode("Tile") { FloorTexture = "", FloorColor = new Vector4(1, 0, 0, 1), Tag = new TilesetNode("Tiles") { TileSize = 80 } };
            tile.LoadContent(content, device);
            tile.Draw(null, di);
            GeometryDrawInfo floor = di.Gdis[1];
            // Vertex 2 lies at half the tileset's TileSize of 80 on X and Z: (40, 0, 40).
            Assert.Equal(new Vector3(40, 0, 40), Vertices(floor.geometry, 4)[2].Position);
            Color[] texel = new Color[1];
            floor.texture.GetData(texel);
            Assert.Equal(new[] { 1, 1 }, new[] { floor.texture.Width, floor.texture.Height });
            Assert.Equal(Color.Red, texel[0]);

            // The floor ("") sorts before the wall ("brick"), so the wall is drawn last.
            GeometryDrawer drawer = new GeometryDrawer();
            drawer.Load(content, device);
            // After drawing, the effect and device still hold what was set last: the wall's world
            // matrix, its index buffer and its vertex buffer. The queue is left empty.
            drawer.Draw(di);
            Effect gbuffer = content.Load<Effect>("enginefx\\RenderGBuffer");
            Assert.Equal(wall.World, gbuffer.Parameters["World"].GetValueMatrix());
            Assert.Equal(di.Camera.View, gbuffer.Parameters["View"].GetValueMatrix());
            Assert.Same(raised.indices, device.Indices);
            Assert.Same(raised.buffer, device.Vertices[0].VertexBuffer);
            Assert.Empty(di.Gdis);
        }

        [Fact]
        public void TileMarkersFollowTheTileTypeFlags()
        {
            GraphicsDevice device = Device();
            Effect effect = Content().Load<Effect>("primitives");
            // Camera at (0, 100, 100) looking at the origin. Only its View and Projection matter
            // here, since they are multiplied back out below.
            Camera camera = new Camera(MathHelper.PiOver4, new Vector3(0, 100, 100), Vector3.Zero, Vector3.Up, device.Viewport, 10, 1000);
            camera.UpdateCamera(null);
            TilesetDebug debug = new TilesetDebug(effect, device);

            // The last marker drawn shows the last flag honoured: -X always, then -Z, +X and +Z.
            TileType[] types = { TileType.End, TileType.SouthWest, TileType.NorthWest | TileType.SouthWest, TileType.NorthEast | TileType.NorthWest, TileType.NorthWest };
            Vector3[] last = { new Vector3(-55, 0, 0), new Vector3(0, 0, -55), new Vector3(55, 0, 0), new Vector3(0, 0, 55), new Vector3(55, 0, 0) };
            for (int i = 0; i < types.Length; i++)
            {
                debug.DrawMarkers(100, 20, types[i], new DrawInfo { GraphicsDevice = device, Camera = camera });
                // Multiplying WorldViewProj by the inverse of View×Projection leaves the world
                // matrix of the last marker drawn. M11 is 10 for a marker on an X side and 20 for
                // one on a Z side.
                Matrix world = effect.Parameters["WorldViewProj"].GetValueMatrix() * Matrix.Invert(camera.View * camera.Projection);
                PlacementTests.Near(last[i], world.Translation, 0.01f);
                Assert.Equal(last[i].X != 0 ? 10 : 20, world.M11, 2);
            }
        }
    }
}
