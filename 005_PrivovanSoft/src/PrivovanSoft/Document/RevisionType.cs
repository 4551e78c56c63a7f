namespace PrivovanSoft.Document
{
    /// <summary>
    /// Kind of a tracked revision.
    /// </summary>
    internal enum RevisionType
    {
        Insertion,
        Deletion,
        MovedFrom,
        MovedTo
    }
}
