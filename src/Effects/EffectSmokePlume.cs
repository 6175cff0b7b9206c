/*
 * Emits a smoke plume at a fixed point: every Update adds one motionless particle to the shared
 * smoke system at a random spot on a small circle. Non-persistent plumes count their duration down
 * and unregister themselves from the effects manager once it runs out; persistent ones emit until
 * Remove is called.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ZenreZo.Effects
{
    class EffectSmokePlume : GameComponent, IEffect
    {
        private Random random;
        private Vector3 position;
        private float durationMilliseconds;
        private bool persistant;


         public EffectSmokePlume(Vector3 position, float durationMilliseconds = 10000f, bool persistant = false)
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
                 // The check is strictly below zero, so a frame landing exactly on 0 keeps the
                 // effect, and the removing frame has already emitted its particle.
                 if (durationMilliseconds < 0)
                 {
                     this.Remove();
                 }

             }
             
             base.Update(gameTime);
         }

         private void UpdateSmoke()
         {
                 Game1.Instance.DrawManager.EffectsManager.SmokePlumeParticles.AddParticle(
                     RandomPointOnCircle(),
                     Vector3.Zero);
         }

        private Vector3 RandomPointOnCircle()
        {
            double angle = random.NextDouble()*System.Math.PI*2;
            float x = (float) System.Math.Cos(angle);
            float y = (float) System.Math.Sin(angle);

            // A circle of radius 0.5 in the XY plane centred 0.5 above position; angle 0 gives
            // (X+0.5, Y+0.5, Z) and angle π/2 gives (X, Y+1, Z).
            return new Vector3(position.X + x*.5f, position.Y + (y*.5f + .5f), position.Z);
        }

        #region Removable Effect
        public void Remove()
        {
            Game1.Instance.DrawManager.EffectsManager.Remove(this);
        }
        #endregion
    }
}
