// Stand-in for 006's hidden-string accessor (LookupKeyProvider.Z(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class LookupKeyProvider
{
    internal static string Z(int id)
    {
        return string.Empty;
    }
}
