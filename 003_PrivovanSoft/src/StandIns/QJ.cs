// Stand-in for 003's hidden-string accessor (QJ.Z(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class QJ
{
    internal static string Z(int id)
    {
        return string.Empty;
    }
}
