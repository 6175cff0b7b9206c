/*
 * A contract for objects drawn through a camera that report whether they are transparent.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo
{
	public interface IDraw
	{
		void Draw(Camera camera);

		bool IsTransparent();
	}
}
