// Stand-in for the hidden-string accessor that 007 and 005 call as t.ani(n) and t.afc(n).
// The strings are not decoded: every lookup returns an empty string.
// t.Translate(text) and t.trc(key, text) translate a text the caller gives in plain; with no
// translation table here, each gives the caller's own text back.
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

    internal static string Translate(string text)
    {
        return text;
    }

    internal static string trc(string key, string text)
    {
        return text;
    }
}
