namespace PrivovanSoft.Document
{
    /// <summary>
    /// Direction of text flow in a table cell (DOCX lrTb, tbRl, btLr; RTF cltxlrtb, cltxtbrl, cltxbtlr).
    /// </summary>
    internal enum TextDirection
    {
        LeftToRight,
        TopToBottom,
        BottomToTop
    }
}
