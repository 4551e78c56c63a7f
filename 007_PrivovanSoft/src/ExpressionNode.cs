/// <summary>
/// Abstract base for nodes whose Transform produces an ExpressionNode from a ReferenceResolver.
/// </summary>
internal abstract class ExpressionNode
{
    public abstract ExpressionNode Transform(ReferenceResolver context);

    protected ExpressionNode()
    {
    }
}
