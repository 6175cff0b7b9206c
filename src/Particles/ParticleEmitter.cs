/*
 * Leaves a steady stream of particles behind a moving point: each Update spreads the particles due
 * for the elapsed time evenly along the path from the previous position to the new one. With
 * ApplyVelocity (the default) each particle also gets the emitter's velocity over that step.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.Particles
{
    public class ParticleEmitter
    {
        #region Fields

        private readonly ParticleSystem particleSystem;
        private readonly float timeBetweenParticles;
        private Vector3 previousPosition;
        private float timeLeftOver;

        public bool ApplyVelocity { get; set; }

        #endregion

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            timeBetweenParticles = 1.0f / particlesPerSecond;
            previousPosition = initialPosition;
            ApplyVelocity = true;
        }

        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (elapsedTime > 0)
            {
                Vector3 velocity = ApplyVelocity ? (newPosition - previousPosition) / elapsedTime : Vector3.Zero;

                // timeLeftOver carries the part of a particle interval not used up last frame.
                float time = timeBetweenParticles - timeLeftOver;
                for (; time <= elapsedTime; time += timeBetweenParticles)
                    particleSystem.AddParticle(Vector3.Lerp(previousPosition, newPosition, time / elapsedTime), velocity);
                timeLeftOver = elapsedTime - (time - timeBetweenParticles);
            }
            previousPosition = newPosition;
        }
    }
}
