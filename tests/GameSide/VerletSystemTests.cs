/*
 * Checks VerletSystem stepping through its public particle table. A particle under the first
 * system's settings falls faster on each step and comes to rest exactly at Y 0. Constraints pull
 * pairs back to their rest lengths, except for a pair on the same spot. ApplyForce and HitIt
 * together move a particle by exactly one unit on X and on Z in a single step. Particles are named
 * by string and read back through Verlets.
 */
using GameEngine.Physics;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.GameSide
{
    public class VerletSystemTests
    {
        [Fact]
        public void ParticlesFallAndComeToRestOnTheFloorInsideTheBox()
        {
            VerletSystem verlet = new VerletSystem(10f, 0f, 50f);
            verlet.AddParticle("p", new Vector3(3f, 20f, 0f));
            verlet.ApplyForce("p", new Vector3(0f, 0f, -10000f));
            verlet.Update(0.1f);
            // first is the drop over the first 0.1 step, measured from the starting height of 20.
            float first = 20f - verlet.Verlets["p"].Position.Y;
            verlet.Update(0.1f);
            // The second step's drop must exceed the first, so velocity carries over from one step
            // to the next.
            Assert.True(20f - first - verlet.Verlets["p"].Position.Y > first, "falls faster each step");
            // Despite the force pushed along Z, the assertions require Z to stay 0 and X to stay
            // 3.
            Assert.Equal(0f, verlet.Verlets["p"].Position.Z);
            Assert.Equal(3f, verlet.Verlets["p"].Position.X);

            // 200 more steps must leave the particle exactly at (3, 0, 0), with no bounce still in
            // progress, and a further step must not move it.
            for (int i = 0; i < 200; i++)
                verlet.Update(0.1f);
            Assert.Equal(new Vector3(3f, 0f, 0f), verlet.Verlets["p"].Position);
            verlet.Update(0.1f);
            Assert.Equal(new Vector3(3f, 0f, 0f), verlet.Verlets["p"].Position);
        }

        [Fact]
        public void ConstraintsPullPairsBackToTheirRestLength()
        {
            VerletSystem verlet = new VerletSystem(0f, -50f, 50f);
            verlet.AddParticle("a", 0f, 10f, 0f);
            verlet.AddParticle("b", 4f, 10f, 0f);
            verlet.AddParticle("c", 4f, 10f, 6f);
            verlet.AddConstraint("a", "b", 2f, true);
            verlet.AddConstraint("b", "c", 3f, false);
            verlet.Update(0.1f);
            // One step must bring a and b, which start 4 apart, to within a tenth of their rest
            // length of 2; b and c must likewise reach 3.
            Assert.Equal(2f, Vector3.Distance(verlet.Verlets["a"].Position, verlet.Verlets["b"].Position), 1);
            Assert.Equal(3f, Vector3.Distance(verlet.Verlets["b"].Position, verlet.Verlets["c"].Position), 1);

            // Two particles on the same spot have no direction to part along.
            VerletSystem together = new VerletSystem(0f, -50f, 50f);
            together.AddParticle("a", 1f, 10f, 1f);
            together.AddParticle("b", 1f, 10f, 1f);
            together.AddConstraint("a", "b", 2f, true);
            together.Update(0.1f);
            // With zero distance between the two particles, b must stay exactly where it started.
            Assert.Equal(new Vector3(1f, 10f, 1f), together.Verlets["b"].Position);
        }

        [Fact]
        public void ApplyForceAndHitItPushParticles()
        {
            VerletSystem verlet = new VerletSystem(0f, -50f, 50f);
            verlet.AddParticle("p", 0f, 10f, 0f);
            verlet.ApplyForce("p", new Vector3(100f, 0f, 0f));
            verlet.HitIt(new Vector3(0f, 0f, -3f), 50, 50, 2);
            verlet.Update(0.1f);
            // From (0, 10, 0), the force moves the particle +1 on X and the hit moves it −1 on Z
            // in one step, while Y stays at 10 with the first constructor argument at 0.
            Assert.Equal(new Vector3(1f, 10f, -1f), verlet.Verlets["p"].Position);
        }
    }
}
