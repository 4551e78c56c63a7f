/// <summary>
/// Delegate that maps a row and column pair to a GroupNode2 value.
/// </summary>
internal delegate GroupNode2 CellResolver(int row, int column);
