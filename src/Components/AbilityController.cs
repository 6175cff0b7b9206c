/*
 * Binds abilities to controller buttons per movement state and fires them from input each frame.
 * Each ability Type gets one instance, created on first registration and shared by every mapping
 * that refers to it. Initialize must run before Update, since it adds the Energy component and
 * caches the input controller and movement state manager that Update reads. Update advances every
 * ability, then activates those whose button was just pressed in the current movement state,
 * reporting successful activations to the network player when one is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ZenreZo.Abilities;
using ZenreZo.ControllerLayouts;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;
using NRDataLibrary;

namespace ZenreZo.Components
{
    /// <summary>
    /// Stores the player's active and available abilities,
    /// activates and updates abilities accordingly.
    /// </summary>
    public class AbilityController : Component
    {
        private InputControllers.InputController inputController;
        private MovementStateManager movementStateManager;

        /// <summary>
        /// Per movement state, the button-to-ability pairs checked on each Update; a state with no
        /// entry triggers nothing.
        /// </summary>
        private readonly Dictionary<MovementStateType, List<KeyValuePair<Buttons, Ability>>>
            abilityMovementButtonMap;

        /// <summary>
        /// Null if this is for single player
        /// </summary>
        private readonly Player player;

        private readonly int maxEnergy;
        private readonly int regenRate;
        /// <summary>
        /// Taken around every read and change of Abilities and abilityMovementButtonMap in this
        /// class except ActivateAbility.
        /// </summary>
        private readonly object abilityLock;
        private bool isNetworkedPlayer;
        private Dictionary<Type, Ability> abilities;

        public Dictionary<Type, Ability> Abilities
        {
            get { return abilities; }
            private set { abilities = value; }
        }

        /// <summary>
        /// Creates a new controller to manage player abilities
        /// </summary>
        /// <param name="maxEnergy">Maximum energy that can be had</param>
        /// <param name="regenRate">How fast the player's energy regenerates</param>
        /// <param name="player">The Player component associated with this owner</param>
        public AbilityController(int maxEnergy, int regenRate, Player player = null)
        {
            this.player = player;
            this.maxEnergy = maxEnergy;
            this.regenRate = regenRate;
            this.abilityMovementButtonMap =
                new Dictionary<MovementStateType, List<KeyValuePair<Buttons, Ability>>>();
            this.Abilities = new Dictionary<System.Type, Ability>();
            this.abilityLock = new object();
        }

        public override void Initialize()
        {
            // Energy is added to the owner with the limits given to the constructor; the
            // controller keeps no energy value itself.
            OwnerEntity.AddComponent(new Energy(maxEnergy, regenRate));
            inputController = OwnerEntity.GetComponent<InputControllers.InputController>();
            movementStateManager = OwnerEntity.GetComponent<MovementStateManager>();
        }

        public override void Update(GameTime gameTime)
        {
            lock (abilityLock)
            {
                foreach (Ability ability in this.Abilities.Values)
                {
                    ability.Update(gameTime);
                }
            }

            // The current state is cast to MovementState, so a state of any other type here throws
            // InvalidCastException.
            MovementStateType movementState = ((MovementState)movementStateManager.CurrentState).MovementType;
            lock (abilityLock)
            {
                if (!abilityMovementButtonMap.ContainsKey(movementState)) return;
                foreach (KeyValuePair<Buttons, Ability> kvp in abilityMovementButtonMap[movementState])
                {
                    // Every pair is checked, so a button mapped to several abilities in the same
                    // state activates each of them on one press.
                    if (inputController.IsJustPressed(kvp.Key))
                    {
                        Ability ability = kvp.Value;
                        if (ability.Activate())
                            SendAbilityToNetwork(ability.GetType());
                    }
                }
            }
        }
        /// <summary>
        /// Adds an ability to this AbilityController.
        /// </summary>
        /// <typeparam name="T">The type of ability to add - needs to inherit from Ability</typeparam>
        /// <param name="button">The button assigned with this ability</param>
        /// <param name="ability">The ability itself</param>
        /// <param name="movementStates">The movement states to assign this ability to</param>
        public void AddAbility<T>(Buttons button, T ability, MovementStateType movementStates)
            where T : Type
        {
            // GetFlags splits the combined flags, so Ground | Air adds the same pair to both the
            // Ground and the Air lists.
            foreach (MovementStateType movementState in movementStates.GetFlags<MovementStateType>())
            {
                Ability a;
                lock (this.abilityLock)
                {
                    // Only the first registration of a Type creates an instance; later calls reuse
                    // it. Activator passes OwnerEntity as the sole constructor argument, so the
                    // ability needs a matching public constructor and the controller must already
                    // be attached.
                    if (!this.Abilities.TryGetValue(ability, out a))
                    {
                        a = (Ability) Activator.CreateInstance(ability, OwnerEntity);
                        this.Abilities.Add(ability, a);
                    }
                    if (!this.abilityMovementButtonMap.ContainsKey(movementState))
                        this.abilityMovementButtonMap.Add(movementState,
                                                          new List<KeyValuePair<Buttons, Ability>>());
                    this.abilityMovementButtonMap[movementState].Add(new KeyValuePair<Buttons, Ability>(button, a));
                }
            }
        }

        public void RemoveAbility<T>()
            where T : Ability
        {
            Type type;
            lock (this.abilityLock)
            {
                type = typeof (T);
                foreach (KeyValuePair<MovementStateType, List<KeyValuePair<Buttons, Ability>>> keypair in this.abilityMovementButtonMap)
                {
                    // Matching is on the exact runtime type, so subclasses of T stay; emptied
                    // per-state lists remain in the map.
                    keypair.Value.RemoveAll(mapping => mapping.Value.GetType() == type);
                }
                this.Abilities.Remove(type);
            }
        }



        /// <summary>
        /// Adds an ability to the ability controller
        /// </summary>
        /// <param name="entity">The entity to add the ability to</param>
        /// <param name="ability">The ability to add to the controller</param>
        public static void AddAbility(Entity entity, AbilityType ability)
        {
            AbilityController abilityController = entity.GetComponent<AbilityController>();
            InputControllers.InputController inputController = entity.GetComponent<InputControllers.InputController>();
            // Entities driven by an AiStateManager get no button mappings.
            if (entity.GetComponent<StateMachine.StateManager>() as AiStateManager != null)
                return;

            switch (ability)
            {
                case AbilityType.GravityPulse:

                    abilityController.AddAbility(inputController.Layout.GetButton(ActionButtons.gravityPulse),
                                              typeof (GravityPulse),
                                              MovementStateType.Ground | MovementStateType.Air);
                    break;
                case AbilityType.Glide:

                    abilityController.AddAbility(inputController.Layout.GetButton(ActionButtons.glide),
                                              typeof(Glide),
                                              MovementStateType.Air);
                    break;
                case AbilityType.DoubleJump:

                    // DoubleJump shares the jump button but is mapped only in Air, so it fires
                    // from that button only while airborne.
                    abilityController.AddAbility(inputController.Layout.GetButton(ActionButtons.jump),
                                              typeof(DoubleJump),
                                              MovementStateType.Air);
                    break;
                case AbilityType.ShadowBolt:

                    abilityController.AddAbility(inputController.Layout.GetButton(ActionButtons.shadowBolt),
                                              typeof(ShadowBolt),
                                              MovementStateType.Ground | MovementStateType.Air | MovementStateType.HWallRun);
                    break;
                case AbilityType.Vanish:

                    // Vanish uses the fixed Y button instead of one from the input layout.
                    abilityController.AddAbility(Buttons.Y,
                                              typeof(Vanish),
                                              MovementStateType.Ground | MovementStateType.Air);
                    break;
                default:
                    break;
            }
        }

        public void ActivateAbility(AbilityType abilityType)
        {
            // The ability class must sit in ZenreZo.Abilities and be named exactly like the enum
            // member; AbilityType.Glide resolves "ZenreZo.Abilities.Glide".
            Type type = Type.GetType("ZenreZo.Abilities." + abilityType.ToString());
            Debug.Assert(type != null, "type != null");
            // A type never added through AddAbility throws KeyNotFoundException; unlike Update,
            // this activation is not sent to the network.
            Abilities[type].Activate();
        }

        private void SendAbilityToNetwork(Type type)
        {
            if (player == null) return;
            // The class name is parsed case-sensitively, e.g. "ShadowBolt" gives
            // AbilityType.ShadowBolt; an unmatched name throws ArgumentException.
            AbilityType ability = (AbilityType) Enum.Parse(typeof (AbilityType), type.Name, false);
            player.WritePlayerAbilityUse(ability);
        }
    }
}
