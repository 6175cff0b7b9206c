using Microsoft.Xna.Framework;
using ZenreZo.Components;

namespace ZenreZo.Abilities
{
    /// <summary>
    /// Ability belongs to an entity and allows the player to use it
    /// provided an event triggers 'Activate' like say a button press.
    /// 
    /// e.g. You could map the 'A' button to activate the Dash ability 
    /// </summary>
    public abstract class Ability
    {
        protected Entity owner;

        protected abstract int EnergyCost { get; }

        protected Ability(Entity owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Attempts to activate the Ability.
        /// </summary>
        /// <returns>True if the ability was successful, false if the ability was interrupted.
        /// (Generally because the entity doesn't have enough energy.)</returns>
        public virtual bool Activate()
        {

            Energy energy = owner.GetComponent<Energy>();

            return (!(Game1.Instance.Scroll.isVisible || Microsoft.Xna.Framework.GamerServices.Guide.IsVisible) && energy.TryDecrement(EnergyCost));

        }

        public virtual void Update(GameTime time)
        {
        }
        public virtual void Cleanup()
        {
            
        }
    }
}
