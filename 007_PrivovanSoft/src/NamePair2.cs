/// <summary>
/// Pair of two strings fixed in the constructor and returned unchanged.
/// </summary>
internal sealed class NamePair2
{
    private readonly string first;
    private readonly string second;

    public NamePair2(string first, string second)
    {
        this.first = first;
        this.second = second;
    }

    public string First() => first;
    public string Second() => second;
}
