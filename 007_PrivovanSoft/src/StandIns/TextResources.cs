// Stand-in for 007's hidden-string accessor (TextResources.GetString("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class TextResources
{
    internal static string GetString(string encoded)
    {
        return string.Empty;
    }
}
