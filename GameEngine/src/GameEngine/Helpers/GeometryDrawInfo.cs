/*
 * Describes one textured geometry draw queued for GeometryDrawer, which sorts these by texture
 * asset name.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Xml;

using GameEngine;
using GameEngine.Helpers;

namespace GameEngine.Helpers
{
	public class GeometryDrawInfo
	{
		public string textureAsset;

		public Texture2D texture;
		public Geometry geometry;
		public Matrix world;




		/// <summary>
		/// Uses string.CompareTo, which is culture-sensitive; a null textureAsset on the first
		/// argument throws.
		/// </summary>
		public static int TextureComparison(GeometryDrawInfo gdi1, GeometryDrawInfo gdi2)
		{
			return gdi1.textureAsset.CompareTo(gdi2.textureAsset);
		}

	}
}
