/*
 * Holds a Verlet particle's ID, current and previous positions and force; both positions start
 * equal, so the particle begins at rest.
 */
using Microsoft.Xna.Framework;

namespace GameEngine.Physics
{
	public class VerletParticle
	{
		public string ID { get; set; }
		public Vector3 Position;
		public Vector3 OldPosition { get; set; }
		public Vector3 Force { get; set; }

		public VerletParticle(string id, Vector3 position)
		{
			ID = id;
			Position = position;
			OldPosition = position;
		}
	}
}
