/*
 * Defines a table style: a named style that owns a character, paragraph, cell, row and table
 * format plus a keyed set of conditional formats for regions such as the first row, corner cells
 * and banded rows or columns. Each owned format points its Resolving back at the style, so a
 * format that lacks a value asks the style, which answers through InvokeMethod from the matching
 * part or walks up the BaseStyle chain. InvokeMethodRC answers position-aware queries: it finds
 * where a row and cell sit in a table, tries the matching conditional formats in a fixed priority
 * order, and falls back to the base style.
 */
using System.Linq;

namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableStyle : Style, IFormatResolving
    {
        #region fields

        /// <summary>
        /// The five parts below are never null after construction, since the constructor assigns
        /// each one and every setter rejects null.
        /// </summary>
        private CharacterFormat cf;
        private ParagraphFormat pf;
        private TableCellFormat tcf;
        private TableRowFormat trf;
        private TableFormat tf;
        /// <summary>
        /// Conditional formats keyed by region type; the collection is created with this style as
        /// owner, so formats stored in it resolve through this style.
        /// </summary>
        private TableStyleFormatCollection styles;

        #endregion

        #region constructors

        /// <summary>
        /// A table style named after the built-in template.
        /// </summary>
        public TableStyle(StyleTemplateType templateType)
            : this(StyleTemplates.Names[templateType])
        {
        }

        /// <summary>
        /// Creates the conditional-format collection first, then attaches a fresh empty part of
        /// each kind through the setters, so every part has this style as its Resolving target from
        /// the start.
        /// </summary>
        public TableStyle(string name)
        {
            styles = new TableStyleFormatCollection(this);
            CharacterFormat = new CharacterFormat();
            ParagraphFormat = new ParagraphFormat();
            CellFormat = new TableCellFormat();
            RowFormat = new TableRowFormat();
            TableFormat = new TableFormat();
            Name = name;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the base style.
        /// </summary>
        public new TableStyle BaseStyle
        {
            // Throws InvalidCastException if the underlying Style holds a base style of another
            // type.
            get { return (TableStyle)base.BaseStyle; }
            set { base.BaseStyle = value; }
        }
        public CharacterFormat CharacterFormat
        {
            get { return cf; }
            // Each part setter follows the same steps: reject null, do nothing when the same
            // instance is set again, detach the old part by clearing its Resolving, then point the
            // new part at this style. Skipping the detach would leave a replaced part still
            // resolving missing values through this style.
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, cf))
                    return;

                if (cf != null)
                    cf.Resolving = null;
                value.Resolving = this;
                cf = value;
            }
        }
        public ParagraphFormat ParagraphFormat
        {
            get { return pf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, pf))
                    return;

                if (pf != null)
                    pf.Resolving = null;
                value.Resolving = this;
                pf = value;
            }
        }
        public TableCellFormat CellFormat
        {
            get { return tcf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, tcf))
                    return;

                if (tcf != null)
                    tcf.Resolving = null;
                value.Resolving = this;
                tcf = value;
            }
        }
        public TableRowFormat RowFormat
        {
            get { return trf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, trf))
                    return;

                if (trf != null)
                    trf.Resolving = null;
                value.Resolving = this;
                trf = value;
            }
        }
        public TableFormat TableFormat
        {
            get { return tf; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();

                if (ReferenceEquals(value, tf))
                    return;

                if (tf != null)
                    tf.Resolving = null;
                value.Resolving = this;
                tf = value;
            }
        }
        /// <summary>
        /// Returns the live collection; its indexer creates formats on demand, so check Contains
        /// before indexing to avoid adding empty entries.
        /// </summary>
        public TableStyleFormatCollection ConditionalFormats { get { return styles; } }

        /// <summary>
        /// Style type.
        /// </summary>
        public override StyleType StyleType
        {
            get { return StyleType.Table; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Two table styles are equal when their five parts are equal, they hold conditional
        /// formats of the same types with equal contents, and their base styles are the same
        /// instance or equal in turn.
        /// </summary>
        public override bool Equals(object a)
        {
            if (!(a is TableStyle))
                return false;

            // The right operand is typed object, so this == compares references.
            if (this == a)
                return true;

            TableStyle data = (TableStyle)a;
            if (!cf.Equals(data.cf) || !pf.Equals(data.pf) ||
                !tcf.Equals(data.tcf) || !trf.Equals(data.trf) || !tf.Equals(data.tf))
                return false;

            // Equal counts plus every type of this style present in the other with an equal format
            // means both hold the same set of types.
            TableStyleFormat[] styles1 = styles.ToArray();
            if (styles1.Length != data.styles.Count())
                return false;
            foreach (TableStyleFormat style in styles1)
            {
                if (!data.styles.Contains(style.FormatType) || !style.Equals(data.styles[style.FormatType]))
                    return false;
            }

            if (BaseStyle == data.BaseStyle)
                return true;
            // Reached when the base styles differ by reference; a null base on either side against
            // a non-null one compares as not equal.
            return BaseStyle != null ? BaseStyle.Equals(data.BaseStyle) : false;
        }

        /// <summary>
        /// Deep copy: each part is cloned, and AddOrReplace points every cloned conditional
        /// format's Resolving at the new style.
        /// </summary>
        internal override Style Clone()
        {
            TableStyle style = new TableStyle(Name);
            style.CharacterFormat = CharacterFormat.Clone();
            style.ParagraphFormat = ParagraphFormat.Clone();
            style.CellFormat = CellFormat.Clone();
            style.RowFormat = RowFormat.Clone();
            style.TableFormat = TableFormat.Clone();

            foreach (TableStyleFormat format in this.ConditionalFormats)
                style.ConditionalFormats.AddOrReplace(format.Clone());

            return style;
        }
        /// <summary>
        /// Copies the style into the session's destination document. The base style is mapped first
        /// through GetOrAddStyle, the new style is registered in the destination Styles before its
        /// parts are exported, and the base is assigned only after the parts are set. The result is
        /// recorded in session.Mapping under this source style.
        /// </summary>
        internal override Style Export(ImportSession session)
        {
            Style baseStyle = null;
            if (BaseStyle != null)
                baseStyle = session.GetOrAddStyle(BaseStyle);

            TableStyle item = new TableStyle(Name);
            session.DestinationDocument.Styles.AddInternal(item, true);

            item.CharacterFormat = (CharacterFormat)CharacterFormat.Export(session);
            item.ParagraphFormat = (ParagraphFormat)ParagraphFormat.Export(session);
            item.CellFormat = (TableCellFormat)CellFormat.Export(session);
            item.RowFormat = (TableRowFormat)RowFormat.Export(session);
            item.TableFormat = (TableFormat)TableFormat.Export(session);

            foreach (TableStyleFormat format in ConditionalFormats)
                item.ConditionalFormats.AddOrReplace((TableStyleFormat)format.Export(session));

            // A mapped base that is not a TableStyle yields null through the as cast, leaving the
            // exported style without a base.
            item.BaseStyle = baseStyle as TableStyle;

            session.Mapping[this] = item;
            return item;
        }

        /// <summary>
        /// Refreshes caches of the base Style first, then each owned part and every conditional
        /// format.
        /// </summary>
        internal override void EnforceCache()
        {
            base.EnforceCache();
            cf.EnforceCache();
            pf.EnforceCache();
            tcf.EnforceCache();
            trf.EnforceCache();
            tf.EnforceCache();
            foreach (TableStyleFormat format in styles)
                format.EnforceCache();
        }

        #endregion

        #region internal members

        #region IFormatResolving

        /// <summary>
        /// Answers a position-independent query from a part: picks the part of the same kind as
        /// source, sending any type that is not character, paragraph, cell or row to the table
        /// format, and runs resolveMethod on it. If that part has no value, the query repeats on
        /// the base style; false means no style in the chain supplied one.
        /// </summary>
        internal override bool InvokeMethod<T>(Format source, ResolveMethod<T> resolveMethod,
            out T result, params object[] args)
        {
            result = default;
            Format formatObj;
            if (source is CharacterFormat)
                formatObj = cf;
            else if (source is ParagraphFormat)
                formatObj = pf;
            else if (source is TableCellFormat)
            {
                // A cell query whose first argument is a SingleBorderType gets false at once,
                // without asking the cell part or the base style, so this method never supplies
                // that value. Cell queries need args to hold at least one element.
                if (args[0] is SingleBorderType)
                    return false;

                formatObj = tcf;
            }
            else if (source is TableRowFormat)
                formatObj = trf;
            else
                formatObj = tf;

            if (resolveMethod(formatObj, out result, args))
                return true;

            if (BaseStyle != null)
                return BaseStyle.InvokeMethod(source, resolveMethod, out result, args);
            return false;
        }
        /// <summary>
        /// Answers a query for one position in a table; row is expected to belong to table and
        /// cell, when given, to row, while a null cell asks about the row as a whole. Conditional
        /// formats are tried from most to least specific: the four corner cells, first and last
        /// row, first and last column, banded columns, banded rows; the first format that yields a
        /// value wins. For border queries args[1] is overwritten with a position value before each
        /// format is asked, so the caller's args array changes.
        /// </summary>
        internal bool InvokeMethodRC<T>(Format source, ResolveMethod<T> resolveMethod,
            Table table, TableRow row, TableCell cell, out T result, params object[] args)
        {
            result = default;
            // Only conditional formats count on this path; this style's own plain parts are not
            // consulted here.
            if (ConditionalFormats.Count() <= 0)
            {
                return BaseStyle != null
                    ? BaseStyle.InvokeMethodRC(source, resolveMethod, table, row, cell, out result, args)
                    : false;
            }

            int rowOffset;
            int colOffset;
            TableStyleOptions options;
            // rowCount and colCount hold the last index, not the count: for a 3-row table rowCount
            // is 2.
            int rowIndex = table.Rows.IndexOf(row);
            int rowCount = table.Rows.Count - 1;
            rowOffset = -1;
            int colCount = 0;

            // Without a cell, colOffset is -1 and colCount 0, so no column test below can match
            // and column banding is skipped because col stays negative.
            if (cell != null)
            {
                colOffset = row.Cells.IndexOf(cell);
                colCount = row.Cells.Count - 1;
            }
            else
                colOffset = -1;

            int col;
            int maskH;
            int maskV;
            int offset;
            int subRowIndex;
            int subColumnIndex;
            int rowBandOffset = 0;
            int colBandOffset = 0;

            options = table.TableFormat.StyleOptions;

            // When the first row is styled by a format this style actually has, rowBandOffset
            // shifts banding down by one so the header row is not counted: rowIndex 1 becomes band
            // row 0, and row 0 gets band row -1, which skips row banding.
            if ((options & TableStyleOptions.FirstRow) != 0)
            {
                if (ConditionalFormats.Contains(TableStyleFormatType.FirstRow) ||
                    ConditionalFormats.Contains(TableStyleFormatType.TopLeftCell) ||
                    ConditionalFormats.Contains(TableStyleFormatType.TopRightCell))
                {
                    rowBandOffset = -1;
                }
            }

            // The same shift for the first column: with it, column index 1 becomes the first
            // banded column.
            if ((options & TableStyleOptions.FirstColumn) != 0)
            {
                if (ConditionalFormats.Contains(TableStyleFormatType.FirstColumn) ||
                    ConditionalFormats.Contains(TableStyleFormatType.TopLeftCell) ||
                    ConditionalFormats.Contains(TableStyleFormatType.BottomLeftCell))
                {
                    colBandOffset = -1;
                }
            }

            // Apply TopLeft conditional style.
            if (colOffset == 0 && rowIndex == 0 &&
                (options & TableStyleOptions.FirstColumn) != 0 &&
                (options & TableStyleOptions.FirstRow) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.TopLeftCell))
            {
                colBandOffset = -1;
                rowBandOffset = -1;
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.TopLeftCell];

                // Corner formats get a fixed 255 as the border position argument instead of a
                // computed mask.
                if (source is TableCellFormat && args[0] is SingleBorderType)
                    args[1] = 255;

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Apply TopRight conditional style.
            if (colOffset == colCount && rowIndex == 0 &&
                (options & TableStyleOptions.LastColumn) != 0 &&
                (options & TableStyleOptions.FirstRow) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.TopRightCell))
            {
                rowBandOffset = -1;
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.TopRightCell];

                if (source is TableCellFormat && args[0] is SingleBorderType)
                    args[1] = 255;

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Apply BottomLeft conditional style.
            if (colOffset == 0 && rowIndex == rowCount &&
                (options & TableStyleOptions.FirstColumn) != 0 &&
                (options & TableStyleOptions.LastRow) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.BottomLeftCell))
            {
                colBandOffset = -1;
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.BottomLeftCell];

                if (source is TableCellFormat && args[0] is SingleBorderType)
                    args[1] = 255;

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Apply BottomRight conditional style.
            if (colOffset == colCount && rowIndex == rowCount &&
                (options & TableStyleOptions.LastColumn) != 0 &&
                (options & TableStyleOptions.LastRow) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.BottomRightCell))
            {
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.BottomRightCell];

                if (source is TableCellFormat && args[0] is SingleBorderType)
                    args[1] = 255;

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Apply FirstRow conditional style.
            if (rowIndex == 0 && (options & TableStyleOptions.FirstRow) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.FirstRow))
            {
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.FirstRow];
                if (source is TableCellFormat && args[0] is SingleBorderType)
                {
                    // Mask built from flag 1 for the first column, 4 for the last column and a
                    // constant 10, which adds the flags 2 and 8 that the banding code uses for
                    // first and last row. In a 3-cell row the first cell gets 11, the middle 10
                    // and the last 14; a single cell gets 15.
                    col = 0;
                    col += colOffset == 0 ? 1 : 0; 
                    col += colOffset == colCount ? 4 : 0;
                    col += 10;
                    args[1] = col;
                }

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // apply LastRow conditional style.
            if (rowIndex == rowCount && (options & TableStyleOptions.LastRow) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.LastRow))
            {
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.LastRow];

                if (source is TableCellFormat && args[0] is SingleBorderType)
                {
                    // Built the same way as the first-row mask, so values run from 10 to 15.
                    maskH = 0;
                    maskH += colOffset == 0 ? 1 : 0; 
                    maskH += colOffset == colCount ? 4 : 0; 
                    maskH += 10;
                    args[1] = maskH;
                }

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Apply FirstColumn conditional style.
            if (colOffset == 0 && (options & TableStyleOptions.FirstColumn) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.FirstColumn))
            {
                TableStyleFormat format = ConditionalFormats[TableStyleFormatType.FirstColumn];

                if (source is TableCellFormat && args[0] is SingleBorderType)
                {
                    // Column mask: constant 5 adds flags 1 and 4, plus 2 on the first table row
                    // and 8 on the last. A middle row gets 5, row 0 of a multi-row table gets 7,
                    // and a one-row table gives 15.
                    maskV = 0;
                    maskV += rowIndex == 0 ? 2 : 0;
                    maskV += rowIndex == rowCount ? 8 : 0;
                    maskV += 5;
                    args[1] = maskV;
                }

                if (format.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Apply LastColumn conditional style.
            if (colOffset == colCount && (options & TableStyleOptions.LastColumn) != 0 &&
                ConditionalFormats.Contains(TableStyleFormatType.LastColumn))
            {
                TableStyleFormat format1 = ConditionalFormats[TableStyleFormatType.LastColumn];

                if (source is TableCellFormat && args[0] is SingleBorderType)
                {
                    // Same mask as for the first column.
                    maskV = 0;
                    maskV += rowIndex == 0 ? 2 : 0;
                    maskV += rowIndex == rowCount ? 8 : 0;
                    maskV += 5;
                    args[1] = maskV;
                }

                if (format1.InvokeMethod(source, resolveMethod, out result, args))
                    return true;
            }

            // Band positions after the header shift; a negative value means the cell or row is
            // outside the banded area.
            col = colOffset + colBandOffset;
            int bandRow = rowIndex + rowBandOffset;

            // Apply row appropriate column banding.
            if ((options & TableStyleOptions.BandedColumns) != 0 && col >= 0)
            {
                // Band sizes come from this style's TableFormat, not the table's; a band size of 0
                // makes the modulo below throw DivideByZeroException.
                int band = this.TableFormat.ColumnBandSize;

                // Position within a pair of bands: with band 2, columns 0 and 1 fall in an odd
                // band, 2 and 3 in an even band, and 4 starts the next odd band.
                subColumnIndex = col % (band * 2);
                if (subColumnIndex < band)
                {
                    // If the style has no odd-band format, odd-band columns get nothing here; the
                    // even branch runs only for even-band columns.
                    if (ConditionalFormats.Contains(TableStyleFormatType.OddBandedColumns))
                    {
                        TableStyleFormat format = ConditionalFormats[TableStyleFormatType.OddBandedColumns];

                        if (source is TableCellFormat && args[0] is SingleBorderType)
                        {
                            // Mask flags: 1 for the first column of the band, 4 for its last, 2
                            // for the first table row, 8 for the last. With band 1 both 1 and 4
                            // are set for every column.
                            offset = 0;
                            offset += subColumnIndex == 0 ? 1 : 0;
                            offset += rowIndex == 0 ? 2 : 0; 
                            offset += subColumnIndex == band - 1 ? 4 : 0;
                            offset += rowIndex == rowCount ? 8 : 0;
                            args[1] = offset;
                        }

                        if (format.InvokeMethod(source, resolveMethod, out result, args))
                            return true;
                    }
                }
                else if (ConditionalFormats.Contains(TableStyleFormatType.EvenBandedColumns))
                {
                    TableStyleFormat format = ConditionalFormats[TableStyleFormatType.EvenBandedColumns];

                    if (source is TableCellFormat && args[0] is SingleBorderType)
                    {
                        // Rebase to the start of the even band so the first and last tests use the
                        // same 0 to band-1 range.
                        subColumnIndex -= band;

                        offset = 0;
                        offset += subColumnIndex == 0 ? 1 : 0;
                        offset += rowIndex == 0 ? 2 : 0;
                        offset += subColumnIndex == band - 1 ? 4 : 0;
                        offset += rowIndex == rowCount ? 8 : 0; 
                        args[1] = offset;
                    }

                    if (format.InvokeMethod(source, resolveMethod, out result, args))
                        return true;
                }
            }

            // Apply column appropriate row banding.
            if ((options & TableStyleOptions.BandedRows) != 0 && bandRow >= 0)
            {
                int band = this.TableFormat.RowBandSize;

                // Same pairing for rows using the header-shifted bandRow; with the shift and band
                // 1, table row 1 is in an odd band, row 2 even, row 3 odd.
                subRowIndex = bandRow % (band * 2);
                if (subRowIndex < band)
                {
                    if (ConditionalFormats.Contains(TableStyleFormatType.OddBandedRows))
                    {
                        TableStyleFormat format = ConditionalFormats[TableStyleFormatType.OddBandedRows];

                        if (source is TableCellFormat && args[0] is SingleBorderType)
                        {
                            // Row-band mask: 1 and 4 mark the first and last cell in the row, 2
                            // and 8 the first and last row within the band.
                            offset = 0;
                            offset += colOffset == 0 ? 1 : 0;
                            offset += subRowIndex == 0 ? 2 : 0;
                            offset += colOffset == colCount ? 4 : 0;
                            offset += subRowIndex == band - 1 ? 8 : 0;
                            args[1] = offset;
                        }

                        if (format.InvokeMethod(source, resolveMethod, out result, args))
                            return true;
                    }
                }
                else if (ConditionalFormats.Contains(TableStyleFormatType.EvenBandedRows))
                {
                    TableStyleFormat format = ConditionalFormats[TableStyleFormatType.EvenBandedRows];

                    if (source is TableCellFormat && args[0] is SingleBorderType)
                    {
                        // Rebased as for even column bands.
                        subRowIndex -= band;

                        offset = 0;
                        offset += colOffset == 0 ? 1 : 0;
                        offset += subRowIndex == 0 ? 2 : 0;
                        offset += colOffset == colCount ? 4 : 0; 
                        offset += subRowIndex == band - 1 ? 8 : 0;
                        args[1] = offset;
                    }

                    if (format.InvokeMethod(source, resolveMethod, out result, args))
                        return true;
                }
            }

            // No conditional format supplied a value; repeat the whole positional lookup on the
            // base style with the same, possibly modified, args.
            return BaseStyle != null
                ? BaseStyle.InvokeMethodRC(source, resolveMethod, table, row, cell, out result, args)
                : false;
        }

        #endregion

        #endregion
    }
}
