namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Specifies row height rules when building tables.
    /// </summary>
    public enum TableRowHeightRule
    {
        /// <summary>
        /// Row's height automatically adjusted to the size of the row’s contents.
        /// </summary>
        Auto,

        /// <summary>
        /// Row height is the minimum height of the row. The row height can grow to accommodate content.
        /// </summary>
        AtLeast,

        /// <summary>
        /// Row height is a fixed height that won't grow to accommodate content.
        /// </summary>
        Exact
    }
}
