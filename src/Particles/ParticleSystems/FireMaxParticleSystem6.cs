/*
 * Configures a rising fire particle effect with up to 1800 particles, each living one second.
 * Particles get a small horizontal and a larger vertical start velocity, no gravity, a slow random
 * spin and growth from 0.1-0.2 to 0.5-0.8 in size. They are drawn with additive blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using System;
namespace ZenreZo.Particles.ParticleSystems
{
    class FireMaxParticleSystem6 : ParticleSystem
    {
        public FireMaxParticleSystem6(Game game, ContentManager content)
            : base(game, content, 5000)
        {
        }

        /// <summary>
        /// Set the particle settings.
        /// </summary>
        /// <param name="settings"></param>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"Particles/fire6";
            settings.MaxParticles = 1800;
           settings.Duration = TimeSpan.FromSeconds(1);

            // The fire should be rising so set a small horizontal velocity and a large
            // vertical velocity.

            settings.MinHorizontalVelocity = 0;
            // Horizontal speed stays between 0 and 0.1, at most a fifth of the minimum vertical
            // speed of 0.5, so particles move mostly upward.
            settings.MaxHorizontalVelocity = 0.1f;

            settings.MinVerticalVelocity = 0.5f;
            settings.MaxVerticalVelocity = 0.9f;

            // With gravity at zero, the upward start velocity alone carries the flames; any
            // downward gravity would pull them back.
            settings.Gravity = new Vector3(0.0f, 0.0f, 0.0f);

            settings.EndVelocity = 0.75f;
            settings.MinRotateSpeed = -0.1f;
            settings.MaxRotateSpeed = 0.1f;            
    
            settings.MinStartSize = .1f;
            settings.MaxStartSize = .2f;

            settings.MinEndSize = .5f;
            settings.MaxEndSize = .8f;

            // Additive blending makes the effect brighter where flames overlap.
            settings.BlendState = BlendState.Additive;

        }
    }


}
