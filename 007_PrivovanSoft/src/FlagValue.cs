/// <summary>
/// Immutable wrapper around one boolean, fixed at construction; ToString formats the boolean's text
/// into an embedded format string.
/// </summary>
internal sealed class FlagValue
{
    private readonly bool _value;

    internal FlagValue(bool value)
    {
        _value = value;
    }

    public bool GetValue()
    {
        return _value;
    }

    public override string ToString()
    {
        return string.Format(EmbeddedStrings.GetString(-1351754702), GetValue().ToString());
    }
}
