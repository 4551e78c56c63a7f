/*
 * Describes one HTML table cell or column for RTF layout: its width in several forms, background
 * and per-side border colors, border types and widths, padding, spacing, spans and alignment.
 * CopyCellColGroup takes only a column group's width, while CopyCell copies the whole layout from
 * another cell into this cell's existing arrays.
 */
namespace cyvera.HtmlToRtf
{
    public class CHtmlToRtfCell
    {
        public int commonCellpadding;
        public int commonCellspacing;
        public float widthBySymbMin;
        public float widthBySymbMax;
        public int widthBySymbMinTwips;
        public int widthBySymbMaxTwips;
        public int width;
        public int widthTwips;
        public int widthTwipsEr;
        public int widthTwipsMinEr;
        public float k;
        public float widthPercentsFromPx;
        public eMeasurement widthMeasure;
        public int bgColor;
        /// <summary>
        /// Not allocated here, unlike the other per-side arrays, so it must hold at least four
        /// entries before CopyCell writes into it.
        /// </summary>
        public int[] borderColor;
        public int commonBorderColor;
        public eBorderType[] borderType = new eBorderType[4];
        public double[] borderWidth = new double[4];
        public double[] padding = new double[4];
        public double commonBorderWidth;

        public int ColumnsNumber;
        public int colspan;
        public int colspanSum;
        public int rowspan;
        public eAlign vAlign;
        public eAlign Align;

        /// <summary>
        /// A source width of -1 means no width was given, so this cell keeps its own width and
        /// unit; any other value replaces both.
        /// </summary>
        public void CopyCellColGroup(ref CHtmlToRtfCell c)
        {
            if (c.width != -1)
            {
                width = c.width;
                widthMeasure = c.widthMeasure;
            }
        }

        /// <summary>
        /// Copies field by field and side by side into this cell's arrays instead of taking the
        /// source's array references, so a later edit to one cell does not change the other; k is
        /// not copied. Both cells need four entries in each per-side array.
        /// </summary>
        public void CopyCell(ref CHtmlToRtfCell c)
        {
            widthBySymbMin = c.widthBySymbMin;
            widthBySymbMax = c.widthBySymbMax;
            widthBySymbMinTwips = c.widthBySymbMinTwips;
            widthBySymbMaxTwips = c.widthBySymbMaxTwips;
            widthPercentsFromPx = c.widthPercentsFromPx;
            width = c.width;
            widthTwips = c.widthTwips;
            widthTwipsEr = c.widthTwipsEr;
            widthTwipsMinEr = c.widthTwipsMinEr;
            widthMeasure = c.widthMeasure;
            bgColor = c.bgColor;
            borderType[0] = c.borderType[0];
            borderType[1] = c.borderType[1];
            borderType[2] = c.borderType[2];
            borderType[3] = c.borderType[3];

            borderColor[0] = c.borderColor[0];
            borderColor[1] = c.borderColor[1];
            borderColor[2] = c.borderColor[2];
            borderColor[3] = c.borderColor[3];
            commonBorderColor = c.commonBorderColor;

            borderWidth[0] = c.borderWidth[0];
            borderWidth[1] = c.borderWidth[1];
            borderWidth[2] = c.borderWidth[2];
            borderWidth[3] = c.borderWidth[3];
            commonBorderWidth = c.commonBorderWidth;

            ColumnsNumber = c.ColumnsNumber;
            colspan = c.colspan;
            colspanSum = c.colspanSum;
            rowspan = c.rowspan;

            padding[0] = c.padding[0];
            padding[1] = c.padding[1];
            padding[2] = c.padding[2];
            padding[3] = c.padding[3];
            commonCellpadding = c.commonCellpadding;
            commonCellspacing = c.commonCellspacing;
            vAlign = c.vAlign;
            Align = c.Align;
        }
    }
    // end of CHtmlToRtfCell
}
