/*
 * Builds five banded table styles, each a new TableStyle that inherits from the document's
 * TableNormal style, which document.Styles.GetOrAdd returns and may add to the document first.
 * Each method sets the table-wide paragraph and band settings, then adds conditional formats keyed
 * by TableStyleFormatType for the header row, the total row, the first and last columns and the
 * banded rows and columns, and returns the style without adding it to the document. The first four
 * methods have the same structure and differ only in two Color values: one for borders and the
 * header fill, and one for the odd bands. The black variant uses heavy top and bottom rules
 * instead of a full grid and adds formats for the two top corner cells. The only document state
 * touched is the style collection queried through GetOrAdd.
 */
using System;
using System.Linq;

using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Returns a new, unregistered TableStyle. Calling it again produces a separate instance,
        /// so any deduplication has to happen in the caller.
        /// </summary>
        private static Style CreateGreenBandedTableStyle(DocumentCore document)
        {
            // The name comes from t.ani with the same argument used by every factory in this
            // class, so all five styles receive an identical name. The cast to TableStyle throws
            // an InvalidCastException if the TableNormal entry that GetOrAdd returns is a
            // different Style subtype. Band sizes of 1 make each row band and each column band one
            // row or one column wide.
            var style = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d }
            };

            // Draws the four outer edges and the horizontal lines between rows in the accent
            // colour at width 1.0. Vertical inside lines are not set here, so they come from
            // TableNormal or stay absent.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
                BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
            // Two sides get 5.4 and the other two get 0. The same value is used in all five styles
            // in this class.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Each conditional format is passed to AddOrReplace first and is then configured
            // through the same reference. Because the method is AddOrReplace, a second format of
            // the same type replaces the first rather than being added beside it.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header cells get an outside border and a fill in the same accent Color value, so
            // the border blends into the fill. White bold text sits on top of that fill.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
            firstRow.CellFormat.BackgroundColor = new Color(-4993918);
            // Inside borders are cleared with BorderStyle.Nil, a zero width and Color.Empty. This
            // removes the table-level InsideHorizontal line between header cells.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The total row keeps the same zero spacing and single line spacing as the header. It
            // differs from the header by having a double top border and no fill, so it reads as a
            // separated summary line.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The top border is double at width 0.75. The remaining outer sides stay single at 1.0
            // in the accent colour, and the next two calls configure them.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4993918), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            {
                // This inner block only limits the scope of the locals declared inside it. The
                // semicolon after its closing brace is an empty statement and has no effect.
                var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
                style.ConditionalFormats.AddOrReplace(firstColumn);
                firstColumn.CharacterFormat.Bold = true;

                var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
                style.ConditionalFormats.AddOrReplace(lastColumn);
                lastColumn.CharacterFormat.Bold = true;

                // Odd columns and odd rows share one fill value. A cell in both an odd row and an
                // odd column gets the same colour from either format, so their order of precedence
                // does not change the result.
                var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
                style.ConditionalFormats.AddOrReplace(oddBandedColumns);
                oddBandedColumns.CellFormat.BackgroundColor = new Color(-1642795);

                // Odd rows clear the inside borders and set the band fill, which replaces the
                // table-wide horizontal grid lines inside those rows.
                var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
                style.ConditionalFormats.AddOrReplace(oddBandedRows);
                oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                oddBandedRows.CellFormat.BackgroundColor = new Color(-1642795);

                // Even rows only clear the inside borders and set no fill, so their background
                // falls back to the table style or TableNormal.
                var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
                style.ConditionalFormats.AddOrReplace(evenBandedRows);
                evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            };
            // The caller receives the style with all conditional formats already attached.
            return style;
        }

        /// <summary>
        /// Same layout as the green factory. The accent value -6321479 appears in every border and
        /// in the header fill, and the band value -2107160 is used for the odd rows and odd
        /// columns.
        /// </summary>
        private static Style CreatePurpleBandedTableStyle(DocumentCore document)
        {
            var style = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d }
            };

            // Changing the colour requires editing each occurrence of new Color(-6321479) in this
            // method, because there is no shared local variable for it.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
                BorderStyle.Single, new Color(-6321479), 1.0, 0.0); 
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header border and the header fill use the same accent value, matching the
            // table's outer border.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
            firstRow.CellFormat.BackgroundColor = new Color(-6321479);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The order of the three border calls does not matter here, because they target
            // separate sides: top, then left, right and bottom, then inside.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6321479), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            {
                var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
                style.ConditionalFormats.AddOrReplace(firstColumn);
                firstColumn.CharacterFormat.Bold = true;

                var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
                style.ConditionalFormats.AddOrReplace(lastColumn);
                lastColumn.CharacterFormat.Bold = true;

                // The odd-column fill and the odd-row fill on the following lines use the same
                // value, -2107160, so both bands shade identically.
                var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
                style.ConditionalFormats.AddOrReplace(oddBandedColumns);
                oddBandedColumns.CellFormat.BackgroundColor = new Color(-2107160);

                var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
                style.ConditionalFormats.AddOrReplace(oddBandedRows);
                oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                oddBandedRows.CellFormat.BackgroundColor = new Color(-2107160);

                // Even rows are left unshaded, as in the other coloured variants.
                var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
                style.ConditionalFormats.AddOrReplace(evenBandedRows);
                evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            };
            return style;
        }

        /// <summary>
        /// Same layout as the green and purple factories, with accent -8863532 for borders and the
        /// header fill, and -2954511 for the odd bands.
        /// </summary>
        private static Style CreateAquaBandedTableStyle(DocumentCore document)
        {
            var style = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d }
            };

            // The outer and horizontal inside lines are single at width 1.0 in the accent colour.
            // As in the sibling methods, InsideVertical is not set here.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
                BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
            firstRow.CellFormat.BackgroundColor = new Color(-8863532);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The total row is bold without a font colour override, so its text colour comes from
            // the table style's inheritance chain.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8863532), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            {
                var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
                style.ConditionalFormats.AddOrReplace(firstColumn);
                firstColumn.CharacterFormat.Bold = true;

                var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
                style.ConditionalFormats.AddOrReplace(lastColumn);
                lastColumn.CharacterFormat.Bold = true;

                // Odd columns get a fill but no border change, unlike the odd rows, which also
                // clear the inside borders.
                var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
                style.ConditionalFormats.AddOrReplace(oddBandedColumns);
                oddBandedColumns.CellFormat.BackgroundColor = new Color(-2954511);

                var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
                style.ConditionalFormats.AddOrReplace(oddBandedRows);
                oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                oddBandedRows.CellFormat.BackgroundColor = new Color(-2954511);

                var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
                style.ConditionalFormats.AddOrReplace(evenBandedRows);
                evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            };
            return style;
        }

        /// <summary>
        /// Same layout as the other coloured factories, with accent -413580 and band colour
        /// -138032.
        /// </summary>
        private static Style CreateOrangeBandedTableStyle(DocumentCore document)
        {
            var style = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d }
            };

            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
                BorderStyle.Single, new Color(-413580), 1.0, 0.0);
            // Padding matches the sibling styles, so tables built from any of these styles have
            // the same cell insets.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
            firstRow.CellFormat.BackgroundColor = new Color(-413580);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // Only the double top border marks off the total row, since it has no background fill.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-413580), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            {
                var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
                style.ConditionalFormats.AddOrReplace(firstColumn);
                firstColumn.CharacterFormat.Bold = true;

                var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
                style.ConditionalFormats.AddOrReplace(lastColumn);
                lastColumn.CharacterFormat.Bold = true;

                var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
                style.ConditionalFormats.AddOrReplace(oddBandedColumns);
                oddBandedColumns.CellFormat.BackgroundColor = new Color(-138032);

                var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
                style.ConditionalFormats.AddOrReplace(oddBandedRows);
                oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                oddBandedRows.CellFormat.BackgroundColor = new Color(-138032);

                // Even rows clear the inside borders and have no fill. Together with the odd-row
                // format, this removes the grid lines between every pair of rows in the banded
                // region.
                var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
                style.ConditionalFormats.AddOrReplace(evenBandedRows);
                evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            };
            return style;
        }

        /// <summary>
        /// Differs from the coloured factories in several ways. There are no left, right or inside
        /// table borders, the top and bottom rules are heavier at 2.25, and the first and last
        /// columns are filled like the header. Odd rows clear no borders, there is no even-row
        /// format, and two corner-cell formats are added.
        /// </summary>
        private static Style CreateBlackBandedTableStyle(DocumentCore document)
        {
            var style = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d }
            };

            // Only the top and bottom edges get a border, single black at width 2.25. Every other
            // edge is left to TableNormal.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, Color.Black, 2.25, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The header is bold white text on a black fill, with heavy black rules on its top and
            // bottom and all other edges cleared.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            // The four side and inside edges are cleared together, so vertical and horizontal
            // lines inside the header do not show against the black fill.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // Unlike the coloured variants, the total row is not made bold. Instead it sets an
            // explicit black font and a white fill. The white fill means a banded-row fill does
            // not show through if the total row also matches an odd band.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.FontColor = Color.Black;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // A thin double rule at width 0.75 separates the total row, and a heavy 2.25 bottom
            // matches the table's closing border.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            {
                // The first column is styled like the header: bold white text on black. It keeps
                // the heavy bottom rule and clears every other edge, top included.
                var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
                style.ConditionalFormats.AddOrReplace(firstColumn);
                firstColumn.CharacterFormat.Bold = true;
                firstColumn.CharacterFormat.FontColor = Color.White;
                firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
                firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                firstColumn.CellFormat.BackgroundColor = Color.Black;

                // The last column repeats the first column's fill and text but sets no bottom or
                // top border, so those edges come from the table-level borders.
                var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
                style.ConditionalFormats.AddOrReplace(lastColumn);
                lastColumn.CharacterFormat.Bold = true;
                lastColumn.CharacterFormat.FontColor = Color.White;
                lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                lastColumn.CellFormat.BackgroundColor = Color.Black;

                // Odd columns clear their side and inside borders and share the fill value
                // -2565928 with the odd rows.
                var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
                style.ConditionalFormats.AddOrReplace(oddBandedColumns);
                oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
                oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

                // Odd rows set only the fill here. The inside borders are not cleared, unlike in
                // the coloured variants.
                var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
                style.ConditionalFormats.AddOrReplace(oddBandedRows);
                oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

                // The top-right cell repeats the header's heavy top and bottom rules and cleared
                // sides. It sets no fill or font, so those depend on how the first-row and
                // last-column formats combine for that cell.
                var topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
                style.ConditionalFormats.AddOrReplace(topRightCell);
                topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
                topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

                // The top-left cell gets the same borders as the top-right cell and also forces
                // white text, matching the header row and the first column.
                var topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
                style.ConditionalFormats.AddOrReplace(topLeftCell);
                topLeftCell.CharacterFormat.FontColor = Color.White;
                topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
                topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            };
            // As with the other factories, the style is returned unregistered, and TableNormal is
            // the only style that may have been added to the document.
            return style;
        }
    }
}
