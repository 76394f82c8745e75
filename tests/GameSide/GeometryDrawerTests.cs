/*
 * Checks that GeometryDrawer draws queued model nodes grouped by model. Each node's Draw puts it
 * into the DrawInfo queues and into the node list kept in its mesh's Tag. drawer.Draw then runs
 * each model once for all its instances, calls ConfigureEffect for each instance and empties every
 * queue. NotingModelNode records each ConfigureEffect call in a static list, and the assertions
 * read the grouping from that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine;
using GameEngine.Cameras;
using GameEngine.Xml;
using GamePrototype;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GameSide
{
    public class GeometryDrawerTests
    {
        /// <summary>
        /// A game's model node: notes, for each instance drawn, its name, the World the effect
        /// holds for it and how many instances its mesh has gathered.
        /// </summary>
        class NotingModelNode : ModelNode
        {
            /// <summary>
            /// Static, so every instance appends to one list. The test clears it before the drawer
            /// runs.
            /// </summary>
            public static List<string> Drawn = new List<string>();

            public NotingModelNode(string name, string asset, Vector3 position) : base(name)
            {
                ModelAsset = asset;
                Position = position;
            }

            public override void ConfigureEffect(ModelMesh mesh, int partIndex)
            {
                // The drawer must set World on the part's effect before calling ConfigureEffect.
                // This checks that the value equals this node's World.
                Assert.Equal(World, mesh.MeshParts[partIndex].Effect.Parameters["World"].GetValueMatrix());
                // The Tag holds the nodes gathered for the mesh, so the count is how many
                // instances share it: 2 for the trees and 1 for the rock.
                Drawn.Add(Name + " of " + ((List<ModelNode>)mesh.Tag).Count);
            }
        }

        [Fact]
        public void QueuedModelsAreDrawnInOneRunPerModelAndTheQueuesEmptied()
        {
            ContentManager content = Tests.Engine.DrawingTests.Content();
            GraphicsDevice device = Tests.Engine.DrawingTests.Device();
            DrawInfo di = new DrawInfo();
            di.GraphicsDevice = device;
            di.Camera = new Camera(MathHelper.PiOver4, Vector3.One, Vector3.Zero, Vector3.Up, device.Viewport, 1f, 100f);
            GeometryDrawer drawer = new GeometryDrawer();
            drawer.Load(content, device);

            List<ModelNode> nodes = new List<ModelNode>();
            nodes.Add(new NotingModelNode("tree1", "models\\tree", new Vector3(1f, 0f, 0f)));
            nodes.Add(new NotingModelNode("rock", "models\\rock", new Vector3(2f, 0f, 0f)));
            nodes.Add(new NotingModelNode("tree2", "models\\tree", new Vector3(3f, 0f, 0f)));
            foreach (ModelNode node in nodes)
            {
                node.LoadContent(content, device);
                node.Draw(new GameTime(), di);
            }
            // Both tree nodes load "models\\tree" and get the same Model object back from the
            // ContentManager, which is what lets them share one run.
            Assert.Same(nodes[0].Model, nodes[2].Model);
            NotingModelNode.Drawn.Clear();

            drawer.Draw(di);
            Assert.Equal("rock of 1", NotingModelNode.Drawn[0]);
            // The rock's entry comes first. The order of the two trees is not fixed, so their
            // entries are sorted before comparing.
            Assert.Equal(new[] { "tree1 of 2", "tree2 of 2" }, NotingModelNode.Drawn.GetRange(1, 2).ToArray().OrderBy(s => s));
            Assert.Equal(3, NotingModelNode.Drawn.Count);
            Assert.Empty(di.Models);
            Assert.Empty(di.Gdis);
            // The Tag lists must be empty after drawing, or the next frame would draw the previous
            // instances again.
            Assert.Empty((List<ModelNode>)nodes[0].Model.Meshes[0].Tag);
            Assert.Empty((List<ModelNode>)nodes[1].Model.Meshes[0].Tag);
        }
    }
}
