/*
 * Keeps A* search nodes in a singly linked list, chained through nextListElem and sorted by
 * ascending cost, so ExtractFirst always returns the cheapest pending node while Add walks from
 * the head to the node's sorted slot.
 */
namespace ZenreZo.Algorithms.Astar
{
    public class MinHeap
    {
        private SearchNode listHead;

        public bool HasNext()
        {
            return listHead != null;
        }
        public void Add(SearchNode item)
        {
            if (listHead == null)
            {
                listHead = item;
                return;
            }
            else if (item.cost <= listHead.cost)
            {
                item.nextListElem = listHead;
                listHead = item;
                return;
            }

            SearchNode previousElem = listHead;
            // Stops before the first node whose cost is at least the new cost, so a new node goes
            // ahead of any equal-cost nodes already queued.
            while (previousElem.nextListElem != null && previousElem.nextListElem.cost < item.cost)
            {
                previousElem = previousElem.nextListElem;
            }
            item.nextListElem = previousElem.nextListElem;
            previousElem.nextListElem = item;
        }

        /// <summary>
        /// Precondition: HasNext must be true, since on an empty list listHead is null and reading
        /// its nextListElem throws.
        /// </summary>
        public SearchNode ExtractFirst()
        {
            SearchNode root = listHead;
            listHead = listHead.nextListElem;
            return root;
        }
    }
}
