// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): the graphics device, its adapter, presentation parameters, render state, vertex streams and the device service.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum DeviceType
    {
        Hardware = 1,
    }

    public enum SurfaceFormat
    {
        Color = 1,
    }

    public enum DepthFormat
    {
        Depth24 = 3,
    }

    public enum GraphicsDeviceStatus
    {
        Normal,
        Lost,
        NotReset,
    }

    public enum PrimitiveType
    {
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5,
    }

    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceAlpha = 16,
        InverseSourceAlpha = 32,
    }

    public class DeviceLostException : Exception
    {
        public DeviceLostException()
        {
        }
    }

    public sealed class GraphicsAdapter
    {
        private static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        private GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return defaultAdapter; }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public SurfaceFormat BackBufferFormat;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
        public IntPtr DeviceWindowHandle;
        public bool IsFullScreen;
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }

        event EventHandler DeviceCreated;
        event EventHandler DeviceDisposing;
        event EventHandler DeviceReset;
        event EventHandler DeviceResetting;
    }

    public sealed class RenderState
    {
        public bool AlphaBlendEnable;
        public Blend SourceBlend = Blend.One;
        public Blend DestinationBlend = Blend.Zero;
        public bool DepthBufferEnable = true;
    }

    /// <summary>
    /// One vertex stream: the buffer, offset and stride last given to SetSource.
    /// </summary>
    public sealed class VertexStream
    {
        public VertexBuffer VertexBuffer { get; private set; }

        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
            // Only the buffer is kept here; XNA also applies the offset and stride.
            VertexBuffer = vertexBuffer;
        }
    }

    public sealed class VertexStreamCollection
    {
        private VertexStream[] streams = new VertexStream[] { new VertexStream() };

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }

    /// <summary>
    /// Draws nothing: keeps the state set on it and accepts the draw calls.
    /// </summary>
    public class GraphicsDevice : IDisposable
    {
        private PresentationParameters presentationParameters;
        private Viewport viewport;
        private RenderState renderState = new RenderState();
        private VertexStreamCollection vertices = new VertexStreamCollection();

        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }

        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;
        public event EventHandler Disposing;

        /// <summary>
        /// The adapter, device type and window handle are ignored; only the presentation parameters
        /// are kept.
        /// </summary>
        public GraphicsDevice(GraphicsAdapter adapter, DeviceType deviceType, IntPtr renderWindowHandle, PresentationParameters presentationParameters)
        {
            this.presentationParameters = presentationParameters;
            ResetViewport();
        }

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        public GraphicsDeviceStatus GraphicsDeviceStatus
        {
            // This always reports Normal, so code that handles a lost or unreset device never runs
            // against this stub.
            get { return GraphicsDeviceStatus.Normal; }
        }

        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        // The viewport covers the whole back buffer after creation and after every reset.
        private void ResetViewport()
        {
            viewport = new Viewport();
            viewport.Width = presentationParameters.BackBufferWidth;
            viewport.Height = presentationParameters.BackBufferHeight;
            viewport.MinDepth = 0f;
            viewport.MaxDepth = 1f;
        }

        /// <summary>
        /// Clear, the draw calls and Present all do nothing here, whereas XNA renders and shows the
        /// frame.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void Present(Rectangle? sourceRectangle, Rectangle? destinationRectangle, IntPtr overrideWindowHandle)
        {
        }

        public void Reset(PresentationParameters presentationParameters)
        {
            if (DeviceResetting != null)
                DeviceResetting(this, EventArgs.Empty);
            this.presentationParameters = presentationParameters;
            ResetViewport();
            if (DeviceReset != null)
                DeviceReset(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (Disposing != null)
                Disposing(this, EventArgs.Empty);
        }
    }
}
