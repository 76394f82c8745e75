/*
 * Builds four-vertex quads with positions, normals and texture coordinates, stored as a vertex
 * buffer, a four-entry index buffer and a vertex declaration on the base type. GenerateWall raises
 * a quad from a base segment along a height vector and records its face normal and center.
 * GenerateXZ makes a horizontal square centered on the origin whose texture coordinates can follow
 * world units. Both use the index order 0, 1, 3, 2, which draws the quad as two triangles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;

namespace GameEngine.Helpers
{
    public class QuadNormal : Geometry, IDisposable
    {
        ///////////////////////////////////////////////////////////////////////////
        //
        // Properties
        //
        ///////////////////////////////////////////////////////////////////////////
        // Gets the normal of the Quad.
        public Vector3 Normal
        {
            get;
            private set;
        }

        // Gets the center of the Quad.
        public Vector3 Center
        {
            get;
            private set;
        }
        ///////////////////////////////////////////////////////////////////////////
        //
        // Interface
        //
        ///////////////////////////////////////////////////////////////////////////

        private QuadNormal()
        {
        }

        // Destructor
        ~QuadNormal()
        {
            Dispose();
        }

        public static QuadNormal GenerateWall(GraphicsDevice device, Vector3 start, Vector3 end, Vector3 height)
        {
            // Uses the full texture: (0,0) lands on the top of start and (1,1) on the bottom of
            // end.
            return GenerateWall(device, start, end, height, Vector2.Zero, Vector2.One);
        }

        public static QuadNormal GenerateWall(GraphicsDevice device, Vector3 start, Vector3 end, Vector3 height, Vector2 texCoordTopLeft, Vector2 texCoordBottomRight)
        {
            QuadNormal quad = new QuadNormal();

            quad.buffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), 4, BufferUsage.WriteOnly);
            Vector3 normHeight = Vector3.Normalize(height);

            // Vertices 0 and 1 form the top edge from start to end, and 2 and 3 the bottom edge
            // from end back to start; each carries the normalized height direction as its normal.
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[4]
            {
                new VertexPositionNormalTexture(start + height, normHeight, texCoordTopLeft),
                new VertexPositionNormalTexture(end + height, normHeight, new Vector2(texCoordBottomRight.X, texCoordTopLeft.Y)),
                new VertexPositionNormalTexture(end, normHeight, texCoordBottomRight),
                new VertexPositionNormalTexture(start, normHeight, new Vector2(texCoordTopLeft.X, texCoordBottomRight.Y)),
            };
            quad.buffer.SetData(vertices);

            quad.indices = new IndexBuffer(device, typeof(short), 4, BufferUsage.WriteOnly);
            // The order 0, 1, 3, 2 zig-zags between the top and bottom edges so two strip
            // triangles, (0,1,3) and (1,3,2), cover the quad.
            quad.indices.SetData(new short[] { 0, 1, 3, 2 });

            quad.decl = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);

            // For start (0,0,0), end (1,0,0) and height (0,2,0) the cross product is (0,0,-2),
            // which normalizes to (0,0,-1); Center is then (0.5,1,0), the middle of the face.
            quad.Normal = Vector3.Cross(height, end - start);
            quad.Normal = Vector3.Normalize(quad.Normal);
            quad.Center = (end + start) / 2f + height / 2f;

            quad.primitiveCount = 2;
            quad.vertexCount = 4;
            return quad;
        }

        public static QuadNormal GenerateXZ(GraphicsDevice device, float scale, float height, Vector2 textureOffset, Vector2 textureSize, Vector4 color)
        {
            QuadNormal quad = new QuadNormal();

            quad.buffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), 4, BufferUsage.WriteOnly);
            Vector3 normHeight = Vector3.UnitY;

            // Corners run (-s/2,-s/2), (s/2,-s/2), (s/2,s/2), (-s/2,s/2) in x and z at the given
            // y. A zero textureSize gives 0-to-1 coordinates. Otherwise each coordinate is offset
            // divided by size, plus scale divided by size on the far edges, so the texture repeats
            // once per textureSize world units. For offset (2,0), size (4,4) and scale 2 the
            // corners get (0.5,0), (1,0), (1,0.5) and (0.5,0.5). Only a size equal to Vector2.Zero
            // takes the default.
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[4]
                {
                    new VertexPositionNormalTexture(new Vector3(-.5f*scale, height, -.5f*scale), normHeight, textureSize == Vector2.Zero ? Vector2.Zero : new Vector2(textureOffset.X / textureSize.X, textureOffset.Y / textureSize.Y)),
                    new VertexPositionNormalTexture(new Vector3(.5f*scale, height, -.5f * scale), normHeight, textureSize == Vector2.Zero ? Vector2.UnitX : new Vector2(textureOffset.X / textureSize.X + scale / textureSize.X, textureOffset.Y / textureSize.Y)),
                    new VertexPositionNormalTexture(new Vector3(.5f * scale, height, .5f * scale), normHeight, textureSize == Vector2.Zero ? Vector2.One : new Vector2(textureOffset.X / textureSize.X + scale / textureSize.X, textureOffset.Y / textureSize.Y + scale / textureSize.Y)),
                    new VertexPositionNormalTexture(new Vector3(-.5f * scale, height, .5f * scale), normHeight, textureSize == Vector2.Zero ? Vector2.UnitY : new Vector2(textureOffset.X / textureSize.X, textureOffset.Y / textureSize.Y + scale / textureSize.Y)),
                };
            quad.buffer.SetData(vertices);

            quad.indices = new IndexBuffer(device, typeof(short), 4, BufferUsage.WriteOnly);
            quad.indices.SetData(new short[] { 0, 1, 3, 2 });

            quad.decl = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);

            quad.primitiveCount = 2;
            quad.vertexCount = 4;
            quad.primitiveType = PrimitiveType.TriangleStrip;
            return quad;
        }

        public Matrix GetXZWorld(Vector3 topLeft, float width, float height)
        {
            // Scales x by width and z by height and collapses y to 0, then moves the result by
            // topLeft. Because y is flattened, the height given to GenerateXZ is dropped and
            // topLeft alone sets the level.
            return Matrix.CreateScale(new Vector3(width, 0, height)) * Matrix.CreateTranslation(topLeft);
        }
    }
}
