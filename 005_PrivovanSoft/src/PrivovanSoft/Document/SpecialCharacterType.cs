namespace PrivovanSoft.Document
{
    internal enum SpecialCharacterType
    {
        LineBreak,
        ColumnBreak,
        PageBreak,
        Tab,
        AbsoluteTab,
        NoteMark,
        NoteSeparator,
        NoteContinuationSeparator
    }
}
