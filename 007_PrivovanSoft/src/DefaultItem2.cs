internal sealed class DefaultItem2 : NodeBase3
{
    /// <summary>
    /// A container element under KeyNames.Item; the name argument is optional and defaults to null.
    /// </summary>
    public DefaultItem2(DocumentContext context, string name = null) : base(context, KeyNames.Item, name, ElementFlags2.Container) { }
}
