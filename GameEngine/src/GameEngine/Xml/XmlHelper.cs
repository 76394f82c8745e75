/*
 * Writes a scene tree to an XmlDocument and converts XNA vectors, quaternions and matrices to and
 * from XML. Scene nodes become elements named after their runtime type; each is filled by the node
 * itself and followed by its children. Vectors and quaternions are stored as one attribute named
 * after the type, listing the components separated by '; '. A matrix becomes four child elements,
 * one Vector4 row each. The Parse methods read exactly the attribute names that the CreateElement
 * methods write.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;

namespace GameEngine.Xml
{
    // Vector3 : X;Y;Z
    // Quaternion : X;Y;Z;W
    // Matrix : R1;R2;R3;R4
    public class XmlHelper
    {
        #region Scene

        public static XmlDocument CreateDocument(IEnumerable<SceneNode> nodes)
        {
            XmlDocument doc = new XmlDocument();
            // Declares XML 1.0 with no encoding or standalone attribute.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            XmlElement element = doc.CreateElement("Scene");
            // Each top-level node becomes a direct child of the single Scene root.
            foreach (SceneNode n in nodes)
                element.AppendChild(CreateElement(n, doc));
            doc.AppendChild(element);

            return doc;
        }

        #endregion

        public static XmlElement CreateElement(SceneNode node, XmlDocument document)
        {
            // The element name is the runtime type name, so subclasses can be told apart when read
            // back, and renaming a class changes the saved name.
            XmlElement element = document.CreateElement(node.GetType().Name);

            // The node writes its own data into the element before its scene children are
            // appended.
            node.PopulateXml(element, document);

            // Nodes with an Include value are saved without their children.
            if (string.IsNullOrEmpty(node.Include))
            {
                foreach (SceneNode child in node.ChildNodes)
                {
                    element.AppendChild(CreateElement(child, document));
                }
            }

            return element;
        }

        #region Vector3

        public static XmlElement CreateElement(string name, Vector3 vector, XmlDocument document)
        {
            XmlElement element = document.CreateElement(name);
            SetAttribute(element, "Vector3", vector);

            return element;
        }

        public static Vector3 ParseVector3(XmlElement element)
        {
            // The element must carry a Vector3 attribute as written by CreateElement; otherwise
            // the indexer returns null and reading Value throws.
            return Vector3FromString(element.Attributes["Vector3"].Value);
        }

        public static Vector3 ParseVector3(XmlAttribute attribute)
        {
            return Vector3FromString(attribute.Value);
        }

        private static Vector3 Vector3FromString(string attribute)
        {
            Vector3 vect;
            // Splitting on ';' leaves a leading space on the later parts, which float.Parse
            // accepts. For example, '1; 2.5; -3' gives (1, 2.5, -3). Fewer than three parts
            // throws, and extra parts are ignored.
            string[] values = attribute.Split(';');
            vect.X = float.Parse(values[0]);
            vect.Y = float.Parse(values[1]);
            vect.Z = float.Parse(values[2]);

            return vect;
        }

        public static void SetAttribute(XmlElement element, string name, Vector3 vector)
        {
            // No culture is passed here or to float.Parse, so a file reads back correctly only
            // under a culture with the same number format as the one that wrote it.
            element.SetAttribute(name, string.Format("{0}; {1}; {2}", vector.X, vector.Y, vector.Z));
        }

        #endregion

        #region Vector2

        public static XmlElement CreateElement(string name, Vector2 vector, XmlDocument document)
        {
            XmlElement element = document.CreateElement(name);
            SetAttribute(element, "Vector2", vector);

            return element;
        }

        public static Vector2 ParseVector2(XmlElement element)
        {
            return Vector2FromString(element.Attributes["Vector2"].Value);
        }

        public static Vector2 ParseVector2(XmlAttribute attribute)
        {
            return Vector2FromString(attribute.Value);
        }

        private static Vector2 Vector2FromString(string attribute)
        {
            Vector2 vect;
            string[] values = attribute.Split(';');
            vect.X = float.Parse(values[0]);
            vect.Y = float.Parse(values[1]);

            return vect;
        }

        public static void SetAttribute(XmlElement element, string name, Vector2 vector)
        {
            // Same format as Vector3 but with two components, for example '1; 2'.
            element.SetAttribute(name, string.Format("{0}; {1}", vector.X, vector.Y));
        }

        #endregion

        #region Vector4

        public static XmlElement CreateElement(string name, Vector4 vector, XmlDocument document)
        {
            XmlElement element = document.CreateElement(name);
            SetAttribute(element, "Vector4", vector);

            return element;
        }

        public static Vector4 ParseVector4(XmlElement element)
        {
            return Vector4FromString(element.Attributes["Vector4"].Value);
        }

        public static Vector4 ParseVector4(XmlAttribute attribute)
        {
            return Vector4FromString(attribute.Value);
        }

        private static Vector4 Vector4FromString(string attribute)
        {
            Vector4 vect;
            // Four parts are required, read in X, Y, Z, W order as SetAttribute writes them.
            string[] values = attribute.Split(';');
            vect.X = float.Parse(values[0]);
            vect.Y = float.Parse(values[1]);
            vect.Z = float.Parse(values[2]);
            vect.W = float.Parse(values[3]);

            return vect;
        }

        public static void SetAttribute(XmlElement element, string name, Vector4 vector)
        {
            element.SetAttribute(name, string.Format("{0}; {1}; {2}; {3}", vector.X, vector.Y, vector.Z, vector.W));
        }

        #endregion

        #region Quaternion

        public static XmlElement CreateElement(string name, Quaternion quaternion, XmlDocument document)
        {
            XmlElement element = document.CreateElement(name);
            SetAttribute(element, "Quaternion", quaternion);

            return element;
        }

        public static Quaternion ParseQuaternion(XmlElement element)
        {
            return QuaternionFromString(element.Attributes["Quaternion"].Value);
        }

        public static Quaternion ParseQuaternion(XmlAttribute attribute)
        {
            return QuaternionFromString(attribute.Value);
        }

        private static Quaternion QuaternionFromString(string attribute)
        {
            Quaternion vect;
            // Components are read in X, Y, Z, W order to match SetAttribute, and the result is not
            // normalized.
            string[] values = attribute.Split(';');
            vect.X = float.Parse(values[0]);
            vect.Y = float.Parse(values[1]);
            vect.Z = float.Parse(values[2]);
            vect.W = float.Parse(values[3]);

            return vect;
        }

        public static void SetAttribute(XmlElement element, string name, Quaternion quaternion)
        {
            element.SetAttribute(name, string.Format("{0}; {1}; {2}; {3}", quaternion.X, quaternion.Y, quaternion.Z, quaternion.W));
        }

        #endregion

        #region Matrix

        public static XmlElement CreateElement(string name, Matrix matrix, XmlDocument document)
        {
            XmlElement element = document.CreateElement(name);
            
            // Row r holds Mr1 to Mr4, so R4 carries the translation in XNA's row-vector layout.
            XmlElement r1 = CreateElement("R1", new Vector4(matrix.M11, matrix.M12, matrix.M13, matrix.M14), document);
            XmlElement r2 = CreateElement("R2", new Vector4(matrix.M21, matrix.M22, matrix.M23, matrix.M24), document);
            XmlElement r3 = CreateElement("R3", new Vector4(matrix.M31, matrix.M32, matrix.M33, matrix.M34), document);
            XmlElement r4 = CreateElement("R4", new Vector4(matrix.M41, matrix.M42, matrix.M43, matrix.M44), document);

            element.AppendChild(r1);
            element.AppendChild(r2);
            element.AppendChild(r3);
            element.AppendChild(r4);

            return element;
        }

        public static Matrix ParseMatrix(XmlNode element)
        {
            int count = 0;
            Vector4[] rows = new Vector4[4];

            foreach (XmlElement node in element.ChildNodes)
            {
                if (node.HasAttribute("Vector4"))
                {
                    rows[count] = ParseVector4(node);                    
                    // Only the first four matching children are read; any later ones are ignored.
                    if (++count == 4)
                        break;
                }
            }

            // Rows map back to M11 through M44 in the order CreateElement wrote them, and any row
            // not read stays zero.
            return new Matrix(rows[0].X, rows[0].Y, rows[0].Z, rows[0].W,
                              rows[1].X, rows[1].Y, rows[1].Z, rows[1].W,
                              rows[2].X, rows[2].Y, rows[2].Z, rows[2].W,
                              rows[3].X, rows[3].Y, rows[3].Z, rows[3].W);
            
        }

        #endregion
    }
}
