/*
 * Holds per-paragraph text settings: horizontal alignment, colour, indent, and two internal label
 * strings kept as label text and label suffix. All values are plain fields with no validation.
 */
using SkiaSharp;

namespace PrivovanSoft.Excel.Drawing
{
    public sealed class ParagraphFormat
    {
        public HorizontalAlignmentStyle Align;

        private SKColor _color;
        private double _indent;

        private string _textBefore;
        private string _textAfter;

        /// <summary>
        /// Alignment starts as General, indent as 0 and both label strings as null. Color is not
        /// set here and stays default(SKColor).
        /// </summary>
        public ParagraphFormat()
        {
            Align = HorizontalAlignmentStyle.General;
            Indent = 0;

            SetLabelText(null);
            SetLabelSuffix(null);
        }

        public SKColor Color
        {
            get { return _color; }
            set { _color = value; }
        }
      
        public double Indent
        {
            get { return _indent; }
            set { _indent = value; }
        }

        internal string GetLabelText()
        {
            return _textBefore;
        }

        internal void SetLabelText(string textBefore)
        {
            _textBefore = textBefore;
        }

        internal string GetLabelSuffix()
        {
            return _textAfter;
        }

        internal void SetLabelSuffix(string textAfter)
        {
            _textAfter = textAfter;
        }
    }
}
