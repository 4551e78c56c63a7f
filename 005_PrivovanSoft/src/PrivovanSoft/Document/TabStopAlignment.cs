namespace PrivovanSoft.Document
{
    /// <summary>
    /// Alignment of text at a tab stop; Clear and None remove an inherited tab stop, List is the tab after a list number.
    /// </summary>
    internal enum TabStopAlignment
    {
        Left,
        Center,
        Right,
        Decimal,
        Bar,
        List,
        Clear,
        None
    }
}
