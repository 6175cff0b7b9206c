/*
 * Movement controller for running up walls that sets the body's velocity to a constant 5 upward on
 * every update, with no horizontal part.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.MovementControllers
{
    class VerticalWallRunMovementController : MovementController
    {
        public VerticalWallRunMovementController(Entity owner)
            : base(owner)
        {

        }

        public override void Update(GameTime gameTime)
        {
            physicsBody.Velocity = new Vector3(0, 5f, 0);
        }
    }
}
