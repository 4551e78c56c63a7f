namespace PrivovanSoft.Document
{
    /// <summary>
    /// Kind of a note: footnote or endnote.
    /// </summary>
    internal enum NoteType
    {
        Footnote,
        Endnote
    }
}
