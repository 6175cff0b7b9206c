/*
 * Configures a fire particle system with the fire2 texture and additive blending: particles live
 * one second with starting speeds up to 0.05 horizontally and vertically, are pushed by an upward
 * gravity of 0.1, and start at size 0.5 to end between 0.5 and 1.5.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content) : base (game, content, 5000 )
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/fire2";

            settings.MaxParticles = 200000;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.05f;

            // With starting velocities this small, the upward gravity does most of the moving.
            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0.05f;

            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(0, 0.1f, 0);

            settings.MinStartSize = .5f;
            settings.MaxStartSize = .5f;

            settings.MinEndSize = .5f;
            settings.MaxEndSize = 1.5f;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
