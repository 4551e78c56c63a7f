// Stand-in for the hidden-string accessor that 007's R5 classes call (pH.Z(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class pH
{
    internal static string Z(int id)
    {
        return string.Empty;
    }
}
