/*
 * Builds a set of table styles for a document: three light-list variants and three light-grid
 * variants. Each method creates a new TableStyle and bases it on the document's TableNormal style,
 * which it gets through GetOrAdd. It then sets table-wide paragraph, banding, border and padding
 * values, adds conditional formats for the first and last rows and columns and for banded rows or
 * columns, and returns the style. The methods share no state and don't depend on each other. Each
 * one repeats a single border color value in many places, so changing a variant's color means
 * editing every occurrence of that value within its method.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Creates LightListAccent4.
        /// </summary>
        /// <param name="document">The document.</param>
        private static Style LightListAccent4(DocumentCore document)
        {
            // Every method in this group names its style "NewStyle". Nothing in this method adds
            // the returned style to the document's collection; the only change to the document is
            // the TableNormal lookup below.
            TableStyle tableStyle = new TableStyle("NewStyle");

            // The base style comes from this document's own collection, so the new style inherits
            // whatever TableNormal holds there. The cast requires GetOrAdd to return a TableStyle
            // for this template type; any other Style subtype would throw InvalidCastException
            // here.
            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            // These table-wide paragraph values apply to cell text unless a conditional format
            // overrides them. Only SpaceAfter is set at this level, so SpaceBefore is left to the
            // base style except in the header and total rows, which set it to zero.
            tableStyle.ParagraphFormat.SpaceAfter = 0.0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;

            // A band size of one makes the banding alternate every row and every column. For
            // example, the odd-band formats hit rows or columns one, three, five and so on; a size
            // of two would instead group them in pairs.
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0.0;
            // At table level only the outside edge is ruled, single at width 1.0 in this method's
            // color. No inside lines are drawn, which is the main layout difference from the grid
            // methods further down.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0);
            // The first and third constructor arguments are 5.4 and the second and fourth are
            // zero, so cells get default padding on two of their four sides only.
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The header row gets bold white text on a fill of the same color value as the
            // outline, so it reads as a solid band. Its spacing values restate the table-wide ones
            // and also pin SpaceBefore to zero.
            TableStyleFormat firstRowFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Each conditional format is added to the style's collection first and configured
            // afterwards. Within this method every format uses a different TableStyleFormatType.
            tableStyle.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.CharacterFormat.FontColor = Color.White;
            firstRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            firstRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            firstRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRowFormat.ParagraphFormat.LineSpacing = 1.0;
            firstRowFormat.CellFormat.BackgroundColor = new Color(-8362846);

            // The total row is set apart from the body by a double top line at width 0.75, while
            // its left, right and bottom edges stay single at 1.0 to match the table outline. The
            // two SetBorders calls name different sides, so swapping them changes nothing.
            TableStyleFormat lastRowFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            lastRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            lastRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRowFormat.ParagraphFormat.LineSpacing = 1.0;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8362846), 0.75, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0);

            // The first and last columns get bold text only, with no border or fill. In the list
            // layout they stand out by weight alone.
            TableStyleFormat firstColumnFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat lastColumnFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.Bold = true;

            // Odd banded columns and odd banded rows each get a single outside border in the
            // outline color at width 1.0, so every cell in an odd band is boxed. There is no fill
            // and no even-band format, so cells in even bands rely on the table-level outline.
            TableStyleFormat oddBandedColumnsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedColumnsFormat);
            oddBandedColumnsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0);

            TableStyleFormat oddBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedRowsFormat);
            oddBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0);

            return tableStyle;
        }


        /// <summary>
        /// Creates LightListAccent5.
        /// </summary>
        /// <param name="document">The document.</param>
        private static Style LightListAccent5(DocumentCore document)
        {
            // Built the same way as LightListAccent4, step for step. Only the color value differs;
            // it is used for the outline, the header fill, the total-row borders and the band
            // borders.
            TableStyle tableStyle = new TableStyle("NewStyle");

            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            tableStyle.ParagraphFormat.SpaceAfter = 0.0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;

            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0.0;
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRowFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.CharacterFormat.FontColor = Color.White;
            firstRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            firstRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            firstRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRowFormat.ParagraphFormat.LineSpacing = 1.0;
            // The header fill reuses the outline color value. If the color is changed, this line
            // and the border calls must move together, or the header will no longer match the
            // frame.
            firstRowFormat.CellFormat.BackgroundColor = new Color(-11817786);

            TableStyleFormat lastRowFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            lastRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            lastRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRowFormat.ParagraphFormat.LineSpacing = 1.0;
            // This is the same double-over-single split as in the other list variants. It
            // separates the total row with a 0.75 double line and keeps the outer edges at 1.0.
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11817786), 0.75, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1.0, 0);

            TableStyleFormat firstColumnFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat lastColumnFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat oddBandedColumnsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedColumnsFormat);
            // The band borders repeat the outline color, so the boxed band cells blend into the
            // table frame rather than forming a contrast.
            oddBandedColumnsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0);

            TableStyleFormat oddBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedRowsFormat);
            oddBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0);

            return tableStyle;
        }


        /// <summary>
        /// Creates LightListAccent6.
        /// </summary>
        /// <param name="document">The document.</param>
        private static Style LightListAccent6(DocumentCore document)
        {
            // This is the third list variant, with the same steps as LightListAccent4 and
            // LightListAccent5. Its color value is repeated in seven calls below plus the outline.
            TableStyle tableStyle = new TableStyle("NewStyle");

            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            tableStyle.ParagraphFormat.SpaceAfter = 0.0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;

            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0.0;
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRowFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.CharacterFormat.FontColor = Color.White;
            firstRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            firstRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            firstRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRowFormat.ParagraphFormat.LineSpacing = 1.0;
            // As in the other list variants, the header fill and its white bold text are the only
            // place where this style sets a font color.
            firstRowFormat.CellFormat.BackgroundColor = new Color(-551354);

            TableStyleFormat lastRowFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            lastRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            lastRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRowFormat.ParagraphFormat.LineSpacing = 1.0;
            // The total row again combines a double top line with single outer edges. The sides in
            // the two calls don't overlap, so neither call overrides the other.
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-551354), 0.75, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1.0, 0);

            TableStyleFormat firstColumnFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat lastColumnFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat oddBandedColumnsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedColumnsFormat);
            oddBandedColumnsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0);

            TableStyleFormat oddBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedRowsFormat);
            // There is no EvenBandedRows format in this list variant, so only odd bands carry
            // their own borders.
            oddBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0);

            return tableStyle;
        }

        /// <summary>
        /// Creates LightGrid.
        /// </summary>
        /// <param name="document">The document.</param>
        private static Style LightGrid(DocumentCore document)
        {
            // Grid layout: unlike the list methods, it rules lines between every cell, keeps the
            // default text color in the header and shades the odd bands instead of only boxing
            // them.
            TableStyle tableStyle = new TableStyle("NewStyle");

            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            tableStyle.ParagraphFormat.SpaceAfter = 0.0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;

            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0.0;
            // All six sides are named here, including InsideHorizontal and InsideVertical, so by
            // default every cell boundary is drawn in black, single, at width 1.0.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRowFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRowFormat);
            // The header gets bold text only. Unlike the list header, it sets no white font color
            // and no fill.
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            firstRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            firstRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRowFormat.ParagraphFormat.LineSpacing = 1.0;
            // The outer sides and inside verticals of the header stay at 1.0, while the bottom
            // edge becomes a heavier 2.25 line under the header. InsideHorizontal is set to Nil
            // with an empty color and zero width, which suppresses the table-wide inside
            // horizontal line within the header region. The three calls name different sides.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0, 0);
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0);

            TableStyleFormat lastRowFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            lastRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            lastRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRowFormat.ParagraphFormat.LineSpacing = 1.0;
            // The total row mirrors the header. It has a 0.75 double line on top instead of a
            // heavy bottom, single 1.0 lines on the other outer sides and inside verticals, and
            // inside horizontals cleared with Nil.
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0);

            TableStyleFormat firstColumnFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat lastColumnFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.Bold = true;
            // Unlike the list methods, the last column also gets a single outside border at the
            // table line width, besides bold text.
            lastColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0, 0);

            TableStyleFormat oddBandedColumnsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedColumnsFormat);
            // Odd banded columns are boxed and shaded with a second color value that differs from
            // the border color. With a column band size of one, every other column is shaded.
            oddBandedColumnsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0, 0);
            oddBandedColumnsFormat.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat oddBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedRowsFormat);
            // The odd banded rows list five sides, leaving out InsideHorizontal, and take the same
            // shading value as the odd columns. Where an odd row crosses an odd column, both
            // formats request the same fill.
            oddBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0, 0);
            oddBandedRowsFormat.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat evenBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(evenBandedRowsFormat);
            // The even banded rows get the same border set as the odd rows but no fill, so shading
            // alternates from row to row. With a band size of one, rows in the first, third and
            // fifth bands are shaded and rows in the second and fourth are plain. The list methods
            // above have no EvenBandedRows format.
            evenBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0, 0);

            return tableStyle;
        }

        /// <summary>
        /// Creates LightGridAccent1.
        /// </summary>
        /// <param name="document">The document.</param>
        private static Style LightGridAccent1(DocumentCore document)
        {
            // Built the same way as LightGrid, except that black is replaced by one color value
            // for every border. A second, different value shades the odd banded columns and rows.
            TableStyle tableStyle = new TableStyle("NewStyle");

            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            tableStyle.ParagraphFormat.SpaceAfter = 0.0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;

            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0.0;
            // As in LightGrid, all six sides are ruled at table level, here in this method's
            // border color.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRowFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            firstRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            firstRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRowFormat.ParagraphFormat.LineSpacing = 1.0;
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1.0, 0);
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 2.25, 0);
            // Clearing the inside horizontal lines in the header uses Nil, Color.Empty and width
            // 0, the same as in LightGrid. This call does not depend on the border color value.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0);

            TableStyleFormat lastRowFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            lastRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            lastRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRowFormat.ParagraphFormat.LineSpacing = 1.0;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11566659), 0.75, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1.0, 0);
            // The total row borders follow LightGrid exactly, except for the color value.
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0);

            TableStyleFormat firstColumnFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat lastColumnFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.Bold = true;
            // The last column is boxed in the border color at width 1.0, matching the grid lines.
            lastColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1.0, 0);

            TableStyleFormat oddBandedColumnsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedColumnsFormat);
            oddBandedColumnsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1.0, 0);
            // This shading value also appears in the odd-rows format below. Both must change
            // together, or crossing bands would show two different fills.
            oddBandedColumnsFormat.CellFormat.BackgroundColor = new Color(-2891794);

            TableStyleFormat oddBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedRowsFormat);
            oddBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1.0, 0);
            oddBandedRowsFormat.CellFormat.BackgroundColor = new Color(-2891794);

            TableStyleFormat evenBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(evenBandedRowsFormat);
            // The even rows are boxed in the border color with no fill, so the bands alternate
            // between shaded and plain.
            evenBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1.0, 0);

            return tableStyle;
        }


        /// <summary>
        /// Creates LightGridAccent2.
        /// </summary>
        /// <param name="document">The document.</param>
        private static Style LightGridAccent2(DocumentCore document)
        {
            // This is the second accent grid variant, with the same steps as LightGridAccent1. It
            // uses its own border color and its own shading value.
            TableStyle tableStyle = new TableStyle("NewStyle");

            tableStyle.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            tableStyle.ParagraphFormat.SpaceAfter = 0.0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1.0;

            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0.0;
            // The six-sided table-wide rule uses this method's border color, which is repeated in
            // twelve SetBorders calls below.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRowFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            firstRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            firstRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRowFormat.ParagraphFormat.LineSpacing = 1.0;
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 2.25, 0);
            // The Nil inside-horizontal setting keeps the table-wide inside horizontal line out of
            // the header, while the 2.25 bottom line above marks where the header ends.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0);

            TableStyleFormat lastRowFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.ParagraphFormat.SpaceBefore = 0.0;
            lastRowFormat.ParagraphFormat.SpaceAfter = 0.0;
            lastRowFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRowFormat.ParagraphFormat.LineSpacing = 1.0;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4173747), 0.75, 0);
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            // The same Nil clearing applies to the total row, whose top edge is the 0.75 double
            // line set two calls earlier.
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0);

            TableStyleFormat firstColumnFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.Bold = true;

            TableStyleFormat lastColumnFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.Bold = true;
            // The last column gets bold text and a single outside border, as in the other grid
            // variants.
            lastColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0, 0);

            TableStyleFormat oddBandedColumnsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedColumnsFormat);
            oddBandedColumnsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            // The odd-column shading uses the second color value of this method, which is distinct
            // from the border color.
            oddBandedColumnsFormat.CellFormat.BackgroundColor = new Color(-1059886);

            TableStyleFormat oddBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddBandedRowsFormat);
            oddBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            // The odd-row shading repeats the odd-column value, so odd rows and odd columns share
            // one fill.
            oddBandedRowsFormat.CellFormat.BackgroundColor = new Color(-1059886);

            TableStyleFormat evenBandedRowsFormat = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(evenBandedRowsFormat);
            // The even banded rows carry borders only. Together with the shaded odd rows, this
            // gives the alternating grid look, and it is the last conditional format this style
            // receives before it is returned.
            evenBandedRowsFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1.0, 0);

            return tableStyle;
        }
    }
}
