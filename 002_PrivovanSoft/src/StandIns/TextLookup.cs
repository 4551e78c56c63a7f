// Stand-in for 002's hidden-string accessor (TextLookup.olx(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class TextLookup
{
    internal static string olx(int id)
    {
        return string.Empty;
    }
}
