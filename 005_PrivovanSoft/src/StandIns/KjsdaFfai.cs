// Stand-in for the table of hidden resource names that 005's PresetGeometryLibrary reads
// (KjsdaFfai.WZj4PkUfdzip, the name of the preset shape geometry resource). The names are not
// decoded: each is an empty string, and that resource is in no part.
internal static class KjsdaFfai
{
    internal static readonly string WZj4PkUfdzip = string.Empty;
}
