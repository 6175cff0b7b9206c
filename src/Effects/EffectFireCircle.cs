/*
 * Emits a ring of fire: every Update adds three stationary particles at random points on a circle
 * of radius 0.5 around the position, in the horizontal plane. A non-persistent effect counts its
 * duration down in milliseconds and removes itself from the effects manager once it drops below
 * zero; a persistent one burns until Remove is called.
 */
using System;
using Microsoft.Xna.Framework;
using ZenreZo.Particles.ParticleSystems;

namespace ZenreZo.Effects
{
    class EffectFireCircle : GameComponent, IEffect
    {
        private readonly Random random;
        private readonly Vector3 position;
        private float durationMilliseconds;
        private readonly bool persistant;

        public EffectFireCircle(Vector3 position, float timeLeft = 10000f, bool persistant = false)
            : base(Game1.Instance)
        {
            random = new Random();
            this.position = position;
            durationMilliseconds = timeLeft;
            this.persistant = persistant;
        }

        public override void Update(GameTime gameTime)
        {
            UpdateFire();
            if (!persistant)
            {
                durationMilliseconds -= gameTime.ElapsedGameTime.Milliseconds;

                if (durationMilliseconds < 0)
                {
                    Remove();
                }
            }
            base.Update(gameTime);
        }

        private void UpdateFire()
        {
            for (var i = 0; i < 3; i++)
            {
                Game1.Instance.DrawManager.EffectsManager.FireParticles.
                    AddParticle(RandomPointOnCircle(), Vector3.Zero);
            }
        }

        private Vector3 RandomPointOnCircle()
        {
            // An angle of pi/2 gives x = 0 and z = 1, placing the particle 0.5 units along +Z at
            // the same height.
            var angle = random.NextDouble() * Math.PI * 2;
            var x = (float)Math.Cos(angle);
            var z = (float)Math.Sin(angle);
            return new Vector3(position.X + x * 0.5f, position.Y, position.Z + z * 0.5f);
        }

        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
