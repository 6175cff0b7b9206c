/*
 * Movement controller for hanging that sets its body's velocity to zero on every update, so each
 * frame starts with the character standing still.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.MovementControllers
{
    public class HangingMovementController : MovementController
    {
        EnvironmentAwarenessController environmentAwarenessController;

        public HangingMovementController(Entity owner)
            : base(owner)
        {
			environmentAwarenessController = owner.GetComponent<EnvironmentAwarenessController>();
        }

        public override void Update(GameTime gameTime)
        {
			physicsBody.Velocity = Vector3.Zero;
        }
    }

}
