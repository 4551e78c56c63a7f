/// <summary>
/// Adds nothing to DataSourceBase; it only passes the document model and page setup to the base
/// constructor.
/// </summary>
internal sealed class PlaceholderStyleMapBuilder : DataSourceBase
{
    internal PlaceholderStyleMapBuilder(DocumentModel document, PageSetup2 pageSetup) : base(document, pageSetup)
    {
    }
}
