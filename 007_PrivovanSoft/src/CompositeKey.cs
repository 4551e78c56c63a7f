/// <summary>
/// Pairs two nodes and builds its key from the first node's key, a fixed separator string, then the
/// second node's key.
/// </summary>
internal sealed class CompositeKey : ExpressionBase, INode
{
    private readonly INode first;
    private readonly INode second;

    public CompositeKey(INode first, INode second)
    {
        this.first = first;
        this.second = second;
    }

    public INode GetFirst()
    {
        return first;
    }

    public INode GetSecond()
    {
        return second;
    }

    public string Key => first.Key + EmbeddedStrings.GetString(-1352013764) + second.Key;
}
