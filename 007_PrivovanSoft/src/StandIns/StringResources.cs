// Stand-in for 007's hidden-string accessor (StringResources.Get(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class StringResources
{
    internal static string Get(int id)
    {
        return string.Empty;
    }
}
