// Stand-in for 003's hidden-string accessor (LiteralLookup.oks(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class LiteralLookup
{
    internal static string oks(int id)
    {
        return string.Empty;
    }
}
