/*
 * Reports a node of a forest together with its dotted path: raised when a path enters or leaves
 * the forest's map, and used as the callback of the forest's traversals.
 */
using GameEngine.Xml;

namespace GameEngine
{
    public delegate void ForestMapChange(ForestHandler sender, string path, SceneNode node);
}
