/*
 * Places a third-person camera on a sphere around the player, described by yaw, pitch and a
 * distance of nominally 9 units, and tries to keep the player in view. For the first ten updates
 * it just resets behind the player; after that, right-stick input drives yaw and pitch with
 * acceleration, and with no input the camera either holds its orbit while the player is visible or
 * turns toward a target orientation. That orientation comes from a best-first search over yaw
 * offsets, using a priority queue and a visited set that are cleared after use. After each move,
 * raycasts against the building collision group pull the camera toward the player until it sees
 * them, or ease it back out toward full distance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BEPUphysics;
using BEPUphysics.CollisionShapes;
using ZenreZo.StateMachine.MovementStates;
using ZenreZo.Components.InputControllers;
using BEPUphysics.Paths;
using ZenreZo.Screens;
using ZenreZo.Triggers;
using ZenreZo.Components;
using ZenreZo.StateMachine;
using ZenreZo.Utility;
using ZenreZo.Algorithms;

namespace ZenreZo.Components
{
    public class SmartChaseCamera : Component
    {
        /// <summary>
        /// Full orbit radius; the wall checks shrink the live distance below this and ease it back.
        /// </summary>
        private const float distFromPlayer = 9f;
        /// <summary>
        /// The yaw search gives up once more than this many candidates have been queued in one
        /// search.
        /// </summary>
        private const int maxQueuedPositions = 14;

        /// <summary>
        /// Fractions of the camera-to-player vector moved per step: 4% outward when easing back, 1%
        /// inward when pulling in.
        /// </summary>
        private const float backwardLinearCameraStep = 0.04f;
        private const float forwardLinearCameraStep = 0.01f;

        public bool IsInverted
        { get; set; }
        public int CameraMoveSpeed
        {
            get
            {
                return this.cameraMoveSpeed;
            }
            set
            {
                this.cameraMoveSpeed = value;
                // Example: a speed of 5 gives an acceleration of 4 per second and a starting
                // velocity of 1, so stick input never starts from zero.
                cameraAcceleration = value * 0.80f;
                startingAccelerationModifier = value * 0.20f;
            }
        }

        private MovementStateManager movementStateManager;
        private PhysicsBody physicsBody;
        private InputController inputController;
        private PlayerCamera camera;
        private EnvironmentAwarenessController environmentAwarenessController;
        
        /// <summary>
        /// Used as a set of yaw/pitch pairs already queued; the bool value is never read.
        /// </summary>
        private Dictionary<Vector2, bool> visitedPositions;
        private PriorityQueue<Vector2> priorityQueue;
        
        private readonly float halfDistFromPlayer;
        private Vector2 currentVelocity;
        private int cameraMoveSpeed;
        private float cameraAcceleration;
        private float startingAccelerationModifier;
        /// <summary>
        /// Live orbit radius, reduced by wall collisions and recomputed after every adjustment.
        /// </summary>
        private float currentDistFromPlayer = distFromPlayer;
        private Vector3 playerPosition;
        private Vector3 overridenPlayerPosition;
        private bool useOverridenPosition;
        private bool isLeftWallRun;
        /// <summary>
        /// Together with lastRotation, lastState and hasReceivedCameraInput, this snapshot lets the
        /// yaw search be skipped when nothing relevant changed since the last result.
        /// </summary>
        private Vector2 lastYawPitch;
        private Quaternion lastRotation;
        private Type lastState;
        private bool hasReceivedCameraInput;

        private float yaw = 0f;
        private float pitch = 0f;
        private int sanityCheck = 0;

        private List<BoundingBox> boxes = new List<BoundingBox>();
        
        public SmartChaseCamera(bool isInverted, int cameraMoveSpeed)
        {
            IsInverted = isInverted;
            halfDistFromPlayer = distFromPlayer / 2;
            // A speed of zero or less falls back to the stat-sheet default.
            CameraMoveSpeed = cameraMoveSpeed <= 0 ? PlayerStatSheet.CameraManualMoveSpeed : cameraMoveSpeed;
        }

        public override void Initialize()
        {
            // The owner must be a PlayerCamera or this cast throws; the player's components are
            // looked up through it, so Initialize has to run before Update.
            camera = (PlayerCamera)OwnerEntity;
            movementStateManager = camera.PlayerCharacter.GetComponent<MovementStateManager>();
            environmentAwarenessController = camera.PlayerCharacter.GetComponent<EnvironmentAwarenessController>();
            physicsBody = camera.PlayerCharacter.GetComponent<PhysicsBody>();
            inputController = camera.PlayerCharacter.GetComponent<InputController>();

            priorityQueue = new PriorityQueue<Vector2>();
            visitedPositions = new Dictionary<Vector2, bool>(16);

            ResetCameraBehindPlayer();
        }

        public override void Update(GameTime gameTime)
        {

            // During the first ten updates the camera is snapped behind the player and no input is
            // read, so the opening frames always start from a camera directly behind the player.
            if (sanityCheck < 10)
            {
                sanityCheck++;
                ResetCameraBehindPlayer();
                return;
            }
            var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A position set by OverridePlayerPosition replaces the body position until
            // RemoveOverridePosition is called.
            playerPosition = useOverridenPosition
                ? overridenPlayerPosition
                : physicsBody.Position;
            var horizontal = inputController.ThumbSticks.Right.X;
            var vertical = inputController.ThumbSticks.Right.Y;

            // Any right-stick deflection means manual control; only a fully centred stick hands
            // control back to the automatic path.
            if (horizontal != 0 || vertical != 0)
            {
                UpdateManualCameraControl(dt, horizontal, vertical);
            }
            else
            {
                UpdateAutomaticCameraControl(dt);
                // Zeroing the velocity makes the next manual input restart from the
                // starting-velocity floor.
                currentVelocity = Vector2.Zero;
            }
        }

        public void RemoveOverridePosition()
        {
            useOverridenPosition = false;
        }
        public void OverridePlayerPosition(Vector3 position)
        {
            overridenPlayerPosition = position;
            useOverridenPosition = true;
        }

        private void UpdateManualCameraControl(float dt, float horizontal, float vertical)
        {
            // Forces NeedsToRecalculateYawPitch to rerun the search after manual control ends.
            hasReceivedCameraInput = true;

            // Reversing the stick drops that axis to zero at once instead of decelerating through
            // it.
            if (currentVelocity.X * horizontal < 0)
                currentVelocity.X = 0;

            if (currentVelocity.Y * vertical < 0)
                currentVelocity.Y = 0;

            // Find optimal camera x velocity
            var accel = cameraAcceleration * dt * horizontal;
            var tempVal = currentVelocity.X + accel;

            // Small values jump straight to the starting floor. Example: speed 5, full stick, dt
            // 0.016, at rest: 0 + 4*0.016 = 0.064 is below 1, so it becomes 1; later frames add
            // 0.064 each until the clamp at 5.
            if (Math.Abs(tempVal) < Math.Abs(horizontal * startingAccelerationModifier))
                tempVal = horizontal * startingAccelerationModifier;

            // When the stick eases off so the new value is smaller than the current one, it is
            // taken directly without clamping.
            if (Math.Abs(tempVal) < Math.Abs(currentVelocity.X))
                currentVelocity.X = tempVal;
            else
                currentVelocity.X = MathHelper.Clamp(tempVal, -CameraMoveSpeed, CameraMoveSpeed);


            // Find optimal camera y velocity
            accel = cameraAcceleration * dt * vertical;
            tempVal = currentVelocity.Y + accel;

            if (Math.Abs(tempVal) < Math.Abs(vertical * startingAccelerationModifier))
                tempVal = vertical * startingAccelerationModifier;

            if (Math.Abs(tempVal) < Math.Abs(currentVelocity.Y))
                currentVelocity.Y = tempVal;
            else
                currentVelocity.Y = MathHelper.Clamp(tempVal, -CameraMoveSpeed, CameraMoveSpeed);


            if (vertical != 0)
            {
                if (IsInverted)
                    pitch -= currentVelocity.Y * dt;
                else
                    pitch += currentVelocity.Y * dt;

                // Pitch is held within ±1.2 radians, just short of straight up or down.
                pitch = MathHelper.Clamp(pitch, -1.2f, 1.2f);
            }
            if (horizontal != 0)
            {
                // Pushing right decreases yaw.
                yaw -= currentVelocity.X * dt;
            }

            UpdateCameraPosition();

            // LookAt is repeated only when the wall check moved the camera, since
            // UpdateCameraPosition already aimed it.
            if (UpdateCameraDistanceForWallCollisions())
            {
                camera.LookAt(playerPosition);
            }
        }
        private void UpdateAutomaticCameraControl(float dt)
        {
            var targetVector = camera.Transform.Position;
            var horizontalMoveSpeed = PlayerStatSheet.CameraHorizontalAutomaticMoveSpeed;
            // With the left stick idle this modifier is 0, so automatic turning toward the target
            // does nothing; the in-air branch below replaces the speed with an unscaled one.
            var inputModifier = inputController.GetLeftThumbstickRelativeToCamera().Length();

            horizontalMoveSpeed *= inputModifier;

            if (movementStateManager.CurrentState.GetType() == typeof(HorizontalWallRunState))
            {
                isLeftWallRun = ((HorizontalWallRunState)movementStateManager.CurrentState).IsLeftWallRun;
                // During a horizontal wall run the target sits behind, slightly to the side of,
                // and above the player.
                targetVector = GetTargetVectorForWallRun();
            }
            else if (ShouldAdjustCameraForInAir())
            {
                // The target is taken from the camera's present position, and turning uses the
                // in-air speed regardless of stick input.
                targetVector = camera.Transform.Position;
                horizontalMoveSpeed = PlayerStatSheet.CameraHorizontalInAirMoveSpeed;
            }
            else if (CanSeePlayer(GetPositionFromYawAndPitch(yaw, pitch, distFromPlayer), playerPosition))
            {
                // With the player visible from the current yaw and pitch at full distance, the
                // camera just re-places itself and drops any search state.
                UpdateCameraPosition();
                visitedPositions.Clear();
                priorityQueue.Clear();
                if (UpdateCameraDistanceForWallCollisions())
                    camera.LookAt(playerPosition);
                return;
            }

            // Both yaw and pitch
            if (useOverridenPosition)
            {
                // With an override position no search runs; the camera keeps its yaw and pitch
                // around the overridden point.
                UpdateCameraPosition();
            }
            else
            {

                // Inverting a look-at view matrix from the target to the player gives that
                // camera's world transform, whose rotation yields the target yaw and pitch.
                var vectorToPlayer = Matrix.CreateLookAt(
                    targetVector,
                    this.playerPosition,
                    Vector3.Up);
                vectorToPlayer = Matrix.Invert(vectorToPlayer);
                Quaternion rotation;
                Vector3 tempV;
                float targetYaw, targetPitch, roll;
                vectorToPlayer.Decompose(out tempV, out rotation, out tempV);

                Extensions.Decompose(rotation, out targetYaw, out targetPitch, out roll);

                // The live yaw and pitch are reread from the camera's current rotation before
                // stepping toward the target.
                Extensions.Decompose(camera.Transform.Rotation, out yaw, out pitch, out roll);

                var optimalYawPitch = GetOptimalYawPitch(
                     new Vector2(targetYaw, targetPitch),
                     out tempV);
                AdjustYaw(optimalYawPitch.X, dt * horizontalMoveSpeed, tempV);
                AdjustPitch(optimalYawPitch.Y, dt * horizontalMoveSpeed);

                UpdateCameraPosition();
                // Clearing both collections after each search makes the 14-candidate limit apply
                // per search rather than across frames.
                visitedPositions.Clear();
                priorityQueue.Clear();

                if (UpdateCameraDistanceForWallCollisions())
                {
                    camera.LookAt(playerPosition);
                }
            }
        }

        private void AdjustPitch(float targetPitch, float moveValue)
        {
            // Steps toward the target by moveValue without passing it: with pitch 0.2, target 0.5
            // and step 0.4, the clamp stops at 0.5.
            if (targetPitch > pitch)
                pitch = MathHelper.Clamp(pitch + moveValue, pitch, targetPitch);
            else
                pitch = MathHelper.Clamp(pitch - moveValue, targetPitch, pitch);

            pitch = MathHelper.Clamp(pitch, -1.2f, 1.2f);
        }

        private Vector3 GetTargetVectorForWallRun()
        {
            // Mixes 3 parts backward, 0.5 sideways and 1 up, normalised and then scaled to 9
            // units; the side is right during a left wall run and left otherwise.
            var oppositeVector = physicsBody.Orientation.Backward * 3f;
            oppositeVector += (isLeftWallRun
                    ? physicsBody.Orientation.Right
                    : physicsBody.Orientation.Left)
                * 0.50f;
            oppositeVector += Vector3.Up;
            oppositeVector.Normalize();

            return playerPosition + oppositeVector * distFromPlayer;
        }

        private Vector3 GetTargetVectorForInAir()
        {
            return GetTargetVectorForWallRun();
        }

        private bool ShouldAdjustCameraForInAir()
        {
            if (movementStateManager.PrevState == null)
                return false;

            var currentType = movementStateManager.CurrentState.GetType();

            // Only states whose direct base type is InAirState count; deeper subclasses do not.
            if (currentType.BaseType == typeof(InAirState))
            {
                var prevType = movementStateManager.PrevState.GetType();

                if (prevType == typeof(HorizontalWallRunState))
                {
                    // Stores the opposite of the side of the wall run just left.
                    isLeftWallRun = !((HorizontalWallRunState)movementStateManager.PrevState).IsLeftWallRun;
                    return true;
                }
            }

            return false;
        }

        private int LeftRightDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
            // Sign of the cross product's up component: 1 when targetDir is counterclockwise from
            // fwd seen from above, which is to the left in XNA's right-handed axes, -1 clockwise,
            // 0 when parallel or opposite.
            Vector3 perp = Vector3.Cross(fwd, targetDir);
            float dir = Vector3.Dot(perp, up);
            if (dir > 0f)
                return 1;
            else if (dir < 0f)
                return -1;
            else
                return 0;
        }

        private void AdjustYaw(float targetYaw, float moveValue, Vector3 targetPosition)
        {
            if (targetYaw == yaw) return;

            var vectorToTarget = camera.Transform.Position - targetPosition;

            // The side is found from the camera's forward, taken from the inverse of its view
            // matrix, against the vector pointing from the target position to the camera.
            var dir = LeftRightDir(Matrix.Invert(camera.View).Forward, vectorToTarget, Vector3.Up);

            var old = yaw < targetYaw;
            // When yaw and the target have opposite signs the step is not clamped, so yaw can move
            // freely across zero; a target of exactly 0 flips the turning direction.
            var hasCrossed0 = (yaw >= 0f && targetYaw < 0f) || (yaw < 0f && targetYaw >= 0f);

            if (targetYaw == 0) dir *= -1;
            float tempVal;
            if (dir == 1)
            {
                tempVal = yaw + moveValue;
                if (!hasCrossed0)
                    yaw = MathHelper.Clamp(tempVal, yaw, targetYaw);
                else
                    yaw = tempVal;
            }
            else if (dir == -1)
            {
                tempVal = yaw - moveValue;
                if (!hasCrossed0)
                {
                    yaw = MathHelper.Clamp(tempVal, targetYaw, yaw);
                }
                else
                    yaw = tempVal;
            }
            // Snaps onto the target once yaw has passed it and is within 1 radian. Example: yaw
            // 0.1, target -0.2, dir -1, step 0.5 gives -0.4; it crossed, so yaw becomes -0.2.
            if (Math.Abs(targetYaw - yaw) < 1 && old != (yaw <= targetYaw))
            {
                yaw = targetYaw;
            }
        }
        private bool NeedsToRecalculateYawPitch()
        {
            var currentState = movementStateManager.CurrentState.GetType();
            // Skips the search only if the cached yaw and pitch still see the player from half
            // distance and the body rotation, movement state and manual-input flag are all
            // unchanged.
            if (CanSeePlayer(GetPositionFromYawAndPitch(lastYawPitch.X, lastYawPitch.Y, distFromPlayer / 2), playerPosition))
            {
                if (lastRotation == physicsBody.Rotation &&
                    currentState == lastState && !hasReceivedCameraInput)
                    return false;
            }
            
            // Any other case refreshes the snapshot and clears the input flag.
            lastState = currentState;
            lastRotation = physicsBody.Rotation;
            hasReceivedCameraInput = false;

            return true;
        } 
        private Vector2 GetOptimalYawPitch(
            Vector2 yawPitch,
            out Vector3 targetPosition)
        {
            if (!NeedsToRecalculateYawPitch())
            {
                targetPosition = GetPositionFromYawAndPitch(lastYawPitch.X, lastYawPitch.Y, distFromPlayer);
                return lastYawPitch;
            }

            float tempYaw = yawPitch.X;
            float tempPitch = yawPitch.Y;

            targetPosition = GetPositionFromYawAndPitch(tempYaw, tempPitch, distFromPlayer);

            // A candidate passes only if four rays to points 0.25 units around the player are all
            // clear; a passing result is cached.
            if (CanSeePlayer(targetPosition, playerPosition, .25f))
            {
                lastYawPitch = yawPitch;
                return yawPitch;
            }

            // After more than 14 queued candidates the search gives up, keeps the current yaw and
            // pitch, and sets the input flag so the next frame searches again.
            if (visitedPositions.Count > maxQueuedPositions)
            {
                hasReceivedCameraInput = true;
                targetPosition = camera.Transform.Position;
                return new Vector2(yaw, pitch);
            }

            // Neighbours differ only in yaw, 0.9 radians each way, with pitch kept. Example: from
            // yaw 0.3 the candidates are 1.2 and -0.6.
            const float moveRatio = 0.9f;

            var tempVec = GetPositionFromYawAndPitch(
                tempYaw + moveRatio,
                tempPitch, distFromPlayer);

            EnqueuPosition(
                new Vector2(tempYaw + moveRatio, tempPitch),
                GetHueristic(ref tempVec, ref targetPosition));

            tempVec = GetPositionFromYawAndPitch(
                tempYaw - moveRatio,
                tempPitch, distFromPlayer);

            EnqueuPosition(
                new Vector2(tempYaw - moveRatio, tempPitch),
                GetHueristic(ref tempVec, ref targetPosition));

            // Recursion continues from the dequeued candidate, so each level tests one candidate
            // and adds at most two more.
            return GetOptimalYawPitch(priorityQueue.Dequeue(), out targetPosition);
        }
        private float GetHueristic(ref Vector3 position, ref Vector3 targetPosition)
        {
            // Sums the distance to the rejected candidate, twice the distance to the current
            // camera, and twice the height difference from the candidate; nearby positions, close
            // to the camera and level with the candidate, get the smallest values.
            var priority = Vector3.Distance(position, targetPosition);
            priority += (Vector3.Distance(position, camera.Transform.Position) * 2);
            priority += (Math.Abs(position.Y - targetPosition.Y) * 2);
            return priority;
        }

        private void EnqueuPosition(Vector2 yawPitch, float priority)
        {
            // Pairs match by exact float equality, and a repeat is ignored.
            if (visitedPositions.ContainsKey(yawPitch))
                return;

            priorityQueue.Enqueue(yawPitch, priority);
            visitedPositions.Add(yawPitch, false);
        }

        public void ResetCameraBehindPlayer()
        {
            currentDistFromPlayer = distFromPlayer;
            playerPosition = physicsBody.Position;

            // The start point is 9 units along the body's backward direction.
            var temp = playerPosition + physicsBody.Orientation.Backward * distFromPlayer;

            Vector3 tempV;
            Quaternion rotation;
            float roll;
            var vectorToPlayer = Matrix.CreateLookAt(
                    temp,
                    playerPosition,
                    Vector3.Up);
            vectorToPlayer = Matrix.Invert(vectorToPlayer);

            // Decompose writes the translation straight into the camera position, placing it at
            // that start point.
            vectorToPlayer.Decompose(out tempV, out rotation, out camera.Transform.Position);

            // Yaw and pitch are synced to that orientation so later orbit math continues from it.
            Extensions.Decompose(rotation, out yaw, out pitch, out roll);

            camera.LookAt(playerPosition);
        }

        private void UpdateCameraPosition()
        {
            camera.Transform.Position = GetPositionFromYawAndPitch(yaw, pitch, currentDistFromPlayer);
            camera.LookAt(playerPosition);
        }

        /// <summary>
        /// Get a position given the yaw and pitch of a camera looking at the player
        /// </summary>
        private Vector3 GetPositionFromYawAndPitch(float yaw, float pitch, float distFromPlayer)
        {
            // Example: yaw 0 and pitch 0 at distance 9 give the player position plus (0, 0, 9).
            Vector3 vecAroundPlayer = Vector3.Transform(Vector3.Backward, Matrix.CreateFromYawPitchRoll(yaw, pitch, 0));
            vecAroundPlayer *= distFromPlayer;
            return vecAroundPlayer + playerPosition;
        }

        private bool HasObjectBetweenCameraAndPoint(Vector3 cameraPos, Vector3 point)
        {
            RayCastResult raycastResult;
            var dist = Vector3.Distance(cameraPos, point);
            var ray = new Ray(cameraPos, point - cameraPos);
            // Normalising makes the raycast length the real distance, so hits beyond the point are
            // ignored; only the building collision group is tested.
            ray.Direction.Normalize();
            var hasCollision = RaycastFilter.FilterRaycastByGroup(
                ray,
                dist,
                CollisionGroupManager.Instance.BuildingCollisionGroup,
                out raycastResult);

            return hasCollision;
        }

        private bool UpdateCameraDistanceForWallCollisions()
        {
            bool hasCameraMoved;
            // At full distance only the pull-in runs; when closer and visible the camera eases
            // out; when closer and blocked it pulls in.
            if (currentDistFromPlayer >= distFromPlayer)
                hasCameraMoved = AdjustCameraPositionForwardForWallCollisions(); // if yaw and pitch match, are @ 9 away from player
            else if (CanSeePlayer(camera.Transform.Position, playerPosition))
                hasCameraMoved = AdjustCameraPositionBackwardForWallCollisions(); // if yaw and pitch dont match but can see player
            else
                hasCameraMoved = AdjustCameraPositionForwardForWallCollisions(); // if yaw and pitch dont match and cant see player

            // The live distance follows wherever the adjustment left the camera, and
            // UpdateCameraPosition uses it next.
            currentDistFromPlayer = Vector3.Distance(camera.Transform.Position, playerPosition);

            return hasCameraMoved;
        }

        private bool AdjustCameraPositionForwardForWallCollisions()
        {
            // Returns false when the player is already visible; otherwise true, whether or not it
            // moved.
            bool hasCameraMoved = CanSeePlayer(camera.Transform.Position, playerPosition);

            if (!hasCameraMoved)
            {
                var dist = Vector3.Distance(camera.Transform.Position, playerPosition);
                if (dist < 1f)
                {
                    return true;
                }
                var deltaDirectin = playerPosition - camera.Transform.Position;
                // Each step closes 1% of the remaining gap and recurses until the player is
                // visible or within 1 unit, so from 9 units it can take about 219 steps.
                camera.Transform.Position += deltaDirectin * forwardLinearCameraStep;
                AdjustCameraPositionForwardForWallCollisions();
                return true;
            }

            return false;
        }

        private bool AdjustCameraPositionBackwardForWallCollisions()
        {
            var currentDist = Vector3.Distance(camera.Transform.Position, playerPosition);
            if (currentDist >= distFromPlayer)
                return false;

            var dir = (playerPosition - camera.Transform.Position);
            // Moves 4% of the distance away from the player, for example 0.2 units at a distance
            // of 5, and keeps the move only if the player stays visible.
            var newPos = camera.Transform.Position - dir * backwardLinearCameraStep;
            var canSeePlayer = CanSeePlayer(newPos, playerPosition);

            if (canSeePlayer)
                camera.Transform.Position = newPos;

            return canSeePlayer;
        }

        private bool CanSeePlayer(Vector3 cameraPosition, Vector3 playerPosition, float radius = 0f)
        {
            var left = true;
            var right = true;
            if (movementStateManager.CurrentState.GetType() == typeof(HorizontalWallRunState))
            {
                // During a horizontal wall run one side ray is dropped: the left one on a left
                // wall run, otherwise the right.
                if (isLeftWallRun) left = false;
                else                right = false;
            }

            // A zero radius casts a single ray to the player's centre.
            if (radius == 0f)
                return !HasObjectBetweenCameraAndPoint(cameraPosition, playerPosition);

            // Offsets follow the camera's own up, right, down and left axes.
            var mat = Matrix.CreateFromQuaternion(camera.Transform.Rotation);

            if (HasObjectBetweenCameraAndPoint(cameraPosition, playerPosition + (mat.Up * radius)))
                return false;
            if (right && HasObjectBetweenCameraAndPoint(cameraPosition, playerPosition + (mat.Right * radius)))
                return false;
            if (HasObjectBetweenCameraAndPoint(cameraPosition, playerPosition + (mat.Down * radius)))
                return false;
            if (left && HasObjectBetweenCameraAndPoint(cameraPosition, playerPosition + (mat.Left * radius)))
                return false;

            return true;
        }
    }
}
