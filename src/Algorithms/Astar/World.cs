namespace ZenreZo.Algorithms.Astar
{
    /// <summary>
    /// The grid the A* search walks: Right, Top and Back are its sizes along X, Y and Z,
    /// and a cell is free when it lies inside the grid and is not blocked.
    /// </summary>
    public class World
    {
        private readonly bool[,,] blocked;

        public World(bool[,,] blocked)
        {
            this.blocked = blocked;
        }

        public int Right
        {
            get { return blocked.GetLength(0); }
        }

        public int Top
        {
            get { return blocked.GetLength(1); }
        }

        public int Back
        {
            get { return blocked.GetLength(2); }
        }

        public bool PositionIsFree(Point3D position)
        {
            return position.X >= 0 && position.X < Right
                && position.Y >= 0 && position.Y < Top
                && position.Z >= 0 && position.Z < Back
                && !blocked[position.X, position.Y, position.Z];
        }
    }
}
