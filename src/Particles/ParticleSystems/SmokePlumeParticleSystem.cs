/*
 * Configures a rising smoke particle effect that shades from dark red to black, spins slowly and
 * grows as it ages. All values are set once, through InitializeSettings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    /// <summary>
    /// Custom particle system for creating a flying, flickering plume of smoke.
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem( Game game, ContentManager content )
            : base( game, content, -1 )
        {
        }

        protected override void InitializeSettings( ParticleSettings settings )
        {
            settings.TextureName = "Particles/cloud";

            settings.MaxParticles = 800;

            settings.Duration = TimeSpan.FromSeconds( 3 );

            // A horizontal drift of at most 0.05 is tiny next to the vertical speed of 2 to 6, so
            // particles rise in a narrow column.
            settings.MinHorizontalVelocity = -0.05f;
            settings.MaxHorizontalVelocity = 0.05f;

            settings.MinVerticalVelocity = 2;
            settings.MaxVerticalVelocity = 6;

            // With zero gravity, the rise comes only from each particle's starting velocity.
            settings.Gravity = new Vector3( 0, 0, 0 );

            settings.EndVelocity = 0.75f;

            settings.MinColor = Color.DarkRed;
            settings.MaxColor = Color.Black;

            settings.MinRotateSpeed = -0.5f;
            settings.MaxRotateSpeed = 0.5f;

            settings.MinStartSize = 0.3f;
            settings.MaxStartSize = 1.0f;

            // End sizes of 3 to 5, against start sizes of 0.3 to 1, make each puff swell several
            // times over during its 3 second life.
            settings.MinEndSize = 3;
            settings.MaxEndSize = 5;
        }
    }
}
