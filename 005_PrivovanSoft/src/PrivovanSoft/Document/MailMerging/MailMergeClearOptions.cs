namespace PrivovanSoft.Document.MailMerging
{
    /// <summary>
    /// Specifies which data is removed after a mail merge is performed.
    /// </summary>
    [System.Flags]
    internal enum MailMergeClearOptions
    {
        /// <summary>
        /// No options are set for this MailMergeClearOptions.
        /// </summary>
        None = 0,

        /// <summary>
        /// Remove unused mail merge fields.
        /// </summary>
        RemoveUnusedFields = 1,

        /// <summary>
        /// Remove empty mail merge ranges.
        /// </summary>
        RemoveEmptyRanges = 2,

        /// <summary>
        /// Remove empty paragraphs resulting from mail merge.
        /// </summary>
        RemoveEmptyParagraphs = 4,

        /// <summary>
        /// Remove empty table rows resulting from mail merge.
        /// </summary>
        RemoveEmptyTableRows = 8,
    }
}
