using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Merged range of cells: it holds one value, style and hyperlink for the whole block, and every
    /// cell of the block points to it.
    /// </summary>
    internal sealed class CellRange2 : CellRange
    {
        private object content;
        private CellStyle style;
        private ExcelHyperlink hyperlink;

        internal CellRange2(CellRange range)
            : base(range.GetWorksheet(), range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, range.LastColumnIndex)
        {
        }

        internal object GetContent()
        {
            return content;
        }

        internal void SetContent(object value)
        {
            content = value;
        }

        internal ExcelHyperlink GetHyperlink()
        {
            return hyperlink;
        }

        internal void SetHyperlink(ExcelHyperlink value)
        {
            hyperlink = value;
        }

        /// <summary>
        /// A formula hides its result: reads return the computed value, writes go into the formula.
        /// </summary>
        public override object Value
        {
            get
            {
                object value = content;
                if (value is CellFormula)
                {
                    value = ((CellFormula)value).GetValue();
                }
                return value;
            }
            set
            {
                if (value != null)
                {
                    ExcelDocument.ValidateValueType(value);
                }
                if (content is CellFormula)
                {
                    ((CellFormula)content).SetValue(value);
                    return;
                }
                content = value;
                OnValueChanged(value);
            }
        }

        public override string Formula
        {
            get
            {
                CellFormula formula = content as CellFormula;
                return formula?.GetFormulaText();
            }
            set
            {
                if (value == null || value == string.Empty)
                {
                    content = null;
                    return;
                }
                content = new CellFormula(value, GetWorksheet());
            }
        }

        /// <summary>
        /// Created from the workbook's default style on first read.
        /// </summary>
        public override CellStyle Style
        {
            get
            {
                if (style == null)
                {
                    style = new CellStyle(GetWorksheet().GetDocument().GetStyleTable());
                }
                return style;
            }
            set
            {
                style = new CellStyle(value, GetWorksheet().GetDocument().GetStyleTable());
            }
        }

        public override bool IsStyleDefault
        {
            get { return style == null || style.IsDefault; }
        }

        public override void SetBorders(MultipleBorders multipleBorders, SKColor lineColor, LineStyle lineStyle)
        {
            Style.Borders.SetBorders(multipleBorders, lineColor, lineStyle);
        }
    }
}
