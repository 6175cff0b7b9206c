/*
 * Third-person camera that rebuilds its position every Update. It takes a fixed offset (0, 1.8,
 * 7), turns it by a yaw that builds up from the right thumbstick, places it at the player (or an
 * overridden point) and raises it by height. While line of sight is blocked, it then pulls the
 * camera toward the player and writes a look-at view into the camera. Line of sight counts as
 * clear if any of four points 0.5 units around the player can be reached by a ray without hitting
 * a non-Character entity.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components.InputControllers;
using ZenreZo.Algorithms.Astar;
using BEPUphysics;
using BEPUphysics.Collidables;
using BEPUphysics.NarrowPhaseSystems;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Paths;

namespace ZenreZo.Components
{
    public class ChaseCameraController : Component
    {
        const float minHeight = -3.5f;
        const float maxHeight = 3.5f;
        float height;

        /// <summary>
        /// Camera position.
        /// </summary>
        private Vector3 position;

        /// <summary>
        /// Camera rotation.
        /// </summary>
        private Quaternion rotation;

        /// <summary>
        /// The camera that this chase camera is controlling.
        /// </summary>
        private PlayerCamera camera;

        private Vector3 offsetFromTarget = new Vector3(0, 1.8f, 7);

        private Vector3 overridenPlayerPosition;
        private bool useOverridenPosition;

        InputController playerInputController;

        IDraw blockingBuilding;

        public ChaseCameraController(PlayerCamera ownerCamera)
        {
            camera = ownerCamera;
            playerInputController = camera.PlayerCharacter.GetComponent<InputController>();

            // Starts from the player body's orientation; later turns are composed onto this value.
            rotation = camera.PlayerCharacter.PhysicsBody.Rotation;
        }

        public override void Update(GameTime gameTime)
        {
            // Reset every frame so the rotation and translation below are applied to the base
            // offset, not to last frame's result.
            position = offsetFromTarget;

            float dx = playerInputController.ThumbSticks.Right.X;
            float dy = playerInputController.ThumbSticks.Right.Y;
            float moveX = playerInputController.ThumbSticks.Left.X;
            float moveY = playerInputController.ThumbSticks.Left.Y;
            // Elapsed time is only needed when the right stick moves, because it only scales the
            // turn amount.
            float elapsedSec = (dx != 0 || dy != 0) ? (float)gameTime.ElapsedGameTime.TotalSeconds : 0;

            if (dx != 0)
            {
                dx *= PlayerStatSheet.CameraManualMoveSpeed * elapsedSec;
                // Multiplying into the stored quaternion makes turns add up across frames instead
                // of being set absolutely.
                rotation *= Quaternion.CreateFromRotationMatrix(Matrix.CreateRotationY(-dx));
            }

            if (dy != 0)
            {
                // height is only clamped to the range -3.5 to 3.5 while the right stick has
                // vertical input.
                if (height > maxHeight)
                {
                    height = maxHeight;
                }
                else if (height < minHeight)
                {
                    height = minHeight;
                }
            }

            if (playerInputController.IsPressed(Buttons.LeftTrigger))
            {
            }

            Vector3 playerPosition = useOverridenPosition ? overridenPlayerPosition : camera.PlayerCharacter.PhysicsBody.Position;

            // Turns the offset into world orientation before it is moved to the player.
            position = Vector3.Transform(position, Matrix.CreateFromQuaternion(rotation));
            position += playerPosition;
            position += (Vector3.Up * height);

            Matrix.CreateLookAt(position, playerPosition, Vector3.Up);

            // Has to run after the position is fully built and before the view is made from it.
            AdjustCameraPositionForWallCollisions(playerPosition);

            Vector3 upRotation = new Vector3(0, 1, 0);
            // The up vector turns with the same quaternion as the offset, so the view's roll
            // follows the camera rotation.
            upRotation = Vector3.Transform(upRotation, Matrix.CreateFromQuaternion(rotation));

            camera.View = Matrix.CreateLookAt(position, playerPosition, upRotation);
        }

        /// <summary>
        /// Stays in effect until RemoveOverridePosition is called.
        /// </summary>
        public void OverridePlayerPosition(Vector3 position)
        {
            overridenPlayerPosition = position;
            useOverridenPosition = true;
        }

        public void RemoveOverridePosition()
        {
            useOverridenPosition = false;
        }

        /// <summary>
        /// Does a line of sight test between the camera to the player, if it has no LOS then brings it closer by a fraction
        /// </summary>
        private void AdjustCameraPositionForWallCollisions(Vector3 playerPosition)
        {
            // Each pass moves the camera 15% of the remaining way toward the player, multiplying
            // the distance by 0.85. It stops once line of sight returns or the camera is within 1
            // unit. From 7 units away that takes at most 12 passes.
            if (!CanSeePlayer(playerPosition))
            {
                var distance = Vector3.Distance(position, playerPosition);
                if (distance < 1)
                    return;
                var direction = playerPosition - position;
                position += (direction * 0.15f);
                AdjustCameraPositionForWallCollisions(playerPosition);
            }
        }

        private bool CanSeePlayer(Vector3 playerPosition)
        {
            var radius = 0.5f;

            // The probe offsets use the camera's rotation, so they lie above, right, below and
            // left as seen from the camera.
            Matrix matrix = Matrix.CreateFromQuaternion(rotation);
            if (!HasObjectBetweenCameraAndPoint(playerPosition + matrix.Up * radius)) return true;
            if (!HasObjectBetweenCameraAndPoint(playerPosition + matrix.Right * radius)) return true;
            if (!HasObjectBetweenCameraAndPoint(playerPosition + matrix.Down * radius)) return true;
            if (!HasObjectBetweenCameraAndPoint(playerPosition + matrix.Left * radius)) return true;
            return false;
        }

        private bool HasObjectBetweenCameraAndPoint(Vector3 point)
        {
            var distance = Vector3.Distance(position, point);
            Ray ray = new Ray(position, point - position);
            // Normalizing keeps the distance passed to RayCast in world units along the ray.
            ray.Direction.Normalize();
            List<BEPUphysics.RayCastResult> result = new List<BEPUphysics.RayCastResult>();
            Game1.Instance.PhysicsSystem.RayCast(ray, distance, result);
            foreach (var res in result)
            {
                if (res.HitObject == null)
                    continue;

                // Only convex collidables owned by an entity can block; other hit types are
                // skipped. Entities whose Tag is exactly a Character, not a subclass, are ignored.
                var hitObject = res.HitObject as ConvexCollidable;
                if (hitObject == null || hitObject.Entity == null)
                {
                    continue;
                }
                if (hitObject.Entity.Tag != null && hitObject.Entity.Tag.GetType() == typeof(Character))
                    continue;
                else
                    return true;
            }
            return false;
        }
    }
}
