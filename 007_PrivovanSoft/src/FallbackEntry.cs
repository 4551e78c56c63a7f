/// <summary>
/// SheetReference of a given kind with a null second argument and a fixed ToString text.
/// </summary>
internal sealed class FallbackEntry : SheetReference
{
    public FallbackEntry(FieldKind2 kind)
        : base(kind, null)
    {
    }
    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1351972561);
    }
}
