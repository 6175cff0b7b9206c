/*
 * Emits a particle trail that follows the owning entity's physics body at a fixed offset.
 */
using Microsoft.Xna.Framework;
using ZenreZo.Particles;

namespace ZenreZo.Components
{
	public class TrailRenderer : Component
	{
		/// <summary>
		/// Primitive trail
		/// </summary>
		private int particlesPerSecond;
		private ParticleEmitter trail;
		private PhysicsBody physicsBody;
		private ParticleSystem particle;
		private Vector3 offset;

		public TrailRenderer(ParticleSystem particle, int particlesPerSecond, Vector3 offset)
		{
			this.offset = offset;
			this.particlesPerSecond = particlesPerSecond;
			this.particle = particle;
		}
		public override void Initialize()
		{
			physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
			// The owner must already have a PhysicsBody; the emitter starts at the bare body
			// position, and the offset applies from the first Update on.
			trail = new ParticleEmitter(particle, particlesPerSecond,physicsBody.Position);
			trail.ApplyVelocity = false;
		}

		public override void Update(GameTime gametime)
		{
			trail.Update(gametime,physicsBody.Position+offset);
		}
	}
}
