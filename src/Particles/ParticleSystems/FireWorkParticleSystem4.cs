using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Particles.ParticleSystems
{
	/// <summary>
	/// Custom particle system for creating an explosive fiery fireball effect.
	/// </summary>
	class FireWorkParticleSystem4 : ParticleSystem
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public FireWorkParticleSystem4(Game game, ContentManager content)
			: base(game, content, 5000)
		{
		}


		/// <summary>
		/// Set the properties of the emitter.
		/// </summary>
		protected override void InitializeSettings(ParticleSettings settings)
		{
			settings.TextureName = "Particles/fire4";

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

			// Use additive blending.
			settings.BlendState = BlendState.Additive;
		}
	}
}
