// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): the sprite batch, its modes, and sprite fonts with a fixed-width measure.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend = 1,
    }

    public enum SpriteSortMode
    {
        Deferred = 1,
    }

    public enum SaveStateMode
    {
        SaveState = 1,
    }

    /// <summary>
    /// Accepts the sprites and text of a batch and draws nothing.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
        }

        public void End()
        {
        }
    }

    /// <summary>
    /// A blank font whose glyphs are all 8 pixels wide and 16 high.
    /// </summary>
    public sealed class SpriteFont
    {
        internal SpriteFont()
        {
        }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            int width = 0;
            foreach (string line in lines)
                width = Math.Max(width, line.TrimEnd('\r').Length);
            return new Vector2(width * 8, lines.Length * 16);
        }
    }
}
