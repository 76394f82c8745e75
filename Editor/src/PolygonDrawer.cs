/*
 * Draws the outline of every polygon node in the forest on the ground plane: one closed line strip
 * through the node's points, placed at the node's world position. Selected polygons are drawn in
 * another colour.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;
using GameEngine.Xml;

namespace Editor
{
    public class PolygonDrawer
    {
        Effect primitivesEffect;
        VertexDeclaration vpcDecl;

        Color polygonColor = Color.Blue;
        Color selectedColor = Color.White;

        public PolygonDrawer(Effect primitivesEffect, GraphicsDevice device)
        {
            this.primitivesEffect = primitivesEffect;
            this.vpcDecl = new VertexDeclaration(device, VertexPositionColor.VertexElements);
        }

        public void DrawPolys(ForestHandler forest, DrawInfo drawInfo, IEnumerable<PolygonNode> selected)
        {
            foreach (SceneNode node in forest.NodesBreadthFirst)
            {
                PolygonNode polygon = node as PolygonNode;
                if (polygon != null && polygon.Points.Count > 1)
                    DrawPoly(polygon, drawInfo, selected.Contains(polygon) ? selectedColor : polygonColor);
            }
        }

        private void DrawPoly(PolygonNode polygon, DrawInfo drawInfo, Color color)
        {
            // One extra vertex repeats the first point to close the outline.
            int count = polygon.Points.Count;
            VertexPositionColor[] vertices = new VertexPositionColor[count + 1];
            for (int i = 0; i < count; i++)
            {
                vertices[i].Position = new Vector3(polygon.Points[i].X, 0, polygon.Points[i].Y) + polygon.WorldPosition;
                vertices[i].Color = color;
            }
            vertices[count] = vertices[0];

            drawInfo.GraphicsDevice.VertexDeclaration = vpcDecl;
            primitivesEffect.Parameters["WorldViewProj"].SetValue(drawInfo.Camera.View * drawInfo.Camera.Projection);
            primitivesEffect.Parameters["Color"].SetValue(Color.White.ToVector4());

            primitivesEffect.Begin();
            foreach (EffectPass pass in primitivesEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                drawInfo.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertices, 0, count);
                pass.End();
            }
            primitivesEffect.End();
        }
    }
}
