/*
 * Names a coordinate axis, X, Y or Z, or None.
 */
namespace Editor
{
    using GameEngine.Cameras;
    using GameEngine.Helpers;
    using Microsoft.Xna.Framework;

    public enum Axis
    {
        X,
        Y,
        Z,
        None
    }
}
