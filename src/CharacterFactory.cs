/*
 * Builds game characters by creating a Character and attaching components one after another: the
 * local player, network players, and AI guards and patrollers. For player and AI characters, the
 * code adds an EnvironmentAwarenessController and a movement component before the
 * MovementStateManager, and it sets the manager's CurrentState right after adding it. The player's
 * starting rotation and the static camera's light direction are picked by game version and current
 * level ID. Guard and patrol AI share InstantiateAiCharacter, then each adds an AiStateManager
 * with its own starting state.
 */
using System;
using System.Linq;
using ZenreZo.Components;
using Microsoft.Xna.Framework;
using ZenreZo.MovementControllers;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;
using ZenreZo.StateMachine.AiStates;
using ZenreZo.Components.InputControllers;
using Microsoft.Xna.Framework.GamerServices;
using NRDataLibrary;


namespace ZenreZo
{
    public static class CharacterFactory
    {
        
        /// <summary>
        /// Creates a character entity with all necessary components
        /// </summary>
        public static Character InstantiatePlayerCharacter(Player player, AvatarDescription description, Vector3 position)
        {
            // Model
            Character character = new Character(description, position, GetRotation(), PlayerStatSheet.AvatarMass);

            // Input
            character.AddComponent<InputController>(new PlayerController(player.Index));

            // Setup Camera
            PlayerCamera camera = new PlayerCamera(character);
            Vector3 lightDirection = GetLightDirection();
            // Normalized so that the offset given to StaticChaseCamera below is exactly actualNear
            // units long.
            lightDirection.Normalize();
            float actualNear = 7f;
            camera.FarPlane = 60f;
            // The near plane sits one unit inside the camera distance: 7 - 1 = 6, with the far
            // plane at 60.
            camera.NearPlane = actualNear - 1f;
            camera.UpdateProjection();

            // Places the camera along the light direction at distance 7; e.g. the default (-2, 5,
            // -4) has length about 6.71, so the offset is about (-2.09, 5.22, -4.17).
            camera.AddComponent(new StaticChaseCamera(lightDirection * actualNear));

            PlayerCamera trackingcamera = new PlayerCamera(character);
            // Setup receives the connected-player count and a player number counted from 1, built
            // from player.Index + 1.
            trackingcamera.Setup(Game1.Instance.NumOfConnectedPlayers,1 + (int)player.Index);
            trackingcamera.AddComponent(new SmartChaseCamera(player.SavedData.IsInverted, player.SavedData.CameraSensitivity));


            // The tracking camera, which uses the player's saved inversion and sensitivity, is the
            // one assigned as the character's camera.
            character.Camera = trackingcamera;
            character.AddComponent(new EnvironmentAwarenessController(character.PhysicsBody));

            character.AddComponent(Movement.PlayerMovement(character));
            var stateManager = character.AddComponent(new MovementStateManager());
            stateManager.CurrentState = new GroundState(stateManager);
            character.AddComponent(new AbilityController(100, 800, player));
            AbilityController.AddAbility(character, AbilityType.Shield);
            character.AddComponent(new AnimationSoundManager(character.Avatar));

            character.AddComponent(new EssenceScarf());
            character.AddComponent(new KatanaDisplay());
            character.AddComponent(new Health(3));
            CheckPointTracker checkpointTracker = character.AddComponent(new CheckPointTracker());
            // The tracker's GetSpawnPoint and GetRotation are passed as delegates, so the
            // respawner reads them when it calls them rather than taking values now.
            Respawner respawner = character.AddComponent(new Respawner(checkpointTracker.GetSpawnPoint, checkpointTracker.GetRotation));

            
            character.IsPlayer = true;
            return character;
        }
        private static Quaternion GetRotation()
        {
            // Starting facing is chosen per game version and level; any version or level not
            // listed falls through to Quaternion.Identity.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                switch (LevelManager.Instance.CurrentLevelID)
                {
                    case 0:
                        return new Quaternion(0, -0.8542914f, 0, 0.5197945f);
                    case 1:
                        return new Quaternion(0, 0.9525895f, 0, 0.3042589f);
                    case 2:
                        return new Quaternion(0, 0.9767399f, 0, 0.2144278f);
                }
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                switch (LevelManager.Instance.CurrentLevelID)
                {
                    case 0:
                        return new Quaternion(0, 1f, 0, 0);
                    case 1:
                        return new Quaternion(0, 1f, 0, 0);
                    case 2:
                        return new Quaternion(0,0.9852501f, -0.005395466f, 0.1710361f);
                    case 3:
                        return new Quaternion(0, 1f, 0, 0);
                    case 4://Return to start
                        return new Quaternion(-0.004382138f, 0.5996963f, -0.003284081f, 0.800209f);
                }
            }

            return Quaternion.Identity;
        }
        private static Vector3 GetLightDirection()
        {
            // Every AvatarTrialsOne case breaks, so that version ends at the default (-2, 5, -4).
            // AvatarTrialsTwo level 3 and any other unlisted level end there too.
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                switch (LevelManager.Instance.CurrentLevelID)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                }
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                switch (LevelManager.Instance.CurrentLevelID)
                {
                    case 0:
                        return new Vector3(1f, 5f, 4f);
                    case 1:
                        return new Vector3(-1.2f, 5f, 4f);
                    case 2:
                        return new Vector3(-4, 5f, 2f);
                    case 4:
                        return new Vector3(-2.3f, 5f, 4f);
                }
            }
            return new Vector3(-2f, 5f, -4f);
        }
        public static Character InstantiateNetworkPlayerCharacter(AvatarDescription description, Vector3 position)
        {
            // Model
            Character character = new Character(description, position, PlayerStatSheet.AvatarMass);
            // Network characters get team 5 and health 3. They get no input, camera or movement
            // components, and an AbilityController with no player that holds Shield, Rally and
            // Inhibition.
            character.TeamId = 5;
            character.AddComponent(new AbilityController(100, 800, null));
            AbilityController.AddAbility(character, AbilityType.Shield);
            AbilityController.AddAbility(character, AbilityType.Rally);
            AbilityController.AddAbility(character, AbilityType.Inhibition);

            character.AddComponent(new Health(3));
            return character;
        }
        public static Character InstantiateGuardCharacter(Vector3 position, Quaternion rotation)
        {

            Character character = InstantiateAiCharacter(position, rotation);

            var stateManager = character.AddComponent(new AiStateManager());
            stateManager.CurrentState = new AiGuardState(stateManager);
            character.AddComponent(new ProjectileManager(character));
            return character;
        }
        public static Character InstantiatePatrolAi(Vector3 position, Quaternion rotation, RouteEnumerator route)
        {
            Character character = InstantiateAiCharacter(position, rotation);
            // Speed 100 is set on both the character and the patrol state; the patrol's
            // RotationSpeed is π/4, that is 45 degrees.
            character.MoveSpeed = 100;
            var stateManager = character.AddComponent(new AiStateManager());
            AiPatrolState patrolstate = new AiPatrolState(stateManager)
            {
                Route = route,
                MovementSpeed = 100,
                RotationSpeed = MathHelper.PiOver4
            };
            stateManager.CurrentState = patrolstate;
            
            return character;
        }
        private static Character InstantiateAiCharacter(Vector3 position, Quaternion rotation)
        {
            // Model
            AvatarDescription description = AvatarDescription.CreateRandom();
            // Each AI character gets a random avatar and team 1.
            Character character = new Character(description, position, rotation, PlayerStatSheet.AvatarMass);
            character.TeamId = 1;

            // Addon size is the body dimensions scaled to 70% in X and Z and 10% in Y, e.g.
            // dimensions (1, 2, 1) give (0.7, 0.2, 0.7).
            Addons addonsComponent = new Addons(character, character.PhysicsBody.Dimensions * new Vector3(0.7f, 0.1f, 0.7f));
            addonsComponent.AddModel("Hat", new Vector3(0f, 0f, 0f), 5f);
            addonsComponent.AddModel("NinjaStar", new Vector3(0.5f, 0.2f, 0f), 0.5f);
            character.AddComponent(addonsComponent);

            // Input
            character.AddComponent<InputController>(new AiInputController());
            character.AddComponent(new EnvironmentAwarenessController(character.PhysicsBody));
            character.AddComponent(Movement.GuardMovement(character));
            // State
            var stateManager = character.AddComponent(new MovementStateManager());
            stateManager.CurrentState = new GroundState(stateManager);

            // Abilities
           
            
            character.AddComponent(new Inhibitor());

            // AI health is int.MaxValue, against 3 for player characters.
            character.AddComponent(new Health(int.MaxValue));

            CheckPointTracker checkpointTracker = character.AddComponent(new CheckPointTracker());
            // Records the position the AI was created at as its checkpoint.
            checkpointTracker.UpdateCheckpoint(position, new Quaternion(0,0,0,0), 0);


            return character;
        }
    }
}
