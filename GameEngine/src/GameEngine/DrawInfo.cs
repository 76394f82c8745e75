/*
 * What one frame's drawing shares: the device, the camera whose View and Projection every draw
 * uses, and the lists the nodes fill while drawn (point lights, geometry and models) for the
 * renderer and GeometryDrawer to work through afterwards.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Cameras;
using GameEngine.Helpers;
using GameEngine.Xml;

namespace GameEngine
{
    public class DrawInfo
    {
        public GraphicsDevice GraphicsDevice { get; set; }

        public Camera Camera { get; set; }

        public List<IPointLight> PointLights { get; private set; }

        public bool UpdateOBBs { get; set; }

        public List<GeometryDrawInfo> Gdis { get; private set; }

        public List<ModelNode> Models { get; private set; }

        public DrawInfo()
        {
            PointLights = new List<IPointLight>();
            Gdis = new List<GeometryDrawInfo>();
            Models = new List<ModelNode>();
        }
    }
}
