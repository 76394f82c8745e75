/*
 * Draws an editable polygon as a closed blue outline in the z = 0 plane. Callers supply the effect
 * through LoadContent or SetEffect before the first Draw, set or replace the point array, and set
 * parentMatrix to place the shape. Draw turns the points into a vertex array and renders it as one
 * line strip for each effect pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Editor.Data
{
    public class PhysicsPolygon
    {
        Vector2[] points;
        Effect primitivesEffect;
        VertexPositionColor[] vertices;
        VertexDeclaration decl;
        bool dirtied;
        PolygonType type;
        bool selected;
        bool display;
        public Matrix translation = Matrix.Identity;
        public Matrix parentMatrix = Matrix.Identity;
        String name = "Poly";

        public Vector2[] Points { get { return points; } }
        public PolygonType Type { get { return type; } set { type = value; } }
        public bool Selected { get { return selected; } set { selected = value; } }
        public bool Display { get { return display; } set { display = value; } }
        public String Name { get { return name; } set { name = value; } }

        public PhysicsPolygon(Vector2[] points)
        {
            this.points = points;
            dirtied = true;
            type = PolygonType.Physics;
            selected = false;
            display = true;
        }

        public void LoadContent(ContentManager content)
        {
            primitivesEffect = content.Load<Effect>("primitives");
        }

        public void SetPoints(Vector2[] points)
        {
            dirtied = true;
            this.points = points;
        }

        public void SetEffect(Effect effect)
        {
            primitivesEffect = effect;
        }

        private void UpdateVertices()
        {
            if (dirtied)
            {
                // One extra slot holds a copy of the first point so the strip returns to its
                // start; a triangle of 3 points gives 4 vertices and 3 line segments.
                vertices = new VertexPositionColor[points.Length + 1];
                for (int i = 0; i < points.Length; i++)
                {
                    vertices[i].Color = Color.Blue;
                    vertices[i].Position = new Vector3(points[i], 0f);
                }
                // Close off the polygon by repeating the first point.
                vertices[points.Length] = vertices[0];
            }
        }

        public void Draw(GameEngine.DrawInfo drawInfo)
        {
            this.UpdateVertices();

            // The declaration is made once, on the first Draw, from the device passed in that
            // call, and reused on later draws.
            if (decl == null)
            {
                decl = new VertexDeclaration(drawInfo.GraphicsDevice, VertexPositionColor.VertexElements);
            }

            // Clears the x, y and w entries of the z-axis row, sets its z entry to 1 and drops the
            // z translation, so a point's z passes through unchanged and the parent adds no z
            // offset.
            Matrix world = parentMatrix;
            world.M31 = world.M32 = world.M34 = 0;
            world.M33 = 1;
            world.M43 = 0;

            drawInfo.GraphicsDevice.VertexDeclaration = decl;
            primitivesEffect.Parameters["WorldViewProj"].SetValue(world * drawInfo.Camera.View * drawInfo.Camera.Projection);
            primitivesEffect.Begin();
            foreach (EffectPass pass in primitivesEffect.CurrentTechnique.Passes)
            {
                pass.Begin();

                // The primitive count equals the point count because a line strip of n + 1
                // vertices has n segments.
                drawInfo.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertices, 0, points.Length);

                pass.End();
            }
            primitivesEffect.End();
        }
    }
}
