/*
 * Checks how ScreenController updates and draws screens by their state, and how the GUIhelper
 * centring functions compute their results. Four LoggingScreens share one log, so the order of
 * entries shows which screens the controller updated and drew, and in what order. The GUIhelper
 * test measures a string with a loaded font and compares the helpers against the game window's
 * size and a device's back buffer size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GameEngine.ScreenSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GameSide
{
    public class ScreenControllerTests
    {
        /// <summary>
        /// The game's side of a screen: it writes what it is asked to do into a shared log.
        /// </summary>
        class LoggingScreen : GameScreen
        {
            /// <summary>
            /// Shared with the test and with the other screens. Each call appends one entry in call
            /// order.
            /// </summary>
            List<string> log;

            public LoggingScreen(string id, List<string> log)
            {
                // The id names the screen in its log entries and is what the controller's lookups
                // are given.
                this.id = id;
                this.log = log;
            }

            public override void LoadContent(GraphicsDeviceManager graphics) { log.Add("load " + id); }
            public override void UnloadContent() { log.Add("unload " + id); }
            public override void Update(GameTime gameTime) { log.Add("update " + id); }
            public override void Draw(GameTime gameTime, GraphicsDevice graphics, SpriteBatch spriteBatch, SpriteFont spriteFont) { log.Add("draw " + id); }
        }

        [Fact]
        public void ScreensAreUpdatedAndDrawnByState()
        {
            List<string> log = new List<string>();
            ScreenController controller = new ScreenController();
            controller.Screens.Add(new LoggingScreen("level", log));
            controller.Screens.Add(new LoggingScreen("menu", log));
            controller.Screens.Add(new LoggingScreen("credits", log));
            controller.Screens.Add(new LoggingScreen("pause", log));
            GameTime time = new GameTime();

            controller.SetActiveScreen("level");
            controller.SetInactiveScreen("menu");
            controller.SetActiveScreen("pause");
            // "credits" is added but never given a state, and the log shows it is neither updated
            // nor drawn.
            controller.Update(time);
            controller.Draw(time, null, null, null);
            // Only level is updated, although pause is active too. Draw takes the inactive menu
            // first, then level, then pause.
            Assert.Equal(new[] { "update level", "draw menu", "draw level", "draw pause" }, log);

            log.Clear();
            // Hiding level drops it from both passes, and pause now receives the update.
            controller.SetHiddenScreen("level");
            controller.Update(time);
            controller.Draw(time, null, null, null);
            Assert.Equal(new[] { "update pause", "draw menu", "draw pause" }, log);
            // Asking for a name no screen has gives null rather than an exception.
            Assert.Null(controller.GetScreen("options"));
        }

        [Fact]
        public void GUIhelperCentresTextInAGameWindowAndOnADevice()
        {
            SpriteFont font = new ContentManager(new ServiceContainer()).Load<SpriteFont>("font");
            Vector2 size = font.MeasureString("Start game");
            PresentationParameters parameters = new PresentationParameters { BackBufferWidth = 640, BackBufferHeight = 480 };
            GraphicsDevice device = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, IntPtr.Zero, parameters);
            Game game = new Game();

            // The expected value equals half the width minus half the text's scaled width. At
            // scale 2 the scaled half-width is the measured width, so 800-style window math
            // reduces to width / 2 − size.X.
            Assert.Equal(game.Window.ClientBounds.Width / 2 - size.X, GUIhelper.GetHorisontalCenter("Start game", font, game, 2f));
            Assert.Equal(game.Window.ClientBounds.Height / 2 - size.Y, GUIhelper.GetVerticalCenter("Start game", font, game, 2f));
            // The device's back buffer is 640 wide. At scale 0.5, half the scaled width is size.X
            // / 4, giving 320 − size.X / 4.
            Assert.Equal(320 - size.X / 4, GUIhelper.GetHorisontalCenter("Start game", font, device, 0.5f));
        }
    }
}
