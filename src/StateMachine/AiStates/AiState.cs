/*
 * Base for AI states. The constructor requires the owner entity to be a Character with an
 * AiInputController, and Debug.Assert checks both. Each OnUpdate runs SpotPlayer and stores
 * whether a player was seen and which one. Derived states read these through PlayerSpottedValid
 * and PlayerSpotted after calling base.OnUpdate.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NRDataLibrary;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;

namespace ZenreZo.StateMachine.AiStates
{
    public abstract class AiState : State
    {
        public Character AiCharacter;

        public Character PlayerSpotted
        {
            get
            {
                return _playerSpotted;
            }
        }

        public bool PlayerSpottedValid { get; private set; }

        protected AiInputController Controller;
        /// <summary>
        /// PlayerSpottingRange is the largest distance, in world units, at which a player can be
        /// spotted. The default is 50.
        /// </summary>
        public float SpottingTolerance = .01f;
        public float PlayerSpottingRange = 50f;
        private Character _playerSpotted;

        protected AiState(AiStateManager stateManager)
            : base(stateManager)
        {
            AiCharacter = stateManager.OwnerEntity as Character;
            Debug.Assert(AiCharacter != null, "This was not a character and should have been");

            Controller = AiCharacter.GetComponent<InputController>() as AiInputController;
            Debug.Assert(Controller != null, "Controller cannot be null");
        }

        public override void OnUpdate(GameTime gameTime)
        {
            //check to see if player is spotted
            PlayerSpottedValid = SpotPlayer(out _playerSpotted);
        }

        /// <summary>
        /// Moves the AI camera to the body's position and rotation, then checks connected players
        /// in slot order. A player counts as spotted only if three things hold. Their bounding box
        /// is inside the camera frustum. They are within PlayerSpottingRange. The first hit of a
        /// ray cast toward them is an entity whose Tag is their Character. The first player to pass
        /// all three is returned.
        /// </summary>
        public bool SpotPlayer(out Character character)
        {
            PhysicsBody physicsBody = AiCharacter.PhysicsBody;

            AiCharacter.Camera.Transform = new Transform(physicsBody.Position,Vector3.One, physicsBody.Rotation);
            // The camera is updated before the frustum test so the frustum matches this frame's
            // pose.
            AiCharacter.Camera.Update();

            Debug.Assert(physicsBody != null);

            Vector3 aiPosition = physicsBody.Position;
            Quaternion aiRotation = physicsBody.Rotation;

            Vector3 aiForward = Vector3.Transform(Vector3.Forward, aiRotation);
            Vector3 left = Vector3.Transform(aiForward, Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(-30)));
            Vector3 right = Vector3.Transform(aiForward, Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(30)));
            
            foreach (var player in Game1.Instance.ConnectedPlayers)
            {
                if (player == null || player.Character == null) continue;
                Vector3 distanceVector = player.Character.PhysicsBody.Position - aiPosition;

                if (!AiCharacter.Camera.BoundingFrustum.Intersects(player.Character.PhysicsBody.BoundingBox)) continue;
                float distance = distanceVector.Length();
                if (distance > PlayerSpottingRange) continue;
            

                Vector3 direction = Vector3.Normalize(distanceVector);

                // Cast a ray from the AI towards the player.
                var ray = new Ray(aiPosition, direction);
                BEPUphysics.RayCastResult result;
                // The ray length is the distance to the player. Anything in between blocks the
                // line of sight, because it is hit first and its tag does not match.
                if (Game1.Instance.PhysicsSystem.RayCast(ray, distance, out result))
                {
                    var collidable = result.HitObject as BEPUphysics.Collidables.MobileCollidables.EntityCollidable;

                    if (collidable != null && collidable.Entity != null &&
                        collidable.Entity.Tag == player.Character)
                    {
                        character = player.Character;
                        return true;
                    }
                }
            }

            // No player passed every test, so the out value is null.
            character = null;
            return false;
        }
    }
}
