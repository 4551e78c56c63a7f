namespace PrivovanSoft.Document
{
    /// <summary>
    /// Where the notes of a document are placed.
    /// </summary>
    internal enum NoteLocation
    {
        Undefined,
        BottomOfPage,
        BelowText,
        EndOfSection,
        EndOfDocument
    }
}
