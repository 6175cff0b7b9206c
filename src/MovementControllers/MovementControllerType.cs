/*
 * Names movement controller kinds, from ground and air to wall runs and limbo.
 */
namespace ZenreZo.MovementControllers
{
   public enum MovementControllerType
    {
        Ground,
        Air,
        Hanging,
        HorizontalWallRun,
        VerticalWallRun,
        None,
        Limbo

    };
}
