/*
 * Timed fire effect. Each Update adds two FireMax particles at random points on a flat disc of
 * radius up to 0.5 around the position. Unless the effect is persistent, it then counts down the
 * duration and removes itself from the effects manager once the duration drops below zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Particles;

namespace ZenreZo.Effects
{
    class EffectFireMax : GameComponent, IEffect
    {
        private Random random;
        private Vector3 position;
        private float durationMilliseconds;
        private bool persistant;


        

        public EffectFireMax(Vector3 position, float durationMilliseconds=10000, bool persistant=false)
            : base(Game1.Instance)
        {
            random = new Random();
            
            this.position =position;
            this.durationMilliseconds = durationMilliseconds;
            this.persistant = persistant;

           
        }

        public override void Update(GameTime gameTime)
        {
            UpdateFire();

            if (!persistant)
            {
                // Subtracts only the Milliseconds part of the elapsed time. With the default 10000
                // and 16 ms frames, the value reaches 0 after 625 frames and goes below zero on
                // frame 626.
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
            for (int i = 0; i < 2; i++)
            {
                float radius = (float)(.5 * random.NextDouble());
                double angle = random.NextDouble() * Math.PI * 2;
                // Cos and sin of a uniform angle give the X and Z direction; Y stays at the
                // effect's height.
                float x = (float)Math.Cos(angle);
                float y = (float)Math.Sin(angle);

                Game1.Instance.DrawManager.EffectsManager.FireMaxParticles.AddParticle(
                    new Vector3(position.X + x*radius, position.Y, position.Z + y*radius),
                    Vector3.Zero);
            }
        }
        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
    }
}
