/*
 * A screen of the game (a menu, the level, ...) that ScreenController loads, updates and draws.
 * The game derives its screens from it and gives each a unique ID. A screen starts Hidden until
 * the controller makes it active or inactive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.ScreenSystem
{
    public abstract class GameScreen
    {
        protected string id;
        protected GameScreenState state = GameScreenState.Hidden;

        public string ID
        {
            get { return id; }
        }

        public GameScreenState State
        {
            get { return state; }
            set { state = value; }
        }

        public abstract void LoadContent(GraphicsDeviceManager graphics);

        public abstract void UnloadContent();

        public abstract void Update(GameTime gameTime);

        public abstract void Draw(GameTime gameTime, GraphicsDevice graphics, SpriteBatch spriteBatch, SpriteFont spriteFont);
    }
}
