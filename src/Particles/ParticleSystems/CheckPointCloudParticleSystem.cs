/*
 * Configures a particle effect of small, slowly tumbling sprites tinted between yellow and
 * green-yellow. They drift only a little up or down, have a one-second base duration, and grow
 * from 0.25 to at most 0.5 over their life. The base ParticleSystem reads these values through the
 * InitializeSettings override.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace ZenreZo.Particles.ParticleSystems
{
    class CheckPointCloudParticleSystem : ParticleSystem
    {
        public CheckPointCloudParticleSystem(Game game, ContentManager content)
            : base(game, content, 5000)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
        settings.TextureName = "Particles/cloud";
        settings.MaxParticles = 300;

        settings.Duration = TimeSpan.FromSeconds(1);
        settings.DurationRandomness = 1;

        settings.MinVerticalVelocity = -0.3f;
        settings.MaxVerticalVelocity = 0.3f;
        settings.EndVelocity = 0;
        
        settings.MinColor = Color.Yellow;
        settings.MaxColor = Color.GreenYellow;

        settings.MinRotateSpeed = -1;
        settings.MaxRotateSpeed = 1;

        settings.MinStartSize = .25f;
        settings.MaxStartSize = .25f;

        settings.MinEndSize = .25f;
        settings.MaxEndSize = .50f;

        // Additive blending adds each sprite's color to what lies beneath, so overlapping clouds
        // brighten rather than cover one another.
        settings.BlendState = BlendState.Additive;
        }
    }
}
