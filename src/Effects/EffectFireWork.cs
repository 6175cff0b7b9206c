/*
 * Fires a burst as soon as it is constructed: ten projectiles are created at the given position
 * and added to the effects manager's firework list, each pairing a randomly picked firework
 * particle system with the shared smoke and trail particle systems. Later Updates add nothing, and
 * Remove unregisters the effect.
 */
using System;
using ZenreZo.Components;
using ZenreZo.Particles;

using ZenreZo;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace ZenreZo.Effects
{
	class EffectFireWork : GameComponent, IEffect
	{
		private Vector3 position;
		private Random random;

		public EffectFireWork(PhysicsBody physicsBody) : this( physicsBody.Position)
		{

		}
		public EffectFireWork(Vector3 position ) : base( Game1.Instance )
		{
			this.position = position;
			CreateParticles();
		}

		public override void Update(GameTime gameTime)
		{
			base.Update( gameTime );
		}

		private void CreateParticles()
		{
			this.random = new Random();

			for( int i = 0; i < 10; i++ )
			{
				// Next(0, 3) yields 0, 1 or 2, so FireWorkList needs at least three entries.
				int type = random.Next(0, 3);
				Game1.Instance.DrawManager.EffectsManager.FireWorkProjectiles.Add( 
				new Projectile
					(
						Game1.Instance.DrawManager.EffectsManager.FireWorkList[type], 
						Game1.Instance.DrawManager.EffectsManager.ExplosionSmokeParticles,
						Game1.Instance.DrawManager.EffectsManager.DoubleJumpParticles,
						position
					)
				);
			}
			
		}
		#region Remove from Effects List
		public void Remove()
		{
			Game1.Instance.DrawManager.EffectsManager.Remove(this);
		}
		#endregion

	}
}
