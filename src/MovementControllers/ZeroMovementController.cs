/*
 * Keeps the owner in place by passing a zero vector to the physics body's Move on each Update
 * call, ignoring any input.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.MovementControllers
{
    public class ZeroMovementController : MovementController
    {
        public ZeroMovementController(Entity owner)
            : base(owner)
        {
            
        }

        public override void Update(GameTime gameTime)
        {
            // Move nowhere
            physicsBody.Move(Vector3.Zero);
        }
    }
}
