// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): models, their meshes, mesh parts and bones.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The placeholder model: one mesh of one (empty) part on one bone, with a unit bounding sphere.
    /// </summary>
    public sealed class Model
    {
        private ModelMeshCollection meshes;

        /// <summary>
        /// Unlike XNA, where a Model comes from the content pipeline with the meshes and bones of
        /// the loaded file, the geometry here never depends on any file, and both buffers are
        /// created holding zero elements.
        /// </summary>
        internal Model(GraphicsDevice graphicsDevice)
        {
            ModelBone bone = new ModelBone(0, null);
            ModelMeshPart part = new ModelMeshPart(new Effect(graphicsDevice), new VertexDeclaration(graphicsDevice, VertexPositionNormalTexture.VertexElements), VertexPositionNormalTexture.SizeInBytes);
            ModelMesh mesh = new ModelMesh(bone, new BoundingSphere(Vector3.Zero, 1f),
                new VertexBuffer(graphicsDevice, typeof(VertexPositionNormalTexture), 0, BufferUsage.WriteOnly),
                new IndexBuffer(graphicsDevice, typeof(short), 0, BufferUsage.WriteOnly),
                new ModelMeshPartCollection(new List<ModelMeshPart> { part }));
            meshes = new ModelMeshCollection(new List<ModelMesh> { mesh });
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts)
            : base(parts)
        {
        }
    }

    public sealed class ModelMesh
    {
        private ModelBone parentBone;
        private BoundingSphere boundingSphere;
        private VertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;
        private ModelMeshPartCollection meshParts;

        public object Tag;

        internal ModelMesh(ModelBone parentBone, BoundingSphere boundingSphere, VertexBuffer vertexBuffer, IndexBuffer indexBuffer, ModelMeshPartCollection meshParts)
        {
            this.parentBone = parentBone;
            this.boundingSphere = boundingSphere;
            this.vertexBuffer = vertexBuffer;
            this.indexBuffer = indexBuffer;
            this.meshParts = meshParts;
        }

        public ModelBone ParentBone { get { return parentBone; } }
        public BoundingSphere BoundingSphere { get { return boundingSphere; } }
        public VertexBuffer VertexBuffer { get { return vertexBuffer; } }
        public IndexBuffer IndexBuffer { get { return indexBuffer; } }
        public ModelMeshPartCollection MeshParts { get { return meshParts; } }
    }

    /// <summary>
    /// A part spanning no vertices and no primitives.
    /// </summary>
    public sealed class ModelMeshPart
    {
        private Effect effect;
        private VertexDeclaration vertexDeclaration;
        private int vertexStride;

        internal ModelMeshPart(Effect effect, VertexDeclaration vertexDeclaration, int vertexStride)
        {
            this.effect = effect;
            this.vertexDeclaration = vertexDeclaration;
            this.vertexStride = vertexStride;
        }

        public Effect Effect { get { return effect; } }
        public VertexDeclaration VertexDeclaration { get { return vertexDeclaration; } }
        public int VertexStride { get { return vertexStride; } }
        /// <summary>
        /// XNA fills these five values from the loaded model's data; in this stub each is a fixed
        /// 0.
        /// </summary>
        public int StreamOffset { get { return 0; } }
        public int BaseVertex { get { return 0; } }
        public int NumVertices { get { return 0; } }
        public int StartIndex { get { return 0; } }
        public int PrimitiveCount { get { return 0; } }
    }

    public sealed class ModelBone
    {
        private int index;
        private ModelBone parent;

        internal ModelBone(int index, ModelBone parent)
        {
            this.index = index;
            this.parent = parent;
        }

        public int Index { get { return index; } }
        public ModelBone Parent { get { return parent; } }
    }
}
