/*
 * Same timed disc of fire as the single-system effect, but the particles go to one of five FireMax
 * particle systems, numbers 2 through 6, chosen by fireTexture. The list is filled in the
 * constructor in that order, so fireTexture 0 selects FireMaxParticles2 and 4 selects
 * FireMaxParticles6. Removal works as in the single-system effect: a non-persistent effect removes
 * itself from the effects manager once its countdown goes below zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Particles;

namespace ZenreZo.Effects
{
    class EffectFireMaxRandom : GameComponent, IEffect
    {
        private Random random;
        private Vector3 position;
        private float durationMilliseconds;
        private bool persistant;
        private List<ParticleSystem> list;
        private int fireTexture;

        public EffectFireMaxRandom(Vector3 position, int fireTexture, float durationMilliseconds=10000, bool persistant=false)
            : base(Game1.Instance)
        {
            random = new Random();
            
            this.position =position;
            this.durationMilliseconds = durationMilliseconds;
            this.persistant = persistant;
            this.fireTexture = fireTexture;
            
            list = new List<ParticleSystem>();
            list.Add(Game1.Instance.DrawManager.EffectsManager.FireMaxParticles2);
            list.Add(Game1.Instance.DrawManager.EffectsManager.FireMaxParticles3);
            list.Add(Game1.Instance.DrawManager.EffectsManager.FireMaxParticles4);
            list.Add(Game1.Instance.DrawManager.EffectsManager.FireMaxParticles5);
            list.Add(Game1.Instance.DrawManager.EffectsManager.FireMaxParticles6);
            
           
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
            for (int i = 0; i < 2; i++)
            {
                // The radius is uniform from 0 to 0.5, so particles gather toward the centre
                // rather than spreading evenly over the disc.
                float radius = (float)(.5 * random.NextDouble());
                double angle = random.NextDouble() * Math.PI * 2;
                float x = (float)Math.Cos(angle);
                float y = (float)Math.Sin(angle);

                // fireTexture must be from 0 to 4; any other value makes the list indexer throw
                // ArgumentOutOfRangeException on the first Update.
                list[fireTexture].AddParticle(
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
