/*
 * Builds six table styles, one per private static method, each returning a new TableStyle named
 * "NewStyle" that inherits from the document's TableNormal style. Every method follows the same
 * recipe: table-wide borders, padding and paragraph defaults come first, then conditional formats
 * for the first and last row, the first and last column, odd banded columns, and odd and even
 * banded rows. The six methods differ only in two color values. The first color is used for the
 * outer borders, the header fill and the header and total-row borders. The second color fills odd
 * banded rows and columns. The only shared state is the document's style collection, which each
 * call queries for TableNormal through GetOrAdd.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
   


        #region Medium-Shading-1-Accent-1

        /// <summary>
        /// Each call builds a fresh object, so two calls give two separate styles that both carry
        /// the name "NewStyle". The only contact with document.Styles is the GetOrAdd for the base
        /// style; the returned style is not added to the collection here.
        /// </summary>
        private static Style MediumShading1Accent1(DocumentCore document)
        {
            // The explicit cast throws InvalidCastException if GetOrAdd returns a style that is
            // not a TableStyle. The table-level paragraph defaults are zero space after and a
            // Multiple rule with a factor of 1. Band sizes of 1 mean one row or column per band
            // before the other band starts.
            var style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1},
                TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0},

            };

            // The four outer sides and InsideHorizontal get Single lines in the first color, with
            // 1.0 and 0.0 as the two numeric arguments. InsideVertical is not part of this flag
            // set, so at table level this call puts lines between rows but not between columns.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
            // Two sides get 5.4 and the other two get 0.0. The same padding is used in all six
            // methods.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            // The header format gives bold white text on a fill of the first color. Its outer
            // borders use that same color, so the border and the fill match.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.CellFormat.BackgroundColor = new Color(-8675123);
            // The spacing values here match the table-level defaults and are set on this format
            // too. SpaceBefore appears only on the header and total-row formats.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
            // Inner borders of the header row are cleared with BorderStyle.Nil, Color.Empty and
            // zero numerics. This pattern recurs for the total row and both banded-row formats.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The total row is bold but has no fill and no font color change.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // Only the top edge of the total row is Double, with 0.75 instead of 1.0. This is the
            // one Double border and the one 0.75 value in the style.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8675123), 0.75, 0.0);
            // The remaining outer sides of the total row stay Single at 1.0 in the first color,
            // matching the table-level outline.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The first-column and last-column formats change only boldness. They set no fill or
            // borders, so their cells carry whatever the row and band formats provide.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            // Only odd bands get a fill. No even-banded-column format is created, and the
            // even-banded-row format sets no background, so the stripes come from odd bands alone.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2891794);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Both banded-row formats set inside borders to Nil, unlike the InsideHorizontal line
            // at table level. The odd and even row formats differ only in the fill set on the next
            // line.
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2891794);

            var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenBandedRows);
            evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The style goes back to the caller unregistered, with its band formats attached
            // through AddOrReplace.
            return style;
        }

        #endregion



        #region Medium-Shading-1-Accent-2

        /// <summary>
        /// This is the same layout as Accent1, with -3179655 as the first color and -1059886 as the
        /// band fill. The six methods share no helper, so any change to the recipe must be repeated
        /// in each one.
        /// </summary>
        private static Style MediumShading1Accent2(DocumentCore document)
        {
            var style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            // In each method the first color appears five times: table borders, header fill,
            // header outline, and the total-row top and sides. Recoloring a style means editing
            // all five occurrences.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            // White text on the fill comes from the header format alone. The table-level format
            // sets no font color.
            firstRow.CellFormat.BackgroundColor = new Color(-3179655);
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // Only the top of the total row is Double at 0.75, which marks it off from the body
            // rows above.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-3179655), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // The band fill appears twice per method, once for odd columns and once for odd rows.
            // Both must change together for the stripes to stay consistent.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-1059886);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-1059886);

            var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenBandedRows);
            evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            return style;
        }

        #endregion



        #region Medium-Shading-1-Accent-3

        /// <summary>
        /// This is the Accent1 layout again, with -4993918 as the first color and -1642795 as the
        /// band fill.
        /// </summary>
        private static Style MediumShading1Accent3(DocumentCore document)
        {
            var style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            // BaseStyle is set in the initializer before these border calls run, so these borders
            // are layered over whatever the TableNormal style supplies.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.CellFormat.BackgroundColor = new Color(-4993918);
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header outline color equals its fill color, so the outline only shows where the
            // header meets cells with another fill.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // A 0.75 Double top here against 1.0 Single sides follows the same pattern as the
            // other five methods.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4993918), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd banded columns use the same color as odd banded rows. Cells that are in both an
            // odd row and an odd column therefore get the same fill whichever format wins.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-1642795);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-1642795);

            var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenBandedRows);
            // The even-banded-row format exists only to clear inner borders. It carries no fill
            // and no character settings.
            evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            return style;
        }

        #endregion



        #region Medium-Shading-1-Accent-4

        /// <summary>
        /// This is the Accent1 layout, with -6321479 as the first color and -2107160 as the band
        /// fill.
        /// </summary>
        private static Style MediumShading1Accent4(DocumentCore document)
        {
            var style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            // The InsideHorizontal flag is the only inner border the table level sets. Per-row
            // formats later turn inner borders off with Nil.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.CellFormat.BackgroundColor = new Color(-6321479);
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header uses the Outside flag, while the total row lists Left, Right and Bottom
            // separately so its Top can take a Double line instead.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6321479), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // The odd-banded-column fill is the format's only setting; it sets no borders, so
            // column banding adds no lines.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2107160);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2107160);

            var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenBandedRows);
            // Without these Nil inside borders, even rows would differ from odd rows in more than
            // fill, because the odd-row format also clears them.
            evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            return style;
        }

        #endregion



        #region Medium-Shading-1-Accent-5

        /// <summary>
        /// This is the Accent1 layout, with -8863532 as the first color and -2954511 as the band
        /// fill.
        /// </summary>
        private static Style MediumShading1Accent5(DocumentCore document)
        {
            var style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            // The table-wide outline and row separators use the first color at 1.0. This is the
            // same thickness as the header and total-row sides.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            // The header fill and the table outline share -8863532, so the header looks like an
            // extension of the border.
            firstRow.CellFormat.BackgroundColor = new Color(-8863532);
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The total row's Double top is the only border in this method drawn with a value
            // other than 1.0 or 0.0.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8863532), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // The band fill -2954511 is used for odd columns here and for odd rows below. Neither
            // even band gets a fill.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2954511);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2954511);

            var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenBandedRows);
            // The even-row format repeats the inner-border clearing of the odd-row format so both
            // kinds of body row get the same border treatment.
            evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The returned style is named "NewStyle" like the others; nothing in this method gives
            // it a name tied to Accent5.
            return style;

        }

        #endregion



        #region Medium-Shading-1-Accent-6

        /// <summary>
        /// This is the Accent1 layout, with -413580 as the first color and -138032 as the band
        /// fill.
        /// </summary>
        private static Style MediumShading1Accent6(DocumentCore document)
        {
            var style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            // The table outline and InsideHorizontal separators use -413580, the same value used
            // for the header fill and for the header and total-row borders below.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            // Header text is forced to Color.White on the first-color fill, whichever accent color
            // is in use.
            firstRow.CellFormat.BackgroundColor = new Color(-413580);
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The Double top on the total row, 0.75 against the 1.0 used on its other sides,
            // separates the totals from the banded rows above.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-413580), 0.75, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // Bold is the only setting on the first column; the header and total rows set bold as
            // well, so corner cells are bold from more than one format.
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd bands in both directions use -138032, so row and column striping share one
            // color.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-138032);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-138032);

            var evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenBandedRows);
            // Inside borders are cleared on every row format in this style: header, total, odd and
            // even bands.
            evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The finished style is returned with all seven conditional formats attached through
            // AddOrReplace.
            return style;
        }
        #endregion
    }
}
