/*
 * Builds scene nodes from XML by matching each element's name to a node type supplied by
 * NodeReflector. The LoadTest overloads read a document from disk, from the content pipeline or as
 * given, and turn each top-level element under the document element into a root node; elements
 * that match no type are skipped. LoadUsingReflection handles one element: it finds or creates the
 * node, applies any included file first, then the element's own attributes, then its child
 * elements recursively, raising the static events along the way. An Include attribute names
 * another XML file whose settings and children are merged into the same node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace GameEngine.Xml
{
    public class XmlTest
    {
        public class NodeLoadEventArgs : EventArgs
        {
            public SceneNode Node;
        }
        static public event EventHandler<NodeLoadEventArgs> NodeLoaded;
        static public event EventHandler<NodeLoadEventArgs> BeforeNodeChildrenLoaded;

        static public void Test()
        {
        }

        /// <summary>
        /// The file is used only to resolve relative Include paths against its directory; the nodes
        /// come back unattached, so the caller decides where they go.
        /// </summary>
        static public List<SceneNode> LoadTest(XmlDocument loadDoc, string file)
        {
            List<SceneNode> list = new List<SceneNode>();

            foreach (XmlNode node in loadDoc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    SceneNode sceneNode = LoadUsingReflection(null, node as XmlElement, file, null);

                    if (sceneNode != null)
                    {
                        list.Add(sceneNode);
                    }
                }
            }

            return list;
        }

        static public List<SceneNode> LoadTest(XmlDocument loadDoc)
        {
            // With a null file, a relative Include path is read from the working directory.
            return LoadTest(loadDoc, null);
        }

        static public List<SceneNode> LoadTest(string file)
        {
            XmlDocument loadDoc = new XmlDocument();
            // With no resolver set, the parser fetches no external resources such as DTDs while
            // loading.
            loadDoc.XmlResolver = null;
            loadDoc.Load(file);

            List<SceneNode> list = new List<SceneNode>();

            foreach (XmlNode node in loadDoc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    SceneNode sceneNode = LoadUsingReflection(null, node as XmlElement, file, null);

                    if (sceneNode != null)
                    {
                        list.Add(sceneNode);
                    }
                }
            }

            return list;
        }

        static public List<SceneNode> LoadTest(string asset, ContentManager content)
        {
            XmlDocument loadDoc = content.Load<XmlDocument>(asset);
            List<SceneNode> list = new List<SceneNode>();

            // Create a node
            foreach (XmlNode node in loadDoc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement)
                {
                    // The asset name is passed as the file, so relative includes are combined with
                    // the asset's folder.
                    SceneNode sceneNode = LoadUsingReflection(null, node as XmlElement, asset, content);

                    if (sceneNode != null)
                    {
                        list.Add(sceneNode);
                    }
                }
            }

            return list;
        }

        static public XmlElement IncludeFile(string asset, ContentManager content)
        {
            // Takes the first element child of the included document's root element as the
            // included node's description. Any later siblings are ignored, and null is returned
            // when there is no such element.
            XmlDocument includeDoc = content.Load<XmlDocument>(asset);

            foreach (XmlNode node in includeDoc.ChildNodes)
            {
                if (node is XmlElement)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode is XmlElement)
                        {
                            return childNode as XmlElement;
                        }
                    }

                }
            }

            return null;
        }

        static public XmlElement IncludeFile(string file)
        {
            XmlDocument includeDoc = new XmlDocument();
            includeDoc.XmlResolver = null;
            includeDoc.Load(file);

            foreach (XmlNode node in includeDoc.ChildNodes)
            {
                if (node is XmlElement)
                {
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode is XmlElement)
                        {
                            return childNode as XmlElement;
                        }
                    }

                }
            }

            return null;
        }

        static public SceneNode LoadUsingReflection(SceneNode parent, XmlElement element, string file, ContentManager content)
        {
            // Compares the element name with each type's simple name, without its namespace, and
            // uses the first match; an element with no match returns null, and its children are
            // never read.
            foreach (Type classType in NodeReflector.GetNodeTypes())
            {
                if (classType.Name == element.Name)
                {
                    // Perhaps the scene node already exists from an include file
                    SceneNode node = null;
                    // Every matched element needs a Name attribute, since it is read without a
                    // null check. A child with the same name is reused whatever its type, so an
                    // element can refine a node that an include already created instead of adding
                    // a duplicate.
                    if (parent != null && parent.ChildNodes.Contains(element.Attributes["Name"].Value))
                    {
                        node = parent.ChildNodes[element.Attributes["Name"].Value];
                    }

                    if (node == null)
                    {
                        // Create the node using the reflector.
                        node = NodeReflector.InstanciateNode(classType, element.Attributes["Name"].Value);

                        // Null here means the reflector produced no SceneNode, so the element and
                        // its whole subtree are dropped.
                        if (node == null)
                        {
                            return null;
                        }

                        // Add the node to the parent
                        if (parent != null)
                        {
                            // Only newly created nodes are attached; a reused node already sits
                            // under the parent. Nodes with no parent are left for the caller to
                            // collect.
                            parent.ChildNodes.Add(node);
                        }
                    }

                    // Now include any file stuff brought in -- do this BEFORE the element
                    // so that it can be overriden in the element.
                    if (element.HasAttribute("Include") && !string.IsNullOrEmpty(element.Attributes["Include"].Value))
                    {
                        // A rooted Include is used as it stands; otherwise it is joined to the
                        // current file's directory, so "door.xml" inside "levels/a.xml" becomes
                        // "levels/door.xml". That result is also passed on as the file for
                        // includes nested inside it.
                        string absInclude = Path.IsPathRooted(element.Attributes["Include"].Value) ? element.Attributes["Include"].Value : Path.Combine(Path.GetDirectoryName(file) ?? "", element.Attributes["Include"].Value);

                        XmlElement includeElement;

                        if (content == null)
                        {
                            includeElement = IncludeFile(absInclude);
                        }
                        else
                        {
                            // Through the content pipeline the combined path is loaded as an asset name.
                            includeElement = IncludeFile(absInclude, content);
                        }

                        // Load the information from the include.
                        node.SetFromXml(includeElement);

                        // Now load everything under the include
                        foreach (XmlNode iNode in includeElement.ChildNodes)
                        {
                            if (iNode is XmlElement)
                            {
                                LoadUsingReflection(node, iNode as XmlElement, absInclude, content);
                            }
                        }

                    }


                    // Ask the node to read the remaining attributes
                    node.SetFromXml(element);


                    // Fires after the included and the element's own attributes are set, but
                    // before this element's child elements load; children that came from an
                    // include are already attached by then. The sender is null because the events
                    // are static.
                    if (BeforeNodeChildrenLoaded != null)
                    {
                        NodeLoadEventArgs args = new NodeLoadEventArgs()
                        {
                            Node = node
                        };
                        BeforeNodeChildrenLoaded(null, args);
                    }

                    // Create all of the children
                    foreach (XmlNode child in element.ChildNodes)
                    {
                        if (child is XmlElement)
                        {
                            // Children keep the current file, so their own relative includes
                            // resolve against the same folder.
                            LoadUsingReflection(node, child as XmlElement, file, content);
                        }
                    }

                    // Fires once the whole subtree under this element is built, so a handler sees
                    // the node with all its children; nodes deeper down raise their own NodeLoaded
                    // first.
                    if (NodeLoaded != null)
                    {
                        NodeLoadEventArgs args = new NodeLoadEventArgs()
                        {
                            Node = node
                        };
                        NodeLoaded(null, args);
                    }

                    return node;
                }
            }

            return null;
        }


    }
}
