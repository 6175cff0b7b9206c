/*
 * Turns a model into static collision geometry: the constructor pulls the model's vertices and
 * indices, builds a BEPUphysics StaticMesh placed by the given scale, rotation and position, and
 * adds it to the game's physics space. Dispose removes the mesh from that space.
 */
using BEPUphysics;
using BEPUphysics.Collidables;
using BEPUphysics.DataStructures;
using BEPUphysics.MathExtensions;
using Microsoft.Xna.Framework;
using NRDataLibrary;

namespace ZenreZo.Components
{
    public class PhysicsModel : BaseModelDecorator
    {
        #region Fields

        private StaticMesh _staticMesh;

        public Matrix WorldTransform { get; private set; }

        #endregion

        #region Initialization

        public PhysicsModel(BaseModel baseModel)
            : this(baseModel, Vector3.Zero, Vector3.One, Quaternion.Identity)
        { }

        public PhysicsModel(BaseModel baseModel, Transform transform)
            : this(baseModel, transform.Position, transform.Scale, transform.Rotation) { }

        public PhysicsModel(BaseModel baseModel, Vector3 position, Vector3 scale, Quaternion rotation)
            : base(baseModel)
        {
            var affineTransform = new AffineTransform(scale, rotation, position);
            // WorldTransform comes from the same affine transform as the mesh, so it matches the
            // collision geometry.
            WorldTransform = affineTransform.Matrix;

            Vector3[] vertices;
            int[] indices;
            TriangleMesh.GetVerticesAndIndicesFromModel(baseModel.Model, out vertices, out indices);
            _staticMesh = new StaticMesh(vertices, indices, affineTransform);
            _staticMesh.Material.KineticFriction = 0;

            Game1.Instance.PhysicsSystem.Add(_staticMesh);
        }

        #endregion

        public override void Dispose()
        {
            // Removing the mesh from the space before dropping it stops other bodies colliding
            // with it once the component is gone.
            Game1.Instance.PhysicsSystem.Remove(_staticMesh);
            _staticMesh = null;
            base.Dispose();
        }
    }
}
