/*
 * Counts down a lifetime in milliseconds and disposes the owning entity on the first update after
 * it reaches zero; for 500 at 16 ms frames, disposal comes on the 33rd update.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    public class Expires : Component
    {
        private int expirationTimer;

        public Expires(int timeInMiliseconds)
        {
            expirationTimer = timeInMiliseconds;
        }


        public override void Initialize()
        {
            
        }

        public override void Update(GameTime gameTime)
        {
            if (expirationTimer > 0)
            {
                expirationTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                OwnerEntity.Dispose();
            }

            base.Update(gameTime);
        }
    }
}
