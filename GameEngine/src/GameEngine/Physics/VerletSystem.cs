/*
 * Runs a particle-and-spring simulation with Verlet integration. Particles are stored by string
 * id, and springs refer to those ids. Each Update accumulates forces, moves every particle from
 * its current and previous position, then relaxes the springs several times. Forces persist on the
 * particles between frames, so ApplyForce and HitIt add to what the next Update integrates. Every
 * particle is kept inside an axis-aligned box whose coordinates all run from min to max.
 */
using GameEngine;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine.Physics
{
    public class VerletSystem
    {
        /// <summary>
        /// Particles whose Y is below this value have their force reset to gravity and their
        /// velocity cleared in AccumulateForces.
        /// </summary>
        const float GRAVITY_THRESHOLD = 1f;
        /// <summary>
        /// Number of relaxation passes per Update. Each pass fixes the springs one by one, which
        /// pulls shared particles off their other springs, so repeating the pass brings all of them
        /// closer to rest length.
        /// </summary>
        const int ITERATION_COUNT = 5;

        public Dictionary<string, VerletParticle> Verlets { get; private set; }
        public List<VerletConstraint> Constraints { get; set; }

        private Vector3 gravity;
        private float timeStep;

        /// <summary>
        /// Bounds applied to every coordinate of every particle; for example min -50 and max 50
        /// keep particles inside a cube 100 units wide.
        /// </summary>
        private float min, max;

        public VerletSystem(float gravityAmount, float min, float max)
        {
            Verlets = new Dictionary<string, VerletParticle>();
            Constraints = new List<VerletConstraint>();
            gravity = new Vector3(0.0f, -gravityAmount, 0.0f);

            this.min = min;
            this.max = max;
        }

        /*
         * Adds a particle to the simulation.
         * @param {string} id Internal identifier of the particle.
         * @param {Vector3} position The position to start at.
         */
        public void AddParticle(string id, Vector3 position)
        {
            // Dictionary.Add throws if the id is already in use, so each particle id must be
            // unique.
            Verlets.Add(id, new VerletParticle(id, position));
        }

        /*
         * Adds a particle to the simulation.
         * @param {string} id Internal identifier of the particle.
         * @param {float} x Particle position in x.
         * @param {float} y Particle position in y.
         * @param {float} z Particle position in z.
         */
        public void AddParticle(string id, float x, float y, float z)
        {
            Verlets.Add(id, new VerletParticle(id, new Vector3(x, y, z)));
        }

        /*
         * Adds a constraint between two particles.
         * @param {string} a The id of the concerning particleA.
         * @param {string} b The id of the concerning particleB. 
         * @param {float} restLength The desired distance between the two particles.         
         */
        public void AddConstraint(string a, string b, float restLength, bool visible)
        {
            // The ids are not checked here, and a constraint naming an absent particle throws when
            // SatisfyConstraints looks it up. The visible flag is only stored on the constraint.
            Constraints.Add(new VerletConstraint(a, b, restLength, visible));
        }

        /*
         * Performs one iteration of the verlet simulation.
         */
        public void Update(float timeStep)
        {
            // Stored so that Verlet can read it instead of taking a parameter.
            this.timeStep = timeStep;

            AccumulateForces();
            Verlet();

            for (int i = 0; i < ITERATION_COUNT; ++i)
            {
                SatisfyConstraints();
            }

        }

        /*
         * Performs the verlet integration step.
         */
        public void Verlet()
        {
            foreach (VerletParticle particle in Verlets.Values)
            {
                Vector3 temp = particle.Position;
                // Velocity is implicit as Position - OldPosition. For example, position 10, old
                // position 9, force -2 and timeStep 0.5 give 10 + 1 - 0.5 = 10.5.
                particle.Position += particle.Position - particle.OldPosition + particle.Force * timeStep * timeStep;
                particle.OldPosition = temp;
            }
        }

        /*
         * Apply a force to the specified particle.
         * @param {string} id Internal identifier of the particle.
         * @param {Vector3} force The amount of force
         */
        public void ApplyForce(string id, Vector3 force)
        {
            Verlets[id].Force += force;
        }

        private void AccumulateForces()
        {
            foreach (VerletParticle particle in Verlets.Values)
            {
                // Setting OldPosition to Position removes the implicit velocity, and assigning
                // rather than adding discards any pending hit force. Above the threshold the force
                // is not cleared, so gravity and hits keep adding up each frame.
                if (particle.Position.Y < GRAVITY_THRESHOLD)
                {
                    particle.Force = gravity;
                    particle.OldPosition = particle.Position;
                }
                else
                    particle.Force += gravity;

            }
        }

        private void SatisfyConstraints()
        {
            foreach (VerletParticle particle in Verlets.Values)
            {
                // Clamping moves Position without moving OldPosition, so reaching a wall also
                // changes the velocity that Verlet reads on the next step.
                particle.Position.X = MathHelper.Clamp(particle.Position.X, min, max);
                particle.Position.Y = MathHelper.Clamp(particle.Position.Y, min, max);
                particle.Position.Z = MathHelper.Clamp(particle.Position.Z, min, max);
            }

            for (int i = 0; i < Constraints.Count; ++i)
            {
                Vector3 dir = Verlets[Constraints[i].B].Position - Verlets[Constraints[i].A].Position;
                // diff is the stretch as a fraction of the current length, and each end moves half
                // of it toward the other. For example, A at 0, B at (4,0,0) and rest 2 give diff
                // 0.5: A moves +1 and B moves -1, leaving them 2 apart. Two particles at the same
                // place give no direction to push along, so their constraint waits until they part.
                float length = dir.Length();
                if (length == 0f)
                    continue;
                float diff = (length - Constraints[i].RestLength) / length;
                Verlets[Constraints[i].A].Position += dir * 0.5f * diff;
                Verlets[Constraints[i].B].Position -= dir * 0.5f * diff;
            }
        }

        /// <summary>
        /// Hit a number of randomly selected points with a force in the given range.
        /// </summary>
        public void HitIt(Vector3 fromDirection, int forceMin, int forceMax, int targetPoints)
        {
            // A zero direction is left as it is so that Normalize is never given a zero vector;
            // the hit then adds no force.
            if (fromDirection != Vector3.Zero)
                fromDirection = Vector3.Normalize(fromDirection);
            var particles = Verlets.Values.ToArray();
            for (int i = 0; i < targetPoints; i++)
            {
                // Points are drawn with replacement, so one particle can be hit more than once per
                // call.
                var point = particles[Util.Random.Next(particles.Length)];
                // With an exclusive upper bound, as on System.Random, the +1 lets forceMax itself
                // be drawn.
                var force = Util.Random.Next(forceMin, forceMax + 1);
                point.Force += fromDirection * force;
            }
        }

    }

}
