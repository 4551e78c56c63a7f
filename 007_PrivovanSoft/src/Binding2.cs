/// <summary>
/// Holds the owner, path and target given at construction; no member here changes them afterward.
/// </summary>
internal sealed class Binding2
{
    private Workbook owner;
    private string path;
    private Target target;

    public Binding2(Workbook owner, string path, Target target)
    {
        this.owner = owner;
        this.path = path;
        this.target = target;
    }

    public Workbook GetOwner() => this.owner;

    public string GetPath() => this.path;

    public Target GetTarget() => this.target;
}
