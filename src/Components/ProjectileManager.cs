/*
 * Fires throwing stars for one character, with a cooldown between shots. Fire returns early while
 * the firer is stunned or while firing is locked; otherwise it creates an Arrow, tracks it and
 * locks firing. Each Update moves every live projectile, drops those listed in DeletedProjectiles,
 * and advances the cooldown timer until firing unlocks.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Components
{
    public class ProjectileManager : Component
    {
        #region Fields
        /// <summary>
        /// The value is in milliseconds, so 3000 is three seconds.
        /// </summary>
        const float FireCooldown = 3000;

        readonly IList<Arrow> _projectiles;
        public IList<Arrow> DeletedProjectiles;
        public Matrix View;
        public Character Owner;
        private float _currentTime =0;
        private bool _canFire = true;

        #endregion Fields

        #region Constructor

        public ProjectileManager(Character character)
        {
            Owner = character;
            _projectiles = new List<Arrow>();
        }

        #endregion Constructor

        public void Fire(Character firer, Character firee)
        {
            if (firer.GetComponent<Inhibitor>().IsStunned)
                return;

            if (!_canFire)
                return;
                
            var arrow = new Arrow(this, "NinjaStar2", firer, firee);
            _projectiles.Add(arrow);
            _canFire = false; //! disables dude on fire cooldown
        }

        public static void GetPlayers()
        {
        }

         public override void Update(GameTime gameTime)
        {
             // A fresh list is made every update. Removal happens after the loop, because removing
             // from _projectiles while enumerating it would throw.
             DeletedProjectiles = new List<Arrow>();
            foreach (var projectile in _projectiles)
             {
                 projectile.Update(gameTime);             
             }

            foreach (var projectile in DeletedProjectiles)
            {
                _projectiles.Remove(projectile);
            }

            //  TIMER for dude on Cooldown.
             if (_currentTime >= FireCooldown && !_canFire) //!changing to dude to dude on fire cooldown
             {
                 _canFire = true;
                 _currentTime = 0;
             }
             else if (_currentTime < FireCooldown && !_canFire) //!Okay until dude
             {
                 _currentTime += gameTime.ElapsedGameTime.Milliseconds;
             }
        }
    }
}
