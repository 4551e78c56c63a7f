// Stand-in for 006's hidden-string accessor of the HTML to RTF converter (d.ad("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class d
{
    internal static string ad(string encoded)
    {
        return string.Empty;
    }
}
