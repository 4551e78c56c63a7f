namespace PrivovanSoft.Document
{
    /// <summary>
    /// Predefined template types for a list.
    /// </summary>
    /// <remarks>
    /// Template types below can be chosen only for the unordered lists. 
    /// <para>For the ordered lists only number and letter templates are available.</para>
    /// </remarks>
    internal enum ListTemplateType
    {
        /// <summary>
        /// Specifies template filled with bullet symbols (•).
        /// </summary>
        Bullet,

        /// <summary>
        /// Specifies template filled with circle symbols (o).
        /// </summary>
        BulletCircle,

        /// <summary>
        /// Specifies template filled with square symbols (☼).
        /// </summary>
        BulletSquare,

        /// <summary>
        /// Specifies template filled with diamond symbols (♦).
        /// </summary>
        BulletDiamonds,

        /// <summary>
        /// Specifies template filled with arrow symbols (»).
        /// </summary>
        BulletArrow,

        /// <summary>
        /// Specifies template filled with checkmark symbols (ü).
        /// </summary>
        BulletCheckmark,

        /// <summary>
        /// Specifies template filled with lower letters like (a), (b), (c)...
        /// </summary>
        LowerLetterWithBracket,

        /// <summary>
        /// Specifies template filled with numbers like 1., 2., 3., ...
        /// </summary>
        NumberWithDot,

        /// <summary>
        /// Specifies template filled with numbers like 1), 2), 3), ...
        /// </summary>
        NumberWithBracket,

        /// <summary>
        /// Specifies template filled with upper Roman numbers, so (I., II., III., IV., V.,... ) will be used in the list.
        /// </summary>
        UpperRomanNumberWithDot,

        /// <summary>
        /// Specifies template filled with upper letters like (A., B., C., D., ...).
        /// </summary>
        UpperLetterWithDot,

        /// <summary>
        /// Specifies template filled with lower letters like (a., b., c., d., ...).
        /// </summary>
        LowerLetterWithDot,

        /// <summary>
        /// Specifies template filled with lower Roman numbers, so (i., ii., iii., iv., v.,... ) will be used in the list.
        /// </summary>
        LowerRomanNumberWithDot,
    }
}
