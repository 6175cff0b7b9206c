/*
 * A contract for mini-map items, located by their world position.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo
{
	public interface IMiniMapItem
	{
		Vector3 GetPosition();
	}
}
