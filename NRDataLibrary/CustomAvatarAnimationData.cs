/*
 * A custom avatar animation as stored in content: bone keyframes (bone index, time and the bone's
 * transform at that time) and expression keyframes, over the animation's length.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationData
    {
        public string Name { get; set; }
        public TimeSpan Length { get; set; }
        public List<Keyframe> Keyframes { get; set; }
        public List<ExpressionKeyframe> ExpressionKeyframes { get; set; }
    }

    public class Keyframe
    {
        public int Bone { get; set; }
        public TimeSpan Time { get; set; }
        public Matrix Transform { get; set; }
    }

    public class ExpressionKeyframe
    {
        public TimeSpan Time { get; set; }
    }
}
