/*
 * A contract for an effect that advances itself on each game update.
 */
using Microsoft.Xna.Framework;


namespace ZenreZo.Effects
{
    public interface IEffect
    {
        void Update(GameTime gameTime);
    }
}
