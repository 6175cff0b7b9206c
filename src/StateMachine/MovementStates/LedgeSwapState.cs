/*
 * Moves a hanging character around a ledge corner to the left or right. The constructor finds the
 * landing spot by raycast and turns off gravity. Updates wait out the roll animation, then place
 * and turn the body and return to HangingState, or return at once if no spot was found.
 */
using Microsoft.Xna.Framework;
using BEPUphysics;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Components;
using ZenreZo.MovementControllers;

namespace ZenreZo.StateMachine.MovementStates
{
    class LedgeSwapState : MovementState
    {
        /// <summary>
        /// Both directions use the same roll animation.
        /// </summary>
        private static AnimationType swapToRightAnimation = AnimationType.RollForward;
        private static AnimationType swapToLeftAnimation = AnimationType.RollForward;

        int timeLeftToSwap;
        bool canSwap = true;
        Vector3 positionAfterSwap;
        Matrix orientationAfterSwap;
        public LedgeSwapState(StateManager manager, bool isGoingRight)
            : base(manager)
        {
            physicsBody = ownerEntity.GetComponent<PhysicsBody>();
            movementController = new ZeroMovementController(ownerEntity);
            physicsBody.IsAffectedByGravity = false;

            animation = isGoingRight ? swapToRightAnimation : swapToLeftAnimation;
            // The countdown starts at the animation length and each frame subtracts that frame's
            // ElapsedGameTime milliseconds.
            timeLeftToSwap = avatar.GetAnimationLength(animation);
            MovementType = MovementStateType.None;

            // A failed raycast is only recorded here; the switch back to hanging happens on the
            // first update.
            if (!SetPositionAfterSwap(isGoingRight))
                canSwap = false;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (!canSwap)
            {
                StateManager.CurrentState = new HangingState(StateManager, EnvironmentAwarenessController.Directions.Front);
                return;
            }
            if (timeLeftToSwap > 0)
            {
                timeLeftToSwap -= gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                // Position and orientation are applied together when the countdown ends, and
                // gravity is restored before handing over to the hanging state.
                physicsBody.Position = positionAfterSwap;
                physicsBody.IsAffectedByGravity = true;
                physicsBody.Orientation = orientationAfterSwap;
                StateManager.CurrentState = new HangingState(StateManager,
                    EnvironmentAwarenessController.Directions.Front);
            }

            base.OnUpdate(gameTime);
        }

        private bool SetPositionAfterSwap(bool isGoingRight)
        {
            positionAfterSwap = physicsBody.Position;

            // The ray starts at head height, 1.5 body widths ahead of the body. It is then shifted
            // Width plus 1 toward the chosen side and points back the other way, so it can hit the
            // wall around the corner side-on.
            Vector3 rayOrigin = physicsBody.Position + environmentAwarenessController.HeadOffset +
                                physicsBody.Orientation.Forward*(physicsBody.Width + physicsBody.HalfWidth);
            Vector3 rayDirection = isGoingRight ? physicsBody.Orientation.Left : physicsBody.Orientation.Right;

            rayOrigin = rayOrigin +
                        (isGoingRight ? physicsBody.Orientation.Right : physicsBody.Orientation.Left)*
                        (physicsBody.Width + 1);

            Ray ray = new Ray(rayOrigin, rayDirection);
            RayCastResult result;
            // Only building geometry within 5 units counts.
            if (RaycastFilter.FilterRaycastByGroup(ray, 5f, CollisionGroupManager.Instance.BuildingCollisionGroup, out result))
            {
                // Steps back from the hit point by half a width against the ray and removes the
                // head offset, so the body centre sits beside the new face at hanging height; the
                // new orientation faces along the ray, toward that face.
                positionAfterSwap = result.HitData.Location + -rayDirection*
                                    (physicsBody.HalfWidth) 
                                    - environmentAwarenessController.HeadOffset;

                orientationAfterSwap = Matrix.CreateWorld(physicsBody.Position, rayDirection, Vector3.Up);

                return true;
            }
            return false;

        }
    }
}
