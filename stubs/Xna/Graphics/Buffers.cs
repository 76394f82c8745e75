// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): graphics resources, vertex and index buffers, vertex declarations and elements, and the vertex formats.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum BufferUsage
    {
        WriteOnly = 8,
    }

    public enum VertexElementFormat
    {
        Vector2 = 1,
        Vector3 = 2,
        Color = 4,
    }

    public enum VertexElementMethod
    {
        Default = 0,
    }

    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        TextureCoordinate = 5,
        Color = 10,
    }

    /// <summary>
    /// Something created on a device; Dispose releases nothing here.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        private GraphicsDevice graphicsDevice;

        protected GraphicsResource(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        public virtual void Dispose()
        {
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        private Array data;

        /// <summary>
        /// The element count and usage are ignored; the buffer simply holds whatever SetData gives
        /// it, while XNA allocates a buffer of the stated size.
        /// </summary>
        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int elementCount, BufferUsage usage)
            : base(graphicsDevice)
        {
        }

        public void SetData<T>(T[] data) where T : struct
        {
            this.data = (T[])data.Clone();
        }

        /// <summary>
        /// This copies the data back even from a buffer created WriteOnly, which XNA refuses.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            Array.Copy(this.data, data, data.Length);
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        private Array data;

        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, BufferUsage usage)
            : base(graphicsDevice)
        {
        }

        public void SetData<T>(T[] data) where T : struct
        {
            this.data = (T[])data.Clone();
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Array.Copy(this.data, data, data.Length);
        }
    }

    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// The elements are ignored here; XNA builds the declaration from them on the device.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
            : base(graphicsDevice)
        {
        }
    }

    public struct VertexElement
    {
        public short Stream;
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementMethod VertexElementMethod;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;

        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementMethod = elementMethod;
            VertexElementUsage = elementUsage;
            UsageIndex = usageIndex;
        }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public const int SizeInBytes = 16;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
        };

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public const int SizeInBytes = 32;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }
    }
}
