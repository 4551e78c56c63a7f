namespace PrivovanSoft.Document.MailMerging
{
    /// <summary>
    /// Result of merging one field.
    /// </summary>
    internal enum MergeResult
    {
        None,
        FieldFound,
        FieldMerged,
        RangeStartFound,
        RangeEndFound,
        Stop
    }
}
