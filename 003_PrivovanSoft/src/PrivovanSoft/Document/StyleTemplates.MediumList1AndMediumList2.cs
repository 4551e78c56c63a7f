/*
 * Builds ready-made table styles for a document, one private factory per template, each returning
 * a new TableStyle whose base is the document's TableNormal style, fetched through
 * document.Styles.GetOrAdd. Every factory runs the same sequence: set character, paragraph and
 * table-wide settings in the object initializer, set table borders and default cell padding, then
 * create one TableStyleFormat per table region, add it to style.ConditionalFormats and fill in its
 * font, border and shading settings. The five Medium List 1 factories differ only in the border
 * color and the banding shade. The two Medium List 2 factories differ in the same two values. The
 * methods read no fields, so their only input is the document passed in.
 */
using System;
using System.Collections.Generic;

using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Document template "Medium List 1 - Accent 2".
        /// </summary>
        private static Style MediumList1Accent2(DocumentCore document)
        {
            // The explicit cast to TableStyle throws InvalidCastException if GetOrAdd returns a
            // Style of another type, so TableNormal must resolve to a table style. Every factory
            // in this file uses the literal name "NewStyle", so the name alone does not tell the
            // returned styles apart. Band sizes of 1 go with the OddBandedColumns and
            // OddBandedRows formats added at the end of the method.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // Only the Top and Bottom flags are passed, so the table-level style sets no left,
            // right or inside borders. The color value here is reused for every border drawn in
            // this method, so changing the accent means editing each SetBorders call, not only
            // this one.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0, 0.0);
            // The first and third padding values are 5.4 and the other two are 0; every factory
            // here uses this same padding.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Each conditional format is added to the collection first and filled in afterwards,
            // and every block below keeps that order.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // The header row gets a bottom border in the accent color, with the same 1.0 and 0.0
            // numbers as the table-level border.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0, 0.0);
            // The top edge is set explicitly to Nil, with Color.Empty and zeros for both numbers,
            // instead of being left unset.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            // The last row is both bold and recolored, unlike the other regions, which only change
            // weight or borders.
            lastRow.CharacterFormat.Bold = true;
            // This font color is the same in all five Medium List 1 factories, while the border
            // color changes from one factory to the next.
            lastRow.CharacterFormat.FontColor = new Color(unchecked((int)0xFF1F497D));
            // Top and bottom borders here repeat the table-level pair from above, drawn in the
            // same color and with the same numbers.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0, 0.0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // The first column changes only font weight; it sets no borders and no shading.
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            // The last column is bold like the first column but also gets the top and bottom
            // accent borders that the first column lacks.
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0, 0.0);

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd banded columns and odd banded rows use one shared shade, so a cell in both bands
            // gets the same background either way.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

            // The return type is the base Style, so callers need a cast to reach table-specific
            // members such as ConditionalFormats.
            return style;
        }

        /// <summary>
        /// Document template "Medium List 1 - Accent 3".
        /// </summary>
        private static Style MediumList1Accent3(DocumentCore document)
        {
            // Identical to the Accent 2 factory except for the two color values, which are
            // 0xFF9BBB59 for the borders and 0xFFE6EED5 for the banding.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // Table-level top and bottom borders, in the border color that this factory repeats in
            // each SetBorders call below.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // Header row: accent-colored bottom border, then a separate call that sets the top
            // edge to Nil.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // Last-row font color is the same value used in the other Medium List 1 factories, not
            // this factory's border color.
            lastRow.CharacterFormat.FontColor = new Color(unchecked((int)0xFF1F497D));
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0, 0.0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0, 0.0);

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Banding shade for this factory, set identically on odd columns and odd rows.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

            return style;
        }

        /// <summary>
        /// Document template "Medium List 1 - Accent 4".
        /// </summary>
        private static Style MediumList1Accent4(DocumentCore document)
        {
            // Same layout as the Accent 2 and Accent 3 factories, with 0xFF8064A2 as the border
            // color and 0xFFDFD8E8 as the banding shade.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // The border color passed here is repeated in the header, last-row and last-column
            // border calls below.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF8064A2)), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF8064A2)), 1.0, 0.0);
            // The two SetBorders calls on the header row touch different edges, Bottom then Top,
            // so their order does not matter.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(unchecked((int)0xFF1F497D));
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF8064A2)), 1.0, 0.0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            // The last column repeats the last row's top and bottom borders, so a cell that is
            // both in the last row and in the last column gets the same edges from either format.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF8064A2)), 1.0, 0.0);

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Shade shared by the odd banded columns and odd banded rows in this factory.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFD8E8));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFD8E8));

            return style;
        }

        /// <summary>
        /// Document template "Medium List 1 - Accent 5".
        /// </summary>
        private static Style MediumList1Accent5(DocumentCore document)
        {
            // Medium List 1 layout again, with 0xFF4BACC6 as the border color and 0xFFD2EAF1 as
            // the banding shade.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // The table-level border uses the Top and Bottom flags only, matching the other Medium
            // List 1 factories.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0, 0.0);
            // The header's top edge is cleared with BorderStyle.Nil and Color.Empty, and both
            // numbers are zero.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(unchecked((int)0xFF1F497D));
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0, 0.0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // The first column is bold with no border, which keeps it different from the last
            // column defined next.
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0, 0.0);

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // The banding shade for this accent, used for columns here and for rows two steps
            // below.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD2EAF1));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD2EAF1));

            return style;
        }

        /// <summary>
        /// Document template "Medium List 1 - Accent 6".
        /// </summary>
        private static Style MediumList1Accent6(DocumentCore document)
        {
            // Last Medium List 1 factory, with 0xFFF79646 as the border color and 0xFFFDE4D0 as
            // the banding shade; all other settings match the previous four.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // Top and bottom table borders in this factory's border color.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // Same last-row font color as in every other Medium List 1 factory.
            lastRow.CharacterFormat.FontColor = new Color(unchecked((int)0xFF1F497D));
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0, 0.0);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            // Accent-colored top and bottom borders on last-column cells, in the same color and
            // with the same numbers as the table border.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0, 0.0);

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFDE4D0));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Odd banded rows share the shade set on odd banded columns just above.
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFDE4D0));

            return style;
        }

        /// <summary>
        /// Document template "Medium List 2".
        /// </summary>
        private static Style MediumList2(DocumentCore document)
        {
            // Medium List 2 uses a different layout from Medium List 1: an outside table border,
            // bordered header and footer regions, white edge regions and two corner-cell formats.
            // The initializer itself is the same as in the Medium List 1 factories.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // MultipleBorderTypes.Outside replaces the Top | Bottom pair used in the Medium List 1
            // factories; here the color is Color.Black.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // The header row also sets a font size of 12, which no Medium List 1 factory sets.
            firstRow.CharacterFormat.Size = 12;
            // The header's bottom border passes 3.0 where every other border in this file passes
            // 1.0.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 3.0, 0.0);
            // All header edges other than the bottom, including the inside ones, are set to Nil,
            // so the header keeps only its bottom border.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Header cells get an explicit White background, set separately from the band shade
            // given to odd rows and columns below.
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            // The last row keeps only a top border, set in the first call; the second call sets
            // its remaining edges to Nil.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // The last row gets the same White background as the header.
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // The first column keeps only its right edge; the left, top, bottom and inside edges
            // are set to Nil in the next call.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.Black, 1.0, 0.0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            // The last column mirrors the first: it keeps its left edge and sets the other edges
            // to Nil.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.Black, 1.0, 0.0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Like the header, footer and first column, the last column gets an explicit White
            // background.
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd banded columns set their side and inside edges to Nil; top and bottom are not
            // set.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // This band shade is 0xFFC0C0C0, used for both odd columns and odd rows in this
            // factory.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Odd banded rows set their top, bottom and inside edges to Nil, leaving left and
            // right unset, which mirrors the column band above.
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            // Of the two corner formats, only the top-left cell sets a background, and it uses the
            // same White as the header.
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            // The bottom-left cell only sets its top edge to Nil; it changes no color or font.
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The returned style holds eight conditional formats, two more than each Medium List 1
            // factory adds.
            return style;
        }

        /// <summary>
        /// Document template "Medium List 2 - Accent 1".
        /// </summary>
        private static Style MediumList2Accent1(DocumentCore document)
        {
            // Same layout as Medium List 2, with 0xFF4F81BD used for all single borders and
            // 0xFFD3DFEE for the banding shade.
            TableStyle style = new TableStyle("NewStyle") { BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };

            // The outside table border is drawn in this factory's border color instead of
            // Color.Black.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Size = 12;
            // The heavier 3.0 header bottom border uses the same border color as all other borders
            // in this factory.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 3.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            // The footer's top border is in the border color; the rest of its edges are set to Nil
            // just below.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // The first column's right edge is in the border color, and the same color is used on
            // the last column's left edge further down.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0, 0.0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0, 0.0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Banding shade for this factory, shared by odd columns and odd rows.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            // The top-left corner is White, like the header row it lies in.
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            // The bottom-left corner only sets its top edge to Nil, as in the Medium List 2
            // factory.
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            return style;
        }
    }
}
