/*
 * Spawns a one-time burst of 50 particles in a flat disc around a position, adding them to the
 * effects manager's double-jump particle system. It then stays as a game component that counts
 * down its duration and takes itself out of the effects manager when the time runs out, unless it
 * was made persistent. Both constructors do the same setup; one reads the position from a physics
 * body at that moment.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using System;

namespace ZenreZo.Effects
{
    class EffectDoubleJump : GameComponent, IEffect
    {
        private Random random;

        private Vector3 position;
        private float durationMilliseconds;
        private bool persistant;


        public EffectDoubleJump(PhysicsBody physicsBody, float durationMilliseconds = 10000, bool persistant = false)
            : base(Game1.Instance)
        {
            random = new Random();
            position = physicsBody.Position;
            this.durationMilliseconds = durationMilliseconds;
            this.persistant = persistant;

            CreateParticles();
        }

        public EffectDoubleJump(Vector3 position, float durationMilliseconds = 10000, bool persistant = false)
            : base(Game1.Instance)
        {
            random = new Random();
            this.position = position;
            this.durationMilliseconds = durationMilliseconds;
            this.persistant = persistant;

            CreateParticles();
        }

        public override void Update(GameTime gameTime)
        {
            if (!persistant)
            {
                // ElapsedGameTime.Milliseconds is the whole-millisecond part, so a 16.7 ms frame
                // subtracts 16, and the default 10000 lasts about 625 such frames.
                durationMilliseconds -= gameTime.ElapsedGameTime.Milliseconds;
                if (durationMilliseconds < 0)
                {
                    Remove();
                }
            }
            base.Update(gameTime);
        }

        private void CreateParticles()
        {
            for (int i = 0; i < 50; ++i)
            {
                // The radius is uniform from 0 to 0.5, and each particle moves outward along its
                // own direction at speed 3 with no vertical part. For example, angle 0 and radius
                // 0.2 give an offset of (0.2, 0, 0) and a velocity of (3, 0, 0).
                float radius = (float)(0.5 * random.NextDouble());
                double angle = random.NextDouble() * 2 * Math.PI;
                float x = (float)Math.Cos(angle);
                float z = (float)Math.Sin(angle);
                Game1.Instance.DrawManager.EffectsManager.DoubleJumpParticles.AddParticle(
                    new Vector3(position.X + x * radius, position.Y, position.Z + z * radius),
                    new Vector3(x * 3, 0, z * 3));
            }
        }

        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
