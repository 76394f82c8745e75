/*
 * Draws the frame's queued geometry and models with the G-buffer effect. Plain geometry is sorted
 * by texture asset, so the texture parameter changes only between runs. Models are sorted by
 * asset, and the nodes sharing a model are gathered into each mesh's Tag list so the model is
 * drawn once per run with all its instances. Load must run before Draw, and both queues are
 * emptied afterwards, so DrawInfo is refilled every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Xml;

using GameEngine;
using GameEngine.Helpers;

namespace GamePrototype
{
	public class GeometryDrawer
	{
		private Effect gbuffer;
		private VertexDeclaration declaration;

		public GeometryDrawer()
		{ }

		/// <summary>
		/// Must run before Draw, which uses both the vertex declaration and the effect without
		/// checking for null.
		/// </summary>
		public void Load(ContentManager content, GraphicsDevice device)
		{
			declaration = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);

			gbuffer = content.Load<Effect>("enginefx\\RenderGBuffer");
		}

		public void Draw(DrawInfo di)
		{
			// Sorting puts equal textures next to each other. For example, assets b, a, b become
			// a, b, b, so the texture is set twice rather than three times.
			di.Gdis.Sort(GeometryDrawInfo.TextureComparison);
			Texture2D currentTexture = null;

			gbuffer.Parameters["Projection"].SetValue(di.Camera.Projection);
			gbuffer.Parameters["View"].SetValue(di.Camera.View);
			di.GraphicsDevice.VertexDeclaration = declaration;

			gbuffer.Begin();

			foreach (var g in di.Gdis)
			{
				// Compared by reference; the initial null forces the first item to set its
				// texture.
				if (currentTexture != g.texture)
				{
					currentTexture = g.texture;
					gbuffer.Parameters["Texture"].SetValue(currentTexture);
				}
				gbuffer.Parameters["World"].SetValue(g.world);
				// The pass begins for each item after its World and Texture are set, so those
				// values reach this draw.
				gbuffer.CurrentTechnique.Passes[0].Begin();
				di.GraphicsDevice.Vertices[0].SetSource(g.geometry.buffer, 0, VertexPositionNormalTexture.SizeInBytes);
				di.GraphicsDevice.Indices = g.geometry.indices;
				g.geometry.Draw(di.GraphicsDevice);
				gbuffer.CurrentTechnique.Passes[0].End();
			}

			gbuffer.End();

			Model currentModel = null;
			// Sorting makes nodes with the same model adjacent; a model split into two runs would
			// be flushed and drawn twice.
			di.Models.Sort(ModelNode.SortByAsset);

			foreach (var modelNode in di.Models)
			{
				if (currentModel != modelNode.Model)
				{

					// A change of model flushes the instances gathered for the previous one.
					if (currentModel != null)
					{
						DrawModel(currentModel, di);
					}
					currentModel = modelNode.Model;

					for (int i = 0; i < currentModel.Meshes.Count; i++)
					{
						// The Tag list is created once per mesh and reused across frames, because
						// DrawModel clears it after drawing.
						if (currentModel.Meshes[i].Tag == null)
						{
							currentModel.Meshes[i].Tag = new List<ModelNode>();
						}
					}
				}

				for (int i = 0; i < currentModel.Meshes.Count; i++)
				{
					var mesh = currentModel.Meshes[i];
					var meshEffectList = mesh.Tag as List<ModelNode>;
					meshEffectList.Add(modelNode);
				}

			}
			// The loop flushes only when the model changes, so the last run is drawn here.
			if (currentModel != null)
			{
				DrawModel(currentModel, di);

			}
			di.Gdis.Clear();
			di.Models.Clear();
		}

		/// <summary>
		/// For each mesh with queued instances, sets the index buffer and each part's vertex source
		/// once, then draws that part once per instance with its own world matrix and node-specific
		/// effect settings. Each mesh's list is cleared at the end, so the next run starts empty.
		/// </summary>
		private void DrawModel(Model m, DrawInfo di)
		{
			for (int i = 0; i < m.Meshes.Count; i++)
			{
				var mesh = m.Meshes[i];

				var meshEffects = mesh.Tag as List<ModelNode>;

				if (meshEffects.Count > 0)
				{
					di.GraphicsDevice.Indices = mesh.IndexBuffer;
					for (int j = 0; j < mesh.MeshParts.Count; j++)
					{
						mesh.MeshParts[j].Effect.Begin();
						di.GraphicsDevice.VertexDeclaration = mesh.MeshParts[j].VertexDeclaration;
						di.GraphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, mesh.MeshParts[j].StreamOffset, mesh.MeshParts[j].VertexStride);

						foreach (var effectNode in meshEffects)
						{
							Matrix world;
							// Static nodes use the mesh's parent-bone transform times the node's
							// World. Animated nodes use the player's transform of the parent
							// bone's parent. When the model is skinned and that bone maps to -1 in
							// the skin map, they use the node's World alone.
							if (!effectNode.HasAnimation)
							{
								world = effectNode.StaticManipulator.GetWorldTransformation(mesh.ParentBone.Index) * effectNode.World;
							}
							else
							{
								if (effectNode.AnimationPlayer.Data.Skinned && effectNode.AnimationPlayer.Data.ModelBoneToSkinMap[mesh.ParentBone.Parent.Index] == -1)
								{
									// This bone is not in the skeleton
									world = effectNode.World;

								}
								else
								{
									world = effectNode.AnimationPlayer.WorldTransforms[mesh.ParentBone.Parent.Index] *
									effectNode.World;
								}
							}

							mesh.MeshParts[j].Effect.Parameters["Projection"].SetValue(di.Camera.Projection);
							mesh.MeshParts[j].Effect.Parameters["View"].SetValue(di.Camera.View);
							mesh.MeshParts[j].Effect.Parameters["World"].SetValue(world);

							effectNode.ConfigureEffect(mesh, j);

							if (effectNode.HasAnimation)
							{
								if (effectNode.AnimationPlayer.Data.Skinned && effectNode.AnimationPlayer.Data.ModelBoneToSkinMap[mesh.ParentBone.Parent.Index] == -1)
								{
									mesh.MeshParts[j].Effect.Parameters["Bones"].SetValue(effectNode.AnimationPlayer.SkinTransforms);
								}
							}

							// Each instance gets its own pass begin and end around a single
							// indexed draw.
							mesh.MeshParts[j].Effect.CurrentTechnique.Passes[0].Begin();
							di.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, mesh.MeshParts[j].BaseVertex, 0, mesh.MeshParts[j].NumVertices, mesh.MeshParts[j].StartIndex, mesh.MeshParts[j].PrimitiveCount);
							mesh.MeshParts[j].Effect.CurrentTechnique.Passes[0].End();
						}

						mesh.MeshParts[j].Effect.End();
					}
				}

				meshEffects.Clear();
			}
		}
	}
}
