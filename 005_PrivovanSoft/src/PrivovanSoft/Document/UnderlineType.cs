namespace PrivovanSoft.Document
{
    /// <summary>
    /// Underline kind of characters.
    /// </summary>
    internal enum UnderlineType
    {
        None,
        Single,
        Double,
        Dotted,
        Dashed,
        DotDash,
        DotDotDash,
        Wave,
        DoubleWave,
        UnderlineNonSpaceCharactersOnly
    }
}
