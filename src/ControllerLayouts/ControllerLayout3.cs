/*
 * Button mapping for controller layout 3. It places jump, climb and glide on the right trigger,
 * drop on B, gravity pulse on Y, shadow bolt on X and wall run on the left trigger.
 */
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.ControllerLayouts
{
    public class ControllerLayout3 : ControllerLayout
    {
        public ControllerLayout3() : base(3)
        {
        }

        public override Buttons GetButton(ActionButtons button)
        {
            switch (button)
            {
                // Three actions share the right trigger, so a single press maps to any of them.
                case(ActionButtons.jump):
                    return Buttons.RightTrigger;
                case (ActionButtons.climb):
                    return Buttons.RightTrigger;
                case (ActionButtons.glide):
                    return Buttons.RightTrigger;
                case (ActionButtons.drop):
                    return Buttons.B;
                case (ActionButtons.gravityPulse):
                    return Buttons.Y;
                case (ActionButtons.shadowBolt):
                    return Buttons.X;
                case (ActionButtons.wallRun):
                    return Buttons.LeftTrigger;
                // Any action not listed here falls back to DPadDown.
                default:
                    return Buttons.DPadDown;
            }
        }
    }
}
