// Stand-in for 005's and 007's hidden-string accessor (Strings.Get(n), Strings.Z(n), Strings.Decode("..."), Strings.aga/agz("...")) and the resource texts named by key (Strings.Get("TableRowFormatGridBefore")).
// The strings are not decoded: every lookup returns an empty string.
internal static class Strings
{
    internal static string Get(int id)
    {
        return string.Empty;
    }

    internal static string Get(string name)
    {
        return string.Empty;
    }

    internal static string Z(int id)
    {
        return string.Empty;
    }

    internal static string Decode(string encoded)
    {
        return string.Empty;
    }

    internal static string aga(string encoded)
    {
        return string.Empty;
    }

    internal static string agz(string encoded)
    {
        return string.Empty;
    }
}
