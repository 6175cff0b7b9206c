namespace NRDataLibrary
{
    /// <summary>
    /// The abilities a character can be given; a value with an ability class carries that class's name.
    /// </summary>
    public enum AbilityType
    {
        DoubleJump,
        EarthTrapShuriken,
        FlashBang,
        Glide,
        GravityPulse,
        ShadowBolt,
        Vanish,
        Shield,
        Rally,
        Inhibition
    }
}
