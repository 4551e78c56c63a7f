// Stand-in for 003's and 007's hidden-string accessor (Messages.qrh(n), Messages.Get(n), Messages.qaa(n), Messages.GetString(n), Messages.oks(n), Messages.Get("..."), Messages.se("..."), Messages.agp("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class Messages
{
    internal static string qrh(int id)
    {
        return string.Empty;
    }

    internal static string Get(int id)
    {
        return string.Empty;
    }

    internal static string Get(string encoded)
    {
        return string.Empty;
    }

    internal static string qaa(int id)
    {
        return string.Empty;
    }

    internal static string GetString(int id)
    {
        return string.Empty;
    }

    internal static string oks(int id)
    {
        return string.Empty;
    }

    internal static string se(string encoded)
    {
        return string.Empty;
    }

    internal static string agp(string encoded)
    {
        return string.Empty;
    }
}
