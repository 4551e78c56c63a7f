// Stand-in for 007's hidden-string accessor (ko.agz("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class ko
{
    internal static string agz(string encoded)
    {
        return string.Empty;
    }
}
