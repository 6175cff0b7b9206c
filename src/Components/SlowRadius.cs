/*
 * Pulses a slow about once per second: each enemy Character inside a sphere of radius dist around
 * the owner's body has its Inhibitor slowed by speed for time, and between pulses Update only
 * accumulates elapsed milliseconds.
 */
using BEPUphysics.Entities;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.EntityStateManagement;
using BEPUphysics;
using Microsoft.Xna.Framework.Audio;

namespace ZenreZo.Components
{
    public class SlowRadius : Component
    {
        private int teamId;
        private float dist;
        private float speed;
        private int time;
        /// <summary>
        /// Starts at the threshold so the first Update that finds a body pulses at once.
        /// </summary>
        private int pulseTimer = 1000;

        public SlowRadius(int teamID, float distance, float slowingPower, int slowingTime)
        {
            teamId = teamID;
            dist = distance;
            speed = slowingPower;
            time = slowingTime;
        }

        public override void Initialize() { }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            PhysicsBody physicsBody = OwnerEntity.GetComponent<PhysicsBody>();

            if (physicsBody == null) { return; }

            // After a pulse resets the timer to 0, frames add their milliseconds until the total
            // reaches 1000 and the following Update pulses; with 16 ms frames the total hits 1008
            // on the 63rd update, so pulses are 64 updates apart.
            if (pulseTimer < 1000)
            {
                pulseTimer += gameTime.ElapsedGameTime.Milliseconds;
                return;
            }

            foreach (BEPUphysics.Entities.Entity entity in Extensions.OverlapSphere(Game1.Instance.PhysicsSystem, physicsBody.Position, dist))
            {
                Character other = (entity.Tag as Character);
                if (other == null || other.TeamId == teamId)
                {
                    continue;
                }

                other.GetComponent<Inhibitor>().Slow(speed, time);
            }

            pulseTimer = 0;
        }


    }
}
