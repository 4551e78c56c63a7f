namespace PrivovanSoft.Document
{
    /// <summary>
    /// Set of border sides; each flag is 1 shifted left by the side's SingleBorderType value.
    /// </summary>
    [System.Flags]
    internal enum MultipleBorderTypes
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        InsideHorizontal = 16,
        InsideVertical = 32,
        DiagonalDown = 64,
        DiagonalUp = 128,
        Outside = Left | Top | Right | Bottom,
        Inside = InsideHorizontal | InsideVertical,
        Diagonal = DiagonalDown | DiagonalUp,
        All = Outside | Inside | Diagonal
    }
}
