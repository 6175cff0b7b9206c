/*
 * Holds one step of an A* search: a grid position, two cost values and a link to another node, so
 * steps chain through next.
 */
namespace ZenreZo.Algorithms.Astar
{
    /// <summary>
    /// A node in an A* search path.
    /// </summary>
    public class SearchNode
    {
        public Point3D position;
        public int cost;
        public int pathCost;
        public SearchNode next;
        public SearchNode nextListElem;

        /// <summary>
        /// The constructor sets four fields and leaves nextListElem null.
        /// </summary>
        public SearchNode(Point3D position, int cost, int pathCost, SearchNode next)
        {
            this.position = position;
            this.cost = cost;
            this.pathCost = pathCost;
            this.next = next;
        }
    }
}
