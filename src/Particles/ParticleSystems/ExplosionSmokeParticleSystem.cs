/*
 * Configures a smoke particle system for explosion puffs: light grey to white particles that drift
 * slowly, sink a little under gravity and swell as they age.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    /// <summary>
    /// Custom particle system for creating an explosion effect.
    /// </summary>
    class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content, 5000)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/smoke";

            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);

            // A randomness of 1 lets lifetimes differ from particle to particle around the
            // two-second duration.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 5;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 5;

            // A gravity of -5 on Y pulls puffs back down against their upward start speed of at
            // most 5.
            settings.Gravity = new Vector3(0, -5, 0);

            settings.EndVelocity = 0;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            // Start size is fixed at 0.7 and end size lies between 7 and 14, so each puff grows
            // ten- to twentyfold.
            settings.MinStartSize = 0.7f;
            settings.MaxStartSize = 0.7f;

            settings.MinEndSize = 7;
            settings.MaxEndSize = 14;
        }
    }
}
