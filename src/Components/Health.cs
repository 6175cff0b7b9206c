#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

#region Namespace Declaration

namespace ZenreZo.Components
{
#endregion

    #region Class Declaration

    /*
	 * Overview: The <i>class <code>Health</code></i> extends the <i>class <code>Resource</code></i>.
	 * The <i>class<code>Health</code></i> is attached to game objects that need health such as the player and enemies. 
	 */
    public class Health : Resource
    {

        #region Constructor/Destructor

        public Health(int healthPoints)
            : base(healthPoints)
        {

        }

        #endregion

        #region Public Methods

        public bool DamageHealth(int damage)
        {
            Decrement(damage);
            if (IsDead()) return true;
            return false;
        }

        public bool HealHeath(int heal)
        {
            if (CurrentValue >= maxValue) return false;
            Increment(heal);
            return true;
        }

        public void Kill()
        {
            CurrentValue = 0;
            Game1.Instance.DragonScroll.ShowRandomScroll();
        }
        public bool IsDead()
        {
            return (CurrentValue <= 0);
        }
        #endregion


    }

    #endregion

}
