using Microsoft.Xna.Framework;
using ZenreZo.StateMachine.MovementStates;
using ZenreZo.Components;

namespace ZenreZo.StateMachine
{
    /// <summary>
    /// Handles the Avatar Animation Coniditions and Updates
    /// Apply a StateManager State to incorporate states.
    /// </summary>
    public class MovementStateManager : StateManager
    {
        public AnimationType OverrideAnimation { get; private set; }
        public bool OverrideAnimationShouldLoop { get; private set; }
        public MovementState StatePreviousFrame { get; set; }
        private bool isTemp = false;
        private int timeToClearTempAnimation;

        /// <summary>
        /// Overrides the "MovementState" for forced animation.
        /// </summary>
        /// <param name="animation"></param>
        /// <param name="shouldLoop"></param>
        public void AnimationOverride(AnimationType animation, bool shouldLoop)
        {
            //Clears and overrides animation.
            OverrideAnimation = animation;
            OverrideAnimationShouldLoop = shouldLoop;
            isTemp = false;

            timeToClearTempAnimation = OwnerEntity.GetComponent<Components.Avatar>().GetAnimationLength(animation);
        }

        /// <summary>
        /// Overrides the animation only for the length of that animation.
        /// Use for a single animation.
        /// </summary>
        /// <param name="animation"></param>
        public void TempAnimationOverride(AnimationType animation)
        {
            AnimationOverride(animation, true);
            isTemp = true;
        }

        /// <summary>
        /// Clears the override
        /// </summary>
        public void ClearOverride()
        {
            OverrideAnimation = AnimationType.None;
            isTemp = false;
        }

        /// <summary>
        /// Overrides the Update of State Manager to include the temporary
        /// AnimationOverride logic.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            //Only do AnimationOverrides when called, clears otherwise.
            if (isTemp)
            {
                if (timeToClearTempAnimation > 0)
                    timeToClearTempAnimation -= gameTime.ElapsedGameTime.Milliseconds;
                else ClearOverride();
            }
            
            base.Update(gameTime);
        }
    }
}
