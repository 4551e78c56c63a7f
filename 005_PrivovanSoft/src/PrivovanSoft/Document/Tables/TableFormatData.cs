/*
 * Plain value holder for table formatting, with one nullable field per property, where null means
 * not set directly. Equals, GetHashCode and Clone each cover all ten fields, which lets the format
 * cache find and share equal instances. A field added here has to be added to all three.
 */
namespace PrivovanSoft.Document.Tables
{
    using System.Runtime.CompilerServices;

    internal sealed class TableFormatData : FormatData
    {
        #region Fields

        public HorizontalAlignment? Alignment = null;
        public bool? AutomaticallyResizeToFitContents;
        public Color? BackgroundColor;
        public int? ColumnBandSize;
        public Padding? DefaultCellPadding = null;
        public double? DefaultCellSpacing = null;
        public double? IndentFromLeft;
        public TableWidth? PreferredWidth;
        public int? RowBandSize;
        public TableStyleOptions? StyleOptions;

        #endregion Fields

        public TableFormatData()
            : base()
        {
        }

        /// <summary>
        /// Each field contributes its HasValue flag as well as its value hash, because a null
        /// nullable hashes to 0 just as 0 or false do. For example, ColumnBandSize null gives the
        /// pair (0, 0) and ColumnBandSize 0 gives (1, 0).
        /// </summary>
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(
                Alignment.HasValue.GetHashCode(), Alignment.GetHashCode(),
                AutomaticallyResizeToFitContents.HasValue.GetHashCode(), AutomaticallyResizeToFitContents.GetHashCode(),
                BackgroundColor.HasValue.GetHashCode(), BackgroundColor.GetHashCode(),
                ColumnBandSize.HasValue.GetHashCode(), ColumnBandSize.GetHashCode(),
                DefaultCellPadding.HasValue.GetHashCode(), DefaultCellPadding.GetHashCode(),
                DefaultCellSpacing.HasValue.GetHashCode(), DefaultCellSpacing.GetHashCode(),
                IndentFromLeft.HasValue.GetHashCode(), IndentFromLeft.GetHashCode(),
                PreferredWidth.HasValue.GetHashCode(), PreferredWidth.GetHashCode(),
                RowBandSize.HasValue.GetHashCode(), RowBandSize.GetHashCode(),
                StyleOptions.HasValue.GetHashCode(), StyleOptions.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            TableFormatData source = obj as TableFormatData;

            if (source == null) return false;
            // Uses lifted nullable comparisons: two unset fields are equal, while an unset field
            // never equals any value, even 0 or false.
            return 
                Alignment == source.Alignment &&
                AutomaticallyResizeToFitContents == source.AutomaticallyResizeToFitContents &&
                BackgroundColor == source.BackgroundColor &&
                ColumnBandSize == source.ColumnBandSize &&
                DefaultCellPadding == source.DefaultCellPadding &&
                DefaultCellSpacing == source.DefaultCellSpacing &&
                IndentFromLeft == source.IndentFromLeft &&
                PreferredWidth == source.PreferredWidth &&
                RowBandSize == source.RowBandSize &&
                StyleOptions == source.StyleOptions;
        }

        /// <summary>
        /// Copies the ten values into a new object, which the setters use as the editable copy
        /// before exchanging it for a cached instance.
        /// </summary>
        public TableFormatData Clone()
        {
            return new TableFormatData
            {
                Alignment = Alignment,
                AutomaticallyResizeToFitContents = AutomaticallyResizeToFitContents,
                BackgroundColor = BackgroundColor,
                ColumnBandSize = ColumnBandSize,
                DefaultCellPadding = DefaultCellPadding,
                DefaultCellSpacing = DefaultCellSpacing,
                IndentFromLeft = IndentFromLeft,
                PreferredWidth = PreferredWidth,
                RowBandSize = RowBandSize,
                StyleOptions = StyleOptions
            };
        }
    }
}
