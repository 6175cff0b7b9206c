using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo.Components
{
    /// <summary>
    /// Attaches the component to a bone on the avatars skeleton. 
    /// 
    /// This component must be initialised after the avatar component is initialised to work.
    /// </summary>
    public abstract class AttachToAvatar : Component
    {
        protected AvatarBone boneToAttachTo;
        protected Vector3 Offset;
        Avatar avatar;

        public AttachToAvatar(AvatarBone boneToAttachTo, Vector3 offset)
        {
            this.boneToAttachTo = boneToAttachTo;
            Offset = offset;
        }
        public override void Initialize()
        {
            avatar = OwnerEntity.GetComponent<Avatar>();
        }
        /// <summary>
        /// Gets the world matrix of the position and orientation we should be drawing at
        /// </summary>
        public Matrix GetWorld()
        {
            return avatar.Bones[(int)boneToAttachTo] * Matrix.CreateTranslation(Offset);
        }
    }
}
