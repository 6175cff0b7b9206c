/*
 * Configures short-lived additive fire particles and chooses their texture and colors by which
 * game version is running. Particles live about a third of a second, spin fast, shrink and sink
 * slightly under gravity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    class NinjaRibbonParticleSystem : ParticleSystem
    {
        public NinjaRibbonParticleSystem( Game game, ContentManager content )
            : base( game, content, 5000 )
        {
        }

        protected override void InitializeSettings( ParticleSettings settings )
        {
            if (Game1.Instance.Version == Game1.GameId.AvatarTrialsOne)
            {
                // The first version sets only the texture and keeps the default colors; any other
                // version also keeps the default texture.
                settings.TextureName = "Particles/fire6";
            }
            else if (Game1.Instance.Version == Game1.GameId.AvatarTrialsTwo)
            {
                settings.TextureName = "Particles/fire2";
                settings.MinColor   = Color.IndianRed;
                settings.MaxColor   = Color.DarkRed;
            }

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds( .35f );

            settings.Gravity = new Vector3( 0, -1.8f, 0 );

            settings.MinRotateSpeed = -35;
            settings.MaxRotateSpeed = 35;

            settings.DurationRandomness = .15f;

            settings.MinStartSize = 0.3f;
            settings.MaxStartSize = 0.35f;

            settings.MinEndSize = 0.1f;
            settings.MaxEndSize = 0.15f;

            // Additive blending adds each particle's color onto whatever is behind it, so
            // overlapping particles brighten instead of hiding each other.
            settings.BlendState = BlendState.Additive;
        }
    }
}
