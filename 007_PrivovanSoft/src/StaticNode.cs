/// <summary>
/// Node for tag KeyNames.p, flagged Special and LiteralText.
/// </summary>
internal sealed class StaticNode : NodeBase3
{
    public StaticNode(DocumentContext context, string prefix = null) : base(context, KeyNames.p, prefix, ElementFlags2.Special | ElementFlags2.LiteralText) { }
}
