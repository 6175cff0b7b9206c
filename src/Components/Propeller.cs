/*
 * Pushes a physics body along a fixed velocity every update and can keep a display model placed on
 * that body. Speed and Direction are multiplied only when one of them changes, and the product is
 * reused each frame. Initialize must run before the first Update so that the body has been looked
 * up.
 */
using BEPUphysics;
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    /// <summary>
    /// Moves an object with physics enabled.
    /// </summary>
    public class Propeller : Component
    {
        private PhysicsBody physicsBody;
        private DisplayModel model;

        private float _speed;
        public float Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                _moveSpeedAndDirection = Speed * Direction;
            }
        }
        private Vector3 _direction;
        public Vector3 Direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                _moveSpeedAndDirection = Direction * Speed;
            }
        }

        /// <summary>
        /// Holds Speed times Direction; Direction is not normalized, so direction (0,0,2) with
        /// speed 3 gives (0,0,6).
        /// </summary>
        private Vector3 _moveSpeedAndDirection;

        /// <summary>
        /// Whether gravity should be disabled for movement.
        /// </summary>
        private bool disableGravity;

        public Propeller( Vector3 direction, float speed, bool disableGravity = false )
        {
            // Direction is set first, while Speed is still 0, so the product is briefly zero;
            // setting Speed on the next line makes it correct.
            Direction = direction;
            Speed = speed;
            this.disableGravity = disableGravity;
        }

        public Propeller( Vector3 direction, float speed, DisplayModel model, bool disableGravity = false )
            : this( direction, speed, disableGravity )
        {
            this.model = model;
        }

        public override void Initialize()
        {
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();

            // Gravity is only switched off here; this class never turns it back on.
            if ( disableGravity ) physicsBody.IsAffectedByGravity = false;
        }

        public override void Update( GameTime gameTime )
        {
            physicsBody.Move( _moveSpeedAndDirection );

            if ( model != null ) model.Transform.Position = physicsBody.Position;

            base.Update( gameTime );
        }

        public void StopMovement()
        {
            // Direction is kept, so giving Speed a new value later resumes motion along the same
            // direction.
            Speed = 0f;
        }
    }
}
