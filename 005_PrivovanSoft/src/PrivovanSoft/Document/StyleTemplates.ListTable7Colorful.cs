/*
 * Builds colorful list table styles, one per accent, each as a new TableStyle that is returned to
 * the caller. Each method follows the same sequence: create the style under a fixed name and base
 * it on the document's TableNormal style. It then sets paragraph, table and default cell
 * formatting, and finally attaches conditional formats for the header rows and columns and the odd
 * bands. Accents 1 to 3 share one layout and differ only in their color values: a single-colored
 * grid, black text, white fills on the first column and last row, and tinted bands. Accents 4 and
 * 6 share a second layout: white grid lines over filled cells, bold white header text on a solid
 * header fill, and wider white dividers between the header regions and the body. The only document
 * state touched is dc's style collection, which is read for the base style; the style being built
 * is not added to it here.
 */
using PrivovanSoft.Document.Tables;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// First layout, accent 1. The grid color -8362846 is passed twice, once to the table
        /// borders and once to the inside borders of odd banded rows, so a color change must edit
        /// both calls. The band fill -4214320 is likewise shared by the odd banded columns and odd
        /// banded rows.
        /// </summary>
        private static Style ColorfulList_Accent1(DocumentCore dc)
        {
            string name = "List Table 7 Colorful - Accent 1";
            // A new instance is created on every call, so two calls return two separate style
            // objects that carry the same name.
            Tables.TableStyle styleColorfulAccent1 = new Tables.TableStyle(name);

            // GetOrAdd returns a Style, and the explicit cast throws InvalidCastException at run
            // time if the entry returned for TableNormal is not a TableStyle. This is the only use
            // of dc in the method.
            styleColorfulAccent1.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            // Text is black at style level, and the header formats below set black again
            // explicitly, so their text color does not depend on this line.
            styleColorfulAccent1.CharacterFormat.FontColor = Color.Black;
            // Zero space after, with the Multiple rule at a factor of 1, gives single-spaced cell
            // paragraphs with no trailing gap, whatever values the base style holds.
            styleColorfulAccent1.ParagraphFormat.SpaceAfter = 0;
            styleColorfulAccent1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            styleColorfulAccent1.ParagraphFormat.LineSpacing = 1;

            // Band sizes of 1 make each band one row or one column wide, so the odd-banded formats
            // fall on alternate rows and columns; a size of 2 would shade rows and columns in
            // pairs.
            styleColorfulAccent1.TableFormat.RowBandSize = 1;
            styleColorfulAccent1.TableFormat.ColumnBandSize = 1;
            styleColorfulAccent1.TableFormat.IndentFromLeft = 0;
            // All six border flags are listed explicitly: a single line of width 1 in the grid
            // color. This is wider than the 0.75 inside borders that the odd banded rows set later
            // in the same color.
            styleColorfulAccent1.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0);
            // The first and third padding values are 5.4 and the other two are 0; every method
            // here uses the same padding.
            styleColorfulAccent1.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Default fill for body cells. Both odd-band formats carry -4214320, so a cell in an
            // odd row band or an odd column band gets that color whichever format wins. Only cells
            // in even bands on both axes keep this value.
            styleColorfulAccent1.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat tableStyleFormatFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Each format is registered through AddOrReplace before its properties are set, and
            // each TableStyleFormatType is used once per method.
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatFirstRow);
            tableStyleFormatFirstRow.CharacterFormat.Bold = true;
            tableStyleFormatFirstRow.CharacterFormat.FontColor = Color.Black;
            // The header row sets bold black text and its own fill, but no border entries of its
            // own.
            tableStyleFormatFirstRow.CellFormat.BackgroundColor = new Color(-856074);

            TableStyleFormat tableStyleFormatLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatLastRow);
            tableStyleFormatLastRow.CharacterFormat.Bold = true;
            tableStyleFormatLastRow.CharacterFormat.FontColor = Color.Black;
            // The last row gets a black top edge of width 1.5, heavier than the width-1 grid, and
            // the next call sets every other side to Nil. The two calls cover separate sides, so
            // their order does not matter.
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // A white fill sets the last row apart from the tinted body and band fills.
            tableStyleFormatLastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatFirstColumn);
            tableStyleFormatFirstColumn.CharacterFormat.Bold = true;
            tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.Black;
            // The first column carries explicit Nil entries on all six sides, together with bold
            // black text and a white fill.
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatFirstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatLastColumn);
            // Bold is set explicitly to false here, while the first row, last row and first column
            // set it to true. The last column therefore gets plain-weight text as a stated value
            // rather than an unset one.
            tableStyleFormatLastColumn.CharacterFormat.Bold = false;
            tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.Black;
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column fill -1712148 differs from both the default body fill and the band
            // fill.
            tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-1712148);

            TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedColumns);
            // Odd banded columns change only the fill and add no borders, unlike the odd banded
            // rows below.
            tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-4214320);

            TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedRows);
            // Inside borders of odd banded rows are single lines of width 0.75 in the grid color.
            tableStyleFormatOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-8362846), 0.75, 0);
            tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-4214320);

            TableStyleFormat tableStyleFormatTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            styleColorfulAccent1.ConditionalFormats.AddOrReplace(tableStyleFormatTopLeftCell);
            // The top-left cell lies in both the first row (tinted fill) and the first column
            // (white fill). This entry pins that one cell to white.
            tableStyleFormatTopLeftCell.CellFormat.BackgroundColor = Color.White;

            // The TableStyle is returned as its base type Style.
            return styleColorfulAccent1;
        }

        /// <summary>
        /// First layout, accent 2, built step for step like accent 1. Here the grid color is
        /// -11817786 on the table borders and odd-row inside borders, and the band fill -5909022 is
        /// shared by the odd banded rows and columns.
        /// </summary>
        private static Style ColorfulList_Accent2(DocumentCore dc)
        {
            string name = "List Table 7 Colorful - Accent 2";
            Tables.TableStyle style = new Tables.TableStyle(name);

            // The cast throws InvalidCastException if the TableNormal entry that dc returns is not
            // a TableStyle.
            style.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            style.CharacterFormat.FontColor = Color.Black;
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            // A factor of 1 under the Multiple rule keeps cell text single-spaced, with no space
            // after paragraphs.
            style.ParagraphFormat.LineSpacing = 1;

            // With band sizes of 1, banding alternates on every row and every column.
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // The grid color -11817786 must match the one used for the odd banded rows' inside
            // borders.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The body fill shows only in cells that are in even bands on both axes, since both
            // odd-band formats use -5909022.
            style.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat tableStyleFormatFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstRow);
            tableStyleFormatFirstRow.CharacterFormat.Bold = true;
            tableStyleFormatFirstRow.CharacterFormat.FontColor = Color.Black;
            // The header row fill -1181959 is set without any border change.
            tableStyleFormatFirstRow.CellFormat.BackgroundColor = new Color(-1181959);

            TableStyleFormat tableStyleFormatLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastRow);
            tableStyleFormatLastRow.CharacterFormat.Bold = true;
            tableStyleFormatLastRow.CharacterFormat.FontColor = Color.Black;
            // A black top rule of width 1.5, heavier than the width-1 grid; the following call
            // sets the remaining sides to Nil.
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The white fill separates the last row from the tinted body.
            tableStyleFormatLastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstColumn);
            tableStyleFormatFirstColumn.CharacterFormat.Bold = true;
            tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.Black;
            // The first column clears all six sides with Nil entries and uses a white fill.
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatFirstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastColumn);
            // Set explicitly to false, unlike the other three header regions, which are bold.
            tableStyleFormatLastColumn.CharacterFormat.Bold = false;
            tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.Black;
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column fill -2429197 is separate from the body and band fills.
            tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-2429197);

            TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedColumns);
            // Same fill as the odd banded rows, so both band directions show one color.
            tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-5909022);

            TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedRows);
            // Thinner inside borders (0.75) in the same grid color as the width-1 table borders.
            tableStyleFormatOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11817786), 0.75, 0);
            tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-5909022);

            TableStyleFormat tableStyleFormatTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatTopLeftCell);
            // White pins the corner cell shared by the tinted first row and the white first
            // column.
            tableStyleFormatTopLeftCell.CellFormat.BackgroundColor = Color.White;

            return style;
        }

        /// <summary>
        /// First layout, accent 3: the same steps as accents 1 and 2, with grid color -551354 and a
        /// shared band fill of -275806.
        /// </summary>
        private static Style ColorfulList_Accent3(DocumentCore dc)
        {
            string name = "List Table 7 Colorful - Accent 3";
            Tables.TableStyle style = new Tables.TableStyle(name);

            // Obtains the base style from dc and casts it; a non-TableStyle result makes the cast
            // throw.
            style.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            style.CharacterFormat.FontColor = Color.Black;
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // The grid color -551354 reappears on the odd banded rows' inside borders.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The body fill -138032 shows only where neither odd-band format applies.
            style.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat tableStyleFormatFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstRow);
            tableStyleFormatFirstRow.CharacterFormat.Bold = true;
            tableStyleFormatFirstRow.CharacterFormat.FontColor = Color.Black;
            // The header row fill is -68372; the header row adds no borders.
            tableStyleFormatFirstRow.CellFormat.BackgroundColor = new Color(-68372);

            TableStyleFormat tableStyleFormatLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastRow);
            tableStyleFormatLastRow.CharacterFormat.Bold = true;
            tableStyleFormatLastRow.CharacterFormat.FontColor = Color.Black;
            // The last row's top edge is black at width 1.5; its other sides are cleared by the
            // next call.
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatLastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstColumn);
            tableStyleFormatFirstColumn.CharacterFormat.Bold = true;
            tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.Black;
            // All six sides are Nil for the first column, with a white fill below.
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatFirstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastColumn);
            // Plain weight is set explicitly for the last column.
            tableStyleFormatLastColumn.CharacterFormat.Bold = false;
            tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.Black;
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column fill -136743.
            tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-136743);

            TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedColumns);
            // The odd banded columns share -275806 with the odd banded rows.
            tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-275806);

            TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedRows);
            // Inside borders of width 0.75 in the grid color, thinner than the table borders.
            tableStyleFormatOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-551354), 0.75, 0);
            tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-275806);

            TableStyleFormat tableStyleFormatTopLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatTopLeftCell);
            // White fill for the cell where the first row and first column meet.
            tableStyleFormatTopLeftCell.CellFormat.BackgroundColor = Color.White;

            return style;
        }

        /// <summary>
        /// Second layout, accent 4. There is no style-level font color here; only the four header
        /// regions set white text. All header regions use Color.Black fills, and no TopLeftCell
        /// format is added, unlike accents 1 to 3.
        /// </summary>
        private static Style ColorfulList_Accent4(DocumentCore dc)
        {
            string name = "List Table 7 Colorful - Accent 4";
            Tables.TableStyle style = new Tables.TableStyle(name);

            style.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            // Body paragraphs get zero space after and single multiple spacing, the same as the
            // first layout.
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // The outside edges are white at width 1 and the inside edges white at width 0.75, so
            // the grid shows as white lines between filled cells.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Default body fill for cells outside the odd bands; both band formats below use
            // -8355712.
            style.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat tableStyleFormatFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstRow);
            tableStyleFormatFirstRow.CharacterFormat.Bold = true;
            // Italic is set explicitly to false in all four header regions of this layout.
            tableStyleFormatFirstRow.CharacterFormat.Italic = false;
            tableStyleFormatFirstRow.CharacterFormat.FontColor = Color.White;
            // The left, top, right and inside-vertical edges are white at width 1. The next call
            // makes the bottom edge 3 wide, three times the others, so a heavy white line divides
            // the header row from the body.
            tableStyleFormatFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            // Clears any horizontal line inside the header row region.
            tableStyleFormatFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatFirstRow.CellFormat.BackgroundColor = Color.Black;

            TableStyleFormat tableStyleFormatLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastRow);
            tableStyleFormatLastRow.CharacterFormat.Bold = true;
            tableStyleFormatLastRow.CharacterFormat.Italic = false;
            tableStyleFormatLastRow.CharacterFormat.FontColor = Color.White;
            // Mirrors the first row: width-1 white sides, with the heavy width-3 edge moved to the
            // top so that it divides the body from the last row.
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatLastRow.CellFormat.BackgroundColor = Color.Black;

            TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstColumn);
            tableStyleFormatFirstColumn.CharacterFormat.Bold = true;
            tableStyleFormatFirstColumn.CharacterFormat.Italic = false;
            tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
            // The first column gets a width-1 white left edge and a width-3 right edge, which
            // divides it from the body. Its inside edges are then set to Nil, and its top and
            // bottom are not set here.
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatFirstColumn.CellFormat.BackgroundColor = Color.Black;

            TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastColumn);
            tableStyleFormatLastColumn.CharacterFormat.Bold = true;
            tableStyleFormatLastColumn.CharacterFormat.Italic = false;
            tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
            // Mirrors the first column's divider with a width-3 white left edge. Unlike the first
            // column, its outer (right) edge and its top and bottom are Nil rather than white.
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatLastColumn.CellFormat.BackgroundColor = Color.Black;

            TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedColumns);
            // Odd banded columns draw a white width-1 outline around the band, clear its inside
            // edges and fill it with -8355712.
            tableStyleFormatOddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatOddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-8355712);

            TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedRows);
            // Odd banded rows set all six sides to white at width 1, wider than the 0.75
            // table-level inside edges, and share the band fill with the columns.
            tableStyleFormatOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);

            // Returned without a TopLeftCell format, so the corner cell is styled only by the row
            // and column formats.
            return style;
        }

        /// <summary>
        /// Second layout, accent 6: the same borders, fonts and header structure as accent 4. The
        /// header regions use the fill -11566659 instead of Color.Black, and the body and band
        /// fills differ.
        /// </summary>
        private static Style ColorfulList_Accent6(DocumentCore dc)
        {
            string name = "List Table 7 Colorful - Accent 6";
            Tables.TableStyle style = new Tables.TableStyle(name);

            // The cast to TableStyle throws if dc returns a different style type for TableNormal.
            style.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            // A band size of 1 gives alternation on every row and column.
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // White outside edges of width 1 and inside edges of width 0.75 form the grid over the
            // filled cells.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The body fill -2891794 applies where neither odd-band format does.
            style.CellFormat.BackgroundColor = new Color(-2891794);

            TableStyleFormat tableStyleFormatFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstRow);
            tableStyleFormatFirstRow.CharacterFormat.Bold = true;
            tableStyleFormatFirstRow.CharacterFormat.Italic = false;
            tableStyleFormatFirstRow.CharacterFormat.FontColor = Color.White;
            // White width-1 edges on three sides plus the inside verticals; the width-3 bottom
            // edge set next divides the header from the body.
            tableStyleFormatFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            // The same header fill -11566659 is used in all four header regions; changing it means
            // editing four lines.
            tableStyleFormatFirstRow.CellFormat.BackgroundColor = new Color(-11566659);

            TableStyleFormat tableStyleFormatLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastRow);
            tableStyleFormatLastRow.CharacterFormat.Bold = true;
            tableStyleFormatLastRow.CharacterFormat.Italic = false;
            tableStyleFormatLastRow.CharacterFormat.FontColor = Color.White;
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            // The heavy width-3 edge is on top for the last row, mirroring the first row's bottom
            // edge.
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatLastRow.CellFormat.BackgroundColor = new Color(-11566659);

            TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatFirstColumn);
            tableStyleFormatFirstColumn.CharacterFormat.Bold = true;
            tableStyleFormatFirstColumn.CharacterFormat.Italic = false;
            tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            // A width-3 right edge divides the first column from the body; its inside edges are
            // cleared next.
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatFirstColumn.CellFormat.BackgroundColor = new Color(-11566659);

            TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatLastColumn);
            tableStyleFormatLastColumn.CharacterFormat.Bold = true;
            tableStyleFormatLastColumn.CharacterFormat.Italic = false;
            tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
            // A width-3 left edge, with all the last column's remaining sides set to Nil.
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            tableStyleFormatLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-11566659);

            TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedColumns);
            // A white width-1 outline with no inside lines for each odd column band.
            tableStyleFormatOddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatOddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-5783586);

            TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableStyleFormatOddBandedRows);
            // All six sides white at width 1, with the fill -5783586 shared with the odd banded
            // columns.
            tableStyleFormatOddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);

            // As in accent 4, no TopLeftCell format is added before returning.
            return style;
        }
    }
}
