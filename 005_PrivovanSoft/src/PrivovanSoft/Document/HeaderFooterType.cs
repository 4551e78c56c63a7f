namespace PrivovanSoft.Document
{
    /// <summary>
    /// Kind of a header or footer; in the order of DOCX w:type (even, default, first); the footers follow the three headers, so a footer is its header value plus 3.
    /// </summary>
    internal enum HeaderFooterType
    {
        HeaderEven,
        HeaderDefault,
        HeaderFirst,
        FooterEven,
        FooterDefault,
        FooterFirst
    }
}
