namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Vertical alignment of the content of a cell.
    /// </summary>
    public enum VerticalAlignmentStyle
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4
    }
}
