namespace PrivovanSoft.Document
{
    /// <summary>
    /// What a horizontal position is measured from.
    /// </summary>
    internal enum HorizontalPositionAnchor
    {
        Margin,
        Page,
        Column,
        Character,
        LeftMargin,
        RightMargin,
        InsideMargin,
        OutsideMargin
    }
}
