/// <summary>
/// Document permission flags combined with OR; HighResolutionPrinting (2052) is 2048 plus the
/// Printing bit 4.
/// </summary>
[System.Flags]
internal enum DocumentPermissions : int
{
    DisallowAll = 0,
    ContentCopy = 16,
    ContentCopyForAccessibility = 512,
    ModifyContents = 8,
    ModifyAnnotations = 32,
    FillIn = 256,
    DocumentAssembly = 1024,
    Printing = 4,
    HighResolutionPrinting = 2052,
    AllowAll = 65535,
}
