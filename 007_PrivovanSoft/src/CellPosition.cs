/// <summary>
/// Holds a mutable pair of integer coordinates that starts at (0, 0). Two instances are equal when
/// both X and Y match. Comparing with null or with another type gives false.
/// </summary>
internal sealed class CellPosition
{
    private int x;

    private int y;

    internal CellPosition()
    {
        this.SetX(0);
        this.SetY(0);
    }

    internal CellPosition(int x, int y)
    {
        this.SetX(x);
        this.SetY(y);
    }

    internal void SetX(int value)
    {
        x = value;
    }

    internal int GetX()
    {
        return x;
    }

    internal void SetY(int value)
    {
        y = value;
    }

    internal int GetY()
    {
        return y;
    }

    public override bool Equals(object obj)
    {
        CellPosition other = obj as CellPosition;
        if (other != null && other.GetX() == this.GetX() && other.GetY() == this.GetY())
        {
            return true;
        }
        return false;
    }
}
