namespace PrivovanSoft.Document
{
    /// <summary>
    /// Number format of a list level, a note or a page number.
    /// </summary>
    internal enum NumberStyle
    {
        Decimal,
        UpperRoman,
        LowerRoman,
        UpperLetter,
        LowerLetter,
        Ordinal,
        CardinalText,
        OrdinalText,
        Chicago,
        DecimalZero,
        Bullet,
        None
    }
}
