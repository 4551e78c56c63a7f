// Stand-in for 002's hidden-string accessor (anl.lsr(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class anl
{
    internal static string lsr(int id)
    {
        return string.Empty;
    }
}
