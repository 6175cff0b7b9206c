/*
 * Configures a flame particle system with the fire3 texture and additive blending: particles live
 * one second, rise at 0.5 to 0.9 with at most 0.1 sideways drift, spin slowly either way and grow
 * from a start size of 0.1–0.2 to an end size of 0.5–0.8.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    class FireMaxParticleSystem3 : ParticleSystem
    {
        public FireMaxParticleSystem3(Game game, ContentManager content) : base (game, content, 5000)
        { }

        protected override void InitializeSettings( ParticleSettings settings)
        {
            settings.TextureName = "Particles/fire3";
            
            settings.MaxParticles = 1800;
            
            settings.Duration = TimeSpan.FromSeconds(1);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.1f;
            
            // Gravity is zero in this system, so all of the rise comes from the vertical velocity,
            // whose minimum of 0.5 makes every particle climb.
            settings.MinVerticalVelocity = 0.5f;
                        settings.MaxVerticalVelocity = .9f;
            
            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(0, 0, 0);
            
            settings.EndVelocity = .75f;
            
            settings.MinRotateSpeed = -.1f;
            settings.MaxRotateSpeed = .1f;

            settings.MinStartSize = .1f;
            settings.MaxStartSize = .2f;

            settings.MinEndSize = .5f;
            settings.MaxEndSize = .8f;
            
            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }

    }
}
