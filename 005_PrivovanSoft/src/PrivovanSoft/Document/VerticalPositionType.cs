namespace PrivovanSoft.Document
{
    /// <summary>
    /// How a vertical position is given: an absolute offset or an alignment to the anchor.
    /// </summary>
    internal enum VerticalPositionType
    {
        Absolute,
        Top,
        Center,
        Bottom,
        Inside,
        Outside
    }
}
