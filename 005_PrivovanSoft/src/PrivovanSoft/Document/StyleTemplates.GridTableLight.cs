/*
 * Builds a family of ready-made table styles, one private static handler each, and every handler
 * takes the DocumentCore and returns a new TableStyle typed as Style. Every handler runs the same
 * sequence. It creates the named style, bases it on the document's TableNormal style obtained
 * through dc.Styles.GetOrAdd, and sets whole-table paragraph, banding, indent, border and padding
 * values. It then registers conditional formats for the first and last row, first and last column
 * and the banded rows and columns, and sets each one's text, spacing, border and shading. The
 * first two handlers draw only an outer frame with a filled header row; the other four draw a full
 * grid with a heavy rule under the header and shaded odd bands. Each call builds a fresh style
 * object; the only shared state touched is the document's style collection through GetOrAdd.
 */
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Produces "Grid Table Light": a single-line outer frame with no inner lines, a header row
        /// filled with the frame colour and set in bold white, and a last row marked by a thinner
        /// double top rule. The colour 75,172,198 appears six times (frame, header fill, two
        /// last-row calls, two band calls), so a colour change has to touch every occurrence to
        /// stay consistent.
        /// </summary>
        private static Style TableGridLight_Handler(DocumentCore dc)
        {
            Document.Tables.TableStyle style = new Document.Tables.TableStyle("Grid Table Light");
            // The cast assumes GetOrAdd hands back a TableStyle for TableNormal; any other Style
            // subtype makes it throw InvalidCastException before the new style is returned.
            // Settings this handler leaves unset fall back to that base style.
            style.BaseStyle = (Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Body paragraphs get no space after and single spacing, meaning the Multiple rule
            // with a factor of 1.0. The header and last-row formats repeat these values and also
            // zero SpaceBefore.
            style.ParagraphFormat.SpaceAfter = 0.0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1.0;
            // A band size of 1 makes every row band and column band one row or column wide, so the
            // OddBanded and EvenBanded formats alternate on each successive row and column.
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0.0;

            // Outside covers only the four outer edges, so at table level no line is drawn between
            // cells; the band formats below set Outside again on their own cell borders.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(75, 172, 198), 1.0);
            // The same padding values are used by all six handlers: 5.4 in the first and third
            // positions and zero in the second and fourth.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // FirstRow format: the white font is readable only because the cell background below
            // is set to the same colour as the frame.
            var fc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(fc);
            fc.CharacterFormat.Bold = true;
            fc.CharacterFormat.FontColor = Color.White;
            fc.ParagraphFormat.SpaceBefore = 0.0;
            fc.ParagraphFormat.SpaceAfter = 0.0;
            fc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            fc.ParagraphFormat.LineSpacing = 1.0;
            fc.CellFormat.BackgroundColor = new Color(75, 172, 198);

            // LastRow format: bold text, a double line of width 0.75 on top to separate it from
            // the body, and single lines of width 1.0 on the left, right and bottom.
            var lrfc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lrfc);
            lrfc.CharacterFormat.Bold = true;
            lrfc.ParagraphFormat.SpaceBefore = 0.0;
            lrfc.ParagraphFormat.SpaceAfter = 0.0;
            lrfc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lrfc.ParagraphFormat.LineSpacing = 1.0;
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(75, 172, 198), 0.75);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(75, 172, 198), 1.0);

            // In this handler the first and last column formats only make text bold; they set no
            // borders and no fill.
            var fcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(fcc);
            fcc.CharacterFormat.Bold = true;

            var lcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lcc);
            lcc.CharacterFormat.Bold = true;

            // Both odd band formats set only outside cell borders in the frame colour with no
            // background, so this style has no band shading, and even bands get no format at all.
            var oddColumnBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnBand);
            oddColumnBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(75, 172, 198), 1.0);

            var oddRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowBand);
            oddRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(75, 172, 198), 1.0);

            // Returned as the base Style type; code that needs TableStyle members has to cast
            // back.
            return style;
        }

        /// <summary>
        /// Same layout as TableGridLight_Handler, differing only in the style name and in using
        /// 247,150,70 for every border and for the header fill.
        /// </summary>
        private static Style TableGridLightAccent1_Handler(DocumentCore dc)
        {
            Document.Tables.TableStyle style = new Document.Tables.TableStyle("Grid Table 1 Light - Accent 1");
            style.BaseStyle = (Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0.0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1.0;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0.0;

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(247, 150, 70), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header row: bold white text on a fill of the same colour as the outer frame, with
            // zero space before and after.
            var fc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(fc);
            fc.CharacterFormat.Bold = true;
            fc.CharacterFormat.FontColor = Color.White;
            fc.ParagraphFormat.SpaceBefore = 0.0;
            fc.ParagraphFormat.SpaceAfter = 0.0;
            fc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            fc.ParagraphFormat.LineSpacing = 1.0;
            fc.CellFormat.BackgroundColor = new Color(247, 150, 70);

            // Last row: double top rule at 0.75 and single 1.0 lines on the remaining three edges,
            // all in the frame colour.
            var lrfc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lrfc);
            lrfc.CharacterFormat.Bold = true;
            lrfc.ParagraphFormat.SpaceBefore = 0.0;
            lrfc.ParagraphFormat.SpaceAfter = 0.0;
            lrfc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lrfc.ParagraphFormat.LineSpacing = 1.0;
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(247, 150, 70), 0.75);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(247, 150, 70), 1.0);

            var fcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(fcc);
            fcc.CharacterFormat.Bold = true;

            var lcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lcc);
            lcc.CharacterFormat.Bold = true;

            // Odd column and odd row bands add outside cell borders only; no shading is set
            // anywhere in this style.
            var oddColumnBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnBand);
            oddColumnBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(247, 150, 70), 1.0);

            var oddRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowBand);
            oddRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(247, 150, 70), 1.0);

            return style;
        }

        /// <summary>
        /// Builds "Grid Table 1 Light - Accent 2": a full black grid, a bold header with a
        /// 2.25-wide bottom rule, a double-ruled bold last row, and gray 192,192,192 shading on odd
        /// row and odd column bands. Unlike the first two handlers it sets no header fill or white
        /// text, and the last column and even row bands get explicit borders.
        /// </summary>
        private static Style TableGridLightAccent2_Handler(DocumentCore dc)
        {
            Document.Tables.TableStyle style = new Document.Tables.TableStyle("Grid Table 1 Light - Accent 2");
            style.BaseStyle = (Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0.0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1.0;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0.0;

            // Unlike the Outside flag used in the first two handlers, this set includes
            // InsideHorizontal and InsideVertical, so every cell boundary gets a single black line
            // of width 1.0 at table level.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var fc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(fc);
            fc.CharacterFormat.Bold = true;
            fc.ParagraphFormat.SpaceBefore = 0.0;
            fc.ParagraphFormat.SpaceAfter = 0.0;
            fc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            fc.ParagraphFormat.LineSpacing = 1.0;
            // Header edges: left, top, right and the vertical lines between header cells stay at
            // 1.0, matching the table grid.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            // The header's bottom edge is set to 2.25, so against the 1.0 body lines it is more
            // than twice as heavy and marks off the header.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25);
            // Nil with Color.Empty and width 0 sets the header's inside horizontal border to no
            // line, replacing the single line the table level gives that border type.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lrfc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lrfc);
            lrfc.CharacterFormat.Bold = true;
            lrfc.ParagraphFormat.SpaceBefore = 0.0;
            lrfc.ParagraphFormat.SpaceAfter = 0.0;
            lrfc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lrfc.ParagraphFormat.LineSpacing = 1.0;

            // The last row mirrors the header but puts a double 0.75 line on top in place of the
            // heavy bottom rule.
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            // As in the header, the inside horizontal border is set to Nil instead of the
            // table-level single line.
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var fcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(fcc);
            fcc.CharacterFormat.Bold = true;

            var lcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lcc);
            lcc.CharacterFormat.Bold = true;
            // Only the last column gets its own outside cell borders; the first column stays
            // bold-only.
            lcc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0);

            var oddColumnBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnBand);
            oddColumnBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0);
            // The odd column band and the odd row band use the same gray, so a cell in both an odd
            // row and an odd column gets one shade either way, while even columns have no format.
            oddColumnBand.CellFormat.BackgroundColor = new Color(192, 192, 192);

            var oddRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowBand);
            // This flag set leaves out InsideHorizontal, so the band formats never set the
            // horizontal lines between cells; those come only from the table level.
            oddRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right|
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            oddRowBand.CellFormat.BackgroundColor = new Color(192, 192, 192);

            // Even rows get the same borders as odd rows but no BackgroundColor. With band size 1
            // that gives gray, plain, gray, plain down the body rows.
            var evenRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenRowBand);
            evenRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | 
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);

            return style;
        }

        /// <summary>
        /// Same layout as TableGridLightAccent2_Handler, with 79,129,189 replacing black for every
        /// line and 211,223,238 replacing gray for band shading.
        /// </summary>
        private static Style TableGridLight1Accent49_Handler(DocumentCore dc)
        {
            Document.Tables.TableStyle style = new Document.Tables.TableStyle("Grid Table 1 Light - Accent 3");
            style.BaseStyle = (Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0.0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1.0;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0.0;

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(79, 129, 189), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var fc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(fc);
            fc.CharacterFormat.Bold = true;
            fc.ParagraphFormat.SpaceBefore = 0.0;
            fc.ParagraphFormat.SpaceAfter = 0.0;
            fc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            fc.ParagraphFormat.LineSpacing = 1.0;
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(79, 129, 189), 1.0);
            // Heavy 2.25 rule under the header in the accent colour; the other header edges stay
            // at 1.0.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(79, 129, 189), 2.25);
            // Nil with Color.Empty and width 0 sets the header's inside horizontal border to no
            // line instead of the table-level line.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lrfc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lrfc);
            lrfc.CharacterFormat.Bold = true;
            lrfc.ParagraphFormat.SpaceBefore = 0.0;
            lrfc.ParagraphFormat.SpaceAfter = 0.0;
            lrfc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lrfc.ParagraphFormat.LineSpacing = 1.0;

            // Double 0.75 top rule on the last row, mirroring the header's heavy bottom rule.
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(79, 129, 189), 0.75);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(79, 129, 189), 1.0);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var fcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(fcc);
            fcc.CharacterFormat.Bold = true;

            var lcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lcc);
            lcc.CharacterFormat.Bold = true;
            // The last column gets outside cell borders in the accent colour; the first column
            // gets none.
            lcc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(79, 129, 189), 1.0);

            var oddColumnBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnBand);
            oddColumnBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(79, 129, 189), 1.0);
            // The odd column and odd row shading values must be kept equal, or cells in both an
            // odd row and an odd column will show whichever format the renderer lets win.
            oddColumnBand.CellFormat.BackgroundColor = new Color(211, 223, 238);

            var oddRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowBand);
            oddRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(79, 129, 189), 1.0);
            oddRowBand.CellFormat.BackgroundColor = new Color(211, 223, 238);

            var evenRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenRowBand);
            // Even rows repeat the odd-row borders without a fill, producing alternating shaded
            // and plain rows with band size 1.
            evenRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(79, 129, 189), 1.0);

            return style;
        }

        /// <summary>
        /// Same layout as TableGridLightAccent2_Handler, with 192,80,77 for every line and
        /// 239,211,210 for band shading.
        /// </summary>
        private static Style TableGridLight1Accent510_Handler(DocumentCore dc)
        {
            Document.Tables.TableStyle style = new Document.Tables.TableStyle("Grid Table 1 Light - Accent 4");
            style.BaseStyle = (Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0.0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1.0;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0.0;

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(192, 80, 77), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var fc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(fc);
            fc.CharacterFormat.Bold = true;
            fc.ParagraphFormat.SpaceBefore = 0.0;
            fc.ParagraphFormat.SpaceAfter = 0.0;
            fc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            fc.ParagraphFormat.LineSpacing = 1.0;
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(192, 80, 77), 1.0);
            // The header bottom is 2.25 wide against 1.0 elsewhere, in the same accent colour.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(192, 80, 77), 2.25);
            // The header's inside horizontal border is set to Nil, as in the other grid handlers.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lrfc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lrfc);
            lrfc.CharacterFormat.Bold = true;
            lrfc.ParagraphFormat.SpaceBefore = 0.0;
            lrfc.ParagraphFormat.SpaceAfter = 0.0;
            lrfc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lrfc.ParagraphFormat.LineSpacing = 1.0;

            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(192, 80, 77), 0.75);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(192, 80, 77), 1.0);
            // The last row's inside horizontal border is also set to Nil, keeping it consistent
            // with the header.
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var fcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(fcc);
            fcc.CharacterFormat.Bold = true;

            var lcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lcc);
            lcc.CharacterFormat.Bold = true;
            lcc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(192, 80, 77), 1.0);

            var oddColumnBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnBand);
            oddColumnBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(192, 80, 77), 1.0);
            // Odd column shading; it matches the odd row shading set a few lines below.
            oddColumnBand.CellFormat.BackgroundColor = new Color(239, 211, 210);

            var oddRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowBand);
            oddRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(192, 80, 77), 1.0);
            oddRowBand.CellFormat.BackgroundColor = new Color(239, 211, 210);

            var evenRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenRowBand);
            // Even rows get borders only, so rows alternate between shaded and plain.
            evenRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(192, 80, 77), 1.0);

            // Returned as Style; the caller gets a new object on every call, so edits to it do not
            // affect other calls' results.
            return style;
        }

        /// <summary>
        /// Same layout as TableGridLightAccent2_Handler, with 155,187,89 for every line and
        /// 230,238,213 for band shading.
        /// </summary>
        private static Style TableGridLight1Accent411_Handler(DocumentCore dc)
        {
            Document.Tables.TableStyle style = new Document.Tables.TableStyle("Grid Table 1 Light - Accent 5");
            style.BaseStyle = (Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0.0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1.0;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0.0;

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(155, 187, 89), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            var fc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(fc);
            fc.CharacterFormat.Bold = true;
            fc.ParagraphFormat.SpaceBefore = 0.0;
            fc.ParagraphFormat.SpaceAfter = 0.0;
            fc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            fc.ParagraphFormat.LineSpacing = 1.0;
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(155, 187, 89), 1.0);
            // The header bottom rule is 2.25 wide; the other header edges are 1.0.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(155, 187, 89), 2.25);
            // The header's inside horizontal border is set to Nil, replacing the table-level
            // single line.
            fc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lrfc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lrfc);
            lrfc.CharacterFormat.Bold = true;
            lrfc.ParagraphFormat.SpaceBefore = 0.0;
            lrfc.ParagraphFormat.SpaceAfter = 0.0;
            lrfc.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lrfc.ParagraphFormat.LineSpacing = 1.0;

            // Double 0.75 top rule marks off the last row.
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(155, 187, 89), 0.75);
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(155, 187, 89), 1.0);
            // The last row's inside horizontal border is set to Nil, matching the header's
            // handling.
            lrfc.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var fcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(fcc);
            fcc.CharacterFormat.Bold = true;

            var lcc = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lcc);
            lcc.CharacterFormat.Bold = true;
            // Outside borders on the last column only, in the accent colour.
            lcc.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(155, 187, 89), 1.0);

            var oddColumnBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnBand);
            oddColumnBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(155, 187, 89), 1.0);
            // The odd column band shading must stay equal to the odd row shading below for a
            // uniform stripe colour.
            oddColumnBand.CellFormat.BackgroundColor = new Color(230, 238, 213);

            var oddRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowBand);
            oddRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(155, 187, 89), 1.0);
            oddRowBand.CellFormat.BackgroundColor = new Color(230, 238, 213);

            var evenRowBand = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evenRowBand);
            // Even rows repeat the odd-row borders but get no fill, so with band size 1 the body
            // rows alternate between shaded and plain.
            evenRowBand.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(155, 187, 89), 1.0);

            // Returned as the base Style type, like every handler here.
            return style;
        }
    }
}
