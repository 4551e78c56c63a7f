/// <summary>
/// Document element with category key KeyNames.q and element flags 48, adding nothing to its base
/// class.
/// </summary>
internal sealed class TitledElement : NodeBase3
{
    public TitledElement(DocumentContext context, string name = null) : base(context, KeyNames.q, name, (ElementFlags2)48u)
    {
    }
}
