/*
 * Sets up a gray cloud puff effect: up to 600 textured particles that live about a second, drift
 * slightly up or down, spin slowly, and grow from 0.5 to between 0.5 and 1.5.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace ZenreZo.Particles.ParticleSystems
{
    class DoubleJumpParticleSystem : ParticleSystem
    {
        public DoubleJumpParticleSystem(Game game, ContentManager content)
            : base(game, content, 5000)
        {
        }
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/cloud";
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 1;

            settings.MinVerticalVelocity = -.2f;
            settings.MaxVerticalVelocity = .2f;
            settings.EndVelocity = 0.0f;

            // The colors range from DarkGray to Gray, so each puff gets a muted gray between those
            // two.
            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = .5f;
            settings.MaxStartSize = .5f;

            settings.MinEndSize = .5f;
            settings.MaxEndSize = 1.5f;
            // Additive blending adds each puff's color onto the scene, so puffs brighten what is
            // behind them rather than covering it.
            settings.BlendState = BlendState.Additive;
        }        
       
    }
}
