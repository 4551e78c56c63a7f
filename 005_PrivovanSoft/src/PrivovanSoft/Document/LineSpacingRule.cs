namespace PrivovanSoft.Document
{
    /// <summary>
    /// How the line spacing value of a paragraph is read.
    /// </summary>
    internal enum LineSpacingRule
    {
        Multiple,
        Exactly,
        AtLeast
    }
}
