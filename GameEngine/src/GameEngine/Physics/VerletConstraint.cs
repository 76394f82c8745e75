/*
 * Links two particles by their string IDs with a rest length and a visibility flag; it only stores
 * these values and applies nothing itself.
 */
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameEngine.Physics
{
	public class VerletConstraint
	{
		public string A { get; set; }
		public string B { get; set; }
		public float RestLength { get; set; }
        public bool Visible { get; set; }
		public VerletConstraint(string a, string b, float restLength, bool visible)
		{
			A = a;
			B = b;
			RestLength = restLength;
            Visible = visible;
		}

	}
}
