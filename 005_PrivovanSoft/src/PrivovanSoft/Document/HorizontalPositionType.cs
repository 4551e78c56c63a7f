namespace PrivovanSoft.Document
{
    /// <summary>
    /// How a horizontal position is given: an absolute offset or an alignment to the anchor.
    /// </summary>
    internal enum HorizontalPositionType
    {
        Absolute,
        Left,
        Center,
        Right,
        Inside,
        Outside
    }
}
