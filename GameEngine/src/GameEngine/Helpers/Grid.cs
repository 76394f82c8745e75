/*
 * Draws a flat grid of colored lines in the XZ plane, centered on its local origin, and snaps
 * coordinates to its spacing. Initialize with a device and effect must be called before Draw, and
 * Update must run before Draw to build the world matrix from Position, Rotation and Scale. The
 * resize methods change the line count and spacing together. They rebuild the vertex buffer
 * through the parameterless Initialize, which reuses the stored device and effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Helpers
{
    public class Grid
    {
        private VertexBuffer buffer;
        private VertexDeclaration decl;

        private Effect primitiveEffect;

        private int width;
        int height;
        float distance;
        /// <summary>
        /// Kept at half the spacing; Snap rounds away from the lower line once the remainder
        /// reaches it.
        /// </summary>
        private float halfDistance;

        private Matrix world;

        private GraphicsDevice graphicsDevice;

        public Vector3 Position;
        public Quaternion Rotation = Quaternion.Identity;
        private Vector3 Scale = Vector3.One;
        public bool Visible;

        private Color color;

        public Grid(int width, int height, float distance, Color color)
        {
            this.distance = distance;
            this.halfDistance = distance / 2;
            this.width = width;
            this.height = height;
            this.color = color;
            this.Visible = true;
        }

        public void ResizeLarger()
        {
            // Doubling the line counts while halving the spacing keeps the grid's overall size.
            // This method never takes the spacing below 2.
            if (distance > 2)
            {
                width = width * 2;
                height = height * 2;
                distance = distance / 2;
                halfDistance = distance / 2;
                Initialize();
            }
        }

        public void ResizeSmaller()
        {
            // The inverse of ResizeLarger. halfDistance takes the old spacing because that is half
            // of the doubled one.
            if (width > 2)
            {
                width = width / 2;
                height = height / 2;
                halfDistance = distance;
                distance = distance * 2;
                Initialize();
            }
        }


        public void Update()
        {
            // Rotation is applied before scale and translation, so the grid turns about its own
            // center.
            world = Matrix.CreateFromQuaternion(Rotation) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
        }

        public void Draw(DrawInfo di)
        {
            if (Visible)
            {
                di.GraphicsDevice.VertexDeclaration = decl;
                di.GraphicsDevice.Vertices[0].SetSource(buffer, 0, VertexPositionColor.SizeInBytes);
                primitiveEffect.Parameters["WorldViewProj"].SetValue(world * di.Camera.View * di.Camera.Projection);
                primitiveEffect.Parameters["Color"].SetValue(color.ToVector4());
                primitiveEffect.Begin();
                foreach (EffectPass pass in primitiveEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    // Draws width + height + 2 lines: one per column and row, plus the two closing
                    // edges on the far sides.
                    di.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, width + height + 2);
                    pass.End();
                }
                primitiveEffect.End();
            }
        }

        public void Initialize()
        {
            Initialize(graphicsDevice, primitiveEffect);
        }


        public void Initialize(GraphicsDevice graphicsDevice, Effect primitivesEffect)
        {

            // Releases any previous buffer and declaration so that resizing does not leave the old
            // ones undisposed.
            Unload();

            primitiveEffect = primitivesEffect;
            this.graphicsDevice = graphicsDevice;
            buffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionColor), width * 2 + height * 2 + 4, BufferUsage.WriteOnly);
            VertexPositionColor[] vertex = new VertexPositionColor[width * 2 + height * 2 + 4];
            // Starts at the corner so the grid is centered; 4 columns with spacing 10 give x from
            // -20 to 20.
            float x = -(width / 2.0f) * distance, z = -(height / 2.0f) * distance;
            // Column lines for i = 0..width-1 run along Z; the line at x + width * distance is
            // added at the end.
            for (int i = 0; i < width; i++)
            {
                int index = i * 2;
                vertex[index] = new VertexPositionColor(new Vector3(x + i * distance, 0, z), color);
                vertex[index + 1] = new VertexPositionColor(new Vector3(x + i * distance, 0, z + height * distance), color);
            }
            // Row lines follow in the same array, two vertices each, starting at vertex width * 2.
            for (int i = width; i < width + height; i++)
            {
                int index = i * 2;
                vertex[index] = new VertexPositionColor(new Vector3(x, 0, z + (i - width) * distance), color);
                vertex[index + 1] = new VertexPositionColor(new Vector3(x + width * distance, 0, z + (i - width) * distance), color);
            }

            // The last four vertices close the far Z edge and the far X edge, which the loops stop
            // one short of.
            vertex[vertex.Length - 4] = new VertexPositionColor(new Vector3(x, 0, z + height * distance), color);
            vertex[vertex.Length - 3] = new VertexPositionColor(new Vector3(x + width * distance, 0, z + height * distance), color);
            vertex[vertex.Length - 2] = new VertexPositionColor(new Vector3(x + width * distance, 0, z), color);
            vertex[vertex.Length - 1] = new VertexPositionColor(new Vector3(x + width * distance, 0, z + height * distance), color);

            buffer.SetData(vertex);
            decl = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
        }

        public void Unload()
        {
            if (buffer != null)
            {
                buffer.Dispose();
                buffer = null;
            }

            if (decl != null)
            {
                decl.Dispose();
                decl = null;
            }
        }

        public Vector2 Snap(Vector2 input)
        {
            return new Vector2(Snap(input.X), Snap(input.Y));
        }

        public float Snap(float unsnapped)
        {
            // C# % keeps the sign of the dividend, so negative values snap symmetrically. With
            // spacing 10, 17 gives mod 7 and snaps to 20, -17 snaps to -20, and 14 snaps to 10.
            float mod = unsnapped % distance;
            float snapped = unsnapped - mod;
            if (Math.Abs(mod) >= halfDistance)
                snapped += Math.Sign(mod) * distance;
            return snapped;
        }
    }

}
