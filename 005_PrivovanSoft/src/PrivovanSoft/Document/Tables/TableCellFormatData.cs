/*
 * Holds the raw direct values of a cell format. Each value is nullable, and null means not set
 * directly, so the value is resolved elsewhere. Equality and hashing are field by field, so equal
 * data sets hash alike. That lets a format cache treat them as one entry.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableCellFormatData : FormatData
    {
        public Color? BackgroundColor;
        public bool? FitText;
        public Padding? Padding;
        public TableWidth? PreferredWidth;
        public TextDirection? TextDirection;
        public VerticalAlignment? VerticalAlignment;
        public bool? WrapText;
        public TableCellFormatData() { }

        /// <summary>
        /// Each field adds both its HasValue flag and its value hash.
        /// </summary>
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(
                this.BackgroundColor.HasValue.GetHashCode(), this.BackgroundColor.GetHashCode(),
                this.FitText.HasValue.GetHashCode(), this.FitText.GetHashCode(),
                this.Padding.HasValue.GetHashCode(), this.Padding.GetHashCode(),
                this.PreferredWidth.HasValue.GetHashCode(), this.PreferredWidth.GetHashCode(),
                this.TextDirection.HasValue.GetHashCode(), this.TextDirection.GetHashCode(),
                this.VerticalAlignment.HasValue.GetHashCode(), this.VerticalAlignment.GetHashCode(),
                this.WrapText.HasValue.GetHashCode(), this.WrapText.GetHashCode()
        );
        }

        /// <summary>
        /// Uses the lifted == on nullables: two nulls are equal, and a null never equals a set
        /// value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            TableCellFormatData comparand = obj as TableCellFormatData;
            if (comparand == null)
                return false;
            return
                (this.BackgroundColor == comparand.BackgroundColor) &&
                (this.FitText == comparand.FitText) &&
                (this.Padding == comparand.Padding) &&
                (this.PreferredWidth == comparand.PreferredWidth) &&
                (this.TextDirection == comparand.TextDirection) &&
                (this.VerticalAlignment == comparand.VerticalAlignment) &&
                (this.WrapText == comparand.WrapText);
        }

        /// <summary>
        /// A new object with every value copied. Cache ownership is not carried over.
        /// </summary>
        public TableCellFormatData Clone()
        {
            return new TableCellFormatData()
            {
                BackgroundColor = this.BackgroundColor,
                FitText = this.FitText,
                Padding = this.Padding,
                PreferredWidth = this.PreferredWidth,
                TextDirection = this.TextDirection,
                VerticalAlignment = this.VerticalAlignment,
                WrapText = this.WrapText
            };
        }
    }
}
