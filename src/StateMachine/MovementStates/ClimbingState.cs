/*
 * Pulls a hanging character up onto a ledge. The constructor turns gravity off, uses the climb
 * animation's length as the duration, and raycasts down just ahead of the character to find where
 * it will stand. Each update counts the remaining time down and moves a camera override from the
 * body's position toward that target. When time runs out, it moves the body to the target, clears
 * the override, plays idle, restores gravity and switches to GroundState. If the raycast missed,
 * the first update returns to HangingState instead.
 */
using BEPUphysics;
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.MovementControllers;

namespace ZenreZo.StateMachine.MovementStates
{
    public class ClimbingState : MovementState
    {
        private int totalClimbTime;
        private int timeLeftToClimb;

        private Vector3 positionAfterClimb;

        private bool canClimb = true;

        private SmartChaseCamera cameraController;

        private static AnimationType climbAnimation = AnimationType.Climb;

        public ClimbingState(StateManager manager)
            : base(manager)
        {
            // The ownerEntity cast means the owner must be a Character with a camera.
            physicsBody = ownerEntity.GetComponent<PhysicsBody>();
            cameraController = ((Character)ownerEntity).Camera.GetComponent<SmartChaseCamera>();

            movementController = movementComponent.GetMovementController(MovementControllerType.Hanging);
            physicsBody.IsAffectedByGravity = false;

            animation = climbAnimation;
            // Both counters hold the animation length and are compared against elapsed
            // milliseconds below.
            timeLeftToClimb = totalClimbTime = avatar.GetAnimationLength(animation);

            MovementType = MovementStateType.None; 
            LoopAnimation = false;
            // A miss is only recorded here and is acted on in the first update.
            if (!SetPositionAfterClimb()) canClimb = false;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (canClimb == false)
            {
                StateManager.CurrentState = new HangingState(StateManager, EnvironmentAwarenessController.Directions.Front);
                return;
            }

            if (timeLeftToClimb > 0)
            {
                // Milliseconds is only the 0 to 999 millisecond part of the elapsed TimeSpan, and
                // the counter may go below zero.
                timeLeftToClimb -= gameTime.ElapsedGameTime.Milliseconds;
                // The factor falls from 1 at the body position to 0 at the target. With a total of
                // 1000 and 250 left, the camera is 75% of the way to the target. The float cast
                // avoids integer division, and a zero total skips straight to the else branch.
                if (cameraController != null)
                    cameraController.OverridePlayerPosition(Vector3.Lerp(positionAfterClimb, physicsBody.Position,
                                                                         (float) timeLeftToClimb/totalClimbTime));
            }
            else
            {
                UpdatePositionAfterAnimationUpdate();
                animation = AnimationType.Idle;
                avatar.PlayAnimationWithoutBlend(animation, LoopAnimation, resetAnimationIfPlaying);

                physicsBody.IsAffectedByGravity = true;
                StateManager.CurrentState = new GroundState(StateManager);
            }

            base.OnUpdate(gameTime);
        }


        void UpdatePositionAfterAnimationUpdate()
        {
            physicsBody.Position = positionAfterClimb;
            if (cameraController != null) cameraController.RemoveOverridePosition();
        }

        bool SetPositionAfterClimb()
        {
            // The current position stays as the fallback if the ray misses.
            positionAfterClimb = physicsBody.Position;

            // The probe starts half a height up and one and a half widths forward. For example,
            // HalfHeight 1 and Width 0.5 give a point 1 up and 0.75 ahead.
            Vector3 posForward = physicsBody.Position + Vector3.Up * physicsBody.HalfHeight;
            posForward += physicsBody.Orientation.Forward * (physicsBody.Width + physicsBody.HalfWidth);
            Ray ray = new Ray(posForward, Vector3.Down * physicsBody.HalfHeight);


            RayCastResult rayCastResult;
            // Only hits on the building collision group count as a ledge.
            if (RaycastFilter.FilterRaycastByGroup(ray, 3, CollisionGroupManager.Instance.BuildingCollisionGroup, out rayCastResult))
            {
                // The body's center ends up half its height above the hit surface.
                positionAfterClimb = rayCastResult.HitData.Location + Vector3.Up*physicsBody.HalfHeight;
                return true;
            }
            return false;
        }
    }
}
