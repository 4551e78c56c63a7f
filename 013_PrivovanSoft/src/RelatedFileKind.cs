/// <summary>
/// Kind of a file related to the document being read.
/// </summary>
internal enum RelatedFileKind
{
    None,
    External,
    Image
}
