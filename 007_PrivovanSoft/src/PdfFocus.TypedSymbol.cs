/// <summary>
/// NodeBase3 built with key KeyNames.NA, an optional name and flags 2048.
/// </summary>
internal sealed class TypedSymbol : NodeBase3
{
    public TypedSymbol(DocumentContext context, string name = null)
        : base(context, KeyNames.NA, name, (ElementFlags2)2048u)
    {
    }
}
