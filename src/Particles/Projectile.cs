/*
 * Simulates one short-lived projectile that ends in a burst. The fireworks constructor gives it a
 * random upward velocity, a trail emitter and a random lifespan; the other two start it at rest
 * with no trail. Each Update integrates position and velocity under constant gravity, moves the
 * trail to the new position, and once age passes the lifespan emits the burst and returns false;
 * until then it returns true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.Components;
using ZenreZo.Effects;
using ZenreZo.Particles.ParticleSystems;
using ParticleSystem = ZenreZo.Particles.ParticleSystem;

namespace ZenreZo.Particles
{
    public class Projectile
    {
        #region Fields

        private const float trailParticlesPerSecond = 100;
        private const int numExplosionSmokeParticles = 50;
        private const float sidewaysVelocityRange = 20;
        private const float verticalVelocityRange = 40;
        private const float gravity = 15;
        private int numExplosionParticles = 60;
        private float projectileLifespan = 1.5f;
        private bool hasTrail = false;

        private ParticleSystem explosionParticles;
        private ParticleSystem explosionSmokeParticles;
        private ParticleEmitter trailEmitter;
        private EffectType effectType;

        private PhysicsBody physicsBody;
        private Vector3 position;
        private Vector3 velocity;

        private float age;

        #endregion

        #region Initialization

        /// <summary>
        /// Construct a fireworks projectile.
        /// </summary>
        public Projectile(ParticleSystem explosionParticles,
                          ParticleSystem explosionSmokeParticles,
                          ParticleSystem projectileTrailParticles, Vector3 position)
        {
            this.explosionParticles = explosionParticles;
            this.explosionSmokeParticles = explosionSmokeParticles;

            this.position = position;

            // (NextDouble - 0.25) * 20 puts X and Z in [-5, 15), leaning positive, and (NextDouble
            // + 0.5) * 40 puts Y in [20, 60).
            velocity.X = (float)(random.NextDouble() - 0.25) * sidewaysVelocityRange;
            velocity.Y = (float)(random.NextDouble() + .5) * verticalVelocityRange;
            velocity.Z = (float)(random.NextDouble() - 0.25) * sidewaysVelocityRange;

            trailEmitter = new ParticleEmitter(projectileTrailParticles,
                                               trailParticlesPerSecond, position);
            hasTrail = true;
            // Next(1, 9) yields 1 to 8, so the lifespan runs from 0.675 to 1.9 seconds; for
            // example 4 gives 0.5 + 0.7 = 1.2 seconds.
            projectileLifespan = 0.5f + random.Next(1, 9) * 0.175f;

            effectType = EffectType.FireWork;
        }

        public Projectile(ParticleSystem explosionParticles,
                          ParticleSystem explosionSmokeParticles, Vector3 position, EffectType effectType)
        {
            this.explosionParticles = explosionParticles;
            this.explosionSmokeParticles = explosionSmokeParticles;

            this.position = position;
            physicsBody = null;

            this.effectType = effectType;
            projectileLifespan = 0.1f;
        }

        public Projectile(ParticleSystem explosionParticles,
                          ParticleSystem explosionSmokeParticles, PhysicsBody physicsBody, EffectType effectType)
        {
            this.explosionParticles = explosionParticles;
            this.explosionSmokeParticles = explosionSmokeParticles;

            this.physicsBody = physicsBody;
            // The body's position is copied once here; later updates move this copy, not the body.
            position = physicsBody.Position;

            this.effectType = effectType;
            // A zero lifespan ends on the first update with any elapsed time, since age must
            // exceed it.
            projectileLifespan = 0f;
        }

        #endregion

        /// <summary>
        /// One generator is shared by all projectiles, so projectiles built in the same frame still
        /// draw different values.
        /// </summary>
        private static Random random = new Random();

        #region Update
        public bool Update(GameTime gameTime)
        {
            var t = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Position moves with the velocity from before this frame's gravity step: at t = 1/60
            // and velocity.Y = 40 the point rises about 0.67 and velocity.Y drops by 0.25.
            position += velocity * t;
            velocity.Y -= t * gravity;

            age += t;
            if (hasTrail)
                trailEmitter.Update(gameTime, position);

            if (age > projectileLifespan)
            {
                if (effectType == EffectType.FireWork)
                {
                    new EffectDoubleJump(position, 10000);
                    AudioController.PlayClip("FireWorkExplosion");
                }

                for (var i = 0; i < numExplosionParticles; i++)
                {
                    if (effectType == EffectType.DoubleJump)
                    {
                        numExplosionParticles = 35;
                        projectileLifespan = 0f;
                    }

                    // Only FireWork adds particles, numExplosionParticles of each kind: sparks at
                    // three quarters of the final velocity and smoke at the full velocity.
                    if (effectType == EffectType.FireWork)
                    {
                        explosionParticles.AddParticle(position, velocity * 0.75f);
                        explosionSmokeParticles.AddParticle(position, velocity);
                    }
                    else
                    {
                        numExplosionParticles = 75;
                        projectileLifespan = 0f;
                    }
                }

                return false;
            }
            return true;
        }
        #endregion
    }
}
