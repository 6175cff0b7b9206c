/*
 * Configures an additive fire particle system: small flames that rise slowly with no gravity, live
 * one second and grow as they fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    class FireMaxParticleSystem4 : ParticleSystem
    {
        public FireMaxParticleSystem4(Game game, ContentManager content) 
            : base(game, content, 5000)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/fire4";

            // At one-second lifetimes, 1800 live particles allow about 1800 new particles per
            // second.
            settings.MaxParticles = 1800;
            settings.Duration = TimeSpan.FromSeconds(1);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.1f;

            settings.MinVerticalVelocity = 0.5f;
            settings.MaxVerticalVelocity = 0.9f;

            settings.Gravity = new Vector3(0, 0, 0);

            // An EndVelocity of 0.75 leaves a particle moving at three quarters of its start speed
            // when it dies.
            settings.EndVelocity = 0.75f;

            settings.MinRotateSpeed = -0.1f;
            settings.MaxRotateSpeed = 0.1f;

            settings.MinStartSize = 0.1f;
            settings.MaxStartSize = 0.2f;

            settings.MinEndSize = 0.5f;
            settings.MaxEndSize = 0.8f;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
