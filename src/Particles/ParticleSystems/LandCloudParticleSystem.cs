/*
 * Sets up a small brown dust effect: up to 150 textured particles that live about a second, drift
 * slightly, spin slowly, and grow from 0.1 to at most 0.2.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace ZenreZo.Particles.ParticleSystems
{
    class LandCloudParticleSystem : ParticleSystem
    {
        public LandCloudParticleSystem(Game game, ContentManager content)
            : base(game, content, 5000)
        {
        }
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/cloud";
            settings.MaxParticles = 150;

            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 1;

            settings.MinVerticalVelocity = -.2f;
            settings.MaxVerticalVelocity = .2f;
            settings.EndVelocity = 0.0f;

            // The colors range from Brown to SaddleBrown, giving an earthy tone. Since the
            // MaxParticles limit is a quarter of the gray cloud's, fewer puffs can be alive at
            // once.
            settings.MinColor = Color.Brown;
            settings.MaxColor = Color.SaddleBrown;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = .1f;
            settings.MaxStartSize = .1f;

            settings.MinEndSize = .1f;
            settings.MaxEndSize = .2f;
            // With additive blending these small brown puffs lighten the ground behind them rather
            // than hiding it.
            settings.BlendState = BlendState.Additive;
        }        
    }
}
