/// <summary>
/// Matches the inner binding repeatedly from the cursor, stopping after maxCount attempts, at the
/// end of input or at the first null match. CharReader.u is called on the cursor after every
/// attempt, failed ones included. Fewer than minCount matches gives null; otherwise the result is a
/// ComponentPair of the matches and name.
/// </summary>
internal sealed class RepeatNode : Binding
{
    private readonly Binding inner;

    private readonly int minCount;

    private readonly int maxCount;

    private readonly string name;

    public RepeatNode(Binding inner, int minCount, int maxCount, string name)
    {
        this.inner = inner;
        this.minCount = minCount;
        this.maxCount = maxCount;
        this.name = name;
    }

    public INode Match(CharCursor cursor)
    {
        var value = new System.Collections.Generic.List<INode>();
        for (int i = 0; i < this.maxCount && !cursor.IsAtEnd(); i++)
        {
            INode item = this.inner.Match(cursor);
            CharReader.u(cursor);
            if (item == null)
            {
                break;
            }

            value.Add(item);
        }

        if (value.Count < this.minCount)
        {
            return null;
        }

        return new ComponentPair(value.ToArray(), this.name);
    }
}
