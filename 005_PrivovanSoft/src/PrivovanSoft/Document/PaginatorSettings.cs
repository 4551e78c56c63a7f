namespace PrivovanSoft.Document
{
    /// <summary>
    /// Document settings that only the paginator reads (DocumentSettings.Paginator).
    /// </summary>
    internal sealed class PaginatorSettings
    {
        /// <summary>
        /// Whether tables without rows take room on the page; Visible by default.
        /// </summary>
        public EmptyTableDisplayMode EmptyTableDisplayMode { get; set; }
    }
}
