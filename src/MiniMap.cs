using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ZenreZo
{
    /// <summary>
    /// The map of the level's marked positions.
    /// </summary>
    public class MiniMap
    {
        private readonly List<Vector3> markers = new List<Vector3>();

        /// <summary>
        /// Takes the marker at the given position off the map.
        /// </summary>
        public void Remove(Vector3 position)
        {
            markers.Remove(position);
        }
    }
}
