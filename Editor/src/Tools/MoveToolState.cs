/*
 * Declares the move tool's two states, Initial and Moving, and the handler signature used to
 * report a change of the move tool's working plane.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine.Helpers;
using GameEngine.Cameras;
using GameEngine.Xml;
using GameEngine;

namespace Editor.Tools
{
    public enum MoveToolState
    {
        Initial,
        Moving,
    }

    public delegate void MoveToolWorkingPlaneChangedHandler(object sender, MoveToolWorkingPlaneChangedEventArgs e);
}
