namespace PrivovanSoft
{
    /// <summary>
    /// How a worksheet is scaled onto the pages of the output document.
    /// </summary>
    internal enum ScaleTypeEnum
    {
        /// <summary>Sheet sizes as they are, cut into pages.</summary>
        NoScale,
        /// <summary>Sizes multiplied by the Scale factor.</summary>
        ScaleValue,
        /// <summary>The whole sheet on one page, enlarged or reduced.</summary>
        ScaleToOnePage,
        /// <summary>Reduced (never enlarged) so that the columns fit the page width.</summary>
        FitByWidth,
        /// <summary>Scaled so that the columns fill the page width.</summary>
        ScaleByWidth,
        /// <summary>Reduced (never enlarged) so that the rows fit the page height.</summary>
        FitByHeight,
        /// <summary>Scaled so that the rows fill the page height.</summary>
        ScaleByHeight,
        /// <summary>Scaled so that the largest block between page breaks fits a page.</summary>
        ScaleByPageBreak,
        /// <summary>The default of the options: no scale chosen.</summary>
        Raw
    }
}
