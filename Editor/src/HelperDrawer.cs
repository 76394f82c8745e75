/*
 * Draws wireframe helpers for the editor viewport: a star-shaped point marker, a three-line axis
 * marker and an oriented box outline. The constructor fills three fixed line-list vertex buffers
 * once, in unit model space. Each draw call builds a world matrix from the caller's scale,
 * rotation and position and binds the matching buffer. It then sets the shared effect's matrix and
 * color and draws the lines once per effect pass. Box drawing also draws the axis marker with the
 * same transform, and node drawing walks an object tree, outlining every object node's box.
 */
using GameEngine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GameEngine.Xml;
using GameEngine.Helpers;

namespace Editor
{
    public class HelperDrawer
    {
        /// <summary>
        /// Shared by every helper, so each draw call overwrites its parameters; the effect must
        /// declare a "WorldViewProj" matrix and a "Color" vector parameter.
        /// </summary>
        private Effect primitiveEffect;
        /// <summary>
        /// The vertex buffers and declaration are created on this device, while the draw calls
        /// render through drawInfo.GraphicsDevice, which is expected to be this same device.
        /// </summary>
        private GraphicsDevice graphicsDevice;

        private VertexBuffer axisBuffer;
        /// <summary>
        /// Each buffer holds twice its line count in vertices because a LineList takes two vertices
        /// per line, and the same count is passed to DrawPrimitives.
        /// </summary>
        private int axisLineCount = 3;

        private VertexBuffer pointBuffer;
        private int pointLineCount = 8;

        private VertexBuffer obbBuffer;
        private int obbLineCount = 12;

        /// <summary>
        /// One declaration serves all three buffers, since they all hold VertexPositionColor data.
        /// </summary>
        private VertexDeclaration vpcDecl;

        public HelperDrawer(Effect primitivesEffect, GraphicsDevice graphicsDevice)
        {
            this.primitiveEffect = primitivesEffect;
            this.graphicsDevice = graphicsDevice;

            // The buffers depend only on the device and the line counts, so these three calls can
            // run in any order.
            this.InitializeOBBDrawer();
            this.InitializeAxisGismoDrawer();
            this.InitializePointDrawer();

            this.vpcDecl = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
        }

        private void InitializeOBBDrawer()
        {
            // WriteOnly fits because the buffer is filled once by SetData below and only read by
            // the GPU after that.
            obbBuffer = new VertexBuffer(this.graphicsDevice, typeof(VertexPositionColor), this.obbLineCount * 2, BufferUsage.WriteOnly);


            // The box spans -1 to 1 on every axis, so scaling it by a half-size extent gives the
            // true box; these first four edges close the x = +1 face.
            VertexPositionColor[] lines = new VertexPositionColor[this.obbLineCount * 2];
            int index = 0;
            lines[index++] = new VertexPositionColor(new Vector3(1, 1, 1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(1, -1, 1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(1, -1, 1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(1, -1, -1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(1, -1, -1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(1, 1, -1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(1, 1, -1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(1, 1, 1), Color.White);

            // The same four edges again for the x = -1 face.
            lines[index++] = new VertexPositionColor(new Vector3(-1, 1, 1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, -1, 1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(-1, -1, 1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, -1, -1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(-1, -1, -1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, 1, -1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(-1, 1, -1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, 1, 1), Color.White);

            // The last four edges join each x = +1 corner to its x = -1 partner, giving 12 edges
            // in all.
            lines[index++] = new VertexPositionColor(new Vector3(1, 1, 1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, 1, 1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(1, 1, -1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, 1, -1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(1, -1, 1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, -1, 1), Color.White);

            lines[index++] = new VertexPositionColor(new Vector3(1, -1, -1), Color.White);
            lines[index++] = new VertexPositionColor(new Vector3(-1, -1, -1), Color.White);

            this.obbBuffer.SetData(lines);
        }

        private void InitializeAxisGismoDrawer()
        {
            axisBuffer = new VertexBuffer(this.graphicsDevice, typeof(VertexPositionColor), this.axisLineCount * 2, BufferUsage.WriteOnly);

            VertexPositionColor[] lines = new VertexPositionColor[this.axisLineCount * 2];
            int index = 0;
            // x axis
            lines[index++] = new VertexPositionColor(new Vector3(0.25f, 0, 0), Color.Red);
            lines[index++] = new VertexPositionColor(Vector3.Zero, Color.Red);

            // y axis
            lines[index++] = new VertexPositionColor(new Vector3(0, 0.25f, 0), Color.Green);
            lines[index++] = new VertexPositionColor(Vector3.Zero, Color.Green);

            // z axis
            lines[index++] = new VertexPositionColor(new Vector3(0, 0, 0.25f), Color.Blue);
            lines[index++] = new VertexPositionColor(Vector3.Zero, Color.Blue);

            this.axisBuffer.SetData(lines);
        }

        private void InitializePointDrawer()
        {
            pointBuffer = new VertexBuffer(this.graphicsDevice, typeof(VertexPositionColor), this.pointLineCount * 2, BufferUsage.WriteOnly);

            VertexPositionColor[] lines = new VertexPositionColor[this.pointLineCount * 2];
            int index = 0;
            // Each pair joins farPoint to its negation, a diagonal through the origin; flipping
            // one component between pairs walks (1,1,1), (-1,1,1), (-1,-1,1), (1,-1,1), giving
            // four distinct diagonals that form a star.
            Vector3 farPoint = Vector3.One;
            lines[index++] = new VertexPositionColor(farPoint, Color.White);
            lines[index++] = new VertexPositionColor(farPoint * -1, Color.White);

            farPoint.X = -1;
            lines[index++] = new VertexPositionColor(farPoint, Color.White);
            lines[index++] = new VertexPositionColor(farPoint * -1, Color.White);

            farPoint.Y = -1;
            lines[index++] = new VertexPositionColor(farPoint, Color.White);
            lines[index++] = new VertexPositionColor(farPoint * -1, Color.White);

            farPoint.X = 1;
            lines[index++] = new VertexPositionColor(farPoint, Color.White);
            lines[index++] = new VertexPositionColor(farPoint * -1, Color.White);

            this.pointBuffer.SetData(lines);
        }
        #region public

        public void DrawPoint(Vector3 position, DrawInfo drawInfo, Microsoft.Xna.Framework.Graphics.Color color)
        {
            this.DrawPoint(position, 1f, drawInfo, color);
        }

        public void DrawPoint(Vector3 position, float scale, DrawInfo drawInfo, Microsoft.Xna.Framework.Graphics.Color color)
        {
            // XNA multiplies row vectors, so scale applies before translation; for example, scale
            // 0.5 at (10,0,0) places the star's corners between 9.5 and 10.5 on x.
            Matrix world = Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);

            // Declaration and stream are bound again on every call because other drawing may have
            // replaced them since the last helper draw.
            drawInfo.GraphicsDevice.VertexDeclaration = this.vpcDecl;
            drawInfo.GraphicsDevice.Vertices[0].SetSource(this.pointBuffer, 0, VertexPositionColor.SizeInBytes);

            // Model space becomes clip space in one matrix: world, then the camera's view, then
            // its projection.
            this.primitiveEffect.Parameters["WorldViewProj"].SetValue(world * drawInfo.Camera.View * drawInfo.Camera.Projection);
            this.primitiveEffect.Parameters["Color"].SetValue(color.ToVector4());

            // Every pass must sit between the effect's Begin and End, and each pass's own Begin
            // and End must surround its draw call.
            this.primitiveEffect.Begin();
            foreach (EffectPass pass in primitiveEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                drawInfo.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, this.pointLineCount);

                pass.End();
            }
            this.primitiveEffect.End();
        }

        public void DrawAxisGismo(Matrix rotation, Vector3 scale, Vector3 position, DrawInfo drawInfo)
        {
            // The order is scale, then rotation, then translation, so scaling happens along the
            // marker's local axes before the result is turned and moved.
            Matrix world = Matrix.CreateScale(scale) * rotation * Matrix.CreateTranslation(position);

            drawInfo.GraphicsDevice.VertexDeclaration = this.vpcDecl;
            drawInfo.GraphicsDevice.Vertices[0].SetSource(this.axisBuffer, 0, VertexPositionColor.SizeInBytes);

            this.primitiveEffect.Parameters["WorldViewProj"].SetValue(world * drawInfo.Camera.View * drawInfo.Camera.Projection);
            // The effect color is fixed to white here; the red, green and blue values live only in
            // the buffer's vertex colors.
            this.primitiveEffect.Parameters["Color"].SetValue(Color.White.ToVector4());

            this.primitiveEffect.Begin();
            foreach (EffectPass pass in primitiveEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                drawInfo.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, this.axisLineCount );

                pass.End();
            }
            this.primitiveEffect.End();
        }

        public void DrawOrientedBoundingBox(OrientedBoundingBox obb, DrawInfo drawInfo, Color tintColor)
        {
            this.DrawOrientedBoundingBox(obb.Rotation, obb.Extent, obb.Center, drawInfo, tintColor);
        }

        public void DrawOrientedBoundingBox(Matrix rotation, Vector3 extent, Vector3 position, DrawInfo drawInfo, Color tintColor)
        {
            // The unit box spans 2 units per axis, so extent is a half-size; extent (4,2,2) yields
            // a box 8 by 4 by 4 centered on position.
            Matrix world = Matrix.CreateScale(extent) * rotation * Matrix.CreateTranslation(position);

            drawInfo.GraphicsDevice.VertexDeclaration = this.vpcDecl;
            drawInfo.GraphicsDevice.Vertices[0].SetSource(this.obbBuffer, 0, VertexPositionColor.SizeInBytes);

            this.primitiveEffect.Parameters["WorldViewProj"].SetValue(world * drawInfo.Camera.View * drawInfo.Camera.Projection);
            this.primitiveEffect.Parameters["Color"].SetValue(tintColor.ToVector4());


            this.primitiveEffect.Begin();
            foreach (EffectPass pass in primitiveEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                drawInfo.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, this.obbLineCount);

                pass.End();
            }
            this.primitiveEffect.End();

            // The axis marker reuses the box's transform, so each axis is 0.25 times the extent on
            // that axis; extent (4,2,2) gives an x axis 1 unit long and y and z axes 0.5 long.
            this.DrawAxisGismo(rotation, extent, position, drawInfo);
        }

        public void DrawNodeBoundingBoxes(ObjectNode node, DrawInfo drawInfo)
        {
            this.DrawNodeBoundingBoxes(node, drawInfo, Color.White);
        }
        /// <summary>
        /// Only the node passed in uses the given color; every descendant is drawn in LightGreen
        /// whatever color the caller chose.
        /// </summary>
        public void DrawNodeBoundingBoxes(ObjectNode node, DrawInfo drawInfo, Color color)
        {
            this.DrawOrientedBoundingBox(node.OrientedBoundingBox, drawInfo, color);

            // Recursion follows only ObjectNode children, so a child of any other node type is
            // skipped together with its whole subtree.
            foreach (SceneNode child in node.ChildNodes)
            {
                ObjectNode oChild = child as ObjectNode;
                if (oChild != null)
                {
                    this.DrawNodeBoundingBoxes(oChild, drawInfo, Color.LightGreen);
                }
            }
        }
        #endregion
    }
}
