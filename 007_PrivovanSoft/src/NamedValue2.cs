/// <summary>
/// Immutable holder of one string. It exposes a constant name from CharSets.l, a single StringKey
/// argument built fresh on each call, and a summary that combines the name and the value.
/// </summary>
internal sealed class NamedValue2 : IAxisLike, INode
{
    private readonly string value;

    public NamedValue2(string value)
    {
        this.value = value;
    }

    public string Value()
    {
        return value;
    }

    public string Name()
    {
        return CharSets.l;
    }

    public INode[] Arguments()
    {
        return new INode[1] { new StringKey(value) };
    }

    public string Summary()
    {
        return StringUtil.mol(Name(), value);
    }
}
