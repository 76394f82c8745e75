/*
 * Keeps a forest of scene nodes and a dictionary from each node's dotted path to the node, raising
 * NodeAdded and NodeRemoved as entries enter or leave that dictionary. Nodes are added as roots
 * and indexed together with their subtrees. Removal by path detaches matching nodes from the trees
 * and then resyncs the dictionary against the paths that still resolve. Traversal is offered as
 * callbacks run depth-first or breadth-first, and as enumerable views over the same roots list.
 * Children attached directly to a node are not indexed until UpdateMap or UpdateMapNode runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine.Xml;

namespace GameEngine
{
    public class ForestHandler
    {
        public Dictionary<string, SceneNode> Map { get { return map; } }
        public NodeList Roots { get { return roots; } }

        Dictionary<string, SceneNode> map = new Dictionary<string, SceneNode>();
        NodeList roots = new NodeList(null);

        /// <summary>
        /// Works in two passes: first it indexes every node reachable from the roots, then it drops
        /// each key whose path no longer resolves through ContainsNode.
        /// </summary>
        public void UpdateMap()
        {
            // Add missing forest nodes to the map.
            foreach (SceneNode node in roots)
            {
                UpdateMapNode(node);
            }

            // Remove unused nodes from the map.
            SceneNode removedNode;
            // The keys are copied first because removing entries while enumerating the
            // dictionary's Keys would invalidate that enumeration.
            List<string> keys = new List<string>(map.Keys);
            foreach (string key in keys)
            {
                if (!ContainsNode(key, out removedNode))
                {
                    // The handler receives the node that the map held under the path.
                    removedNode = map[key];
                    map.Remove(key);
                    if (NodeRemoved != null)
                    {
                        NodeRemoved(this, key, removedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the node's path if it is absent, then recurses into every child. A path already
        /// present keeps its existing entry, even if a different node now has that path, and raises
        /// no event.
        /// </summary>
        public void UpdateMapNode(SceneNode node)
        {
            string path = node.Path;
            if (!Map.ContainsKey(path))
            {
                Map.Add(path, node);
                if (NodeAdded != null)
                {
                    NodeAdded(this, path, node);
                }
            }

            foreach (SceneNode child in node.ChildNodes)
            {
                UpdateMapNode(child);
            }
        }
        public event ForestMapChange NodeAdded;
        public event ForestMapChange NodeRemoved;


        // Maintenance

        public void AddRoot(SceneNode node)
        {
            roots.Add(node);
            UpdateMapNode(node);
        }
        /// <summary>
        /// The nodes sequence is enumerated twice, once by AddRange and once here, so it must yield
        /// the same nodes both times.
        /// </summary>
        public void AddRoots(IEnumerable<SceneNode> nodes)
        {
            roots.AddRange(nodes);
            foreach (SceneNode node in nodes)
            {
                UpdateMapNode(node);
            }
        }
        /// <summary>
        /// Splits the path on '.' and matches one name per level, starting at the roots and moving
        /// into the matched node's children; "A.B.C" finds root A, then its child B, then B's child
        /// C. Only a match on the last name returns true; otherwise node stays null.
        /// </summary>
        public bool ContainsNode(string path, out SceneNode node)
        {
            node = null;
            string[] names = path.Split('.');

            IEnumerable<SceneNode> list = roots;
            for (int inc = 0; inc < names.Length; inc++)
            {
                IEnumerable<SceneNode> level = list;
                foreach (SceneNode n in list)
                {
                    if (n.Name == names[inc])
                    {
                        if (inc == names.Length - 1)
                        {
                            node = n;
                            return true;
                        }
                        list = n.ChildNodes;
                        break;
                    }
                }
                if (list == level)
                    return false;
            }

            return false;
        }

        // Removal
        private void RemoveNodeFromTree(SceneNode node, SceneNode treeRootNode)
        {
            // Walks children from last to first so removing one does not shift the indices still
            // to visit. Deeper levels are cleaned first; then a child is removed when its path
            // is the target's path or lies below it, which takes its whole subtree with it.
            for (int i = treeRootNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                if (treeRootNode.ChildNodes[i].ChildNodes.Count > 0)
                {
                    RemoveNodeFromTree(node, treeRootNode.ChildNodes[i]);
                }

                if ((treeRootNode.ChildNodes[i].Path + ".").StartsWith(node.Path + "."))
                {
                    treeRootNode.ChildNodes.Remove(treeRootNode.ChildNodes[i]);
                }
            }
        }
        private void RemoveNodeFromForest(SceneNode node)
        {
            // Roots are also walked backwards; each root's tree is cleaned first, and a root
            // itself is removed only on an exact path match.
            for (int i = roots.Count - 1; i >= 0; i--)
            {
                if (roots[i].ChildNodes.Count > 0)
                {
                    RemoveNodeFromTree(node, roots[i]);
                }

                if (roots[i].Path.Equals(node.Path))
                {
                    roots.Remove(roots[i]);
                }
            }
        }
        private void RemoveNode(SceneNode node)
        {
            RemoveNodeFromForest(node);
            // The map is resynced after the trees change, so every removed path, descendants
            // included, raises NodeRemoved.
            UpdateMap();
        }

        public void RemoveNode(string path)
        {
            // An unknown path is ignored; only paths already in the map can be removed.
            if (map.ContainsKey(path))
            {
                RemoveNode(map[path]);
            }
        }

        // Traversal
        public void TraverseDepthFirst(ForestMapChange callback)
        {
            foreach (SceneNode root in roots)
            {
                TraverseDepthFirst(callback, root);
            }
        }
        private void TraverseDepthFirst(ForestMapChange callback, SceneNode node)
        {
            // Pre-order: each node is reported before its children, and the roots in list order.
            callback(this, node.Path, node);
            foreach (SceneNode child in node.ChildNodes)
            {
                TraverseDepthFirst(callback, child);
            }
        }


        /// <summary>
        /// Walks the given list rather than the forest's own roots, which the parameter hides; a
        /// FIFO queue reports the nodes level by level.
        /// </summary>
        public void TraverseBreadthFirst(ForestMapChange callback, IList<SceneNode> roots)
        {
            Queue<SceneNode> nodes = new Queue<SceneNode>();
            foreach (SceneNode node in roots)
            {
                nodes.Enqueue(node);
            }

            while (nodes.Count > 0)
            {
                SceneNode n = nodes.Dequeue();
                callback(this, n.Path, n);

                foreach (SceneNode child in n.ChildNodes)
                {
                    nodes.Enqueue(child);
                }
            }
        }
        public void TraverseBreadthFirst(ForestMapChange callback)
        {
            Queue<SceneNode> nodes = new Queue<SceneNode>();
            foreach (SceneNode node in roots)
            {
                nodes.Enqueue(node);
            }

            while (nodes.Count > 0)
            {
                SceneNode n = nodes.Dequeue();
                callback(this, n.Path, n);

                foreach (SceneNode child in n.ChildNodes)
                {
                    nodes.Enqueue(child);
                }
            }
        }

        /// <summary>
        /// Each access builds a new traverser over the live roots list.
        /// </summary>
        public NodeTraverser NodesBreadthFirst { get { return new NodeTraverser(roots, true); } }
        public NodeTraverser NodesDepthFirst { get { return new NodeTraverser(roots, false); } }
    }

    public class NodeTraverser : IEnumerable<SceneNode>
    {
        bool breadthFirst;
        NodeList forest;

        public NodeTraverser(NodeList forest, bool breadthFirst)
        {
            this.forest = forest;
            this.breadthFirst = breadthFirst;
        }

        #region IEnumerable<SceneNode> Members

        /// <summary>
        /// Each call returns a fresh enumerator, so the same traverser can be enumerated more than
        /// once.
        /// </summary>
        public IEnumerator<SceneNode> GetEnumerator()
        {
            if (breadthFirst)
            {
                return new TraverseBreadthEnumerator(forest);
            }
            else
            {
                return new TraverseDepthEnumerator(forest);
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (breadthFirst)
            {
                return new TraverseBreadthEnumerator(forest);
            }
            else
            {
                return new TraverseDepthEnumerator(forest);
            }
        }

        #endregion
    }

    /// <summary>
    /// Flattens the forest into a pre-order list on construction and on Reset, so nodes added or
    /// removed later are not seen until Reset runs again.
    /// </summary>
    public class TraverseDepthEnumerator : IEnumerator<SceneNode>
    {
        NodeList forest;
        List<SceneNode> nodes = new List<SceneNode>();
        int index = -1;

        public TraverseDepthEnumerator(NodeList forest)
        {
            this.forest = forest;
            Reset();
        }

        #region IEnumerator<SceneNode> Members

        public SceneNode Current
        {
            get { return nodes[index]; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            nodes.Clear();
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return nodes[index]; }
        }

        /// <summary>
        /// The index starts at -1, so the first call moves to the first node; reading Current
        /// before that call or after the end is out of range.
        /// </summary>
        public bool MoveNext()
        {
            index++;
            return index < nodes.Count;
        }

        public void Reset()
        {
            nodes.Clear();
            index = -1;
            AddNodes(forest);
        }

        #endregion

        public void AddNodes(NodeList list)
        {
            foreach (SceneNode node in list)
            {
                nodes.Add(node);
                AddNodes(node.ChildNodes);
            }
        }
    }

    /// <summary>
    /// Walks the forest level by level as it goes, and the head of the queue is always the current
    /// node.
    /// </summary>
    public class TraverseBreadthEnumerator : IEnumerator<SceneNode>
    {
        NodeList forest;
        Queue<SceneNode> queue = new Queue<SceneNode>();

        public TraverseBreadthEnumerator(NodeList forest)
        {
            this.forest = forest;
            Reset();
        }

        #region IEnumerator<SceneNode> Members

        public SceneNode Current
        {
            get { return queue.Peek(); }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            get { return queue.Peek(); }
        }

        public bool MoveNext()
        {
            // The first call dequeues the null put in by Reset, leaving the first root at the
            // head. Later calls dequeue the current node and queue its children behind the rest.
            // For roots A and B, where A has a child C, Current runs A, B, C.
            SceneNode node = queue.Dequeue();
            if (node != null)
            {
                foreach (SceneNode child in node.ChildNodes)
                {
                    queue.Enqueue(child);
                }
            }
            return queue.Count > 0;
        }

        public void Reset()
        {
            queue.Clear();
            // The null lets MoveNext dequeue on its first call just as on every later one, so
            // Current reaches the first root only after MoveNext.
            queue.Enqueue(null);
            foreach (SceneNode node in forest)
            {
                queue.Enqueue(node);
            }
        }

        #endregion
    }
}
