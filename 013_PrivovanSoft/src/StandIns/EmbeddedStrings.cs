// Stand-in for the hidden-string accessor that 007's LicenseValidator calls
// (EmbeddedStrings.GetString(n)). The strings are not decoded: every lookup returns an empty string.
internal static class EmbeddedStrings
{
    internal static string GetString(int id)
    {
        return string.Empty;
    }
}
