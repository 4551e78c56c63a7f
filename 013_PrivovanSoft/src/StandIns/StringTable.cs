// Stand-in for the library's table of hidden strings (StringTable.Z(n), StringTable.GetString(n), StringTable.Get(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static partial class StringTable
{
    internal static string Z(int id)
    {
        return string.Empty;
    }

    internal static string GetString(int id)
    {
        return string.Empty;
    }

    internal static string Get(int id)
    {
        return string.Empty;
    }
}
