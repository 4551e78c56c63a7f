/// <summary>
/// Mutable row and column pair. The copy constructor duplicates both ints, so the copy then changes
/// independently of the source. ToString places the two numbers between three embedded strings.
/// </summary>
internal sealed class GridPosition
{
    public int Row;
    public int Column;

    public GridPosition()
    {
    }

    public GridPosition(int row, int column)
    {
        this.Row = row;
        this.Column = column;
    }

    public GridPosition(GridPosition other)
    {
        this.Row = other.Row;
        this.Column = other.Column;
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1352013637) + this.Row.ToString() + EmbeddedStrings.GetString(-1352019671) + this.Column.ToString() + EmbeddedStrings.GetString(-1352013645);
    }
}
