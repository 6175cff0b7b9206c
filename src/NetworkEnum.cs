namespace ZenreZo
{
    public static class NetworkEnum
    {
        /// <summary>
        /// The kind of a network packet, written first in each packet as an int.
        /// </summary>
        public enum PacketType
        {
            CharInSession,
            CharPositionInfo,
            CharAbilityActivated
        }
    }
}
