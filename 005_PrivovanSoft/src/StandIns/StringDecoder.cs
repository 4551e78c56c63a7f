// Stand-in for 005's and 007's hidden-string accessor (StringDecoder.Z(n), StringDecoder.Decode(n), StringDecoder.agi("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class StringDecoder
{
    internal static string Z(int id)
    {
        return string.Empty;
    }

    internal static string Decode(int id)
    {
        return string.Empty;
    }

    internal static string agi(string encoded)
    {
        return string.Empty;
    }
}
