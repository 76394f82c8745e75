/*
 * Declares the handler signature used to report a change of the rotate tool's rotation axis,
 * passing sender and event arguments.
 */
namespace Editor.Tools
{
    using GameEngine.Cameras;
    using GameEngine.Helpers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public delegate void RotateToolRotationAxisChangedHandler(object sender, RotateToolRotationAxisChangedEventArgs e);
}
