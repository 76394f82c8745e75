/*
 * Declares the polygon modifier tool's three modes, SelectAndMove, AddAndRemove and Moving, and
 * the Initial and Drawing states of the physics polygon drawer.
 */
namespace Editor.Tools
{
    using GameEngine;

    using GameEngine.Xml;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public enum PolyModToolMode
    {
        SelectAndMove,
        AddAndRemove,
        Moving
    }

    public enum PhysicsPolygonDrawerState
    {
        Initial,
        Drawing,
    }
}
