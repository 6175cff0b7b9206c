/*
 * Base for input sources used as components: each picks a button layout at construction and
 * exposes button, thumbstick and camera-relative direction queries for subclasses to implement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.ControllerLayouts;

namespace ZenreZo.Components.InputControllers
{
    public abstract class InputController : Component
    {
        protected InputController()
        {
            // Reads the layout choice from the running game instance, so that instance must exist
            // before any controller is built.
            SetLayout(Game1.Instance.LayoutChoice);
        }

        public void SetLayout(int layout)
        {
            switch (layout)
            {
                case 0:
                    Layout = new ControllerLayout1();
                    break;
                case 1:
                    Layout = new ControllerLayout2();
                    break;
                case 2:
                    Layout = new ControllerLayout3();
                    break;
                // Any value other than 0, 1 or 2 falls back to the first layout.
                default :
                     Layout = new ControllerLayout1();
                    break;
            }
        }

        public ControllerLayout Layout;

        public abstract bool IsPressed(Buttons buttons);
        public abstract bool IsJustPressed(Buttons buttons);
        public abstract GamePadThumbSticks ThumbSticks { get; }
        public abstract Vector3 GetWorldVectorRelativeToCamera();
        public abstract Vector2 GetLeftThumbstickRelativeToCamera();
    }
}
