/// <summary>
/// Immutable holder for three strings given at construction and returned by getters.
/// </summary>
internal sealed class NameTriple(string first, string second, string third) {
    public string GetFirst() => first;
    public string GetThird() => third;
    public string GetSecond() => second;
}
