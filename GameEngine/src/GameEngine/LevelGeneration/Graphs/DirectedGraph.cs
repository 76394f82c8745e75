/*
 * Holds graph nodes keyed by level tile and a list of edges. Both start null. Looking up a tile
 * that is absent throws, and distance always returns 0.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace GameEngine.LevelGeneration.Graphs
{
	public class DirectedGraph
	{
		public Dictionary<LevelTile, Node> Nodes { get; set; }
		public List<Edge> Edges { get; set; }

		public DirectedGraph()
		{ }

		public int CalculateDistance(LevelTile from, LevelTile to)
		{
			return CalculateDistance(Nodes[from], Nodes[to]);
		}

		public int CalculateDistance(Node from, Node to)
		{
			return 0;
		}
	}
}
