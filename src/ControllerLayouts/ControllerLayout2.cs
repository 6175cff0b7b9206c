/*
 * Maps each game action to a gamepad button for the controller layout that passes 2 to the base
 * constructor. Jump and climb both return the right shoulder, and any action not listed falls back
 * to the down direction on the pad.
 */
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.ControllerLayouts
{
    public class ControllerLayout2 : ControllerLayout
    {
        public ControllerLayout2() : base(2)
        {
        }

        public override Buttons GetButton(ActionButtons button)
        {
            switch (button)
            {
                case ActionButtons.jump:
                    return Buttons.RightShoulder;
                case ActionButtons.climb:
                    return Buttons.RightShoulder;
                case ActionButtons.glide:
                    return Buttons.RightTrigger;
                case ActionButtons.drop:
                    return Buttons.B;
                case ActionButtons.gravityPulse:
                    return Buttons.Y;
                case ActionButtons.shadowBolt:
                    return Buttons.X;
                case ActionButtons.wallRun:
                    return Buttons.LeftShoulder;
                // Covers any ActionButtons value without its own case, so a new action gets
                // DPadDown until a case is added.
                default:
                    return Buttons.DPadDown;
            }
        }
    }
}
