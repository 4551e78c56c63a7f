namespace PrivovanSoft.Document
{
    /// <summary>
    /// Level an element stands at in the content: among blocks (paragraphs, tables) or inside a
    /// paragraph (runs, fields, ...). Element.Nesting gives it.
    /// </summary>
    internal enum ElementNesting
    {
        None,
        Block,
        Inline
    }
}
