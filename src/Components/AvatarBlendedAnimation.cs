using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Components
{
    /// <summary>
    /// Plays one avatar animation at a time. Play fades from the pose shown into the next
    /// animation over BlendTime; PlayWithoutBlending switches at once. Both start the next
    /// animation from its beginning.
    /// </summary>
    public class AvatarBlendedAnimation : IAvatarAnimation
    {
        private static readonly TimeSpan BlendTime = TimeSpan.FromMilliseconds(250);

        private IAvatarAnimation animation;
        private readonly Matrix[] boneTransforms = new Matrix[AvatarRenderer.BoneCount];

        /// <summary>
        /// The pose the blend starts from, or null when not blending.
        /// </summary>
        private Matrix[] blendFrom;
        private TimeSpan blendPosition;

        public AvatarBlendedAnimation(IAvatarAnimation animation)
        {
            this.animation = animation;
            animation.BoneTransforms.CopyTo(boneTransforms, 0);
            BoneTransforms = new ReadOnlyCollection<Matrix>(boneTransforms);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public TimeSpan Length
        {
            get { return animation.Length; }
        }

        public TimeSpan CurrentPosition
        {
            get { return animation.CurrentPosition; }
            set { animation.CurrentPosition = value; }
        }

        public AvatarExpression Expression
        {
            get { return animation.Expression; }
        }

        public void Play(IAvatarAnimation next)
        {
            blendFrom = (Matrix[])boneTransforms.Clone();
            blendPosition = TimeSpan.Zero;
            animation = next;
            animation.CurrentPosition = TimeSpan.Zero;
        }

        public void PlayWithoutBlending(IAvatarAnimation next)
        {
            blendFrom = null;
            animation = next;
            animation.CurrentPosition = TimeSpan.Zero;
            animation.BoneTransforms.CopyTo(boneTransforms, 0);
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            animation.Update(elapsedAnimationTime, loop);
            blendPosition += elapsedAnimationTime;

            if (blendFrom != null && blendPosition >= BlendTime)
                blendFrom = null;

            if (blendFrom == null)
            {
                animation.BoneTransforms.CopyTo(boneTransforms, 0);
                return;
            }

            float amount = (float)(blendPosition.TotalMilliseconds / BlendTime.TotalMilliseconds);
            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Blend(blendFrom[i], animation.BoneTransforms[i], amount);
        }

        /// <summary>
        /// Turns and moves a bone transform the given part of the way from one to the other.
        /// </summary>
        private static Matrix Blend(Matrix from, Matrix to, float amount)
        {
            Vector3 scale, fromTranslation, toTranslation;
            Quaternion fromRotation, toRotation;
            from.Decompose(out scale, out fromRotation, out fromTranslation);
            to.Decompose(out scale, out toRotation, out toTranslation);
            return Matrix.CreateFromQuaternion(Quaternion.Slerp(fromRotation, toRotation, amount))
                * Matrix.CreateTranslation(Vector3.Lerp(fromTranslation, toTranslation, amount));
        }
    }
}
