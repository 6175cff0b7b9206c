/*
 * Holds tuning values for jumping, running, the avatar, projectiles and the camera as public
 * static fields. They are not readonly, so every reader shares one copy, and any code can change a
 * value at runtime.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo
{
    public static class PlayerStatSheet
    {
        /// <summary>
        /// Force of the character's jump.
        /// </summary>
        public static float JumpForce = 70f;
        /// <summary>
        /// Wall jump forces are separate from JumpForce, so changing the ground jump leaves wall
        /// jumps as they are.
        /// </summary>
        public static float WallJumpForce = 8f;
        public static float HorizontalWallJumpForce = 8.5f;
        /// <summary>
        /// Speed of the character.
        /// </summary>
        public static float RunMovementSpeed = 400f;
        public static float WallShimyMoveSpeed = 300;
        public static float InAirSideMoveSpeed = 3;
        public static float AvatarWidth = 0.5f;
        public static float AvatarMass = 10;
        public static float ProjectileSpeed = 20f;
        public static int HorizontalWallRunTime = 800;
        
        /// <summary>
        /// The camera speeds are kept here with the player values; automatic horizontal camera
        /// movement starts at 0.
        /// </summary>
        public static int CameraManualMoveSpeed = 3;
        public static float CameraHorizontalAutomaticMoveSpeed = 0;
        public static float CameraHorizontalInAirMoveSpeed = 1;
        
    }
}
