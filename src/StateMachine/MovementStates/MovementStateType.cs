using System;
using System.Linq;

namespace ZenreZo.StateMachine.MovementStates
{
    /// <summary>
    /// Type of movementstate.
    /// Used to see which moving state the player is in
    /// and for determining if we can switch from our
    /// current state to a new one.
    /// </summary>
    [Flags]
    public enum MovementStateType
    {
        None = 0,
        Ground = 1 << 0,
        Air = 1 << 1,
        Hang = 1 << 2,
        HWallRun = 1 << 3,
        VWallRun = 1 << 4
    }
}
