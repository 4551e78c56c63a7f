/// <summary>
/// Node type whose constructor passes its context and optional name to the base with a fixed key
/// and flags.
/// </summary>
internal sealed class DefaultRequest : NodeBase3
{
    public DefaultRequest(DocumentContext context, string name = null) : base(context, KeyNames.c, name, (ElementFlags2)48u)
    {
    }
}
