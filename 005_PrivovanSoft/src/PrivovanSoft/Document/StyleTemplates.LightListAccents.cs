/*
 * Builds five table styles, one for each of accents 6, 5, 3, 4 and 2, each as a new TableStyle
 * based on the document's TableNormal style. Every builder runs the same sequence: it sets
 * paragraph spacing, band sizes and indent, then white table borders and cell padding, then a base
 * cell fill. It then adds six conditional formats: first row, last row, first column, last column,
 * odd banded columns and odd banded rows. The builders share no state and touch dc only to fetch
 * the base style. They differ only in the localized name and in three color values: the base fill,
 * the fill shared by the four edge regions, and the fill shared by the two banded formats.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    static partial class StyleTemplates
    {
        /// <summary>
        /// Creates a new TableStyle on every call, so two calls give two separate objects. The
        /// declared return type is Style, so a caller that needs TableStyle members must cast. A
        /// null dc throws NullReferenceException when dc.Styles is read.
        /// </summary>
        static Style CreateTableLightListAccent6(DocumentCore dc)
        {
            // The nested initializers such as ParagraphFormat = { ... } set properties on the
            // instances the constructor already created rather than assigning new ones, so those
            // instances must exist once construction is done. The cast throws InvalidCastException
            // if GetOrAdd returns a Style that is not a TableStyle. SpaceAfter 0 with Multiple
            // spacing of 1 gives single-spaced cell text with no gap after paragraphs. RowBandSize
            // and ColumnBandSize of 1 make each band exactly one row or one column wide.
            TableStyle tableLightListAccent6 = new TableStyle(PrivovanSoft.Document.Localization.TableLightListAccent6)
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // Table-level borders are all white: width 1 on the outside edges and .75 on the
            // inside grid lines. The conditional formats below set their own borders for the
            // regions they cover.
            tableLightListAccent6.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            tableLightListAccent6.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, .75);
            // Only the first and third arguments are nonzero, 5.4 each; the other two sides get no
            // padding.
            tableLightListAccent6.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The hex literal is larger than int.MaxValue, so C# types it as uint. Inside
            // unchecked, the constant cast keeps the same 32 bits as a negative int; without
            // unchecked the cast is a compile-time error. The same pattern is used for every color
            // value in this file.
            tableLightListAccent6.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFDE4D0));

            // Header-row format: bold, white text, with Italic set explicitly to false rather than
            // left unset.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableLightListAccent6.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            // These three calls cover disjoint side groups, so their order does not matter. The
            // outer sides and the lines between columns get width 1. The bottom edge gets a
            // thicker width of 3. Lines between rows inside the header are set to Nil with width 0
            // and Color.Empty.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // This value also fills lastRow, firstColumn and lastColumn, so all four edge regions
            // share one fill that differs from the base and banded values.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFF79646));

            // Total-row format mirrors firstRow with top and bottom swapped: the width-3 line sits
            // on the top edge and the width-1 lines on the other outer sides and between columns.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableLightListAccent6.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFF79646));

            // First-column format uses the same white bold text as the rows. Its borders run
            // across, not down: the left edge gets width 1, the right edge width 3, and the inside
            // lines Nil.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableLightListAccent6.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFF79646));

            // Last-column format keeps only a width-3 left edge. Every other side named in the
            // second mask, including the outer right edge, is set to Nil. This is not a mirror of
            // firstColumn, whose outer left edge keeps width 1.
            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableLightListAccent6.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFF79646));

            // The banded formats set no character formatting, so their text keeps the base style's
            // font settings. Odd banded columns get a width-1 outline and no inside lines.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableLightListAccent6.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // The same value also fills oddBandedRows, so odd bands look alike whether banding
            // runs by row or by column. No even-band format is added, so even bands are left to
            // the base cell fill set earlier.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFBCAA2));

            // Unlike oddBandedColumns, odd banded rows list all six sides, inside lines included,
            // as single white width 1.
            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableLightListAccent6.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFBCAA2));

            // Returned through the Style return type; the object is still the TableStyle built
            // above.
            return tableLightListAccent6;
        }

        /// <summary>
        /// Follows the same sequence as CreateTableLightListAccent6 with the same borders, padding
        /// and band settings. Only the localized name and the three color values differ, so a
        /// structural change made to one builder should be made in all five.
        /// </summary>
        static Style CreateTableLightListAccent5(DocumentCore dc)
        {
            // Same initializer shape as the other builders. It reads dc only through
            // Styles.GetOrAdd for TableNormal and casts that result to TableStyle as the base.
            TableStyle tableLightListAccent5 = new TableStyle(PrivovanSoft.Document.Localization.TableLightListAccent5)
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // Same white table borders: 1 on the outside and .75 on the inside, before any
            // conditional format applies.
            tableLightListAccent5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            tableLightListAccent5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, .75);
            tableLightListAccent5.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Base cell fill for this accent. It is one of the three values that set this builder
            // apart from the others.
            tableLightListAccent5.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD2EAF1));

            // Each of the six format types is created and added once in this method, each with a
            // fresh TableStyleFormat.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableLightListAccent5.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            // Width 1 on the outer sides and between columns, width 3 below the header, and Nil
            // between rows, the same as every other builder.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Edge fill for this accent, reused unchanged by lastRow, firstColumn and lastColumn
            // below.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4BACC6));

            // Total row: the width-3 line is on top this time, and the text is white, bold and
            // upright, as in the header.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableLightListAccent5.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4BACC6));

            // Leftmost column: width 1 on the outer left, width 3 on the right, and its inside
            // lines cleared.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableLightListAccent5.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4BACC6));

            // Rightmost column: a width-3 left edge, with the right, top, bottom and inside lines
            // all Nil.
            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableLightListAccent5.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4BACC6));

            // Odd banded columns: a width-1 white outline and no inside lines.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableLightListAccent5.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Band fill for this accent, shared with oddBandedRows.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFA5D5E2));

            // Odd banded rows keep every listed side at width 1, including the inside lines.
            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableLightListAccent5.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFA5D5E2));

            return tableLightListAccent5;
        }

        /// <summary>
        /// Accent 3 builder, identical in structure to the accent 6 and accent 5 builders; only its
        /// three color values and name differ.
        /// </summary>
        static Style CreateTableLightListAccent3(DocumentCore dc)
        {
            TableStyle tableLightListAccent3 = new TableStyle(PrivovanSoft.Document.Localization.TableLightListAccent3)
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // The white table borders do not depend on the accent, so they are the same in all
            // five builders.
            tableLightListAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            tableLightListAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, .75);
            tableLightListAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Base cell fill for accent 3.
            tableLightListAccent3.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

            // The header format sets character and cell properties only; it sets no paragraph
            // formatting of its own.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableLightListAccent3.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Accent 3 edge fill, used by the first row, last row, first column and last column.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF9BBB59));

            // Mirror of the header: a width-3 top edge, width-1 sides and bottom, and no lines
            // between rows.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableLightListAccent3.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF9BBB59));

            // First column: a width-1 left edge, a width-3 right edge, and Nil inside lines.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableLightListAccent3.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF9BBB59));

            // Last column: only the left edge is drawn, at width 3.
            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableLightListAccent3.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF9BBB59));

            // Banded columns get white text only if some other format sets it; this format itself
            // sets no font color.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableLightListAccent3.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Accent 3 band fill, repeated below for oddBandedRows.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFCDDDAB));

            // Odd banded rows, with all listed sides single white width 1.
            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableLightListAccent3.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFCDDDAB));

            return tableLightListAccent3;
        }

        /// <summary>
        /// Accent 4 builder. Its sequence and every border and spacing number match the other
        /// builders; only the name and the three colors change.
        /// </summary>
        static Style CreateTableLightListAccent4(DocumentCore dc)
        {
            // The base style is fetched from dc each time this runs, just as in the other
            // builders, rather than being cached here.
            TableStyle tableLightListAccent4 = new TableStyle(PrivovanSoft.Document.Localization.TableLightListAccent4)
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // Outer white width 1 and inner white .75 at table level.
            tableLightListAccent4.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            tableLightListAccent4.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, .75);
            tableLightListAccent4.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Base cell fill for accent 4.
            tableLightListAccent4.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFD8E8));

            // Header: bold, not italic, white text.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableLightListAccent4.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            // The three SetBorders calls name disjoint sides, so reordering them would not change
            // the result.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Accent 4 edge fill, also used for the last row and both edge columns.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF8064A2));

            // Total row: a thick width-3 top edge, width 1 elsewhere, and no inside horizontal
            // lines.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableLightListAccent4.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF8064A2));

            // First column: width 1 on the left, width 3 on the right, and Nil inside.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableLightListAccent4.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF8064A2));

            // Last column: a width-3 left edge; every other side named is set to Nil with width 0.
            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableLightListAccent4.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF8064A2));

            // Odd banded columns: a white width-1 outline and Nil inside.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableLightListAccent4.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Accent 4 band fill, shared with the odd banded rows below.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFBFB1D0));

            // Odd banded rows keep the inside lines, unlike the banded columns.
            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableLightListAccent4.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFBFB1D0));

            return tableLightListAccent4;
        }

        /// <summary>
        /// Accent 2 builder, the last one here, with the same structure as the other four.
        /// </summary>
        static Style CreateTableLightListAccent2(DocumentCore dc)
        {
            // As in the other builders, ParagraphFormat and TableFormat are filled in place by
            // nested initializers rather than replaced.
            TableStyle tableLightListAccent2 = new TableStyle(PrivovanSoft.Document.Localization.TableLightListAccent2)
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // The same white table-level border widths as the other accents: 1 outside and .75
            // inside.
            tableLightListAccent2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            tableLightListAccent2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, .75);
            tableLightListAccent2.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Base cell fill for accent 2.
            tableLightListAccent2.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

            // Header format with white, bold, upright text.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableLightListAccent2.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Accent 2 edge fill, also used by lastRow, firstColumn and lastColumn.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0504D));

            // Total row mirrors the header, with the width-3 line moved to the top edge.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableLightListAccent2.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0504D));

            // First column: a width-1 left edge and a width-3 right edge, with the inside lines
            // cleared.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableLightListAccent2.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0504D));

            // Last column: a width-3 left edge only; its outer right edge is Nil.
            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableLightListAccent2.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0504D));

            // Odd banded columns: a width-1 outline, no inside lines, and no character settings.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableLightListAccent2.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Accent 2 band fill, shared with oddBandedRows.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFA7A6));

            // Odd banded rows: all six listed sides set to single white width 1.
            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableLightListAccent2.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFA7A6));

            // Returns the finished style as a Style; nothing in this method adds it to dc.Styles.
            return tableLightListAccent2;
        }
    }
}
