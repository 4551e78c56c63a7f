namespace PrivovanSoft.Document
{
    /// <summary>
    /// What a merge field or region marker holds.
    /// </summary>
    internal enum FieldConstraintType
    {
        None,
        Text,
        Number,
        DateTime,
        Image,
        RangeStart,
        RangeEnd
    }
}
