// Stand-in for 005's hidden-string accessor keyed by ALLoadFromUS (ALPruebas_6.GetString(ALLoadFromUS.Page)).
// The strings are not decoded: every lookup returns an empty string.
internal static class ALPruebas_6
{
    internal static string GetString(ALLoadFromUS key)
    {
        return string.Empty;
    }
}
