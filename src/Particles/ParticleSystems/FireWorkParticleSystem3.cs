/*
 * Firework particle system that configures additive-blended "Particles/fire3" sprites. The
 * settings cap particles at 600 with a two-second lifetime and random velocity from -5 to 5 on
 * both axes. Particles spin at up to 5 either way and grow from a start size of 1 to 2 up to an
 * end size of 5 to 8.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace ZenreZo.Particles.ParticleSystems
{
    class FireWorkParticleSystem3 : ParticleSystem
    {
        public FireWorkParticleSystem3(Game game, ContentManager content)
            : base(game, content, 5000)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/fire3";

            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = -5;
            settings.MaxHorizontalVelocity = 5;

            settings.MinVerticalVelocity = -5;
            settings.MaxVerticalVelocity = 5;

            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -5;
            settings.MaxRotateSpeed = 5;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 5;
            settings.MaxEndSize = 8;

            // Additive blending adds overlapping sprites together, brightening where they overlap.
            settings.BlendState = BlendState.Additive;
        }
    }
}
