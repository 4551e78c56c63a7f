namespace PrivovanSoft.Document
{
    /// <summary>
    /// When the numbering of notes restarts.
    /// </summary>
    internal enum NoteNumbering
    {
        Continuous,
        RestartEachSection,
        RestartEachPage
    }
}
