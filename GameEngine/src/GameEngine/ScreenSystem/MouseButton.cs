/*
 * A mouse button for InputState.MousePressed and MouseReleased. Left and LeftButton (and Right
 * and RightButton) are two names for the same button.
 */
namespace GameEngine.ScreenSystem
{
    public enum MouseButton
    {
        Left = 0,
        Right = 1,
        LeftButton = Left,
        RightButton = Right,
    }
}
