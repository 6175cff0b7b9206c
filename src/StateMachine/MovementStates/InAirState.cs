/*
 * Shared base for airborne movement states. The constructor turns gravity on, switches to the air
 * movement controller, and notes whether hanging and horizontal wall-run controllers exist. Each
 * update tests exits in priority order and takes only the first that applies: landing, ledge grab,
 * wall run, wall jump, then wall slide. It then places the drop shadow by raycasting down to
 * buildings and runs the base update.
 */
using System;
using Microsoft.Xna.Framework;
using ZenreZo.Abilities;
using ZenreZo.Components;
using static ZenreZo.Components.EnvironmentAwarenessController;
using ZenreZo.ControllerLayouts;
using ZenreZo.MovementControllers;
using ZenreZo.Utility;
using BEPUphysics;

namespace ZenreZo.StateMachine.MovementStates
{
    public abstract class InAirState : MovementState
    {
        protected AirMovementController airMovementController;
        protected bool hasHangingState;
        protected bool hasWallRunState;
        private CollisionGroupManager collisionGroupManager;

        protected static AnimationType doubleJumpAnimation = AnimationType.FrontFlip;
        protected static AnimationType glidingAnimation = AnimationType.Walk;
        protected static AnimationType wallJumpAnimation = AnimationType.FrontFlip;

        private Directions ledgeDir;

        public InAirState(StateManager manager)
            : base(manager)
        {
            physicsBody.IsAffectedByGravity = true;
            movementController = movementComponent.GetMovementController(MovementControllerType.Air);
            movementController.Init();
            airMovementController = movementController as AirMovementController;
            MovementType = MovementStateType.Air;
            // Ledge grabs and wall runs are tried only when these controllers exist, so entities
            // without them never enter those states.
            hasHangingState = movementComponent.HasMovementController(MovementControllerType.Hanging);
            hasWallRunState = movementComponent.HasMovementController(MovementControllerType.HorizontalWallRun);
            collisionGroupManager = CollisionGroupManager.Instance;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            // Check for change in movement State
            if (environmentAwarenessController.IsGrounded && physicsBody.Velocity.Y <= .001)
            {
                // Landing needs ground contact and no meaningful upward speed, so brushing the
                // ground while still rising does not end the air state.
                StateManager.CurrentState = new GroundState(StateManager);
                float VerticalStick = inputController.GetLeftThumbstickRelativeToCamera().Y;
                // The landing animation is forced only on a hard landing, falling faster than 10
                // downward with the stick exactly centred.
                if (VerticalStick == 0 && physicsBody.Velocity.Y < -10)
                    ((MovementStateManager)StateManager).TempAnimationOverride(AnimationType.Landing);
            }
            else if (hasHangingState && environmentAwarenessController.CanGrabLedge(out ledgeDir))
            {
                // Ledge grabs outrank wall runs and wall jumps, and ledgeDir carries the ledge
                // side into HangingState.
                StateManager.CurrentState = new HangingState(StateManager, ledgeDir);
            }
            else if (hasWallRunState && inputController.IsPressed(inputController.Layout.GetButton(ActionButtons.wallRun)) && environmentAwarenessController.WallRunCD <= 0
                && environmentAwarenessController.CanHorizontalWallRun && inputController.ThumbSticks.Left != Vector2.Zero)
                    StateManager.CurrentState = new HorizontalWallRunState(StateManager);
            else if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)) && environmentAwarenessController.WallJumpCD <= 0 &&
                (environmentAwarenessController.HasWallOnBack || environmentAwarenessController.HasWallInFront || environmentAwarenessController.HasWallOnLeft || environmentAwarenessController.HasWallOnRight))
                WallJump();
            else if (environmentAwarenessController.WallJumpCD <= 0 && physicsBody.Velocity.Y < 0 &&
                environmentAwarenessController.HasWallInFrontOfHead && inputController.GetLeftThumbstickRelativeToCamera().Y > 0.5f)
                StateManager.CurrentState = new SlidingState(StateManager);
            // Draw shadow relative to ground below player
            DrawShadow();
            // DrawShadow and the base update run even on frames where a transition was assigned
            // above, because this object keeps executing after CurrentState changes.
            base.OnUpdate(gameTime);
        }

        private void DrawShadow()
        {
            Color color;
            // The ray follows the body's own down axis for 30 units, and only hits in the building
            // collision group are reported.
            Ray ray = new Ray(physicsBody.Position, physicsBody.Orientation.Down);
            RayCastResult result;
            float scale;

            if (TryGetGround(ray, 30, out result))
            {
                color = Color.Red;
                Game1.Instance.DrawManager.shadowVisible = true;

                Game1.Instance.DrawManager.SetShadowPosition(result.HitData.Location + new Vector3(0, 0.05f, 0));

                // Scale is 30 minus the height above the hit, capped at 0.3. A height of 2 gives
                // 28, capped to 0.3, while 29.8 gives 0.2, so the shadow shrinks only near the
                // ray's limit.
                scale = 30 - (physicsBody.Position.Y - result.HitData.Location.Y);
                if (scale > 0.3f)
                    scale = 0.3f;

                Game1.Instance.DrawManager.SetShadowScale(scale);
            }
            else
            {
                // With no building in range, the shadow is hidden instead of being left at its
                // last position.
                Game1.Instance.DrawManager.shadowVisible = false;
                color = Color.Aqua;
            }
        }

        private bool TryGetGround(Ray ray, float dist, out RayCastResult result)
        {
            return RaycastFilter.FilterRaycastByGroup(
                ray, dist, collisionGroupManager.BuildingCollisionGroup, out result);
        }

        private void WallJump()
        {
            // Defaults to twice the facing direction when no wall is present. Walls are checked
            // back, front, left, then right, and the first present supplies the normal.
            Vector3 forwardDirection = physicsBody.Orientation.Forward * 2;
            if (environmentAwarenessController.HasWallOnBack)
            {
                forwardDirection = environmentAwarenessController.BackWall.HitData.Normal;
            }
            else if (environmentAwarenessController.HasWallInFront)
            {
                forwardDirection = environmentAwarenessController.ForwardWall.HitData.Normal;
            }
            else if (environmentAwarenessController.HasWallOnLeft)
            {
                forwardDirection = environmentAwarenessController.LeftWall.HitData.Normal;
            }
            else if (environmentAwarenessController.HasWallOnRight)
            {
                forwardDirection = environmentAwarenessController.RightWall.HitData.Normal;
            }
            // Adding Up twice tilts the jump steeply upward: a wall normal of (1,0,0) gives
            // (1,2,0), which normalises to about (0.45,0.89,0).
            Vector3 jumpForce = forwardDirection + Vector3.Up + Vector3.Up;
            jumpForce.Normalize();
            if(forwardDirection != Vector3.Zero)
                physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, forwardDirection, Vector3.Up);
            // Velocity is replaced rather than added to, so any current fall speed is discarded.
            physicsBody.Velocity = jumpForce * PlayerStatSheet.WallJumpForce;

            // This cooldown blocks further wall jumps and wall slides from this state until it
            // drops back to 0 or below.
            environmentAwarenessController.WallJumpCD = 250;

            Ability doubleJump;
            // A wall jump re-enables the double jump if the owner has that ability.
            if (ownerEntity.GetComponent<AbilityController>().Abilities.TryGetValue(typeof(DoubleJump), out doubleJump))
                ((DoubleJump)doubleJump).Reset();
            StateManager.CurrentState = new LimboJumpState(StateManager, wallJumpAnimation, avatar.GetAnimationLength(wallJumpAnimation));
        }
    }
}
