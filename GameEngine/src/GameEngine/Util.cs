/*
 * Small helpers shared by the engine: disposing and clearing a reference, walking node trees to
 * draw or update every node that takes part, frame time in milliseconds, one shared random source,
 * a 2D perpendicular, and loading content with or without failing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameEngine.Xml;

namespace GameEngine
{
    public static class Util
    {
        public static readonly Random Random = new Random();

        public static void NullDispose<T>(ref T obj) where T : class, IDisposable
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>
        /// Draws every renderable node, each before its children.
        /// </summary>
        public static void DrawRecursive(IEnumerable<SceneNode> nodes, GameTime gameTime, DrawInfo drawInfo)
        {
            foreach (SceneNode node in nodes)
            {
                INodeRenderable renderable = node as INodeRenderable;
                if (renderable != null)
                {
                    renderable.Draw(gameTime, drawInfo);
                }
                DrawRecursive(node.ChildNodes, gameTime, drawInfo);
            }
        }

        /// <summary>
        /// Updates every updateable node, each before its children.
        /// </summary>
        public static void UpdateRecursive(IEnumerable<SceneNode> nodes, GameTime gameTime, DrawInfo drawInfo)
        {
            foreach (SceneNode node in nodes)
            {
                INodeUpdateable updateable = node as INodeUpdateable;
                if (updateable != null)
                {
                    updateable.Update(gameTime, drawInfo);
                }
                UpdateRecursive(node.ChildNodes, gameTime, drawInfo);
            }
        }

        public static float ElapsedMillis(GameTime gameTime)
        {
            return (float)gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        /// <summary>
        /// The unit vector a quarter turn from v: (x, y) gives (-y, x) normalized. For an outline
        /// edge in the XZ plane this is the side its wall faces.
        /// </summary>
        public static Vector2 GetPerpendicular(Vector2 v)
        {
            return Vector2.Normalize(new Vector2(-v.Y, v.X));
        }

        public static void Load<T>(ContentManager content, string assetName, out T asset)
        {
            asset = content.Load<T>(assetName);
        }

        /// <summary>
        /// False, with asset left at its default, when the asset cannot be loaded; a null or empty
        /// name cannot.
        /// </summary>
        public static bool TryLoad<T>(ContentManager content, string assetName, out T asset)
        {
            try
            {
                asset = content.Load<T>(assetName);
                return true;
            }
            catch (Exception)
            {
                asset = default(T);
                return false;
            }
        }
    }
}
