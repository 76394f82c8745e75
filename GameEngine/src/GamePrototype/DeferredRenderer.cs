// Stand-in for the game's deferred renderer (a renderer: G-buffer render targets, lighting passes
// and shaders that are not part of this source). It keeps what is set on it and draws nothing:
// BeginRender and EndRender leave the device as it is, so the scene is drawn straight to the
// current target.
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;

namespace GamePrototype
{
    public class DeferredRenderer : IDisposable
    {
        private int width;
        private int height;

        /// <summary>
        /// The ambient light level of the lighting pass.
        /// </summary>
        public float Ambient;

        public DeferredRenderer(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void LoadContent(GraphicsDevice graphicsDevice, ContentManager content)
        {
        }

        public void BeginRender(DrawInfo drawInfo)
        {
        }

        /// <summary>
        /// Finishes the frame into target, or into the back buffer when target is null.
        /// </summary>
        public void EndRender(RenderTarget2D target)
        {
        }

        public void Dispose()
        {
        }
    }
}
