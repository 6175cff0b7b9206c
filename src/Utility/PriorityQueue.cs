/*
 * A min-priority queue kept as a linked list sorted by ascending priority. Enqueue walks from the
 * front to the insertion point, and Dequeue takes the front item.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenreZo.Utility
{
    public class PriorityQueue<T>
    {
        private class PriorityItem<T1>
        {
            public T1 Item { get; private set; }
            public float Priority { get; set; }

            public PriorityItem(T1 item, float priority)
            {
                Item = item;
                Priority = priority;
            }
        }
        private LinkedList<PriorityItem<T>> queue;

        public PriorityQueue()
        {
            queue = new LinkedList<PriorityItem<T>>();
        }

        public void Enqueue(T item, float priority)
        {
            var node = new LinkedListNode<PriorityItem<T>>(
                new PriorityItem<T>(item, priority));
            if(queue.First == null)
            {
                queue.AddFirst(node);
                return;
            }
            LinkedListNode<PriorityItem<T>> current = queue.First;

            // Walking past equal priorities places the new item after them, so ties leave in
            // insertion order. Enqueuing a:2, b:1, c:2 dequeues b, a, c.
            while (current != null && current.Value.Priority <= priority)
            {
                current = current.Next;
            }
            if (current == null)
            {
                queue.AddLast(node);
            }
            else
            {
                queue.AddBefore(current, node);
            }
        }

        public T Dequeue()
        {
            // On an empty queue, the LINQ First() call throws InvalidOperationException before
            // anything is removed.
            var item = queue.First().Item;
            queue.RemoveFirst();

            return item;
        }

        public void Clear()
        {
            queue.Clear();
        }
    }
}
