using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    /// <summary>
    /// An inhibitior is an object that temporarily hinders a player, such as a Banana Peel in Mario Kart.
    /// It is a component, rather than part of the physics body, because an inhibitor shouldn't be inherent
    /// from an object, rather, should be applied to it.
    /// </summary>
    class Inhibitor : Component
    {
        #region Public Properties

        public bool IsStunned { get; private set; }
        public bool IsSlowed { get; private set; }

        #endregion
        #region Private Properties

        
        private int timeLeftOnStun;
        private int timeLeftOnSlow;
        private float slowPower = 0;
        private PhysicsBody physicsBody;

        #endregion

        #region Methods

        public override void Initialize()
        {
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();        
        }

        public override void Update(GameTime gametime)
        {
            if (IsStunned) UpdateStun(gametime);
            if (IsSlowed) UpdateSlow(gametime);
        }

        #endregion
        #region Stun Methods

        /// <summary>
        /// Updates whether or not the ninja is stunned and any of the methods relating to being stunned.
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateStun(GameTime gameTime)
        {
            timeLeftOnStun -= gameTime.ElapsedGameTime.Milliseconds;

            IsStunned = timeLeftOnStun > 0;

            if (!IsStunned) return;


            physicsBody.Velocity *= Vector3.UnitY;
        }

        /// <summary>
        /// Stuns the ninja for the given time.
        /// </summary>
        /// <param name="time"></param>
        public void Stun(int time)
        {
            IsStunned = true;
            timeLeftOnStun = time;
        }

        #endregion
        #region Slow Methods
        
        /// <summary>
        /// Updates the actual slowing inhibitor.
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateSlow(GameTime gameTime)
        {
            timeLeftOnSlow -= gameTime.ElapsedGameTime.Milliseconds;

            IsSlowed = timeLeftOnSlow > 0;

            if (!IsSlowed) return;

            // If this ninja is on the ground or rising, slow the xz physicsBody.Velocity.
            if (physicsBody.Velocity.Y >= 0)
            {
                physicsBody.Velocity *= new Vector3(slowPower, 1, slowPower);
            }
            else
            {
                // Slow them the same way while they are falling.
                physicsBody.Velocity *= new Vector3(slowPower, 1, slowPower);
                }
        }
        #endregion

        /// <summary>
        /// Slows a ninja to a particular "time" and a slow power between 0 and 1, with 0 being stopped and 1 being
        /// their normal speed.
        /// </summary>
        /// <param name="amount">How much to slow the player's X/Z velocity. Range is between 0 and 1.</param>
        /// <param name="time">How long the inhibitor lasts.</param>
        public void Slow(float amount, int time)
        {
            if (IsSlowed)
            {
                if (amount < slowPower)
                    // ignore a slow with a lower amount than the current one
                    return;
            }
            else
            {
                // give pickup slow
                IsSlowed = true;
            }
                // set new values
                slowPower = amount;
                timeLeftOnSlow = time;


        }

      
    }
}
