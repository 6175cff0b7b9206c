/*
 * Emits a ring of checkpoint-orb particles around a fixed point, one particle per game update,
 * through the shared effects manager's particle system. A non-persistent orb subtracts the elapsed
 * milliseconds from its duration each update and takes itself out of the effects manager once the
 * count drops below zero. A persistent orb never counts down and lasts until something else
 * removes it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;

namespace ZenreZo.Effects
{
    class EffectCheckPointOrb : GameComponent, IEffect
    {
        Random random;
        Vector3 position;
        float durationMilliseconds;
        bool persistant;

        /// <summary>
        /// With the default arguments the orb lives for about ten seconds; when persistant is true
        /// the duration is ignored.
        /// </summary>
        public EffectCheckPointOrb(Vector3 position, float durationMilliseconds = 10000, bool persistant = false)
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
                if (durationMilliseconds < 0) Remove();
            }

            base.Update(gameTime);
        }

        private void UpdateSmoke()
        {
            DrawManager draw = Game1.Instance.DrawManager;
            {
                draw.EffectsManager.CheckPointOrbParticles.AddParticle(RandomPointOnCircle(), Vector3.Zero);
            }
        }

        /// <summary>
        /// The angle is uniform over a full turn, and the point lies on a circle of radius 0.15 in
        /// the X-Y plane, raised 0.15 above the position; angle 0 gives (X+0.15, Y+0.15, Z) and
        /// angle π/2 gives (X, Y+0.3, Z).
        /// </summary>
        private Vector3 RandomPointOnCircle()
        {
            double angle = random.NextDouble() * Math.PI * 2;
            float x = (float)Math.Cos(angle);
            float y = (float)Math.Sin(angle);

            //Change the 0.15 in order to alter the size of the effect
            return new Vector3(position.X + (x * 0.15f), position.Y + (y * 0.15f+0.15f), position.Z);
        }

        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
