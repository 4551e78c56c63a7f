/// <summary>
/// Immutable pair of nodes. Its K9FgZ text is the first node's text, then a fixed separator, then
/// the second node's text.
/// </summary>
internal sealed class PairedKey : ExpressionBase, INode
{
    private readonly INode first;

    private readonly INode second;

    public PairedKey(INode first, INode second)
    {
        this.first = first;
        this.second = second;
    }

    public INode First()
    {
        return first;
    }

    public INode Second()
    {
        return second;
    }

    public string K9FgZ()
    {
        return first.K9FgZ() + EmbeddedStrings.GetString(-1352021024) + second.K9FgZ();
    }
}
