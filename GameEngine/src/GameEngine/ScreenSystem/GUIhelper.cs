/*
 * Returns the left or top coordinate that centers scaled text: half the width or height minus half
 * the measured text size. For example, width 800 with text 200 wide at scale 1.5 gives 400 − 150 =
 * 250. The halving is integer division, so a width of 801 still gives 400.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.ScreenSystem
{
    public static class GUIhelper
    {
        public static float GetHorisontalCenter(string text, SpriteFont spriteFont, Game game, float scale)
        {
            return game.Window.ClientBounds.Width / 2 -
                    (spriteFont.MeasureString(text).X * scale) / 2;
        }
        public static float GetHorisontalCenter(string text, SpriteFont spriteFont, GraphicsDevice graphics, float scale)
        {
            return graphics.Viewport.Width / 2 -
                    (spriteFont.MeasureString(text).X * scale) / 2;
        }
        public static float GetVerticalCenter(string text, SpriteFont spriteFont, Game game, float scale)
        {
            return game.Window.ClientBounds.Height / 2 -
                    (spriteFont.MeasureString(text).Y * scale) / 2;
        }
    }
}
