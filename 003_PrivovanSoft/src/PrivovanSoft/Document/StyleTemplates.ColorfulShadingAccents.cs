/*
 * Builds five ready-made table styles that share one layout and differ only in their colors. Each
 * private method takes a DocumentCore and touches it in one place only: it fetches or adds the
 * TableNormal style from document.Styles to use as the base. It then returns a new TableStyle
 * named "NewStyle". Every method builds its style in the same order: table-wide character,
 * paragraph and table settings, then outer and inner borders and the default cell shading, then
 * conditional formats for the first and last row, the first and last column, odd row and column
 * bands, and the two top corner cells. Inside each method the same integer color is reused for
 * related parts, so a color changed in one place has to be changed in its matching places too.
 */
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Contains some predefined styles.
    /// </summary>
    internal static partial class StyleTemplates
    {
        #region Colorful

        /// <summary>
        /// Builds the first variant. Color -4173747 is used for the heavy top edge of the table and
        /// for the heavy rule under the header row. Color -11566659 is used for the thin left,
        /// right and bottom edges. Color -13874060 is shared by the last row fill, both side column
        /// fills and the first column's inner horizontal lines. The default cell shading and the
        /// two band shades are the remaining colors.
        /// </summary>
        private static Style ColorfulShadingAccent1(DocumentCore document)
        {
            // The cast to Tables.TableStyle throws InvalidCastException if GetOrAdd returns some
            // other kind of style for TableNormal. SpaceAfter 0 with Multiple spacing of 1.0 gives
            // single-spaced cell paragraphs with no gap after them. Band sizes of 1 make bands
            // alternate every single row and column, which the OddBandedRows and OddBandedColumns
            // formats depend on. The name "NewStyle" is the same in all five methods, so the name
            // alone does not tell the variants apart.
            Tables.TableStyle style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // The heavy top edge has width 3 and uses the same color as the header's bottom rule
            // set further down, so the two rules match and must be changed together.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3, 0);

            // The other three outer edges are thin (0.5) and use a second color, so only the top
            // edge stands out.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
                new Color(-11566659), 0.5, 0);

            // Inside covers the lines between cells. Thin white lines here separate the shaded
            // cells from each other.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0);

            // This is the default shading for cells that no conditional format below gives a fill
            // of its own.
            style.CellFormat.BackgroundColor = new Color(-1182984);

            // Header row format: bold text, a heavy bottom rule in the top-edge color, a white
            // fill, and Nil on every other edge.
            Tables.TableStyleFormat firstRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            // Each conditional format is registered with AddOrReplace first and filled in
            // afterwards. Every format in this file follows this add-then-fill order.
            style.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3, 0);

            // These edges are set to BorderStyle.Nil with Color.Empty and width 0, which leaves
            // the heavy bottom rule as the only border this format sets with a visible style.
            firstRowFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, 
                BorderStyle.Nil, Color.Empty, 0, 0);

            // The white header fill sets the header apart from the default shading set on the
            // style above.
            firstRowFormat.CellFormat.BackgroundColor = Color.White;

            // Last row format: bold white text on the darkest color, with a 0.75 white line above
            // it. That line is slightly heavier than the 0.5 white inside lines of the body.
            Tables.TableStyleFormat lastRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.CharacterFormat.FontColor = Color.White;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0);
            lastRowFormat.CellFormat.BackgroundColor = new Color(-13874060);

            // First column format: white text on the same dark color as the last row. Its
            // InsideHorizontal lines use that dark color too, instead of the table's white inner
            // lines. Every other edge of the column is set to Nil.
            Tables.TableStyleFormat firstColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.FontColor = Color.White;
            firstColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-13874060), 0.5, 0);

            firstColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstColumnFormat.CellFormat.BackgroundColor = new Color(-13874060);

            // The last column uses the same dark fill and white text, but it sets all six edge
            // groups to Nil, including InsideHorizontal. This differs from the first column, which
            // keeps dark horizontal lines.
            Tables.TableStyleFormat lastColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.FontColor = Color.White;
            lastColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumnFormat.CellFormat.BackgroundColor = new Color(-13874060);

            // With ColumnBandSize 1, this shade marks every other single column. The rows get a
            // separate, different shade just below.
            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-4666140);

            // The odd row band uses a shade of its own, so row banding and column banding can be
            // told apart where both apply.
            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);

            // Both top corner cells get an explicit black font. This differs from the white font
            // set on the first and last columns, which also contain these cells.
            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);
            topRightCell.CharacterFormat.FontColor = Color.Black;

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            // The style is returned without being added to document.Styles here. Only TableNormal
            // may have been added by the GetOrAdd call.
            return style;
        }

        /// <summary>
        /// Builds the second variant. Unlike the first, it uses -4173747 on all four outer edges:
        /// width 3 on the top and 0.5 on the others. Color -8967126 is its dark color for the last
        /// row, both side columns and the first column's inner lines.
        /// </summary>
        private static Style ColorfulShadingAccent2(DocumentCore document)
        {
            Tables.TableStyle style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // The heavy top edge shares -4173747 with the header's bottom rule at width 3.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3, 0);

            // The thin side and bottom edges repeat the top color here, so the whole outline is
            // one color with only the top heavier.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
                new Color(-4173747), 0.5, 0);

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0);

            // This is the default cell shading for this variant; the band shades below are darker
            // tints laid over it on odd bands.
            style.CellFormat.BackgroundColor = new Color(-463379);

            Tables.TableStyleFormat firstRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            // The header's heavy bottom rule matches the table's top edge in both color and width
            // 3.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3, 0);

            firstRowFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstRowFormat.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.CharacterFormat.FontColor = Color.White;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0);
            // Color -8967126 is the dark fill of the last row, and the same value is reused for
            // the first column's lines and fill and the last column's fill.
            lastRowFormat.CellFormat.BackgroundColor = new Color(-8967126);

            Tables.TableStyleFormat firstColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.FontColor = Color.White;
            // The first column's inner horizontal lines use the dark fill color, so rows inside
            // that column show no white separator.
            firstColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8967126), 0.5, 0);

            firstColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstColumnFormat.CellFormat.BackgroundColor = new Color(-8967126);

            Tables.TableStyleFormat lastColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.FontColor = Color.White;
            lastColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column fill matches the last row and first column, and all of its edges are
            // Nil.
            lastColumnFormat.CellFormat.BackgroundColor = new Color(-8967126);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Shade for odd one-column bands.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-1722185);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Shade for odd one-row bands, distinct from the column band shade.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2119770);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);
            // The corner cells again get black text rather than the white text of the side
            // columns.
            topRightCell.CharacterFormat.FontColor = Color.Black;

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            // The new style is returned to the caller without being registered in the document.
            return style;
        }

        /// <summary>
        /// Third colorful shading look. It uses the same structure as the others and also adds the
        /// two banding formats. It also attaches the TopRightCell and TopLeftCell formats.
        /// </summary>
        private static Style ColorfulShadingAccent3(DocumentCore document)
        {
            // Base style, character, paragraph and table settings are the same as in the other
            // variants; only the colors that follow differ.
            Tables.TableStyle style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = {FontColor = Color.Black},
                ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0},
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // Color -8362846 is used for the heavy top edge and the header's bottom rule.
            // ColorfulShadingAccent4 puts this same value on its thin edges instead.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 3, 0);

            // Color -6571175 is used for the thin outer edges. ColorfulShadingAccent4 swaps the
            // two colors and puts -6571175 on its heavy rules.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
                new Color(-6571175), 0.5, 0);

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0);

            // Default cell shading for this variant.
            style.CellFormat.BackgroundColor = new Color(-657170);

            Tables.TableStyleFormat firstRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            // The header bottom rule repeats the top-edge color -8362846 at width 3.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 3, 0);

            firstRowFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstRowFormat.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.CharacterFormat.FontColor = Color.White;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0);
            // Color -10586832 is the dark color, reused for the last row fill, the first column's
            // lines and fill, and the last column fill.
            lastRowFormat.CellFormat.BackgroundColor = new Color(-10586832);

            Tables.TableStyleFormat firstColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.FontColor = Color.White;
            // The first column's inner horizontal lines use the dark fill color instead of white.
            firstColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-10586832), 0.5, 0);

            firstColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstColumnFormat.CellFormat.BackgroundColor = new Color(-10586832);

            Tables.TableStyleFormat lastColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.FontColor = Color.White;
            // All six edge groups of the last column are set to Nil, as in the other variants.
            lastColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumnFormat.CellFormat.BackgroundColor = new Color(-10586832);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Shade for odd column bands.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2694212);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Shade for odd row bands.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-3285588);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);
            // The top corner cells get black text, unlike the white text of the side columns.
            topRightCell.CharacterFormat.FontColor = Color.Black;

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            // The style is returned unregistered, like the other variants.
            return style;
        }

        /// <summary>
        /// Builds the fourth variant. It uses the same two outline colors as the third variant,
        /// swapped: -6571175 on the heavy rules and -8362846 on the thin edges. Its dark color is
        /// -11781278.
        /// </summary>
        private static Style ColorfulShadingAccent4(DocumentCore document)
        {
            Tables.TableStyle style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = {FontColor = Color.Black},
                ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0},
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // Color -6571175 is used here for the width 3 top edge; it must match the header
            // bottom rule set below.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-6571175), 3, 0);

            // The thin left, right and bottom edges take -8362846, the heavy-rule color of the
            // third variant.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
                new Color(-8362846), 0.5, 0);

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0);

            // Default cell shading, seen wherever no conditional format sets a fill.
            style.CellFormat.BackgroundColor = new Color(-856074);

            Tables.TableStyleFormat firstRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            // The header's heavy bottom rule uses the same -6571175 as the table's top edge.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 3, 0);

            firstRowFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstRowFormat.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.CharacterFormat.FontColor = Color.White;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0);
            // Color -11781278 is the dark fill of the last row and is reused three more times for
            // the first and last columns.
            lastRowFormat.CellFormat.BackgroundColor = new Color(-11781278);

            Tables.TableStyleFormat firstColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.FontColor = Color.White;
            // Dark InsideHorizontal lines in the first column take the place of the table's white
            // inner lines there.
            firstColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-11781278), 0.5, 0);

            firstColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstColumnFormat.CellFormat.BackgroundColor = new Color(-11781278);

            Tables.TableStyleFormat lastColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.FontColor = Color.White;
            lastColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column fill matches the first column and last row; all of its edges are
            // Nil.
            lastColumnFormat.CellFormat.BackgroundColor = new Color(-11781278);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd column band shade.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-3358503);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Odd row band shade, a separate value from the column band.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-4214320);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);
            // The corner cells get a black font rather than the side columns' white.
            topRightCell.CharacterFormat.FontColor = Color.Black;

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            // Returned without being added to document.Styles.
            return style;
        }

        /// <summary>
        /// Builds the fifth variant. Color -551354 is used for the heavy top edge and header rule,
        /// -11817786 for the thin outer edges, and -14194052 as the dark color for the last row and
        /// both side columns.
        /// </summary>
        private static Style ColorfulShadingAccent5(DocumentCore document)
        {
            Tables.TableStyle style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = {FontColor = Color.Black},
                ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0},
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // The heavy top edge, width 3, shares -551354 with the header's bottom rule.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-551354), 3, 0);

            // The thin outer edges use a color different from the top edge, as in every variant
            // except the second.
            style.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
                new Color(-11817786), 0.5, 0);

            // White inner lines of width 0.5 separate all cells. The header, the first column and
            // the last column set some of these edges to Nil.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0);

            // Default cell shading for this variant.
            style.CellFormat.BackgroundColor = new Color(-1181959);

            Tables.TableStyleFormat firstRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowFormat);
            firstRowFormat.CharacterFormat.Bold = true;
            // The header bottom rule repeats the top-edge color and width.
            firstRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 3, 0);

            firstRowFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstRowFormat.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat lastRowFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowFormat);
            lastRowFormat.CharacterFormat.Bold = true;
            lastRowFormat.CharacterFormat.FontColor = Color.White;
            lastRowFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0);
            // Color -14194052 is the dark fill here and is reused for the first column's lines and
            // fill and the last column fill.
            lastRowFormat.CellFormat.BackgroundColor = new Color(-14194052);

            Tables.TableStyleFormat firstColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnFormat);
            firstColumnFormat.CharacterFormat.FontColor = Color.White;
            // The first column draws its inner horizontal lines in the dark fill color.
            firstColumnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-14194052), 0.5, 0);

            firstColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            firstColumnFormat.CellFormat.BackgroundColor = new Color(-14194052);

            Tables.TableStyleFormat lastColumnFormat = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnFormat);
            lastColumnFormat.CharacterFormat.FontColor = Color.White;
            lastColumnFormat.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column fill matches the last row; all of its edge groups are Nil.
            lastColumnFormat.CellFormat.BackgroundColor = new Color(-14194052);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd column band shade.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-4792856);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Odd row band shade.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-5909022);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);
            // The two top corner cells get black text, unlike the white text of the side columns.
            topRightCell.CharacterFormat.FontColor = Color.Black;

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            // Like the other four variants, the finished style is returned to the caller, and this
            // method does not add it to document.Styles.
            return style;
        }

        #endregion
    }
}
