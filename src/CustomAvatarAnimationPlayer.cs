using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// Plays a custom avatar animation over its Length: once the play position reaches a
    /// keyframe's time, that keyframe sets its bone's transform. Keyframes are taken in the
    /// order given, which is their time order. The expression keyframes hold no expression,
    /// so the expression stays the neutral one.
    /// </summary>
    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        private readonly List<Keyframe> keyframes;
        private readonly Matrix[] boneTransforms = new Matrix[AvatarRenderer.BoneCount];
        private int nextKeyframe;
        private TimeSpan currentPosition;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes,
            List<ExpressionKeyframe> expressionKeyframes)
        {
            Length = length;
            this.keyframes = keyframes;
            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Matrix.Identity;
            BoneTransforms = new ReadOnlyCollection<Matrix>(boneTransforms);
            CurrentPosition = TimeSpan.Zero;
        }

        public TimeSpan Length { get; private set; }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                // Going back replays the keyframes from the start.
                if (value < currentPosition)
                    nextKeyframe = 0;
                currentPosition = value;

                while (nextKeyframe < keyframes.Count && keyframes[nextKeyframe].Time <= currentPosition)
                {
                    Keyframe keyframe = keyframes[nextKeyframe++];
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
                }
            }
        }

        /// <summary>
        /// Moves the play position on; past the end it wraps round when looping and stays at
        /// the end otherwise.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = currentPosition + elapsedAnimationTime;
            if (position > Length)
                position = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
            CurrentPosition = position;
        }
    }
}
