/*
 * The children of one node, in order. Adding a node makes the owner its parent (a list without an
 * owner, such as the forest's roots, leaves its nodes parentless). Nodes can be found by position
 * or by name.
 */
using System.Collections.Generic;

namespace GameEngine.Xml
{
    public class NodeList : IEnumerable<SceneNode>
    {
        private SceneNode owner;
        private List<SceneNode> nodes = new List<SceneNode>();

        public NodeList(SceneNode owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public SceneNode this[int index]
        {
            get { return nodes[index]; }
        }

        /// <summary>
        /// The first node with that name, or null when there is none.
        /// </summary>
        public SceneNode this[string name]
        {
            get
            {
                foreach (SceneNode node in nodes)
                {
                    if (node.Name == name)
                    {
                        return node;
                    }
                }
                return null;
            }
        }

        public void Add(SceneNode node)
        {
            node.Parent = owner;
            nodes.Add(node);
        }

        public void AddRange(IEnumerable<SceneNode> nodes)
        {
            foreach (SceneNode node in nodes)
            {
                Add(node);
            }
        }

        /// <summary>
        /// The node keeps its Parent, so its Path stays what it was while the forest finishes
        /// comparing paths during a removal; adding it to a list again sets a new parent.
        /// </summary>
        public bool Remove(SceneNode node)
        {
            return nodes.Remove(node);
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public IEnumerator<SceneNode> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }
}
