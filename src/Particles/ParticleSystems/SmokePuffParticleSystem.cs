/*
 * Configures a particle system for small cloud-textured puffs that drift slightly up or down, with
 * matching start and end size ranges.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ZenreZo.Particles.ParticleSystems
{
	class SmokePuffParticleSystem : ParticleSystem
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SmokePuffParticleSystem(Game game, ContentManager content)
			: base(game, content, 5000)
		{
		}


		/// <summary>
		/// Set the properties of the emitter.
		/// </summary>
		protected override void InitializeSettings(ParticleSettings settings)
		{
			settings.TextureName = "Particles/cloud";

			settings.MaxParticles = 5200;

			settings.Duration = TimeSpan.FromSeconds(1.5);

			// Horizontal speed and gravity are both zero, so puffs move only by their small random
			// vertical speed.
			settings.MinHorizontalVelocity = 0;
			settings.MaxHorizontalVelocity = 0;

			settings.MinVerticalVelocity = -.5f;
			settings.MaxVerticalVelocity = .5f;

			settings.Gravity = new Vector3(0, 0, 0);

			settings.EndVelocity = 0;

			settings.MinRotateSpeed = -10;
			settings.MaxRotateSpeed = 10;

			settings.MinStartSize = .05f;
			settings.MaxStartSize = .5f;

			settings.MinEndSize = .05f;
			settings.MaxEndSize = .5f;
		}
	}
}
