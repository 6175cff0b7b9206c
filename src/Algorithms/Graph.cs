/*
 * Stores a directed, weighted graph whose vertices are keyed by their exact 3D position, creating
 * vertices on demand whenever an edge touches a new position. Each edge lives in its source
 * vertex's adjacency list, so edges run one way only. Clean prunes each list down to edges close
 * in weight to that vertex's lightest one, and Edge and Path order themselves by weight and cost
 * for sorting. A decorator built from a graph shares the same vertex dictionary, so changes made
 * through either are seen by both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZenreZo.Algorithms
{
    public class Graph
    {
        public static float INFINITY = float.MaxValue;
        /// <summary>
        /// Keys use exact Vector3 equality, so positions differing by any float rounding become
        /// separate vertices.
        /// </summary>
        protected readonly Dictionary<Vector3, Vertex> Map;

        public Graph()
        {
            Map = new Dictionary<Vector3, Vertex>();
        }
        /// <summary>
        /// The dictionary reference is shared, not copied, so the decorator and the wrapped graph
        /// see the same vertices and edges.
        /// </summary>
        protected Graph(Graph g)
        {
            if (g == null || g.Map == null)
            {
                throw new ArgumentNullException();
            }

            Map = g.Map;
        }
        /// <summary>
        /// Finds the Vertex given position, returns a new vertex if not found
        /// </summary>
        public Vertex GetVertex(Vector3 pos)
        {
            if (Map.ContainsKey(pos))
            {
                return Map[pos];
            }
            else
            {
                // A miss creates and registers the vertex, so a lookup can also grow the graph.
                var tempVertex = new Vertex(pos);
                Map.Add(pos, tempVertex);
                return tempVertex;
            }
        }
        /// <summary>
        /// Adds and edge from source to Dest
        /// </summary>
        public void AddEdge(Vector3 source, Vector3 dest)
        {
            // Weight defaults to straight-line distance; for example (0,0,0) to (3,4,0) gives 5.
            AddEdge(source, dest, Vector3.Distance(source, dest));
        }
        /// <summary>
        /// Adds a weighted edge from source to dest
        /// </summary>
        public void AddEdge(Vector3 source, Vector3 dest, float weight)
        {
            Vertex _source = GetVertex(source);
            Vertex _dest = GetVertex(dest);
            Debug.Assert(_dest != null && _source != null); 

            // Only the source gets the edge, and repeated calls add duplicate edges.
            _source.Adjacent.Add(new Edge(_dest, weight)); 
        }

        public void Clean()
        {
            foreach (var v in Map.Values)
            {
                if (v.Adjacent.Count == 0)
                    continue;
                // Sorting by Edge.CompareTo puts the lightest edge first, which the threshold
                // below relies on.
                v.Adjacent.Sort();
                var lowest = v.Adjacent[0].Weight;
                // Edges heavier than 2.1 times the lightest are dropped: with weights 1, 2 and 2.5
                // the limit is 2.1, so only 2.5 goes. A lightest weight of 0 removes every
                // positive-weight edge.
                var remove = v.Adjacent.Where(edge => edge.Weight > (lowest * (2.1f))).ToList();
                foreach (var edge in remove)
                {
                    v.Adjacent.Remove(edge);
                }
            }
        }
    }
    public class DrawableGraph : GraphDecorator, ZenreZo.IDraw
    {
        public DrawableGraph(Graph g) : base(g)
        {
            Game1.Instance.DrawManager.Add(this);
            
        }
        public void Draw(ZenreZo.Camera camera)
        {
            foreach (var v in Map.Values)
                foreach (var e in v.Adjacent)
                {
                }
        }
        public bool IsTransparent()
        {
            return false;
        }
    }
    public class GraphDecorator : Graph
    {
        public GraphDecorator(Graph g) : base(g) { }
    }

    public class Vertex
    {
        private static int _counter;
        public string Name;
        public List<Edge> Adjacent;
        public Vector3 Position;
        public float Dist;
        public Vertex Prev;
        public int Scratch;

        public Vertex() : this(Vector3.Zero) { }
        public Vertex(Vector3 position)
        {
            // The counter is shared by all vertices, giving V_0, V_1 and so on in creation order.
            Name = "V_" + _counter++;
            Adjacent = new List<Edge>();
            Position = position;
        }
        public void Reset()
        {
            Dist = Graph.INFINITY;
            Prev = null;
            Scratch = 0;
        }
    }
    public class Edge : IComparable<Edge>
    {
        public Vertex Dest;
        public float Weight;
        public Edge(Vertex dest, float weight)
        {
            Dest = dest;
            Weight = weight;
        }
        public int CompareTo(Edge other)
        {
            // Ascending by weight, so List.Sort puts the lightest edge first.
            return Weight < other.Weight ? -1 : (Weight > other.Weight) ? 1 : 0;
        }
    }
    public class Path : IComparable<Path>
    {
        public Vertex Dest;
        public float Cost;
        public Path(
            Vertex d,
            float c
            )
        {
            Dest = d;
            Cost = c;
        }

        public int CompareTo(Path other)
        {
            float otherCost = other.Cost;

            // Ascending by cost, so cheaper paths sort first.
            return Cost < otherCost ? -1 : (Cost > otherCost ? 1 : 0);
        }
    }
}
