/// <summary>
/// An hv with a name; the parameterless constructor takes the name from StringTable.
/// </summary>
internal sealed class NamedItem2 : hv
{
    internal NamedItem2(string name)
        : base(name)
    {
    }

    internal NamedItem2()
        : this(StringTable.Z(-1806785208))
    {
    }
}
