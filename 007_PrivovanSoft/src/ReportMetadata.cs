/// <summary>
/// Plain mutable holder of report descriptors in public fields, with no logic. Tags starts null, so
/// code that adds tags must first assign a list.
/// </summary>
internal sealed class ReportMetadata
{
    public string Name;
    public int Rows;
    public int Columns;
    public string Author;
    public string Subject;
    public string Keywords;
    public System.Collections.Generic.List<string> Tags;
    public string Description;
    public int Priority;
    public string Category;
    public string Source;
    public string Owner;
    public string Location;
    public string Notes;
    public string Reference;

    public ReportMetadata()
    {
    }
}
