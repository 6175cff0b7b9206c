/*
 * Stuns every character near the owner that is not on the given team, using the physics sphere
 * query around the owner's body. Stunning happens only when StunEnemies is called, since Update
 * does nothing.
 */
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    public class StunRadius : Component
    {
        private int teamId;
        private float dist;
        private int time;

        public StunRadius(int teamID, float distance, int stunTime)
        {
            teamId = teamID;
            dist = distance;
            time = stunTime;
        }

        public override void Initialize()
        {

        }

        public override void Update(GameTime gameTime)
        {
        }

        public void StunEnemies()
        {
            // Without a physics body there is no position to query from, so nothing is stunned.
            var body = OwnerEntity.GetComponent<PhysicsBody>();
            if (body == null)
            {
                return;
            }

            var cont = Extensions.OverlapSphere(Game1.Instance.PhysicsSystem, body.Position, dist);

            foreach (var e in cont)
            {
                var c = e.Tag as Character;
                if (c == null)
                    continue;

                // Teammates, matched by TeamId against the team passed to the constructor, are
                // left alone.
                if (c != null && c.TeamId == teamId)
                    continue;

                c.GetComponent<Inhibitor>().Stun(time);
            }
        }

    }
}
