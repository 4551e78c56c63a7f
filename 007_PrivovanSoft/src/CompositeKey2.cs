/// <summary>
/// Holds two child nodes, and its key text is the first child's key text, then an embedded
/// separator string, then the second child's key text.
/// </summary>
internal sealed class CompositeKey2 : ExpressionBase, INode
{
	private readonly INode first;

	private readonly INode second;

	public CompositeKey2(INode child1, INode child2)
	{
		first = child1;
		second = child2;
	}

	public INode GetFirst()
	{
		return first;
	}

	public INode GetSecond()
	{
		return second;
	}

	public string ToKeyText()
	{
		return first.ToKeyText() + EmbeddedStrings.GetString(-1352021014) + second.ToKeyText();
	}
}
