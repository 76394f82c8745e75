// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): button and mouse states, and the mouse read from Windows Forms.
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released = 0,
        Pressed = 1,
    }

    public struct MouseState
    {
        private int x;
        private int y;
        private int scrollWheelValue;
        private ButtonState leftButton;
        private ButtonState middleButton;
        private ButtonState rightButton;

        /// <summary>
        /// xButton1 and xButton2 are ignored and not kept, while XNA's MouseState keeps both as
        /// XButton1 and XButton2.
        /// </summary>
        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton, ButtonState xButton1, ButtonState xButton2)
        {
            this.x = x;
            this.y = y;
            this.scrollWheelValue = scrollWheel;
            this.leftButton = leftButton;
            this.middleButton = middleButton;
            this.rightButton = rightButton;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }
        public int ScrollWheelValue { get { return scrollWheelValue; } }
        public ButtonState LeftButton { get { return leftButton; } }
        public ButtonState MiddleButton { get { return middleButton; } }
        public ButtonState RightButton { get { return rightButton; } }
    }

    /// <summary>
    /// The position is in screen coordinates; the wheel is not read (ScrollWheelValue stays 0).
    /// </summary>
    public static class Mouse
    {
        public static MouseState GetState()
        {
            System.Drawing.Point position = Control.MousePosition;
            MouseButtons buttons = Control.MouseButtons;
            // The side buttons are always passed as released, whatever Control.MouseButtons holds,
            // while XNA reads their state.
            return new MouseState(position.X, position.Y, 0,
                Button(buttons, MouseButtons.Left), Button(buttons, MouseButtons.Middle), Button(buttons, MouseButtons.Right),
                ButtonState.Released, ButtonState.Released);
        }

        private static ButtonState Button(MouseButtons buttons, MouseButtons button)
        {
            return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
