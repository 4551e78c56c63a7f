/// <summary>
/// Readonly struct that ties a name and a string value to the SourcePosition they came from. A
/// default instance holds null strings.
/// </summary>
internal struct NamedValue
{
    private readonly string name;
    private readonly string value;
    private readonly SourcePosition source;

    public NamedValue(SourcePosition source, string name, string value)
    {
        this.source = source;
        this.name = name;
        this.value = value;
    }

    public readonly string Name() => name;
    public readonly string Value() => value;
    public readonly SourcePosition Source() => source;
}
