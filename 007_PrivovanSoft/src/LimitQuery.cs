/// <summary>
/// Applies the inner resolver repeatedly, stopping at maxCount matches, at the end of input or at
/// the first null. The matches are wrapped in an ArrayDefinition carrying name, or null is returned
/// when fewer than minCount matched.
/// </summary>
internal sealed class LimitQuery : IResolver
{
    private readonly IResolver inner;

    private readonly int minCount;

    private readonly int maxCount;

    private readonly string name;

    public LimitQuery(IResolver inner, int minCount, int maxCount, string name)
    {
        this.inner = inner;
        this.minCount = minCount;
        this.maxCount = maxCount;
        this.name = name;
    }

    public INode Match(TokenReader2 reader)
    {
        System.Collections.Generic.List<INode> list = new System.Collections.Generic.List<INode>();
        for (int i = 0; i < maxCount && !reader.IsEnd(); i++)
        {
            INode node = inner.Match(reader);
            // Runs after every attempt, including the failing one that ends the loop.
            CharReader.PeekSignificantChar(reader);
            if (node == null)
            {
                break;
            }
            list.Add(node);
        }
        // With minCount 0, an empty ArrayDefinition is still returned. A maxCount of 0 or less
        // makes no attempts at all.
        if (list.Count < minCount)
        {
            return null;
        }
        return new ArrayDefinition(list.ToArray(), name);
    }
}
