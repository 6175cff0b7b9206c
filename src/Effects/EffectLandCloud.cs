/*
 * Spawns a one-shot ring of 50 particles in the shared land-cloud particle system during
 * construction. After that it lives as a game component only to count down its lifetime and
 * unregister itself from the effects manager. A persistent effect never counts down and stays
 * until Remove is called.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ZenreZo.Particles.ParticleSystems;
using ZenreZo.Utility;

namespace ZenreZo.Effects
{
    class EffectLandCloud : GameComponent, IEffect
    {
        Random random;
        Vector3 position;
        float durationMilliseconds;
        bool persistant;

        public EffectLandCloud(Vector3 position, float timeLeft = 10000, bool persistant = false)
            : base(Game1.Instance)
        {
            // Randomization
            random = new Random();

            this.position = position;
            this.durationMilliseconds = timeLeft;
            this.persistant = persistant;
            CreateParticles();
        }

        public override void Update(GameTime gameTime)
        {
            // Check effect has if not persistant
            if (!persistant)
            {
                // ElapsedGameTime.Milliseconds is the millisecond part of the frame time. With the
                // 10000 default, removal happens on the first update where the total drops below
                // zero.
                durationMilliseconds -= gameTime.ElapsedGameTime.Milliseconds;


                // Destroy effect when time elapsed
                if (durationMilliseconds < 0)
                {
                    Remove();
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Creates Particles based on current particle system
        /// with itended settings
        /// </summary>
        private void CreateParticles()
        {
            for (int i = 0; i < 50; ++i)
            {

                // Create particles
                float radius = 0.05f * (float)random.NextDouble();
                // Offsets lie within 0.05 of the centre in the horizontal plane at the original
                // height, and each particle moves outward along its own angle at speed 1.1. For
                // example, angle 0 gives offset (radius,0,0) and velocity (1.1,0,0).
                double angle = random.NextDouble() * Math.PI * 2;
                float x = (float)Math.Cos(angle);
                float y = (float)Math.Sin(angle);

                Game1.Instance.DrawManager.EffectsManager.LandCloudParticles.AddParticle(
                    new Vector3(position.X + x * radius,
                        position.Y,
                        position.Z + y * radius),
                        new Vector3(x * 1.1f, 0, y * 1.1f));
            }
        }

        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
