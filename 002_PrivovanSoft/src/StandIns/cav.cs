// Stand-in for 002's hidden-string accessor (cav.skt(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class cav
{
    internal static string skt(int id)
    {
        return string.Empty;
    }
}
