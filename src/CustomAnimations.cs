/*
 * Loads one custom avatar animation asset per AnimationType value, then builds playable animation
 * objects from them in enumeration order.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using CustomAvatarAnimation;

namespace ZenreZo
{
    static class CustomAnimations
    {
        private static Dictionary<AnimationType, CustomAvatarAnimationData> models;

        /// <summary>
        /// Loads all custom animation models at the start of the game
        /// </summary>
        /// <param name="contentManager">the main content manager - this.Content</param>
        public static void LoadAnimations(ContentManager contentManager)
        {
            models = new Dictionary<AnimationType, CustomAvatarAnimationData>();
           
            foreach (AnimationType animation in Extensions.GetEnumValues(typeof(AnimationType)))
            {
                string name = animation.ToString();
                if (name == "None") continue;

                // Each asset path is the Animations folder plus the member name; a missing asset
                // makes Load throw.
                models[animation] = contentManager.Load<CustomAvatarAnimationData>(path+animation.ToString());
            }
        }

        /// <summary>
        /// Returns a list of all custom animations 
        /// </summary>
        /// <returns>list of all custom animations</returns>
        public static IAvatarAnimation[] GetAnimations()
        {
            // The length is the fixed count of 20, not the enum size, so more values would
            // overflow it; LoadAnimations must have run first or models is null.
            IAvatarAnimation[] animations = new IAvatarAnimation[numOfAnimations];

            int count = 0;
            foreach(AnimationType animation in Extensions.GetEnumValues(typeof(AnimationType)))
            {
                string name = animation.ToString();

                CustomAvatarAnimationData data;
                if (name == "None")
                {
                    // None still takes a slot, left null, so each index matches the value's
                    // position in the enumeration.
                    count++;
                    continue;
                }

                data = models[animation];
                animations[count++] = new CustomAvatarAnimationPlayer(data.Name, data.Length, data.Keyframes, data.ExpressionKeyframes);                            
            }
            return animations;
        }

        private static int numOfAnimations = 20;
        private static string path  = @"Animations\";
    }
}
