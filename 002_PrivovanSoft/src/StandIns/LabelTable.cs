// Stand-in for 002's hidden-string accessor of the record dumps (LabelTable.Z(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class LabelTable
{
    internal static string Z(int id)
    {
        return string.Empty;
    }
}
