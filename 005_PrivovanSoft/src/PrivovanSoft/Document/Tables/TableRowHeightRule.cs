namespace PrivovanSoft.Document.Tables
{
    /// <summary>
    /// Specifies values for rows height.
    /// </summary>
    internal enum TableRowHeightRule
    {
        /// <summary>
        /// Height is automatically determined from contents.
        /// </summary>
        Auto,

        /// <summary>
        /// Height must not be less than the value of the Height property.
        /// </summary>
        AtLeast,

        /// <summary>
        /// Height must be exactly the value of the Height property.
        /// </summary>
        Exact
    }
}
