/*
 * A particle effect placed in a level, and the level's water surface.
 */
using Microsoft.Xna.Framework;

namespace NRDataLibrary
{
    /// <summary>
    /// One entry of LevelData.Emitters, an optional list, so a level may have no emitters and the
    /// list may then be null.
    /// </summary>
    public class EmitterData
    {
        public float DurationInMillis { get; set; }
        public EmitterType EmitterType { get; set; }
        public bool IsPersistent { get; set; }
        public Vector3 Position { get; set; }
    }

    /// <summary>
    /// Separate from AbilityType, although both enums have a DoubleJump value.
    /// </summary>
    public enum EmitterType
    {
        DoubleJump,
        FireBall,
        FireCircle,
        LandCloud,
        SmokePlume,
        SmokePuff,
        SpecialLight,
        SpecialAttentionLight
    }

    public class WaterData
    {
        public string TexturePath { get; set; }
    }
}
