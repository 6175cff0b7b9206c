namespace ZenreZo.Components
{
    /// <summary>
    /// Symbolizes which face of a box
    /// is colliding.
    /// </summary>
    public enum BoxFace
    {
        None,
        Forward,
        Right,
        Back,
        Top,
        Bottom,
        Left
    }
}
