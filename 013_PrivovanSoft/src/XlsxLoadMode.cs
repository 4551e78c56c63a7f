/// <summary>
/// How an XLSX package stays tied to its source: closed after loading, kept open, or copied into
/// memory first.
/// </summary>
internal enum XlsxLoadMode
{
    Default,
    KeepSource,
    InMemory
}
