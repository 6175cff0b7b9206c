/*
 * Moves a projectile model from its firer toward the firee and deals damage on contact. SetTarget
 * captures both positions once, together with a lead offset based on the target's facing and how
 * far its left stick is pushed. Update then steps the model and checks its distance to every
 * connected player. A hit deals 1 damage, removes the model from drawing and adds this arrow to
 * the ProjectileManager's DeletedProjectiles; an arrow that reaches its aim point is removed the
 * same way.
 */
using System;
using System.Collections.Generic;
using BEPUphysics.Entities.Prefabs;
using Microsoft.Xna.Framework;
using ZenreZo.Components.InputControllers;

namespace ZenreZo.Components
{
    public class Arrow : Component
    {
        private readonly ProjectileManager _projectileManager;

        public DisplayModel ProjectileModel;

        public NRDataLibrary.Transform Target;

        public float MovementSpeed;

        public float RotationSpeed;

        /// <summary>
        /// These values are captured once in SetTarget and never refreshed, so the flight path is
        /// fixed at firing time.
        /// </summary>
        private Vector3 _firingPosition;
        private Vector3 _targetPosition;
        private Vector3 _targetOrientation;
        private InputController _inputController;
        private float _inputForce;
        private float _speed;


        public Arrow(
            ProjectileManager pm, string displayModelLocation, Character firer, Character firee)
        {
            _projectileManager = pm;

            ProjectileModel = new DisplayModel(new BaseModel(displayModelLocation))
            {
                Transform =
                {
                    Scale = new Vector3(0.5f, 0.5f, 0.5f)
                }
            };

            SetTarget(firer, firee);
        }

        public void Load(Vector3 enemyPosition)
        {
        }

        public override void Update(GameTime gameTime)
        {
            var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            SeekTarget(dt);

            // collision that rendered at a no return point seemingly inbetween two targets
            // this fix still allows the arrows to fly slightly-early-homing-arrow trajectories away from their target
            DetectHit();
        }

        /// <summary>
        /// The aim point is cached, so desiredVelocity, from the arrow to it, points the same way
        /// every frame. The arrow therefore flies in a straight line at
        /// PlayerStatSheet.ProjectileSpeed units per second, does not follow a target that moves
        /// after firing, and stops at the aim point.
        /// </summary>
        public void SeekTarget(float dt)
        {
            // Target vector that points away from the target's direction
            var targetVector = _targetOrientation*_speed;

            // If blocking, aim at the target. Otherwise, aim in front of player based on direction
            var targetPosition = Vector3.Add(_targetPosition, targetVector);
            Vector3 desiredVelocity;

            // If the player is low on thumbstick input, aim directly at the player
            if (_inputForce <= 0.4)
            {
                Vector3.Subtract(ref _targetPosition, ref ProjectileModel.Transform.Position, out desiredVelocity);
            }
            else
            {
                Vector3.Subtract(ref targetPosition, ref ProjectileModel.Transform.Position, out desiredVelocity);
            }


            Vector3 step;
            Vector3.Normalize(ref desiredVelocity, out step);

            Vector3.Multiply(ref step, dt*PlayerStatSheet.ProjectileSpeed, out step);

            // Tranform the arrows ray cast toward a the last known target point.
            if (desiredVelocity.LengthSquared() > step.LengthSquared())
            {
                ProjectileModel.Transform.Position += step;
            }
            else
            {
                ProjectileModel.Transform.Position += desiredVelocity;
                Game1.Instance.DrawManager.Remove(ProjectileModel);
                _projectileManager.DeletedProjectiles.Add(this);
            }
        }

        public void SetTarget(Character firer, Character firee)
        {
            // Cache the firing position.
            _firingPosition = firer.PhysicsBody.Position;
            // The arrow starts one unit above the firer's physics body position.
            _firingPosition.Y += 1; /* HACK */

            // Start at the firing position
            ProjectileModel.Transform.Position = _firingPosition;

            _targetPosition = firee.PhysicsBody.Position;
            _targetOrientation = firee.PhysicsBody.Orientation.Forward;
            _inputController = firee.GetComponent<InputController>();
            _inputForce = _inputController == null ? 0 : _inputController.ThumbSticks.Left.Length();
            // Lerp from 0 with amount 0.15 is 0.15 times the end value, so _speed =
            // RunMovementSpeed * _inputForce * 0.01125. When the firee has no InputController,
            // _inputForce is 0 and there is no lead.
            _speed = MathHelper.Lerp(0.0f, PlayerStatSheet.RunMovementSpeed*_inputForce*0.075f, 0.15f);
        }

        public void DetectHit()
        {
            // Loop through all connected player's so that we can detect the targets projectile collisions
            foreach (Player player in Game1.Instance.ConnectedPlayers)
            {
                // If the player or its character doesnt exist, dont evaluate them
                if (player == null || player.Character == null)
                    continue;

                // Made the detection more of a raycast detection instead of a physXbox detection
                // nothing should assume a "shell" so, using BEPU's collision systems would have made a large collider
                if (Vector3.Distance(ProjectileModel.Transform.Position, player.Character.PhysicsBody.Position) < 1.0f)
                {
                    player.Character.GetComponent<Health>().DamageHealth(1);
                    Game1.Instance.DrawManager.Remove(ProjectileModel);
                    _projectileManager.DeletedProjectiles.Add(this);
                    break;
                }
            }
        }
    }
}
