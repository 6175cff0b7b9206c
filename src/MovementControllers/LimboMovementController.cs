/*
 * A movement controller whose update does nothing, so while it runs the owner's body gets no
 * movement from it.
 */
using BEPUphysics;
using Microsoft.Xna.Framework;

namespace ZenreZo.MovementControllers
{
    public class LimboMovementController : MovementController
    {        
        public LimboMovementController(Entity owner)
            : base(owner)
        {
        }

        public override void Update(GameTime gameTime)
        {
            return;
        }
    }
}
