/*
 * Draws a model at its own Transform (scale, then rotation, then position, read on every draw so
 * callers can move it) with the model's BasicEffects, default lighting and the camera's matrices.
 * Unless told otherwise the constructor registers it with the draw manager; Dispose takes it out
 * again. Visible = false skips the drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NRDataLibrary;

namespace ZenreZo.Components
{
    public class DisplayModel : BaseModelDecorator, IDraw
    {
        #region Fields

        private readonly Matrix[] boneTransforms;

        public Transform Transform { get; private set; }

        public ShaderInfo ShaderInfo { get; private set; }

        public bool Visible { get; set; }

        #endregion

        #region Initialization

        public DisplayModel(BaseModel baseModel)
            : this(baseModel, Vector3.Zero, Vector3.One, Quaternion.Identity, true)
        { }

        public DisplayModel(BaseModel baseModel, Transform transform, ShaderInfo shaderInfo, bool addToDrawManager)
            : this(baseModel, transform.Position, transform.Scale, transform.Rotation, addToDrawManager)
        {
            ShaderInfo = shaderInfo;
        }

        public DisplayModel(BaseModel baseModel, Vector3 position, Vector3 scale, Quaternion rotation, bool addToDrawManager)
            : base(baseModel)
        {
            Transform = new Transform(position, scale, rotation);
            Visible = true;
            boneTransforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            if (addToDrawManager) Game1.Instance.DrawManager.Add(this);
        }

        #endregion

        public void Draw(Camera camera)
        {
            if (!Visible || Model == null) return;

            Matrix world = Matrix.CreateScale(Transform.Scale) * Matrix.CreateFromQuaternion(Transform.Rotation) *
                           Matrix.CreateTranslation(Transform.Position);
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = boneTransforms[mesh.ParentBone.Index] * world;
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                }
                mesh.Draw();
            }
        }

        public bool IsTransparent()
        {
            return false;
        }

        public override void Dispose()
        {
            Game1.Instance.DrawManager.Remove(this);
            base.Dispose();
        }
    }
}
