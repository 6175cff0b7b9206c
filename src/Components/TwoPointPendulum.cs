/*
 * Moves a physics body back and forth between its starting position and that position plus an
 * offset, with one Pendulum per axis. Initialize reads the body's position from the owning entity,
 * and each Update writes the three pendulum values back to the body.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ZenreZo.Algorithms;
#endregion

namespace ZenreZo.Components
{
    public class TwoPointPendulum : Component
    {
        #region Local
        Vector3 position;
        Vector3 moveToPosition;
        PhysicsBody physicsBody;
        Pendulum pendulumX;
        Pendulum pendulumY;
        Pendulum pendulumZ;
        float lifeCycle;
        #endregion

        #region Constructor(s)
        public TwoPointPendulum(Vector3 moveToPosition, float lifeCycle)
        {
            // This is an offset from the body's starting position, not an absolute target.
            this.moveToPosition = moveToPosition;
            this.lifeCycle = lifeCycle;
        }
        #endregion

        #region Methods
        public override void Initialize()
        {
            // The owning entity must already have a PhysicsBody when this runs. Initialize must
            // also run before Update, which uses the pendulums.
            physicsBody = this.OwnerEntity.GetComponent<PhysicsBody>();
            position = physicsBody.Position;

            // With the body at (0, 5, 0) and an offset of (10, 0, 0), X swings between 0 and 10,
            // while Y has 5 at both ends and does not change.
            pendulumX = new Pendulum(position.X, position.X + moveToPosition.X, lifeCycle, 0);
            pendulumY = new Pendulum(position.Y, position.Y + moveToPosition.Y, lifeCycle, 0);
            pendulumZ = new Pendulum(position.Z, position.Z + moveToPosition.Z, lifeCycle, 0);
        }
        public override void Update(GameTime gametime)
        {
            pendulumX.Update((float)gametime.ElapsedGameTime.TotalMilliseconds);
            pendulumY.Update((float)gametime.ElapsedGameTime.TotalMilliseconds);
            pendulumZ.Update((float)gametime.ElapsedGameTime.TotalMilliseconds);
            position.X = pendulumX.val;
            position.Y = pendulumY.val;
            position.Z = pendulumZ.val;
            physicsBody.Position = position;
        }
        #endregion
    }
}
