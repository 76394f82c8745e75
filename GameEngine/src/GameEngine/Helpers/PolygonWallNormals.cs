/*
 * Builds vertical wall geometry from a closed 2D outline. Each outline point becomes a wall column
 * from Y 0 to height, and each edge becomes one textured quad with its own flat normal, including
 * the edge from the last point back to the first. Generate is the only way to create an instance,
 * and it fills the vertex, index and declaration fields inherited from Geometry.
 */
namespace GameEngine.Helpers
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System.Collections.Generic;

    /// <summary>
    /// This class is used to generate a wall that has 
    /// 4 normals.
    /// </summary>
    public class PolygonWallNormals : Geometry
    {
        PolygonWallNormals() { }

        /// <summary>
        /// Disposes through Geometry when the garbage collector finalizes the object.
        /// </summary>
        ~PolygonWallNormals()
        {
            Dispose();
        }




        public static PolygonWallNormals Generate(GraphicsDevice device, List<Vector2> points, float height, Vector2 texOffset, Vector2 texSize, Vector4 color)
        {
            PolygonWallNormals geom = new PolygonWallNormals();

            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[points.Count * 4];
            int[] indices = new int[points.Count * 6];
            // A running horizontal texture offset, so the texture continues across corners instead
            // of restarting on each edge.
            float horizTexOff = texOffset.X;
            for (int i = 0; i < points.Count; ++i)
            {
                int first = i;
                // Wraps to 0 on the last point so that the outline is closed.
                int second = (i + 1) % points.Count;

                Vector3 topStart = new Vector3(points[first].X, height, points[first].Y);
                Vector3 botStart = new Vector3(points[first].X, 0, points[first].Y);
                Vector3 topEnd = new Vector3(points[second].X, height, points[second].Y);
                Vector3 botEnd = new Vector3(points[second].X, 0, points[second].Y);

                // u is the distance walked along the outline divided by texSize.X, and v spans the
                // wall height. For example, points (0,0) and (4,0) with height 2, texSize (2,2)
                // and no offset give u from 0 to 2 and v from 0 to 1. With texSize zero, each quad
                // gets 0 to 1 instead.
                Vector2 topTexCoordsLeft = texSize != Vector2.Zero ? new Vector2(horizTexOff / texSize.X, texOffset.Y / texSize.Y) : new Vector2(0, 0);
                Vector2 botTexCoordsLeft = texSize != Vector2.Zero ? new Vector2(horizTexOff / texSize.X, (height + texOffset.Y) / texSize.Y) : new Vector2(0, 1);                
                horizTexOff += Vector2.Distance(points[i], points[second]);
                Vector2 topTexCoordsRight = texSize != Vector2.Zero ? new Vector2(horizTexOff / texSize.X, texOffset.Y / texSize.Y) : new Vector2(1, 0);
                Vector2 botTexCoordsRight = texSize != Vector2.Zero ? new Vector2(horizTexOff / texSize.X, (height + texOffset.Y) / texSize.Y) : new Vector2(1, 1);

                // Each edge has four vertices, so this edge's vertices begin at i * 4.
                int startIndex = i * 4;
                // Special in that the normals points outward the same way as 
                // the planes.
                Vector2 planeNormal = Util.GetPerpendicular(points[second] - points[first]);
                // All four vertices share this normal, so corners are hard-edged rather than
                // smoothed.
                Vector3 normal = new Vector3(planeNormal.X, 0, planeNormal.Y);

                // Create the vertices
                vertices[startIndex] = new VertexPositionNormalTexture(topStart, normal, topTexCoordsLeft);
                vertices[startIndex + 1] = new VertexPositionNormalTexture(topEnd, normal, topTexCoordsRight);
                vertices[startIndex + 2] = new VertexPositionNormalTexture(botEnd, normal, botTexCoordsRight);
                vertices[startIndex + 3] = new VertexPositionNormalTexture(botStart, normal, botTexCoordsLeft);

                // Two triangles per edge: top start, top end, bottom start, then top end, bottom
                // end, bottom start.
                int indicesIndex = i * 6;

                // Create the indices -- MAKE SURE WE'RE CLOCKWISE!
                indices[indicesIndex] = startIndex;
                indices[indicesIndex + 1] = startIndex + 1;
                indices[indicesIndex + 2] = startIndex + 3;
                indices[indicesIndex + 3] = startIndex + 1;
                indices[indicesIndex + 4] = startIndex + 2;
                indices[indicesIndex + 5] = startIndex + 3;

            }


            // Vertices buffer
            geom.buffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), vertices.Length, BufferUsage.WriteOnly);
            geom.buffer.SetData(vertices);

            // Indices buffer
            geom.indices = new IndexBuffer(device, typeof(int), indices.Length, BufferUsage.WriteOnly);
            geom.indices.SetData(indices);

            // Declarations
            geom.decl = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
            geom.vertexCount = vertices.Length;
            geom.primitiveCount = points.Count * 2;
            geom.primitiveType = PrimitiveType.TriangleList;

            return geom;
        }


    }
}
