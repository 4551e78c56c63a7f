// Stand-in for 007's hidden-string accessor of the PDF function operators (db.tk("...")).
// The strings are not decoded: every lookup returns an empty string.
internal static class db
{
    internal static string tk(string encoded)
    {
        return string.Empty;
    }
}
