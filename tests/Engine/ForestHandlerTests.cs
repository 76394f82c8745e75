/*
 * Tests ForestHandler's index of scene trees. Adding roots raises NodeAdded for every node with
 * its dotted path, and Map finds any node by that path. Both traversals visit the same paths in
 * depth-first and breadth-first order. RemoveNode drops a whole subtree and raises NodeRemoved for
 * each node in it.
 */
using System.Collections.Generic;
using System.Linq;
using GameEngine;
using GameEngine.Xml;
using Xunit;

namespace Tests.Engine
{
    public class ForestHandlerTests
    {
        /// <summary>
        /// Builds a node holding the given children, so nested calls describe a whole tree in one
        /// expression.
        /// </summary>
        static SceneNode Tree(string name, params SceneNode[] children)
        {
            SceneNode node = new SceneNode(name);
            node.ChildNodes.AddRange(children);
            return node;
        }

        [Fact]
        public void RootsAreIndexedWithTheirSubtreesAndRemovedByPath()
        {
            ForestHandler forest = new ForestHandler();
            List<string> added = new List<string>(), removed = new List<string>();
            forest.NodeAdded += (sender, path, node) => added.Add(path);
            forest.NodeRemoved += (sender, path, node) => removed.Add(path);
            // For each removal, the last segment of the path must equal the removed node's own
            // name.
            forest.NodeRemoved += (sender, path, node) => Assert.Equal(path.Substring(path.LastIndexOf('.') + 1), node.Name);

            forest.AddRoot(Tree("A", Tree("B", Tree("C")), Tree("Bx"), Tree("E")));
            forest.AddRoots(new SceneNode[] { Tree("D"), Tree("AB", Tree("F")) });
            Assert.Equal(new[] { "A", "A.B", "A.B.C", "A.Bx", "A.E", "D", "AB", "AB.F" }, added);
            Assert.Same(forest.Roots["A"].ChildNodes["B"].ChildNodes["C"], forest.Map["A.B.C"]);

            List<string> depth = new List<string>(), breadth = new List<string>();
            forest.TraverseDepthFirst((sender, path, node) => depth.Add(path));
            forest.TraverseBreadthFirst((sender, path, node) => breadth.Add(path));
            Assert.Equal(new[] { "A", "A.B", "A.B.C", "A.Bx", "A.E", "D", "AB", "AB.F" }, depth);
            // Breadth-first takes all roots first, then each level in order: A, D, AB, then the
            // children of A and AB, then A.B.C.
            Assert.Equal(new[] { "A", "D", "AB", "A.B", "A.Bx", "A.E", "AB.F", "A.B.C" }, breadth);
            Assert.Equal(depth, forest.NodesDepthFirst.Select(n => n.Path));
            Assert.Equal(breadth, forest.NodesBreadthFirst.Select(n => n.Path));

            // A path is a whole name: removing A.B leaves its sibling A.Bx, removing A leaves AB's tree.
            forest.RemoveNode("A.B");
            Assert.Equal(new[] { "A.B", "A.B.C" }, removed.OrderBy(p => p));
            Assert.Equal(new[] { "Bx", "E" }, forest.Roots["A"].ChildNodes.Select(n => n.Name));
            removed.Clear();
            forest.RemoveNode("A");
            // Removing an unknown path changes nothing and raises no event.
            forest.RemoveNode("nothing");
            Assert.Equal(new[] { "A", "A.Bx", "A.E" }, removed.OrderBy(p => p));
            Assert.Equal(new[] { "AB", "AB.F", "D" }, forest.Map.Keys.OrderBy(p => p));
            Assert.Equal(new[] { "D", "AB" }, forest.Roots.Select(n => n.Name));
        }
    }
}
