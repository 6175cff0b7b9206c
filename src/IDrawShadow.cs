/*
 * Extends IDraw with a shadow pass drawn from given view and projection matrices.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo
{
	public interface IDrawShadow : IDraw
	{
		void DrawShadow(Matrix view, Matrix projection);
	}
}
