/*
 * Names the character animations that movement states request, such as FrontFlip for jumps.
 */
using Microsoft.Xna.Framework;

public enum AnimationType
{
    None,
    Walk,
    Jump,
    FrontFlip,
    Run,
    Grab,
    Climb,
    WallRunL,
    WallRunR,
    WallRunVertical,
    Fall,
    Idle,
    Landing,
    RollForward,
    Rotate,
    WallSlide
}
