/*
 * The base of every node in a scene tree: a name, the parent it hangs under and its children. The
 * dotted Path joins the names from the tree's root down to this node ("Root.Child.Grandchild"),
 * which is how the forest indexes nodes. Include names another XML file the node was merged from;
 * Tag carries whatever the game attaches (a tile's tileset, for example). Each node writes and
 * reads its own attributes; subclasses add theirs and call the base.
 */
using System.Xml;

namespace GameEngine.Xml
{
    public class SceneNode
    {
        private NodeList childNodes;

        public SceneNode(string name)
        {
            Name = name;
            childNodes = new NodeList(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// Set by the NodeList the node is added to; null for a root.
        /// </summary>
        public SceneNode Parent { get; set; }

        public NodeList ChildNodes
        {
            get { return childNodes; }
        }

        public string Include { get; set; }

        public object Tag { get; set; }

        public string Path
        {
            get
            {
                if (Parent == null)
                {
                    return Name;
                }
                return Parent.Path + "." + Name;
            }
        }

        public virtual void PopulateXml(XmlElement element, XmlDocument document)
        {
            element.SetAttribute("Name", Name);
            if (!string.IsNullOrEmpty(Include))
            {
                element.SetAttribute("Include", Include);
            }
        }

        /// <summary>
        /// Absent attributes leave the current values in place, so an element read after an
        /// include only overrides what it states.
        /// </summary>
        public virtual void SetFromXml(XmlElement element)
        {
            if (element.HasAttribute("Name"))
            {
                Name = element.Attributes["Name"].Value;
            }
            if (element.HasAttribute("Include"))
            {
                Include = element.Attributes["Include"].Value;
            }
        }
    }
}
