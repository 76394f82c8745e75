/*
 * A scene node placed in space. Position, Rotation and Scale are relative to the nearest ancestor
 * that is an ObjectNode; World = Scale * Rotation * Translation(Position) * the parent's World, so
 * moving a parent carries its children along. WorldPosition reads and writes the position in world
 * space. The oriented bounding box follows the node in world space: it is centred on the world
 * position, its extent is the local extent scaled by the world scale, and it turns with the world
 * rotation. InitialPosition keeps the position the node was loaded with.
 */
using System.Xml;
using Microsoft.Xna.Framework;
using GameEngine.Helpers;

namespace GameEngine.Xml
{
    public class ObjectNode : SceneNode
    {
        private Vector3 position = Vector3.Zero;
        private Quaternion rotation = Quaternion.Identity;
        private Vector3 scale = Vector3.One;

        private OrientedBoundingBox orientedBoundingBox = new OrientedBoundingBox();
        /// <summary>
        /// Half the size of the box in the node's own space, before scaling.
        /// </summary>
        protected Vector3 localExtent = Vector3.One;

        public ObjectNode(string name) : base(name)
        {
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Quaternion Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector3 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 InitialPosition { get; set; }

        public Matrix World
        {
            get
            {
                return Matrix.CreateScale(scale) * Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(position) * ParentWorld;
            }
        }

        /// <summary>
        /// The World of the nearest ObjectNode ancestor, or the identity when there is none.
        /// </summary>
        protected Matrix ParentWorld
        {
            get
            {
                SceneNode parent = Parent;
                while (parent != null && !(parent is ObjectNode))
                {
                    parent = parent.Parent;
                }
                if (parent == null)
                {
                    return Matrix.Identity;
                }
                return ((ObjectNode)parent).World;
            }
        }

        /// <summary>
        /// Setting it moves the node so that its origin lands on the given world point; the new
        /// Position is that point taken into the parent's space.
        /// </summary>
        public Vector3 WorldPosition
        {
            get { return World.Translation; }
            set { position = Vector3.Transform(value, Matrix.Invert(ParentWorld)); }
        }

        public OrientedBoundingBox OrientedBoundingBox
        {
            get
            {
                UpdateOrientedBoundingBox();
                return orientedBoundingBox;
            }
        }

        /// <summary>
        /// Half the size of the axis-aligned box that holds the oriented bounding box.
        /// </summary>
        public Vector3 MaxAAExtent()
        {
            return OrientedBoundingBox.MaxAAExtent();
        }

        protected void UpdateOrientedBoundingBox()
        {
            Matrix world = World;
            // The length of each basis row is the world scale on that axis; the rows divided by
            // it leave the rotation.
            Vector3 right = new Vector3(world.M11, world.M12, world.M13);
            Vector3 up = new Vector3(world.M21, world.M22, world.M23);
            Vector3 backward = new Vector3(world.M31, world.M32, world.M33);
            Vector3 worldScale = new Vector3(right.Length(), up.Length(), backward.Length());
            right /= worldScale.X;
            up /= worldScale.Y;
            backward /= worldScale.Z;

            Matrix worldRotation = new Matrix(right.X, right.Y, right.Z, 0,
                                              up.X, up.Y, up.Z, 0,
                                              backward.X, backward.Y, backward.Z, 0,
                                              0, 0, 0, 1);

            orientedBoundingBox.Center = world.Translation;
            orientedBoundingBox.Extent = localExtent * worldScale;
            orientedBoundingBox.Rotation = worldRotation;
        }

        public virtual void Update(GameTime gameTime, DrawInfo drawInfo)
        {
            UpdateOrientedBoundingBox();
        }

        #region XML handling

        public override void PopulateXml(XmlElement element, XmlDocument document)
        {
            XmlHelper.SetAttribute(element, "Position", Position);
            XmlHelper.SetAttribute(element, "Rotation", Rotation);
            XmlHelper.SetAttribute(element, "Scale", Scale);

            base.PopulateXml(element, document);
        }

        public override void SetFromXml(XmlElement element)
        {
            if (element.HasAttribute("Position"))
            {
                Position = XmlHelper.ParseVector3(element.Attributes["Position"]);
                InitialPosition = Position;
            }
            if (element.HasAttribute("Rotation"))
            {
                Rotation = XmlHelper.ParseQuaternion(element.Attributes["Rotation"]);
            }
            if (element.HasAttribute("Scale"))
            {
                Scale = XmlHelper.ParseVector3(element.Attributes["Scale"]);
            }

            base.SetFromXml(element);
        }

        #endregion
    }
}
