/// <summary>
/// Pairs two nodes, the second optional, and takes its own K9FgZ result from the second node, or an
/// empty string when that node is null.
/// </summary>
internal sealed class NodePair : INode
{
    private readonly INode _first;
    private readonly INode _second;

    public NodePair(INode first, INode second = null)
    {
        _first = first;
        _second = second;
    }

    public INode GetFirst() => _first;

    public INode GetSecond() => _second;

    public string K9FgZ()
    {
        return _second?.K9FgZ() ?? string.Empty;
    }
}
