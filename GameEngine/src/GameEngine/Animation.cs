/*
 * The bone transforms GeometryDrawer places model meshes with. A static model's meshes follow the
 * StaticManipulator, which holds one transform per bone (the identity until a game turns a bone).
 * An animated model's follow its AnimationPlayer, which holds the current world transform of every
 * bone and the skin transforms a skinned model's effect takes, over the model's AnimationData.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class AnimationData
    {
        /// <summary>
        /// Whether the model is skinned to a skeleton.
        /// </summary>
        public bool Skinned;

        /// <summary>
        /// For each model bone, its index in the skeleton, or -1 when the bone is not part of it.
        /// </summary>
        public int[] ModelBoneToSkinMap;
    }

    public class AnimationPlayer
    {
        public AnimationData Data { get; private set; }

        public Matrix[] WorldTransforms { get; private set; }

        public Matrix[] SkinTransforms { get; private set; }

        public AnimationPlayer(AnimationData data)
        {
            Data = data;
            WorldTransforms = new Matrix[data.ModelBoneToSkinMap.Length];
            SkinTransforms = new Matrix[data.ModelBoneToSkinMap.Length];
            for (int i = 0; i < WorldTransforms.Length; i++)
            {
                WorldTransforms[i] = Matrix.Identity;
                SkinTransforms[i] = Matrix.Identity;
            }
        }
    }

    public class StaticManipulator
    {
        private Matrix[] transforms;

        public StaticManipulator(Model model)
        {
            int boneCount = 0;
            foreach (ModelMesh mesh in model.Meshes)
            {
                boneCount = Math.Max(boneCount, mesh.ParentBone.Index + 1);
            }

            transforms = new Matrix[boneCount];
            for (int i = 0; i < transforms.Length; i++)
            {
                transforms[i] = Matrix.Identity;
            }
        }

        public Matrix GetWorldTransformation(int boneIndex)
        {
            return transforms[boneIndex];
        }
    }
}
