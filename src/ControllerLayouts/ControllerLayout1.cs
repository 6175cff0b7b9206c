/*
 * Maps each game action to a controller button for layout number 1, which is passed to the base
 * constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.ControllerLayouts
{
    public class ControllerLayout1 : ControllerLayout
    {
        public ControllerLayout1()
            : base(1)
        {

        }

        /// <summary>
        /// Jump and climb share A. Any action without a case falls back to D-pad down.
        /// </summary>
        public override Buttons GetButton(ActionButtons button)
        {
            switch (button)
            {
                case ActionButtons.jump:
                    return Buttons.A;
                case ActionButtons.climb:
                    return Buttons.A;
                case ActionButtons.glide:
                    return Buttons.X;
                case ActionButtons.drop:
                    return Buttons.B;
                case ActionButtons.gravityPulse:
                    return Buttons.RightShoulder;
                case ActionButtons.shadowBolt:
                    return Buttons.RightTrigger;
                case ActionButtons.wallRun:
                    return Buttons.LeftTrigger;
                default:
                    return Buttons.DPadDown;
            }
        }
        
    }
}
