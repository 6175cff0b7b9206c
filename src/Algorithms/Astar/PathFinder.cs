/*
 * Runs A* over the World's 3D grid from the goal back to the start, so the returned node's parent
 * links run from the caller's start toward the caller's end. Each cell has 26 neighbours with step
 * costs of 1, 2 or 3 (squared offset length), and the estimate is the squared distance to the
 * target. A cell is marked visited when it is queued, not when it is expanded, so each cell enters
 * the heap at most once. The search stops at the first node next to the target and returns null if
 * the heap runs empty.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.Algorithms.Astar
{
    public static class PathFinder
    {
        /// <summary>
        /// Every offset from -1 to 1 on each axis except (0,0,0): 9 above, 8 level and 9 below, 26
        /// in all.
        /// </summary>
        private static Surr[] surrounding = new Surr[]
            {
                new Surr(-1, 1, 1),
                new Surr( 0, 1, 1),
                new Surr( 1, 1, 1),
                new Surr(-1, 1, 0),
                new Surr( 0, 1, 0),
                new Surr( 1, 1, 0),
                new Surr(-1, 1, -1),
                new Surr( 0, 1, -1),
                new Surr( 1, 1, -1),
                new Surr(-1, 0, 1),
                new Surr( 0, 0, 1),
                new Surr( 1, 0, 1),
                new Surr(-1, 0, 0),
                new Surr( 1, 0, 0),
                new Surr(-1, 0, -1),
                new Surr( 0, 0, -1),
                new Surr( 1, 0, -1),
                new Surr(-1, -1, 1),
                new Surr( 0, -1, 1),
                new Surr( 1, -1, 1),
                new Surr(-1, -1, 0),
                new Surr( 0, -1, 0),
                new Surr( 1, -1, 0),
                new Surr(-1, -1, -1),
                new Surr( 0, -1, -1),
                new Surr( 1, -1, -1),
            };

        private class Surr
        {
            public Point3D Point;
            public int Cost;

            public Surr(int x, int y, int z)
            {
                Point = new Point3D(x, y, z);
                // Squared length of the offset: 1 for a face neighbour, 2 for an edge and 3 for a
                // corner, e.g. (1,1,-1) costs 3.
                Cost = x * x + y * y + z * z;
            }
        }


        /// <summary>
        /// Find a path between two points with A*
        /// </summary>
        public static SearchNode FindPath(World world, Point3D start, Point3D end)
        {
            // Arguments are swapped so that following parents from the result walks from start to
            // end.
            return FindPathReversed(world, end, start);
        }

        private static SearchNode FindPathReversed(World world, Point3D start, Point3D end)
        {
            
            SearchNode root = new SearchNode(start, 0, 0, null);
            MinHeap unexplored_paths = new MinHeap();
            unexplored_paths.Add(root);
            int Width = world.Right;
            int Height = world.Top;
            int Depth = world.Back;
            bool[] visited_paths = new bool[Width * Height * Depth];


            // Flat index of x + (y + z*Height)*Width; with Width 10 and Height 5, cell (2,3,1)
            // maps to 2 + (3+5)*10 = 82.
            visited_paths[start.X + (start.Y + start.Z * Height) * Width] = true;

            while (unexplored_paths.HasNext())
            {
                SearchNode nextPath = unexplored_paths.ExtractFirst();
                // With integer coordinates, a squared distance of 3 or less means at most 1 on
                // every axis, i.e. the same cell or one of its 26 neighbours.
                if (nextPath.position.GetDistanceSquared(end) <= 3)
                {
                    // Skip this as its going to be just as long
                    return new SearchNode(end, nextPath.pathCost + 1, nextPath.cost + 1, nextPath);
                }
                for (int i = 0; i < PathFinder.surrounding.Length; i++)
                {
                    Surr surr = PathFinder.surrounding[i];

                    Point3D possiblePoint = new Point3D(nextPath.position, surr.Point);

                    int positionIdx = possiblePoint.X + (possiblePoint.Y + possiblePoint.Z * Height) * Width;

                    // The visited flag is read only for free cells, because the && stops at
                    // PositionIsFree.
                    if (world.PositionIsFree(possiblePoint) && !visited_paths[positionIdx])
                    {
                        visited_paths[positionIdx] = true;
                        int newPathCost = nextPath.pathCost + surr.Cost;
                        // Priority is cost so far plus the squared distance to the target, e.g.
                        // path cost 4 at squared distance 9 gives 13.
                        int totalCost = newPathCost + possiblePoint.GetDistanceSquared(end);
                        SearchNode possiblePath = new SearchNode(possiblePoint, totalCost, newPathCost, nextPath);
                        unexplored_paths.Add(possiblePath);
                    }
                }
            }

            return null;
        }
    }
}
