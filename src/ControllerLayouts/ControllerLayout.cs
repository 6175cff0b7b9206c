/*
 * Base for button layouts: subclasses map each action to a gamepad button and keep their layout
 * number.
 */
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.ControllerLayouts
{
    public abstract class ControllerLayout 
    {
        public int Layout { get; private set; }

        protected ControllerLayout(int layout)
        {
            Layout = layout;
        }
        
        public abstract Buttons GetButton(ActionButtons button);
    }
}
