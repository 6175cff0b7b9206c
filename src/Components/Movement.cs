/*
 * Holds a per-entity table of movement controllers keyed by MovementControllerType, so movement
 * states can fetch the controller that matches their mode. Instances come only from the two
 * factory methods. These fill the table with controllers bound to the owning entity: the player
 * gets seven kinds, a guard only Limbo, Ground and Air.
 */
using System.Collections.Generic;
using ZenreZo.MovementControllers;

namespace ZenreZo.Components
{
    public class Movement : Component
    {
        private readonly Dictionary<MovementControllerType, MovementController> _movementControllers;

        /// <summary>
        /// Private, so a Movement always comes from a factory that has filled the controller table.
        /// </summary>
        private Movement()
        {
            _movementControllers = new Dictionary<MovementControllerType, MovementController>();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type the factory did not add, for example
        /// HorizontalWallRun on a guard; call HasMovementController first when unsure.
        /// </summary>
        public MovementController GetMovementController(MovementControllerType type)
        {
            return _movementControllers[type];
        }

        public bool HasMovementController(MovementControllerType type)
        {
            return _movementControllers.ContainsKey(type);
        }

        public static Movement PlayerMovement(Entity owner)
        {
            var movementComponent = new Movement();
            movementComponent._movementControllers.Add(
                MovementControllerType.None, new ZeroMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.Limbo, new LimboMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.Ground, new GroundMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.Air, new AirMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.Hanging, new HangingMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.HorizontalWallRun, new HorizontalWallRunMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.VerticalWallRun, new VerticalWallRunMovementController(owner));
            return movementComponent;
        }

        /// <summary>
        /// Guards get no None, Hanging or wall-run controllers, so any state that asks a guard for
        /// one of those fails in GetMovementController.
        /// </summary>
        public static Movement GuardMovement(Entity owner)
        {
            var movementComponent = new Movement();
            movementComponent._movementControllers.Add(
                MovementControllerType.Limbo, new LimboMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.Ground, new GroundMovementController(owner));
            movementComponent._movementControllers.Add(
                MovementControllerType.Air, new AirMovementController(owner));
            return movementComponent;
        }

    }
}
