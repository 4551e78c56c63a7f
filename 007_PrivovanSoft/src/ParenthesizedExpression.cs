/// <summary>
/// Wraps one INode; Text gives the inner text in parentheses, so a+b becomes (a+b).
/// </summary>
internal sealed class ParenthesizedExpression : ExpressionBase, INode
{
	private readonly INode inner;
	public ParenthesizedExpression(INode inner)
	{
		this.inner = inner;
	}
	public INode Inner()
	{
		return this.inner;
	}
	public string Text()
	{
		return "(" + this.inner.Text() + ")";
	}
}
