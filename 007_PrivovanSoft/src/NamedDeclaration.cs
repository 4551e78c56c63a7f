/// <summary>
/// Node that wraps one name. Its only child is a StringKey of that name, and GetPath joins
/// Category(), which is always CharSets.Default, with the name.
/// </summary>
internal sealed class NamedDeclaration : IAxisLike, INode
{
    private readonly string name;

    public NamedDeclaration(string name)
    {
        this.name = name;
    }

    public string Name()
    {
        return name;
    }

    public string Category()
    {
        return CharSets.Default;
    }

    public INode[] GetChildren()
    {
        return new INode[] { new StringKey(name) };
    }

    public string GetPath()
    {
        return StringUtil.Combine(Category(), name);
    }
}
