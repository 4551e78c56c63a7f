namespace PrivovanSoft.Document
{
    
/// <summary>
/// One column's width and the gap after it; both are plain values with no range check.
/// </summary>
internal sealed class TextColumn
{
    private double spaceAfter;

    private double width;

    internal TextColumn()
    {
        SpaceAfter = 35.400001525878906;
        Width = 0.0;
    }

    public double SpaceAfter
    {
        get => spaceAfter;

        set => spaceAfter = value;
    }

    public double Width
    {
        get => width;

        set => width = value;
    }
}
}
