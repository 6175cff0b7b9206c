/*
 * Stand-in for the BEPUphysics v1 math and support types the game calls: Matrix3X3,
 * AffineTransform, RigidTransform, RawList, TriangleMesh (reading a model's triangles) and
 * Resources (which here hands out new lists).
 */
using System.Collections.Generic;
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.DataStructures;
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BEPUphysics.MathExtensions
{
    /// <summary>
    /// A rotation block, stored as an XNA matrix (rows Right, Up, Backward as in XNA).
    /// </summary>
    public struct Matrix3X3
    {
        private readonly Matrix matrix;

        public Matrix3X3(float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
            : this(new Matrix(m11, m12, m13, 0, m21, m22, m23, 0, m31, m32, m33, 0, 0, 0, 0, 1))
        {
        }

        internal Matrix3X3(Matrix matrix)
        {
            this.matrix = matrix;
        }

        public static implicit operator Matrix(Matrix3X3 m)
        {
            return m.matrix;
        }
    }

    public struct AffineTransform
    {
        public Matrix Matrix;

        public AffineTransform(Vector3 scaling, Quaternion orientation, Vector3 translation)
        {
            Matrix = Matrix.CreateScale(scaling) * Matrix.CreateFromQuaternion(orientation) * Matrix.CreateTranslation(translation);
        }

        public static AffineTransform Identity { get { return new AffineTransform { Matrix = Matrix.Identity }; } }
    }

    public struct RigidTransform
    {
        public Vector3 Position;
        public Quaternion Orientation;

        public RigidTransform(Vector3 position)
            : this(position, Quaternion.Identity)
        {
        }

        public RigidTransform(Vector3 position, Quaternion orientation)
        {
            Position = position;
            Orientation = orientation;
        }

        public Matrix3X3 OrientationMatrix { get { return new Matrix3X3(Matrix.CreateFromQuaternion(Orientation)); } }
    }
}

namespace BEPUphysics.DataStructures
{
    /// <summary>
    /// In BEPUphysics, RawList is its own array-backed list that exposes its backing array as the
    /// public field Elements. Here it derives from List&lt;T&gt;, so it offers the List methods and
    /// has no Elements.
    /// </summary>
    public class RawList<T> : List<T>
    {
    }

    public static class TriangleMesh
    {
        /// <summary>
        /// Reads the position of every vertex (placed by its mesh's bone) and every index of the
        /// model's mesh parts into one vertex and one index array.
        /// </summary>
        public static void GetVerticesAndIndicesFromModel(Model model, out Vector3[] vertices, out int[] indices)
        {
            var bones = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(bones);
            var vertexList = new List<Vector3>();
            var indexList = new List<int>();
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    VertexDeclaration declaration = part.VertexBuffer.VertexDeclaration;
                    int offset = 0;
                    foreach (VertexElement element in declaration.GetVertexElements())
                        if (element.VertexElementUsage == VertexElementUsage.Position) offset = element.Offset;

                    var positions = new Vector3[part.NumVertices];
                    part.VertexBuffer.GetData(part.VertexOffset * declaration.VertexStride + offset, positions, 0, positions.Length, declaration.VertexStride);
                    int first = vertexList.Count;
                    foreach (Vector3 position in positions)
                        vertexList.Add(Vector3.Transform(position, bones[mesh.ParentBone.Index]));

                    int count = part.PrimitiveCount * 3;
                    if (part.IndexBuffer.IndexElementSize == IndexElementSize.SixteenBits)
                    {
                        var partIndices = new ushort[count];
                        part.IndexBuffer.GetData(part.StartIndex * 2, partIndices, 0, count);
                        foreach (ushort index in partIndices) indexList.Add(first + index);
                    }
                    else
                    {
                        var partIndices = new int[count];
                        part.IndexBuffer.GetData(part.StartIndex * 4, partIndices, 0, count);
                        foreach (int index in partIndices) indexList.Add(first + index);
                    }
                }
            }
            vertices = vertexList.ToArray();
            indices = indexList.ToArray();
        }
    }
}

namespace BEPUphysics.ResourceManagement
{
    public static class Resources
    {
        /// <summary>
        /// BEPUphysics hands out these lists from a pool and takes them back through matching
        /// GiveBack calls. This stub allocates a new list on each call and has no GiveBack.
        /// </summary>
        public static RawList<BroadPhaseEntry> GetBroadPhaseEntryList()
        {
            return new RawList<BroadPhaseEntry>();
        }

        public static RawList<Entity> GetEntityRawList()
        {
            return new RawList<Entity>();
        }
    }
}
