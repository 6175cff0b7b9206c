/*
 * A k-d tree mapping k-dimensional double keys to values. Each level of the tree splits on the next
 * axis in turn. insert throws KeySizeException for a key of the wrong length and
 * KeyDuplicateException for a key already in the tree; nearest returns the value whose key is
 * closest (Euclidean) to the given one, or null when the tree is empty.
 */
namespace ZenreZo.Algorithms.KdTree
{
    public class KDTree
    {
        private class KDNode
        {
            public HPoint Key;
            public object Value;
            public KDNode Left, Right;
        }

        private readonly int k;
        private KDNode root;

        public KDTree(int k)
        {
            this.k = k;
        }

        public void insert(double[] key, object value)
        {
            if (key.Length != k) throw new KeySizeException();

            HPoint point = new HPoint(k);
            key.CopyTo(point.coord, 0);
            root = Insert(root, point, value, 0);
        }

        public object nearest(double[] key)
        {
            if (key.Length != k) throw new KeySizeException();

            HPoint target = new HPoint(k);
            key.CopyTo(target.coord, 0);

            KDNode best = null;
            double bestDistance = double.PositiveInfinity;
            Nearest(root, target, HRect.infiniteHRect(k), 0, ref best, ref bestDistance);
            return best == null ? null : best.Value;
        }

        private KDNode Insert(KDNode node, HPoint key, object value, int level)
        {
            if (node == null) return new KDNode { Key = key, Value = value };
            if (SquaredDistance(node.Key, key) == 0) throw new KeyDuplicateException();

            int axis = level % k;
            if (key.coord[axis] < node.Key.coord[axis])
                node.Left = Insert(node.Left, key, value, level + 1);
            else
                node.Right = Insert(node.Right, key, value, level + 1);
            return node;
        }

        // Searches the subtree whose keys lie in rect, skipping it when rect is no closer to the
        // target than the best key found so far; the side holding the target is searched first.
        private void Nearest(KDNode node, HPoint target, HRect rect, int level, ref KDNode best, ref double bestDistance)
        {
            if (node == null || SquaredDistance(rect.closest(target), target) >= bestDistance) return;

            double distance = SquaredDistance(node.Key, target);
            if (distance < bestDistance)
            {
                best = node;
                bestDistance = distance;
            }

            int axis = level % k;
            HRect left = (HRect)rect.clone(), right = (HRect)rect.clone();
            left.max.coord[axis] = node.Key.coord[axis];
            right.min.coord[axis] = node.Key.coord[axis];

            if (target.coord[axis] < node.Key.coord[axis])
            {
                Nearest(node.Left, target, left, level + 1, ref best, ref bestDistance);
                Nearest(node.Right, target, right, level + 1, ref best, ref bestDistance);
            }
            else
            {
                Nearest(node.Right, target, right, level + 1, ref best, ref bestDistance);
                Nearest(node.Left, target, left, level + 1, ref best, ref bestDistance);
            }
        }

        private static double SquaredDistance(HPoint a, HPoint b)
        {
            double sum = 0;
            for (int i = 0; i < a.coord.Length; ++i)
            {
                double d = a.coord[i] - b.coord[i];
                sum += d * d;
            }
            return sum;
        }
    }
}
