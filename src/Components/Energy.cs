/*
 * Energy resource that gains one point each time more than regenRate milliseconds have built up,
 * carrying the leftover time into the next frame.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
	public class Energy : Resource
	{
		int regenRate;
		int timeSinceLastRegen;

		public Energy(int maxEnergy, int regenRate) : base(maxEnergy)
		{
			this.regenRate = regenRate;
		}

		public override void Update(GameTime gameTime)
		{
			timeSinceLastRegen += gameTime.ElapsedGameTime.Milliseconds;

			// At most one point is added per frame, even if several intervals have passed.
			if (timeSinceLastRegen > regenRate)
			{
				timeSinceLastRegen -= regenRate;
				Increment(1);
			}

			base.Update(gameTime);
		}
	}
}
