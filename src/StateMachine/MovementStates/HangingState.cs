/*
 * Movement state for hanging from a ledge. The constructor switches to the hanging movement
 * controller, turns gravity off, and adds 5 energy if the owner has an Energy component. It also
 * shows a popup prompt, and the climb part of that prompt appears only when a raycast finds
 * building geometry above and ahead. Each update turns the body toward the wall on the ledge's
 * side. Then a jump press moves to ClimbingState, a B press drops to FallingState, and otherwise
 * the base update runs. Both exits remove the prompt using the same text it was shown with.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;
using ZenreZo.ControllerLayouts;
using ZenreZo.MovementControllers;
using BEPUphysics;
using BEPUphysics.Collidables;
using BEPUphysics.CollisionTests;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.PositionUpdating;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.StateMachine.MovementStates
{
    public class HangingState : MovementState
    {
        Components.EnvironmentAwarenessController.Directions ledgeDirection;
        AnimationType hangWallAnimation = AnimationType.Grab;
        AnimationType hangNoWallAnimation = AnimationType.Grab;
        string displayText;

        public HangingState(StateManager manager, Components.EnvironmentAwarenessController.Directions ledgeDirection)
            : base(manager)
        {
            movementController = movementComponent.GetMovementController(ZenreZo.MovementControllers.MovementControllerType.Hanging);
            physicsBody.IsAffectedByGravity = false;
            animation = hangWallAnimation;
            LoopAnimation = false;
            this.ledgeDirection = ledgeDirection;

            Energy playerEnergyComponent = ownerEntity.GetComponent<Energy>();
            if (playerEnergyComponent != null)
                playerEnergyComponent.Increment(5);
            
            string jumpImage;
            PopupButton.GetButtonTexture("Jump", out jumpImage);
            string dropImage;
            PopupButton.GetButtonTexture("Drop", out dropImage);
            displayText = "";
            
            if (CanClimb())
                displayText = "[[" + jumpImage + "]] Climb ";

            // Drop is always offered; on a climbable ledge the text reads "[[jumpImage]] Climb
            // [[dropImage]] Drop", with the images filled in.
            displayText = displayText + "[["+dropImage+"]] Drop";
            PopupButton.DisplayText(displayText);
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (ledgeDirection == Components.EnvironmentAwarenessController.Directions.Front)
            {
                if (environmentAwarenessController.HasWallInFront)
                {
                    // Facing is the reversed wall normal, so the body looks into the wall. The
                    // head-level ray is used only when no wall is found at body height, and that
                    // case selects hangNoWallAnimation.
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.ForwardWall.HitData.Normal, Vector3.Up);
                    animation = hangWallAnimation;
                }
                else if (environmentAwarenessController.HasWallInFrontOfHead)
                {
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.HeadForwardWall.HitData.Normal, Vector3.Up);
                    animation = hangNoWallAnimation;
                }
            }
            else if (ledgeDirection == Components.EnvironmentAwarenessController.Directions.FrontLeft)
            {
                if (environmentAwarenessController.HasWallOnForwardLeft)
                {
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.FrontLeftWall.HitData.Normal, Vector3.Up);
                    animation = hangWallAnimation;
                }
                else if (environmentAwarenessController.HasWallInFrontOfHeadLeft)
                {
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.HeadForwardWallLeft.HitData.Normal, Vector3.Up);
                    animation = hangNoWallAnimation;
                }
            }
            else if (ledgeDirection == Components.EnvironmentAwarenessController.Directions.FrontRight)
            {
                if (environmentAwarenessController.HasWallOnForwardRight)
                {
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.FrontRightWall.HitData.Normal, Vector3.Up);
                    animation = hangWallAnimation;
                }
                else if (environmentAwarenessController.HasWallInFrontOfHeadRight)
                {
                    physicsBody.Orientation = Matrix.CreateWorld(physicsBody.Position, -environmentAwarenessController.HeadForwardWallRight.HitData.Normal, Vector3.Up);
                    animation = hangNoWallAnimation;
                }
            }

            // Jump comes from the controller's layout, while drop is fixed to B. Because these are
            // else-if checks, only one exit happens per frame, and the base update is skipped on a
            // frame that exits.
            if (inputController.IsJustPressed(inputController.Layout.GetButton(ActionButtons.jump)))
            {
                Climb();
            }
            else if (inputController.IsJustPressed(Buttons.B))
            {
                Drop();
            }
            else
            {
                base.OnUpdate(gameTime);
            }
        }

        private void Climb()
        {
            PopupButton.RemoveButton(displayText);
            // Climbing leaves gravity off; only Drop turns it back on.
            this.StateManager.CurrentState = new ClimbingState(this.StateManager);
        }

        private void CornerSlide(float dt)
        {
            // The probe distance is one shimmy step, e.g. speed 2 and dt 0.016 give 0.032. A
            // missing wall on the right is tested first and swaps with true; a missing wall on the
            // left swaps with false.
            float distance = PlayerStatSheet.WallShimyMoveSpeed * dt;
            if (!environmentAwarenessController.HasWallInFrontOnRight(distance))
                this.StateManager.CurrentState = new LedgeSwapState(this.StateManager, true);
            else if (!environmentAwarenessController.HasWallInFrontOnLeft(distance))
                this.StateManager.CurrentState = new LedgeSwapState(this.StateManager, false);
        }

        private bool CanClimb()
        {
            Matrix orientation = physicsBody.Orientation;
            // The probe starts at the top of the body and one and a half widths forward, e.g.
            // width 1 puts it 1.5 ahead of the centre.
            Vector3 point = physicsBody.Position + Vector3.Up * physicsBody.HalfHeight;
            point += orientation.Forward * (physicsBody.Width + physicsBody.HalfWidth);

            RayCastResult raycastresult;
            Ray ray = new Ray(point, Vector3.Down * physicsBody.HalfHeight);

            // The ray points down from the probe; FilterRaycastByGroup is given 3 as the distance
            // and counts only hits in the building collision group.
            return RaycastFilter.FilterRaycastByGroup(ray, 3f, CollisionGroupManager.Instance.BuildingCollisionGroup, out raycastresult);
        }

        private void Drop()
        {
            PopupButton.RemoveButton(displayText);
            // Gravity was turned off when the state was entered and is turned back on here before
            // falling. After the state change, the awareness controller's LedgeGrabCD is set to
            // 250.
            physicsBody.IsAffectedByGravity = true;
            this.StateManager.CurrentState = new FallingState(this.StateManager);
            environmentAwarenessController.LedgeGrabCD = 250;
        }
    }
}
