using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using BEPUphysics.Collidables;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Collidables.Events;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using ZenreZo.Components;
using ZenreZo.Effects;


namespace ZenreZo.Abilities
{
    /// <summary>
    /// Lifts the player upward and gives them a jump boost.
    /// </summary>
    public class Vanish : Ability
    {
        ZenreZo.StateMachine.MovementStateManager movementStateManager;
        ZenreZo.Components.PhysicsBody physicsBody;
        
        bool isColliding = false;
        // Time in milliseconds before the ability can be used again.
        int cooldown = 0;
        // This ability costs no energy.
        protected override int EnergyCost
        {
            get { return 0; }
        }
        Vector3 scale = new Vector3(0.25f, 0.25f, 0.25f);

        public Vanish(Entity owner)
            : base(owner)
        {
            //References the components from the owner/player
            movementStateManager = owner.GetComponent<ZenreZo.StateMachine.MovementStateManager>();
            physicsBody = owner.GetComponent<ZenreZo.Components.PhysicsBody>();

            // Refences the CollisionHandler in ZenreZo.Components
            physicsBody.AddCollisionHandler(HandleCollision, null);
        }

        /// <summary>
        /// Sets the current state to a limbo jump state with a front flip animation, lifts the player
        /// and calls the EffectDoubleJump class to give the player a jump boost.
        /// </summary>
        public override bool Activate()
        {
            // The player can't use the ability if on cooldown
            if (cooldown > 0)
                return false;
            // uses the energy logic from the ability base class
            if (!base.Activate())
                return false;
            //Stops the player from other controls to exucute this command
            movementStateManager.CurrentState = new LimboJumpState(movementStateManager, AnimationType.FrontFlip, 1000);
            // Stops the player's current movement.
            physicsBody.Velocity = new Vector3(0f, 0f, 0f);
            
            // Casts a ray downward from above the player.
            Vector3 origin = physicsBody.Position + new Vector3(0, 7, 0);
            Vector3 direction = Vector3.Down;

            Ray ray = new Ray(origin, direction);

            List<BEPUphysics.RayCastResult> raylist = new List<BEPUphysics.RayCastResult>();
            Game1.Instance.PhysicsSystem.RayCast(ray, 2, raylist);

            foreach (BEPUphysics.RayCastResult r in raylist)
            {
                StaticMesh mesh = r.HitObject as StaticMesh;

                if (r.HitObject != null)
                {
                    
                    physicsBody.Position += new Vector3(0, 0.5f, 0);
                    
                    // Triggers the effects for the double jump.
                    EffectDoubleJump doubleJump = new EffectDoubleJump(owner.GetComponent<ZenreZo.Components.PhysicsBody>(), 10000, false);
                    cooldown = 1000;
                    return true;

                }
                
                
            }
            physicsBody.Position += new Vector3(0, 5, 0);
            // Triggers the effects for the double jump.
            EffectDoubleJump doubleJump1 = new EffectDoubleJump(owner.GetComponent<ZenreZo.Components.PhysicsBody>(), 10000, false);
            cooldown = 1000;
            return true;
            
        }

        void HandleCollision(EntityCollidable sender, Collidable other, CollidablePairHandler pair)
        {
           
            if (((other as BEPUphysics.Collidables.StaticMesh)) != null)
            {
              
            }
        }

        public override void Update(GameTime time)
        {
            // Update the cooldown over time
            if (cooldown > 0)
            {
                cooldown -= time.ElapsedGameTime.Milliseconds;
            }
        }
    }
}
