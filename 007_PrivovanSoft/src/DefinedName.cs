/// <summary>
/// Ties a title, a cell range and a description to the worksheet passed to the constructor. The
/// worksheet can't be changed afterwards and is read back through GetSource. Description starts as
/// null.
/// </summary>
internal sealed class DefinedName
{
    private readonly Worksheet worksheet;

    public string Title;

    public CellRange Configuration;

    internal string Description;

    public DefinedName(Worksheet worksheet)
    {
        this.worksheet = worksheet;
        Description = null;
    }

    public Worksheet GetSource()
    {
        return worksheet;
    }
}
