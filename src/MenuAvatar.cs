/*
 * Drives an avatar shown on a menu. The first constructor loops one animation and ignores input.
 * The second is interactive: each Update reads the gamepad, counts down the current animation and,
 * once it is nearly over, starts the next one, Run while the autopilot countdown lasts or else the
 * next step of a random sequence, then hands the current animation to the avatar. A button press
 * forces an animation and holds the random sequences off for three seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;

namespace ZenreZo
{
    public class MenuAvatar
    {
        private Avatar avatar;
        private AnimationType currentAnimation;
        private PlayerIndex playerIndex;
        private int currentInScript = 0;
        private AnimationType[] currentSequence;
        private bool isSimpleAnimation;
        private int timeLeftOnAnimation;
        /// <summary>
        /// The next animation starts once the time left falls below this value, so switches come
        /// early: for a 1000 ms animation and a value of 200, the switch comes after about 800 ms.
        /// </summary>
        private readonly int maxTimeLeftToStartNextAnim;
        /// <summary>
        /// While this is positive only Run is chosen next; it starts at one second and each button
        /// press resets it to three.
        /// </summary>
        private int timeToAutoPilot = 1000;

        public Vector3 Position { get; set; }

        public Quaternion Rotation { get; set; }

        private static readonly Random random = new Random();

        private static AnimationType[][] sequences = new[]
            {
                new [] { AnimationType.RollForward, AnimationType.Jump, AnimationType.Fall, AnimationType.Landing },
                new [] { AnimationType.Run, AnimationType.Jump, AnimationType.FrontFlip },
                new [] { AnimationType.WallRunR, AnimationType.Jump, AnimationType.Landing, AnimationType.Run },
                new [] { AnimationType.Jump, AnimationType.WallRunL,  AnimationType.FrontFlip, AnimationType.WallRunR, AnimationType.Jump, AnimationType.RollForward }
            };

        public MenuAvatar(AvatarDescription description, Vector3 position, AnimationType animation)
        {
            isSimpleAnimation = true;
            avatar = new Avatar(description);
            Position = position;
            currentAnimation = animation;
            avatar.PlayAnimation(currentAnimation, true, false, false);
        }

        public void UpdateDescription(AvatarDescription description)
        {
            avatar.UpdateDescription(description);
        }

        public MenuAvatar(AvatarDescription description, Vector3 position, int maxTimeLeftToStartNextAnim, PlayerIndex index)
        {
            isSimpleAnimation = false;
            playerIndex = index;
            avatar = new Avatar(description);
            Position = position;
            this.maxTimeLeftToStartNextAnim = maxTimeLeftToStartNextAnim;
            // This opening pair is not one of the stored sequences, so the first sequence change
            // may pick any of them.
            currentSequence = new[] {AnimationType.Landing, AnimationType.Run};
            currentAnimation = currentSequence[0];
            Rotation = Quaternion.Identity;
            ChangeAnimation(currentAnimation);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            avatar.DrawAtPosition(Position, Rotation, view, projection);
        }

        public void Update(GameTime gameTime)
        {
            avatar.Update(gameTime);
            if (isSimpleAnimation) return;
            ProcessInput();
            timeLeftOnAnimation -= gameTime.ElapsedGameTime.Milliseconds;

            if (timeToAutoPilot > 0)
            {
                timeToAutoPilot -= gameTime.ElapsedGameTime.Milliseconds;
                if (timeLeftOnAnimation < maxTimeLeftToStartNextAnim)
                    ChangeAnimation(AnimationType.Run);
            }
            else
            {
                if (timeLeftOnAnimation < maxTimeLeftToStartNextAnim)
                    ChangeAnimation(GetRandomAnimation());
            }
            avatar.PlayAnimation(currentAnimation, true, false, false);
        }

        private void ProcessInput()
        {
            GamePadState state = GamePad.GetState(playerIndex);
            // Only the first pressed button in the order A, B, LeftShoulder, RightShoulder, X, Y
            // counts, and holding it restarts its animation and the three-second hold every frame.
            if (state.Buttons.A == ButtonState.Pressed)
                ChangeAnimation(AnimationType.FrontFlip, true);
            else if (state.Buttons.B == ButtonState.Pressed)
                ChangeAnimation(AnimationType.Landing, true);
            else if (state.Buttons.LeftShoulder == ButtonState.Pressed)
                ChangeAnimation(AnimationType.WallRunR, true);
            else if (state.Buttons.RightShoulder == ButtonState.Pressed)
                ChangeAnimation(AnimationType.WallRunL, true);
            else if (state.Buttons.X == ButtonState.Pressed)
                ChangeAnimation(AnimationType.RollForward, true);
            else if (state.Buttons.Y == ButtonState.Pressed)
                ChangeAnimation(AnimationType.WallRunVertical, true);
            // Full deflection turns the avatar 0.07 radians, about 4 degrees, per frame around the
            // up axis, so turn speed follows the frame rate.
            if (state.ThumbSticks.Left.X != 0f)
                Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Up, state.ThumbSticks.Left.X * 0.07f);
        }

        private AnimationType GetRandomAnimation()
        {
            // After the last entry the index wraps to 0 of a newly chosen sequence, so that
            // sequence's first animation plays next.
            if (currentInScript < currentSequence.Length - 1)
            {
                currentInScript++;
            }
            else
            {
                currentInScript = 0;
                currentSequence = GetRandomSequence();
            }

            return currentSequence[currentInScript];
        }

        public void ChangeAnimation(AnimationType animation, bool isManualChange = false)
        {
            timeLeftOnAnimation = avatar.GetAnimationLength(animation);
            currentAnimation = animation;
            if (isManualChange)
                timeToAutoPilot = 3000;
        }

        public AnimationType[] GetRandomSequence()
        {
            AnimationType[] result;
            do
            {
                // Sequences are compared by reference; with four stored, a different one is always
                // found.
                result = sequences[random.Next(0, sequences.Length)];
            } while (result == currentSequence);
            return result;
        }

        public void Unload()
        {
            avatar.Dispose();
        }
    }
}
