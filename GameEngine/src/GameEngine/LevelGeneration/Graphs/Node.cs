/*
 * A node of a level graph, standing for one tile.
 */
namespace GameEngine.LevelGeneration.Graphs
{
    public class Node
    {
    }
}
