/*
 * A directed connection between two nodes of a level graph.
 */
namespace GameEngine.LevelGeneration.Graphs
{
    public class Edge
    {
    }
}
