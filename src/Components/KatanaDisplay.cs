/*
 * Shows a katana model attached to the avatar's left knee bone. Initialize loads the model, scales
 * it to 0.035 and subscribes LateUpdate. LateUpdate copies the attachment's world rotation and
 * position into the model each frame, 0.2 units behind the body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Components
{
    public class KatanaDisplay : AttachToAvatar
    {
        public DisplayModel Katana { get; private set; }

        private Quaternion rotation;
        private PhysicsBody physicsBody;

        public KatanaDisplay() : base(AvatarBone.KneeLeft, Vector3.Zero)
        {
        }

        public override void Initialize()
        {
            rotation = Quaternion.CreateFromAxisAngle(Vector3.Backward, MathHelper.ToRadians(-45f));
            base.Initialize();
            Katana = OwnerEntity.AddComponent(new DisplayModel(new BaseModel(Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Model>("Katana"))));
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
            Katana.Transform.Scale = Vector3.One * 0.035f;
            Katana.Transform.Rotation = rotation;

            ComponentManager.Instance.OnLateUpdate += LateUpdate;
        }

        public void LateUpdate(GameTime gameTime)
        {
            Offset = physicsBody.Orientation.Backward * 0.2f;
            Vector3 t;
            // Decompose splits the world matrix into scale (discarded in t), rotation and
            // translation. The -45° tilt is applied afterwards, so it stays fixed relative to the
            // bone.
            GetWorld().Decompose(out t, out Katana.Transform.Rotation, out Katana.Transform.Position);
            Katana.Transform.Rotation *= rotation;
        }
    }
}
