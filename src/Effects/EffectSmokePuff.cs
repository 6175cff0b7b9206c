/*
 * Emits one smoke particle per update on a ring around a fixed point, as a game component tied to
 * the game instance. Unless persistant is set, the effect removes itself from the effects manager
 * once its millisecond lifetime runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.Effects
{
    class EffectSmokePuff : GameComponent, IEffect
    {
        private readonly Random random;

        private readonly Vector3 position;
        private float durationMilliseconds;
        private readonly bool persistant;

        public EffectSmokePuff(Vector3 position, float durationMilliseconds = 10000, bool persistant = false)
            : base(Game1.Instance)
        {
            random = new Random();

            this.position = position;
            this.durationMilliseconds = durationMilliseconds;
            this.persistant = persistant;
        }

        public override void Update(GameTime gameTime)
        {
            UpdateSmoke();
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

        private void UpdateSmoke()
        {
            Game1.Instance.DrawManager.EffectsManager.SmokePuffParticles.AddParticle(RandomPointOnCircle(), Vector3.Zero);
        }

        private Vector3 RandomPointOnCircle()
        {
            // Picks a random angle and places the point on a circle of radius 0.5 in the X-Y
            // plane, centered 0.5 above position. For example, angle 0 gives position + (0.5, 0.5,
            // 0).
            double angle = random.NextDouble() * Math.PI * 2;
            float x = (float)Math.Cos(angle);
            float y = (float)Math.Sin(angle);
            return new Vector3(position.X + x * 0.5f, position.Y + (y * 0.5f + 0.5f), position.Z);
        }

        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
