/// <summary>
/// Factory for ContentEventArgs tokens. Each static method builds a token with a name and a Z5 code
/// (0 for SetName, 1 for OfInt, 2 for OfIndexed, 3 for OfEmpty, 4 for OfRange) and sets only that
/// code's fields: an index, an lu kind, or start and end offsets. The parameterless constructor
/// sets nothing.
/// </summary>
internal sealed class ValueToken : ContentEventArgs
{
    internal ValueToken()
    {
    }

    private ValueToken(string name, Z5 kind)
        : base(name, kind)
    {
    }

    internal static ValueToken OfInt(string name, int index)
    {
        ValueToken result = new ValueToken(name, (Z5)1);
        result.SetIndex(index);
        return result;
    }

    internal static ValueToken OfIndexed(string name, lu kind, int index)
    {
        ValueToken result = new ValueToken(name, (Z5)2);
        result.SetIndex(index);
        result.SetKind(kind);
        return result;
    }

    internal static ValueToken SetName(string name)
    {
        return new ValueToken(name, (Z5)0);
    }

    internal static ValueToken OfRange(string name, lu kind, long start, long end)
    {
        ValueToken result = new ValueToken(name, (Z5)4);
        result.SetKind(kind);
        result.SetStartOffset(start);
        result.SetEndOffset(end);
        return result;
    }

    internal static ValueToken OfEmpty(string name)
    {
        return new ValueToken(name, (Z5)3);
    }
}
