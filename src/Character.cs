using BEPUphysics.BroadPhaseEntries;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Components;
using ZenreZo.Components.InputControllers;
using NRDataLibrary;

namespace ZenreZo
{
    /// <summary>
    /// A character entity in the game world.  For network games, the Player
    /// instances associated with the Characters are stored in the
    /// GameplayScreen.session.AllGamers collection.
    /// </summary>
    public class Character : Entity
    {
        private int teamId = 0;
        /// <summary>
        /// The teamId of this character.  For single player games this will
        /// be zero, but for network games each Character will have either id 0 or id 1.
        /// </summary>
        public int TeamId
        {
            get { return teamId; }
            set { teamId = value; }
        }


        private Camera camera;
        /// <summary>
        /// Gets the view camera for this character.
        /// </summary>
        public Camera Camera
        {
            get { return camera; }
            set { camera = value; }
        }

        private PhysicsBody physicsBody;
        /// <summary>
        /// Gets the physics body for the character.
        /// </summary>
        public PhysicsBody PhysicsBody
        {
            get { return physicsBody; }
            private set { physicsBody = value; }
        }

        
        private Avatar avatar;
        /// <summary>
        /// Gets the visual representation of the avatar.
        /// </summary>
        public Avatar Avatar
        {
            get { return avatar; }
            private set { avatar = value; }
        }

        private float moveSpeed;
        /// <summary>
        /// Gets/sets the multiplier for how fast this player can move.
        /// This may be multiplied by states.
        /// </summary>
        public float MoveSpeed
        {
            get { return this.moveSpeed; }
            set { this.moveSpeed = value; }
        }


        /// <summary>
        /// Constructs a new character.
        /// </summary>
        /// <param name="avatarDescription">The description of the looks of the character.</param>
        /// <param name="position">The spawning position of the character.</param>
        /// <param name="mass">The mass of the character.</param>
        public Character(AvatarDescription avatarDescription, Vector3 position, float mass)
            : this(avatarDescription, position, Quaternion.Identity, mass)
        {
        }
        public bool IsPlayer = false;

        /// <summary>
        /// Constructs a new character.
        /// </summary>
        /// <param name="avatarDescription">The description of the looks of the character.</param>
        /// <param name="position">The spawning position of the character.</param>
        /// <param name="rotation">The rotation of the character.</param>
        /// <param name="mass">The mass of the character.</param>
        public Character(AvatarDescription avatarDescription, Vector3 position, Quaternion rotation, float mass)
            : base()
        {
            PhysicsBody = AddComponent(new PhysicsBody(position,
                GetDimensions(avatarDescription), mass));

            PhysicsBody.Rotation = rotation;

            PhysicsBody.Tag = this;
            PhysicsBody.Body.CollisionInformation.CollisionRules.Group = CollisionGroupManager.Instance.CharacterCollisionGroup;


            Camera = new Camera() { Transform = new Transform(position, Vector3.One, rotation) };

            Avatar = AddComponent(new Avatar(avatarDescription, this));


        }

        /// <summary>
        /// Disposes of this character.
        /// </summary>
        public override void Dispose()
        {
            if (Camera != null)
                Camera.Dispose();

            Camera = null;


            base.Dispose();
        }

        /// <summary>
        /// Gets the avatar-suggested dimensions of a character.
        /// </summary>
        private static Vector3 GetDimensions(AvatarDescription description)
        {
            return new Vector3(PlayerStatSheet.AvatarWidth, description.Height, PlayerStatSheet.AvatarWidth);
        }
    }






}
