/*
 * Draws flat debug markers around a tile. One marker is always placed on the -X side; the markers
 * on the -Z, +X and +Z sides appear only for the matching TileType flags. Each marker is one
 * shared quad, positioned and scaled per draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.LevelGeneration;

namespace GameEngine.Helpers
{
    public class TilesetDebug
    {
        Effect primitivesEffect;

        QuadNormal marker;

        public TilesetDebug(Effect primitivesEffect, GraphicsDevice device)
        {
            this.primitivesEffect = primitivesEffect;

            marker = QuadNormal.GenerateXZ(device, 1.0f, 0f, Vector2.Zero, Vector2.Zero, new Vector4(1, 0, 0, 1));
        }

        public void DrawMarkers(float tileSize, float exitSize, TileType tileType, DrawInfo di)
        {
            // Markers sit 5 units past the tile's half size, for example 55 from the center when
            // tileSize is 100. Markers on the X axis are 10 wide and exitSize deep; those on the Z
            // axis are the other way round.
            Vector3 xOffset = new Vector3(tileSize/2 + 5, 0.0f, 0.0f);
            Vector3 zOffset = new Vector3(0.0f, 0.0f, tileSize / 2 + 5);

            primitivesEffect.Parameters["Color"].SetValue(Vector4.One);

            DrawMarker(-xOffset, 10.0f, exitSize, di);

            if ((tileType & TileType.SouthWest) == TileType.SouthWest)
                DrawMarker(-zOffset, exitSize, 10.0f, di);

            if ((tileType & TileType.NorthWest) == TileType.NorthWest)
                DrawMarker(xOffset, 10.0f, exitSize, di);

            if ((tileType & TileType.NorthEast) == TileType.NorthEast)
                DrawMarker(zOffset, exitSize, 10.0f, di);
        }

        void DrawMarker(Vector3 pos, float width, float height, DrawInfo di)
        {
            primitivesEffect.Parameters["WorldViewProj"].SetValue(marker.GetXZWorld(pos, width, height) * di.Camera.View * di.Camera.Projection);
            marker.Draw(di.GraphicsDevice, primitivesEffect);
        }

    }
}
