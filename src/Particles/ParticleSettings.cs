using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ZenreZo.Particles
{
    /// <summary>
    /// Settings class controls the appearance and animation of a particle system.
    /// </summary>
    public class ParticleSettings
    {
        // Name of the texture used by this particle system.
        public string TextureName = null;

        // Maximum number of particles that can be shown at any given time.
        public int MaxParticles = 100;
        // How long these particles will last.
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        // Controls how much variation there is in the system's lifetime. If this
        // is set to 0, all particles will live exactly as long as the 'Duration'
        // set above. If it is set to 1, particles can live for any length of time,
        // from zero up to the 'Duration' setting.
        public float DurationRandomness = 0;

        // Controls how much the particle velocity is affected by the velocity of the
        // system emitting them. This makes sense for for things like fire trails,
        // where you want a lit torch to look different if the person carrying the torch
        // is running or stationary. Values of 1 or greater mean the particles will
        // completely reflect changes in the emitter velocity, while lower values give
        // less noticeable results, and 0 disables the effect completely.
        public float EmitterVelocitySensitivity = 1;

        // Range of values controlling how much X and Y axis velocity to give each
        // particle. Values for individual particles are randomly chosen from somewhere
        // between these limits.
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        // Gravity or wind can be modeled using a constant acceleration. This
        // property specifies the acceleration applied over the particle lifetime.
        public Vector3 Gravity = Vector3.Zero;

        // Controls how the particle velocity changes over their lifetime.
        public float EndVelocity = 1;

        // Range of values controlling the particle color tint. Values for
        // individual particles are randomly chosen from somewhere between
        // these limits.
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        // Range of values controlling how fast the particles rotate. Values for
        // individual particles are randomly chosen from somewhere between
        // these limits.
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        // Range of values controlling how big the particles are when first created.
        // Values for individual particles are randomly chosen from somewhere
        // between these limits.
        public float MinStartSize = 100;
        public float MaxStartSize = 100;

        //  Range of values controlling how big the particles grow by the time they
        // reach the end of their life. Values for individual particles are randomly
        // chosen from somewhere between these limits.
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        // Controls how the particle texture colors blend with whatever is already 
        // drawn on the screen.
        public BlendState BlendState = BlendState.NonPremultiplied;
    }
}
