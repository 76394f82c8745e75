// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): game time, and the game, its window and its graphics device manager as the screen code names them.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        private TimeSpan totalRealTime;
        private TimeSpan elapsedRealTime;
        private TimeSpan totalGameTime;
        private TimeSpan elapsedGameTime;

        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalRealTime = totalRealTime;
            this.elapsedRealTime = elapsedRealTime;
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get { return totalRealTime; } }
        public TimeSpan ElapsedRealTime { get { return elapsedRealTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
        public bool IsRunningSlowly { get { return false; } }
    }

    /// <summary>
    /// Runs nothing; its window has XNA's default 800 by 600 client area.
    /// </summary>
    public class Game
    {
        private GameWindow window = new GameWindow();

        public GameWindow Window
        {
            get { return window; }
        }
    }

    public class GameWindow
    {
        private Rectangle clientBounds = new Rectangle(0, 0, 800, 600);

        internal GameWindow()
        {
        }

        public Rectangle ClientBounds
        {
            get { return clientBounds; }
        }
    }

    /// <summary>
    /// Only passed to the screens' LoadContent.
    /// </summary>
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
        }
    }
}
