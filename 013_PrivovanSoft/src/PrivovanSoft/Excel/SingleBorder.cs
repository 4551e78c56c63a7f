namespace PrivovanSoft.Excel
{
    /// <summary>
    /// One border of a cell. The values follow the bits of MultipleBorders: Top is bit 0.
    /// </summary>
    public enum SingleBorder
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        DiagonalUp = 4,
        DiagonalDown = 5
    }
}
