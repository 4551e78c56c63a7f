/*
 * Builds table styles for the grid table templates: the accent 4, 5 and 6 variants of grid table 1
 * light, and grid table 2 plain plus its accent 1, 2 and 3 variants. Each private static method
 * takes the DocumentCore and creates a new Tables.TableStyle named from its StyleTemplateType
 * value's DescriptionAttribute. It bases the style on the document's TableNormal style, obtained
 * through dc.Styles.GetOrAdd. It then sets whole-table spacing, banding, borders, padding and
 * shading, and registers conditional formats for the header and total rows, the first and last
 * columns, the odd bands and, in the grid table 2 family, the top-left cell. The methods share no
 * state. Apart from the GetOrAdd lookup, none of them touches the document; each returns its new
 * style to the caller.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region Table Styles
        #region Single borders
        #region Single table style 1 - accent 4

        /// <summary>
        /// Grid table 1 light in accent 4 colours. Every cell starts with the base shading and a
        /// single line of width 1 on all outer and inner edges in one colour. The header row, total
        /// row, first column and last column formats add bold text, and the total row also gets a
        /// heavier top rule. The odd-band formats only darken the background. No font colour is
        /// set, so text colour comes from TableNormal or the document defaults.
        /// </summary>
        private static Style GridTableStyle_1_Accent_4(DocumentCore dc)
        {
            // The style name is read from the DescriptionAttribute of the enum value, so the
            // displayed name is changed on that attribute rather than in this method.
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_1_Light_Accent_4.GetAttribute<DescriptionAttribute>().Description);
            // Properties left unset on this style fall back to TableNormal. The cast needs
            // GetOrAdd to return a Tables.TableStyle for that template; any other Style subtype
            // makes it throw InvalidCastException.
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Zero space after plus a line-spacing multiple of 1 gives single-spaced cell
            // paragraphs with no gap below them, whatever spacing the base style carries.
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            // Band sizes of 1 make banding alternate on every single row and column. In the banded
            // area, rows 1, 3 and 5 take the OddBandedRows format while rows 2 and 4 keep the base
            // shading; a size of 2 would shade rows in pairs instead.
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // All six edge kinds are set in one call with the same line, colour and width, so the
            // outer frame and the inner grid look identical. This colour is reused for the total
            // row's top rule below.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(159, 138, 185), 1, 0);
            // Every style in this file uses the same cell padding, with two of its four values
            // nonzero.
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Base background for every cell; the conditional formats below override it only where
            // they set their own BackgroundColor.
            tableStyle.CellFormat.BackgroundColor = new Color(223, 216, 232);

            // Each conditional format is created, registered on the style with AddOrReplace and
            // then filled in; each format type is registered once in this method.
            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // The total row keeps the table grid on its other edges. Its top rule is heavier,
            // width 2.25 against the table's 1, in the same colour, to separate totals from the
            // body.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(159, 138, 185), 2.25, 0);

            // The first and last column formats here change only boldness, so those columns keep
            // the base or band shading and the full grid.
            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            // Odd columns and odd rows use the same darker colour, so a cell in both an odd row
            // and an odd column looks the same whichever band format takes precedence.
            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            oddColumn.CellFormat.BackgroundColor = new Color(191, 177, 208);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            oddRow.CellFormat.BackgroundColor = new Color(191, 177, 208);


            // The new style is returned without being added to dc.Styles here.
            return tableStyle;
        }

        #endregion

        #region Single table style 1 - accent 5

        /// <summary>
        /// Accent 5 variant of grid table 1 light, structurally identical to the accent 4 method.
        /// Only three colours differ: border and total-row rule 120,192,212, base shading
        /// 210,234,241 and band shading 165,213,226. The three accent methods share no helper, so a
        /// structural change must be made in each one.
        /// </summary>
        private static Style GridTableStyle_1_Accent_5(DocumentCore dc)
        {
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_1_Light_Accent_5.GetAttribute<DescriptionAttribute>().Description);
            // As in every method here, unset properties inherit from TableNormal, and the cast
            // fails if GetOrAdd returns another Style subtype.
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            // Single-row and single-column bands, so shading alternates on every row and column.
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // The border colour is repeated in the total row's top rule further down; changing
            // only one leaves the rule a different shade from the grid.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(120, 192, 212), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Base shading for all cells, lighter than the band shading set at the end.
            tableStyle.CellFormat.BackgroundColor = new Color(210, 234, 241);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // Heavier 2.25 top rule on the total row in the border colour; its other edges keep
            // the table grid.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(120, 192, 212), 2.25, 0);

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            // Odd columns and odd rows share one shading, so their overlap needs no precedence
            // rule.
            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            oddColumn.CellFormat.BackgroundColor = new Color(165, 213, 226);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            oddRow.CellFormat.BackgroundColor = new Color(165, 213, 226);


            // Returned without being added to the document's styles.
            return tableStyle;
        }

        #endregion

        #region Single table style 1 - accent 6

        /// <summary>
        /// Accent 6 variant of grid table 1 light. Border and total-row rule are 249,176,116, base
        /// shading is 253,228,208 and band shading is 251,202,162; everything else matches the
        /// accent 4 and 5 methods.
        /// </summary>
        private static Style GridTableStyle_1_Accent_6(DocumentCore dc)
        {
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_1_Light_Accent_6.GetAttribute<DescriptionAttribute>().Description);
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // The single grid colour here is also the colour of the total row's rule below.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(249, 176, 116), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            tableStyle.CellFormat.BackgroundColor = new Color(253, 228, 208);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // Total-row top rule at 2.25 in the grid colour; its remaining edges inherit the grid.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(249, 176, 116), 2.25, 0);

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            // Both band formats use 251,202,162, so odd-row and odd-column overlaps render the
            // same.
            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            oddColumn.CellFormat.BackgroundColor = new Color(251, 202, 162);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            oddRow.CellFormat.BackgroundColor = new Color(251, 202, 162);


            // Returned unregistered, like the other grid table 1 styles.
            return tableStyle;
        }

        #endregion
        #endregion
        #region Single border and single vertical/horizontal passes
        #region Single table style 2

        /// <summary>
        /// Grid table 2 without an accent colour. The table sets black text and black single
        /// borders, and the special regions then remove or restyle them. The header has a light
        /// fill; the total row and first column are white with borders set to Nil, though the total
        /// row keeps a black top rule. The last column is not bold and has no borders on its own
        /// grey. Odd bands are a darker grey, with thinner inner borders on odd rows, and the
        /// top-left cell is forced white.
        /// </summary>
        private static Style GridTableStyle_2(DocumentCore dc)
        {
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_2.GetAttribute<DescriptionAttribute>().Description);
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Black text at table level, restated on each header and edge format below, so text
            // stays black whatever font colour the base style has.
            tableStyle.CharacterFormat.FontColor = Color.Black;
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // Black single lines of width 1 on all edges; the conditional formats below turn parts
            // of this grid off.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Grey base shading of 192 on each channel; the header, total row, both edge columns
            // and the corner cell each replace it.
            tableStyle.CellFormat.BackgroundColor = new Color(192, 192, 192);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.Black;
            // Bold black header text on a fill lighter than the body; the header sets no borders,
            // so it keeps the table grid.
            firstRow.CellFormat.BackgroundColor = new Color(230, 230, 230);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.Black;
            // The total row draws a black top rule of width 1.5, and the next call sets every
            // other edge to Nil with no colour or width. The two calls name disjoint edges, so
            // their order does not matter.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // A white fill sets the total row apart from the grey body.
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.Black;
            // Every edge of first-column cells is set to Nil, so the column carries no grid lines
            // of its own. It and the total row are both white, so their shared cell is white
            // either way.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            // Unlike grid table 1, the last column is explicitly not bold. It has no borders and
            // its own grey fill, 204 against the base 192.
            lastColumn.CharacterFormat.Bold = false;
            lastColumn.CharacterFormat.FontColor = Color.Black;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(204, 204, 204);

            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            // Odd bands use the darkest grey, 128 on each channel.
            oddColumn.CellFormat.BackgroundColor = new Color(128, 128, 128);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            // Odd rows add a single black inner border of width 0.75, thinner than the table's 1;
            // even rows have only the table-level inner borders.
            oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.Black, 0.75, 0);
            oddRow.CellFormat.BackgroundColor = new Color(128, 128, 128);

            // The top-left cell lies in both the header row (fill 230) and the first column
            // (white); this format sets it white explicitly.
            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            tableStyle.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CellFormat.BackgroundColor = Color.White;


            // Returned without being added to dc.Styles.
            return tableStyle;
        }

        #endregion

        #region Single table style 2 - accent 1

        /// <summary>
        /// Accent 1 version of grid table 2, with the same regions as GridTableStyle_2. The accent
        /// 79,129,189 colours the grid and the odd-row inner borders, while the total row's top
        /// rule stays black. Fills are base 211,223,238, header 237,242,248, last column
        /// 219,229,241 and bands 167,191,222.
        /// </summary>
        private static Style GridTableStyle_2_Accent_1(DocumentCore dc)
        {
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_2_Accent_1.GetAttribute<DescriptionAttribute>().Description);
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Text is black everywhere, even though borders and fills use the accent.
            tableStyle.CharacterFormat.FontColor = Color.Black;
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // Accent-coloured grid of width 1; the odd-row inner borders below reuse this colour.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(79, 129, 189), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            tableStyle.CellFormat.BackgroundColor = new Color(211, 223, 238);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.Black;
            // Header fill lighter than the base shading, so the header stands apart without
            // borders of its own.
            firstRow.CellFormat.BackgroundColor = new Color(237, 242, 248);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.Black;
            // The total row's rule is black at 1.5, not the accent colour; the next call sets its
            // other edges to Nil.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.Black;
            // The first column drops all borders and turns white, matching the total row's fill at
            // their shared cell.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            // The last column is explicitly not bold and uses its own pale accent fill.
            lastColumn.CharacterFormat.Bold = false;
            lastColumn.CharacterFormat.FontColor = Color.Black;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(219, 229, 241);

            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            oddColumn.CellFormat.BackgroundColor = new Color(167, 191, 222);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            // Odd-row inner borders use the accent colour, so the bands match the grid, where
            // GridTableStyle_2 uses black for both.
            oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(79, 129, 189), 0.75, 0);
            oddRow.CellFormat.BackgroundColor = new Color(167, 191, 222);

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            tableStyle.ConditionalFormats.AddOrReplace(topLeftCell);
            // The corner cell is forced white over the header's accent fill.
            topLeftCell.CellFormat.BackgroundColor = Color.White;


            return tableStyle;
        }

        #endregion

        #region Single table style 2 - accent 2

        /// <summary>
        /// Accent 2 version of grid table 2. The grid and odd-row inner borders are 192,80,77, the
        /// base is 239,211,210, the header 248,237,237, the last column 242,219,219 and the bands
        /// 223,167,166. The structure matches the accent 1 method, including the black total-row
        /// rule.
        /// </summary>
        private static Style GridTableStyle_2_Accent_2(DocumentCore dc)
        {
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_2_Accent_2.GetAttribute<DescriptionAttribute>().Description);
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.CharacterFormat.FontColor = Color.Black;
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // The grid colour must match the odd-row inner border colour below to keep the bands
            // consistent with the grid.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(192, 80, 77), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            tableStyle.CellFormat.BackgroundColor = new Color(239, 211, 210);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.Black;
            // Header fill 248,237,237, lighter than the 239,211,210 body.
            firstRow.CellFormat.BackgroundColor = new Color(248, 237, 237);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.Black;
            // Black 1.5 top rule, then Nil on every other total-row edge.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.Black;
            // No borders and a white fill for the first column.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            // Last column not bold, borderless, on 242,219,219.
            lastColumn.CharacterFormat.Bold = false;
            lastColumn.CharacterFormat.FontColor = Color.Black;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(242, 219, 219);

            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            oddColumn.CellFormat.BackgroundColor = new Color(223, 167, 166);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            // Odd-row inner borders at 0.75 in the grid colour.
            oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(192, 80, 77), 0.75, 0);
            oddRow.CellFormat.BackgroundColor = new Color(223, 167, 166);

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            tableStyle.ConditionalFormats.AddOrReplace(topLeftCell);
            // The corner cell is white, overriding the header fill.
            topLeftCell.CellFormat.BackgroundColor = Color.White;


            // Returned unregistered.
            return tableStyle;
        }

        #endregion

        #region Single table style 2 - accent 3

        /// <summary>
        /// Accent 3 version of grid table 2. The grid and odd-row inner borders are 155,187,89, the
        /// base is 230,238,213, the header 245,248,238, the last column 234,241,221 and the bands
        /// 205,221,172. Otherwise it matches the other grid table 2 methods.
        /// </summary>
        private static Style GridTableStyle_2_Accent_3(DocumentCore dc)
        {
            Tables.TableStyle tableStyle = new Tables.TableStyle(StyleTemplateType.GridTable_2_Accent_3.GetAttribute<DescriptionAttribute>().Description);
            tableStyle.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableStyle.CharacterFormat.FontColor = Color.Black;
            tableStyle.ParagraphFormat.SpaceAfter = 0;
            tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyle.ParagraphFormat.LineSpacing = 1;
            tableStyle.TableFormat.RowBandSize = 1;
            tableStyle.TableFormat.ColumnBandSize = 1;
            tableStyle.TableFormat.IndentFromLeft = 0;
            // Accent grid colour, reused by the odd-row inner borders further down.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(155, 187, 89), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            tableStyle.CellFormat.BackgroundColor = new Color(230, 238, 213);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.Black;
            // Header fill lighter than the body shading.
            firstRow.CellFormat.BackgroundColor = new Color(245, 248, 238);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.Black;
            // The total row keeps a black 1.5 top rule; its other edges are set to Nil next.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.Black;
            // The first column has no borders and a white fill, like the total row.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(lastColumn);
            // Not bold, no borders, fill 234,241,221 for the last column.
            lastColumn.CharacterFormat.Bold = false;
            lastColumn.CharacterFormat.FontColor = Color.Black;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(234, 241, 221);

            Tables.TableStyleFormat oddColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(oddColumn);
            oddColumn.CellFormat.BackgroundColor = new Color(205, 221, 172);

            Tables.TableStyleFormat oddRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(oddRow);
            // Thinner 0.75 inner borders on odd rows in the accent colour.
            oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(155, 187, 89), 0.75, 0);
            oddRow.CellFormat.BackgroundColor = new Color(205, 221, 172);

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            tableStyle.ConditionalFormats.AddOrReplace(topLeftCell);
            // The top-left cell is white, consistent with the first column it also belongs to.
            topLeftCell.CellFormat.BackgroundColor = Color.White;


            // The finished accent 3 style goes back to the caller without being added to
            // dc.Styles.
            return tableStyle;
        }

        #endregion
        #endregion
        #endregion
    }
}
