/*
 * Acts as a gamepad for computer-controlled characters. Stick, trigger and button values are
 * written into its properties and read back through the InputController overrides. Button queries
 * always report not pressed, so only the stick values carry intent. Initialize must fetch the
 * owner's PhysicsBody before the relative-thumbstick method is used.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;

namespace ZenreZo.Components.InputControllers
{
    public class AiInputController : InputController
    {
        private PhysicsBody _physicsBody;
        protected Vector3 Target;

        private Vector2 _lThumbstick;
        public Vector2 LThumbstick
        {
            get { return _lThumbstick; }
            set { _lThumbstick = value; }
        }

        private Vector2 _rThumbstick;
        public Vector2 RThumbstick
        {
            get { return _rThumbstick; }
            set { _rThumbstick = value; }
        }

        private GamePadTriggers _triggers;
        public GamePadTriggers Triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }

        private Buttons _buttons;
        public Buttons Buttons
        {
            get { return _buttons; }
            set { _buttons = value; }
        }

        public override void Initialize()
        {
            _physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
        }

        public override bool IsPressed(Buttons buttons)
        {
            return false;
        }

        public override bool IsJustPressed(Buttons buttons)
        {
            // With no held-state history, just-pressed is the same as pressed, which is always
            // false.
            return IsPressed(buttons);
        }

        public override GamePadThumbSticks ThumbSticks
        {
            get
            {
                return new GamePadThumbSticks(LThumbstick, RThumbstick);
            }
        }

        public override Vector3 GetWorldVectorRelativeToCamera()
        {
            Vector3 lStick = new Vector3(LThumbstick.X, 0f, LThumbstick.Y);

            // The AI states set the stick to a direction in the world (toward the player or the next
            // waypoint), so it is not turned by the body's own orientation.
            return lStick;
        }

        public override Vector2 GetLeftThumbstickRelativeToCamera()
        {
            // Takes the direction from the body to Target, transformed by the body's orientation,
            // and keeps X and Z as the two stick axes, dropping height. The result is not
            // normalized, so its length grows with distance.
            Vector3 lStick = Target - _physicsBody.Position;
            lStick = Vector3.Transform(lStick, _physicsBody.Orientation);

            return new Vector2(lStick.X,lStick.Z);
        }
    }
}
