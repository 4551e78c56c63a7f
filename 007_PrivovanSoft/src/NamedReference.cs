/// <summary>
/// Wraps a name and a value as an IRule. Kind places the scoped name between two embedded strings,
/// Write passes the scoped name to the writer, and Matches tests the element against the full name.
/// </summary>
internal sealed class NamedReference : NamedItem3, IRule
{
    public NamedReference(string name, string value) : base(name, value)
    {
    }

    public string Kind
    {
        get
        {
            return EmbeddedStrings.GetString(-1352013737) + GetScopedName() + EmbeddedStrings.GetString(-1352013745);
        }
    }

    public void Write(ElementWriter writer)
    {
        writer.h2FgZ(GetScopedName(), string.Empty, (string)null);
    }

    public bool Matches(IMeasurable element, IMeasurable scope)
    {
        return element.G0FgZ(GetFullName());
    }
}
