/*
 * How ScreenController treats a screen: Active screens are updated and drawn on top, Inactive
 * ones are drawn beneath them but not updated, Hidden ones are neither.
 */
namespace GameEngine.ScreenSystem
{
    public enum GameScreenState
    {
        Active,
        Inactive,
        Hidden,
    }
}
