/*
 * Base for components that own one BEPU entity and add it to or remove it from the game's physics
 * space as Enabled changes. Disposing removes the body from the space if it is there and clears the
 * reference.
 */
using BEPUphysics.Entities;

namespace ZenreZo.Components
{
    /// <summary>
    /// Abstract class that can be extended to create primitive physics bodies.
    /// </summary>
    abstract class PrimitivePhysicsBody : Component
    {
        public BEPUphysics.Entities.Entity Body { get; protected set; }

        protected bool PhysicsEnabled;

        public bool Enabled
        {
            get { return PhysicsEnabled; }
            set
            {
                // Returning on an unchanged value means the body is never added twice, nor removed
                // when it is not in the space.
                if ( PhysicsEnabled == value ) return;
                PhysicsEnabled = value;

                // With Body still null only the flag changes, and assigning Body later does not
                // add it to the space.
                if ( PhysicsEnabled && Body != null )
                {
                    Game1.Instance.PhysicsSystem.Add( Body );
                }
                else if ( !PhysicsEnabled && Body != null )
                {
                    Game1.Instance.PhysicsSystem.Remove( Body );
                }
            }
        }

        public override void Dispose()
        {
            if ( Body != null )
            {
                if ( PhysicsEnabled ) Game1.Instance.PhysicsSystem.Remove( Body );
                Body = null;
            }

            base.Dispose();
        }
    }
}
