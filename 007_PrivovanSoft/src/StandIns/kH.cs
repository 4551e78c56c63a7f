// Stand-in for the hidden-string accessor of 007's PdfFocus EXCEL files (kH.Z(n)).
// The strings are not decoded: every lookup returns an empty string.
internal static class kH
{
    internal static string Z(int id)
    {
        return string.Empty;
    }
}
