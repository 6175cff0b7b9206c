/*
 * Configures an additive particle system whose yellow to green-yellow particles hover with slight
 * vertical drift and grow as they age, with at most 800 particles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
    class CheckPointOrbParticleSystem : ParticleSystem
    {
        public CheckPointOrbParticleSystem(Game game, ContentManager content)
            : base(game, content, 5000)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/fire6";

            settings.MaxParticles = 800;

            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 1;

            // The vertical range is symmetric around zero, so each particle drifts slightly up or
            // down; no horizontal range is set here.
            settings.MinVerticalVelocity = -0.2f;
            settings.MaxVerticalVelocity = 0.2f;

            settings.EndVelocity = 0;

            settings.MinColor = Color.Yellow;
            settings.MaxColor = Color.GreenYellow;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Start size is fixed at 0.5 while end size ranges from 0.5 to 1.5, so a particle
            // either keeps its size or grows up to threefold.
            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 0.5f;

            settings.MinEndSize = 0.5f;
            settings.MaxEndSize = 1.5f;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
