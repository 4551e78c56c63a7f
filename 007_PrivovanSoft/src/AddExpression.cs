/// <summary>
/// Holds the left and right operands of a sum node; Describe joins each operand's K9FgZ text with a
/// plus sign between them.
/// </summary>
internal sealed class AddExpression : ExpressionBase, INode
{
    private readonly INode left;
    private readonly INode right;

    public AddExpression(INode left, INode right)
    {
        this.left = left;
        this.right = right;
    }

    public INode Left()
    {
        return left;
    }

    public INode Right()
    {
        return right;
    }

    public string Describe()
    {
        return $"{left.K9FgZ()} + {right.K9FgZ()}";
    }
}
