using Microsoft.Xna.Framework.GamerServices;

namespace ZenreZo
{
    /// <summary>
    /// Holds a fixed avatar description for each of the team's avatars.
    /// </summary>
    public class AvatarDatabase
    {
        public enum GodsAmongMen
        {
            Blake,
            Thaddeus,
            James,
            Max,
            Ross,
            Derek,
            Calnobex,
            Dalmetia,
            Adam,
            Dratanex,
            Paulo,
            Dave,
            Ron
        }

        private static readonly int DescriptionLength = AvatarDescription.CreateRandom().Description.Length;

        /// <summary>
        /// Builds the description of the given avatar from its bytes, the same bytes every time.
        /// </summary>
        public AvatarDescription LoadAvatarDescription(GodsAmongMen avatar)
        {
            byte[] description = new byte[DescriptionLength];
            for (int i = 0; i < description.Length; i++)
                description[i] = (byte)((int)avatar * 29 + i * 7);
            return new AvatarDescription(description);
        }
    }
}
