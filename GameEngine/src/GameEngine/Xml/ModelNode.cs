/*
 * A scene node that shows a model from the content pipeline. The model is loaded by LoadContent
 * from ModelAsset; when drawn, the node queues itself into the frame's model list, where
 * GeometryDrawer batches the nodes sharing a model. A static model places its meshes through the
 * StaticManipulator's bone transforms; a node with an AnimationPlayer uses the player's. The
 * bounding box is sized from the model's bounding spheres.
 */
using System;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Xml
{
    public class ModelNode : ObjectNode, INodeLoadable, INodeRenderable, INodeUpdateable
    {
        private bool dirtied;

        private string modelAsset;

        public string ModelAsset
        {
            get { return modelAsset; }
            set
            {
                if (modelAsset == value) { return; }
                modelAsset = value;
                dirtied = true;
            }
        }

        public Model Model { get; private set; }

        public AnimationPlayer AnimationPlayer { get; set; }

        public StaticManipulator StaticManipulator { get; private set; }

        public bool HasAnimation
        {
            get { return AnimationPlayer != null; }
        }

        public ModelNode(string name) : base(name)
        {
        }

        /// <summary>
        /// Orders nodes by asset name so that nodes sharing a model sit next to each other.
        /// </summary>
        public static int SortByAsset(ModelNode node1, ModelNode node2)
        {
            return string.Compare(node1.ModelAsset, node2.ModelAsset, StringComparison.Ordinal);
        }

        /// <summary>
        /// Called for each part of each mesh before this node's instance is drawn, after World,
        /// View and Projection are set; the place for node-specific effect parameters.
        /// </summary>
        public virtual void ConfigureEffect(ModelMesh mesh, int partIndex)
        {
        }

        public override void PopulateXml(XmlElement element, XmlDocument document)
        {
            if (!String.IsNullOrEmpty(ModelAsset))
            {
                element.SetAttribute("ModelAsset", ModelAsset);
            }
            base.PopulateXml(element, document);
        }

        public override void SetFromXml(XmlElement element)
        {
            if (element.HasAttribute("ModelAsset"))
            {
                ModelAsset = element.Attributes["ModelAsset"].Value;
            }
            base.SetFromXml(element);
        }

        private ContentManager content;
        private GraphicsDevice device;

        public void LoadContent(ContentManager content, GraphicsDevice graphicsDevice)
        {
            this.content = content;
            device = graphicsDevice;
            if (content == null) { return; }

            Model model;
            if (Util.TryLoad<Model>(content, ModelAsset, out model))
            {
                Model = model;
                StaticManipulator = new StaticManipulator(model);

                // The box holds every mesh's bounding sphere.
                float radius = 0;
                foreach (ModelMesh mesh in model.Meshes)
                {
                    radius = Math.Max(radius, mesh.BoundingSphere.Center.Length() + mesh.BoundingSphere.Radius);
                }
                localExtent = new Vector3(radius);
            }
            dirtied = false;
        }

        /// <summary>
        /// The model itself belongs to the content manager, which unloads it.
        /// </summary>
        public void UnloadContent()
        {
            Model = null;
            StaticManipulator = null;
        }

        public override void Update(GameTime time, DrawInfo drawInfo)
        {
            if (dirtied)
            {
                UnloadContent();
                LoadContent(content, device);
                dirtied = false;
            }
            base.Update(time, drawInfo);
        }

        public void Draw(GameTime dt, DrawInfo drawInfo)
        {
            if (Model != null)
            {
                drawInfo.Models.Add(this);
            }
        }
    }
}
