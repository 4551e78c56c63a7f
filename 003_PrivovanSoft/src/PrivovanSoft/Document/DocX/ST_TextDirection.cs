namespace PrivovanSoft.Document.DocX
{
    internal enum ST_TextDirection
    {
        LeftToRight,
        TopToBottom,
        LeftToRightRotated,
        RightToLeft,
        RightToLeftRotated,
        TopToBottomRotated
    }
}
