/// <summary>
/// Element node whose CreateChild hands the requested name to PropertyStore.mth along with this
/// node and returns that result.
/// </summary>
internal sealed class NamedTextRun : NodeBase
{
    public NamedTextRun(DocumentContext context, string localName, string prefix, string namespaceUri, ElementFlags2 flags = default(ElementFlags2))
        : base(context, localName, prefix, namespaceUri, flags)
    {
    }

    public override IMeasurable CreateChild(string name)
    {
        return PropertyStore.mth(this, name);
    }
}
