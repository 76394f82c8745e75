/*
 * The base of generated geometry (quads, polygon walls): a vertex buffer of
 * VertexPositionNormalTexture, an index buffer, the vertex declaration and the counts and
 * primitive type to draw them with. Draw(device) draws with whatever stream and indices the caller
 * has set; Draw(device, effect) binds its own buffers and draws inside the effect's passes.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class Geometry : IDisposable
    {
        public VertexBuffer buffer;
        public IndexBuffer indices;
        public VertexDeclaration decl;
        public int vertexCount;
        public int primitiveCount;
        public PrimitiveType primitiveType = PrimitiveType.TriangleStrip;

        public void Draw(GraphicsDevice device)
        {
            device.DrawIndexedPrimitives(primitiveType, 0, 0, vertexCount, 0, primitiveCount);
        }

        public void Draw(GraphicsDevice device, Effect effect)
        {
            device.VertexDeclaration = decl;
            device.Vertices[0].SetSource(buffer, 0, VertexPositionNormalTexture.SizeInBytes);
            device.Indices = indices;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                Draw(device);
                pass.End();
            }
            effect.End();
        }

        public void Dispose()
        {
            if (buffer != null)
            {
                buffer.Dispose();
                buffer = null;
            }
            if (indices != null)
            {
                indices.Dispose();
                indices = null;
            }
            if (decl != null)
            {
                decl.Dispose();
                decl = null;
            }
        }
    }
}
