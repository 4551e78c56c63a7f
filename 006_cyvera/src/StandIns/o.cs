// Stand-in for 006's hidden-string accessor of the HTML converter (o.an("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class o
{
    internal static string an(string encoded)
    {
        return string.Empty;
    }
}
