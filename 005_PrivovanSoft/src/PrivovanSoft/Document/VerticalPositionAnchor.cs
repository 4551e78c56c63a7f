namespace PrivovanSoft.Document
{
    /// <summary>
    /// What a vertical position is measured from.
    /// </summary>
    internal enum VerticalPositionAnchor
    {
        Margin,
        Page,
        Paragraph,
        Line,
        TopMargin,
        BottomMargin,
        InsideMargin,
        OutsideMargin
    }
}
