/*
 * Emits a ball of fire particles at a fixed point on each update, as a game component tied to the
 * game instance. Unless persistant is set, the effect counts down its lifetime in elapsed
 * milliseconds. It removes itself from the effects manager once that time runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.Effects
{
    class EffectFireBall : GameComponent, IEffect
    {
        private readonly Random random;

        private readonly Vector3 position;
        private float durationMilliseconds;
        private readonly bool persistant;

        public EffectFireBall(Vector3 position, float durationMilliseconds = 10000, bool persistant = false)
            : base(Game1.Instance)
        {
            random = new Random();

            this.position = position;
            this.durationMilliseconds = durationMilliseconds;
            this.persistant = persistant;
        }

        public override void Update(GameTime gameTime)
        {
            UpdateFire();
            if (!persistant)
            {
                // With the default 10000 ms and 16 ms steps, the remaining time reaches exactly 0
                // after 625 updates. Removal happens on the 626th update, when the time goes below
                // zero.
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
            for (int i = 0; i < 40; i++)
            {
                // Each update adds 40 particles at points given by two random angles and a random
                // radius up to 0.5, so every particle lies within 0.5 of position.
                float radius = (float) (0.5*random.NextDouble());
                double angle1 = random.NextDouble()*Math.PI*2;
                double angle2 = random.NextDouble()*Math.PI*2;
                float x = radius*(float) Math.Cos(angle1)*(float) Math.Sin(angle2);
                float y = radius*(float) Math.Sin(angle1)*(float) Math.Sin(angle2);
                float z = radius*(float) Math.Cos(angle2);
                Game1.Instance.DrawManager.EffectsManager.FireBallParticles.AddParticle(
                    new Vector3(position.X + x, position.Y + y, position.Z + z), Vector3.Zero);
            }
        }

        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
