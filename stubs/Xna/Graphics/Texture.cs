// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): textures (blank; Texture2D keeps the data set on it).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture : GraphicsResource
    {
        protected Texture(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }
    }

    public class Texture2D : Texture
    {
        private int width;
        private int height;
        private Array data;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : base(graphicsDevice)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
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

    /// <summary>
    /// Only named by DeferredRenderer.EndRender's parameter.
    /// </summary>
    public class RenderTarget2D : Texture2D
    {
        /// <summary>
        /// numberLevels and format are ignored here, while XNA creates the render target with that
        /// mip level count and surface format.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
        }
    }
}
