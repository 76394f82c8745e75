/*
 * The keyboard and mouse as of this frame and the one before. Update, once a frame, moves the
 * current states to the previous ones and reads new ones, so a key or button is "pressed" on
 * the one frame it goes down and "released" on the one frame it comes up. Reset forgets both
 * frames (nothing held), e.g. while the window has no focus. ScrollMovement is the wheel movement
 * of this frame, which whoever receives the wheel events sets after Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.ScreenSystem
{
    public static class InputState
    {
        private static KeyboardState currentKeyboard;
        private static KeyboardState previousKeyboard;
        private static MouseState currentMouse;
        private static MouseState previousMouse;

        private static float scrollMovement;

        public static KeyboardState KeyboardState
        {
            get { return currentKeyboard; }
        }

        public static MouseState MouseState
        {
            get { return currentMouse; }
        }

        public static float ScrollMovement
        {
            get { return scrollMovement; }
            set { scrollMovement = value; }
        }

        /// <summary>
        /// How far the mouse moved since the last frame, in pixels.
        /// </summary>
        public static Vector2 MouseMovement
        {
            get { return new Vector2(currentMouse.X - previousMouse.X, currentMouse.Y - previousMouse.Y); }
        }

        public static void Update()
        {
            previousKeyboard = currentKeyboard;
            previousMouse = currentMouse;
            currentKeyboard = Keyboard.GetState();
            currentMouse = Mouse.GetState();
        }

        public static void Reset()
        {
            currentKeyboard = new KeyboardState();
            previousKeyboard = new KeyboardState();
            currentMouse = new MouseState();
            previousMouse = new MouseState();
            scrollMovement = 0f;
        }

        public static bool IsKeyDown(Keys key)
        {
            return currentKeyboard.IsKeyDown(key);
        }

        public static bool KeyPressed(Keys key)
        {
            return currentKeyboard.IsKeyDown(key) && previousKeyboard.IsKeyUp(key);
        }

        public static bool KeyReleased(Keys key)
        {
            return currentKeyboard.IsKeyUp(key) && previousKeyboard.IsKeyDown(key);
        }

        public static bool MousePressed(MouseButton button)
        {
            return GetButton(currentMouse, button) == ButtonState.Pressed
                && GetButton(previousMouse, button) == ButtonState.Released;
        }

        public static bool MouseReleased(MouseButton button)
        {
            return GetButton(currentMouse, button) == ButtonState.Released
                && GetButton(previousMouse, button) == ButtonState.Pressed;
        }

        private static ButtonState GetButton(MouseState state, MouseButton button)
        {
            if (button == MouseButton.Right)
                return state.RightButton;
            return state.LeftButton;
        }
    }
}
