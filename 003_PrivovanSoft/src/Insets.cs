/// <summary>
/// Plain holder of four public integer edges, left at zero by the parameterless constructor;
/// ToString joins them in left, top, right, bottom order with StringTable separators.
/// </summary>
internal abstract class Insets
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public Insets(int left, int top, int right, int bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }

    public Insets() { }
    public override string ToString()
    {
        return StringTable.Z(-1806765827) + this.Left.ToString() + StringTable.Z(-1806765838) + this.Top.ToString() + StringTable.Z(-1806765850) + this.Right.ToString() + StringTable.Z(-1806765860) + this.Bottom.ToString(); 
    }
}
