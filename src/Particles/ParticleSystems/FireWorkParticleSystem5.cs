/*
 * Settings for a firework particle system that uses the fire5 texture: a burst that flies out in
 * all directions, slows to rest and grows as it goes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ZenreZo.Particles.ParticleSystems
{
    class FireWorkParticleSystem5 : ParticleSystem
    {
        public FireWorkParticleSystem5(Game game, ContentManager content)
            : base(game, content, 5000)
        {

        }
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/fire5";

            // At most 600 particles, each living about two seconds, with the lifetime varied by
            // DurationRandomness.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            // Ranges that are equal on both sides of zero, on both axes, spread the particles
            // evenly in every direction.
            settings.MinHorizontalVelocity = -5;
            settings.MaxHorizontalVelocity = 5;

            settings.MinVerticalVelocity = -5;
            settings.MaxVerticalVelocity = 5;

            // Set velocity to 0 at the end of the explosion
            settings.EndVelocity = 0;

            // Set rotate speed to -5f radians/second to 5f radians/second
            settings.MinRotateSpeed = -5f;
            settings.MaxRotateSpeed = 5f;

            // Set max and min size
            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            // Particles grow from a start size of 1 to 2 to an end size of 5 to 8.
            settings.MinEndSize = 5;
            settings.MaxEndSize = 8;

            // Additive blending makes overlapping particles brighter.
            settings.BlendState = BlendState.Additive;

        }

    }
}
