namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Represents horizontal alignment of a text/value inside the cell.
    /// </summary>
    public enum HorizontalAlignmentStyle
    {
        /// <summary>
        /// Alignment depends on cell's value type, Excel determines alignment automatically: Text value -> Left; Integer value -> Right.
        /// </summary>
        General = 0x00,

        /// <summary>
        /// Left alignment is used.
        /// </summary>
        Left = 0x01,

        /// <summary>
        /// Center alignment is used.
        /// </summary>
        Center = 0x02,

        /// <summary>
        /// Right alignment is used.
        /// </summary>
        Right = 0x03,

        /// <summary>
        /// Fill alignment is used, so the content is repeated as much as possible to fill up the whole column.
        /// </summary>
        Fill = 0x04,

        /// <summary>
        /// Justify alignment is used, so the text is wordwrapped in cell, this way its text is aligned to the left, right, top, bottom border of cells simultaneously.
        /// </summary>
        Justify = 0x05,

        /// <summary>
        /// Center across selection alignment is used, so the content is centered across selection (selection should be contain a single row only).
        /// </summary>
        CenterAcross = 0x06,

        /// <summary>
        /// Distributed alignment is used, so the content is shrink-to-fit ? otherwise full justify.
        /// </summary>
        Distributed = 0x07
    }
}
