// Stand-in for the hidden-string accessor that 007 and 005 call as t.ani(n) and t.afc(n).
// The strings are not decoded: every lookup returns an empty string.
internal static class t
{
    internal static string ani(int id)
    {
        return string.Empty;
    }

    internal static string afc(int id)
    {
        return string.Empty;
    }
}
