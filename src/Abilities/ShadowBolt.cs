using Microsoft.Xna.Framework;

namespace ZenreZo.Abilities
{
    /// <summary>
    /// Fires a shadow bolt forward from the owner.
    /// </summary>
    public class ShadowBolt : Ability
    {
        protected override int EnergyCost { get { return 25; } }
        readonly Vector3 _scale = new Vector3(.25f, .25f, .25f);
        const float MoveSpeed = 1f;
        // Time in milliseconds before the ability can be used again.
        int cooldown = 0;

        public ShadowBolt(Entity owner)
            : base(owner)
        {
        }

        public override bool Activate()
        {
            // The player can't use the ability if on cooldown
            if (cooldown > 0)
                return false;
            if (!base.Activate())
                return false;

            AbilityFactory.SingleShadowBolt(owner, _scale, MoveSpeed);
            cooldown = 1000;

            return true;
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
