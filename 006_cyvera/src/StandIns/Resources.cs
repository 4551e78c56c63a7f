// Stand-in for 006's hidden-string accessor (Resources.ixz(n), Resources.GetString(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class Resources
{
    internal static string ixz(int id)
    {
        return string.Empty;
    }

    internal static string GetString(int id)
    {
        return string.Empty;
    }
}
