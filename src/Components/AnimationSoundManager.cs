using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Avatar;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Components
{
    class AnimationSoundManager : Component
    {

        /// <summary>
        /// Hold which Avatar this sound manager is for.
        /// </summary>
        Avatar avatar;

        AnimationType previousAnimation;
        Dictionary<AnimationType, string> animationToClip;
        static HashSet<string> allClips = new HashSet<string>();

        public AnimationSoundManager(Avatar owner)
        {
            avatar = owner;
            previousAnimation = AnimationType.None;
            LoadAnimationToClip();
        }

        /// <summary>
        /// Sound Managers only need to track the animations and adjust accordingly.
        /// </summary>
        /// <param name="gameTime">Game Time.</param>
        public override void Update(GameTime gameTime)
        {
            if(avatar.CurrentAnimation == previousAnimation)
            {
                //If still playing same animation there is nothing this frame so far.
            }
            else
            {
                //if new animation.
                //if old animation had sound, stop it.
                if (animationToClip.ContainsKey(previousAnimation))
                {
                    AudioController.StopClip(animationToClip[previousAnimation]);
                }
                //if new animation has sound, start it.
                if (animationToClip.ContainsKey(avatar.CurrentAnimation))
                {
                    bool loop = false;
                    if (avatar.CurrentAnimation == AnimationType.Run || avatar.CurrentAnimation == AnimationType.WallSlide)
                    {
                        loop = true;//for some reason run and wallslide look like they need their sounds to loop.
                    }
                    AudioController.PlayClip(animationToClip[avatar.CurrentAnimation], loop);
                }
                //either way keep note of this new animation as the one just played.
                previousAnimation = avatar.CurrentAnimation;
            }
        }

        /// <summary>
        /// Stops all sounds.
        /// </summary>
        public static void StopAllSounds()
        {
            foreach(string clipString in allClips)
            {
                AudioController.StopClip(clipString);
            }
        }

        private void LoadAnimationToClip()
        {
            animationToClip = new Dictionary<AnimationType, string>();

            animationToClip.Add(AnimationType.Run, "Running");
            if (avatar.Description.BodyType == AvatarBodyType.Female)
            {
                animationToClip.Add(AnimationType.Jump, "FemaleJump");
            }
            else
            {
                animationToClip.Add(AnimationType.Jump, "Jump");
            }
            animationToClip.Add(AnimationType.Landing, "Landing");
            animationToClip.Add(AnimationType.Grab, "LedgeGrab");
            animationToClip.Add(AnimationType.FrontFlip, "DoubleJump");
            animationToClip.Add(AnimationType.WallSlide, "WallSlide");

            //load sounds
            foreach(string clipString in animationToClip.Values)
            {
                Game1.Instance.Content.Load<SoundEffect>("Sounds/"+clipString);
                allClips.Add(clipString);
            }
        }
    }
}
