namespace PrivovanSoft.Document
{
    /// <summary>
    /// Kind of an element of the document.
    /// </summary>
    internal enum ElementType
    {
        Document,
        Section,
        Paragraph,
        Run,
        SpecialCharacter,
        Field,
        Hyperlink,
        Picture,
        Shape,
        ShapeGroup,
        Table,
        TableRow,
        TableCell,
        BookmarkStart,
        BookmarkEnd,
        Note,
        TableOfEntries,
        HeaderFooter,
        BlockContentControl,
        InlineContentControl,
        PreservedInline,
        CommentStart,
        CommentEnd,
        Comment,
        FormObject,
        Block
    }
}
