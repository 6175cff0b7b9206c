/*
 * Names the visual effect kinds: double jump, landing cloud and firework.
 */
namespace ZenreZo.Effects
{
    public enum EffectType
    {
        DoubleJump,
        LandCloud,
        FireWork,
    }
}
