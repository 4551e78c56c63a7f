/*
 * Builds named paragraph and table style objects, one private factory method per style; each
 * creates a fresh style, sets its character, paragraph, table and conditional formats, and returns
 * it as a Style. The DocumentCore argument is used only to fetch a base style through
 * dc.Styles.GetOrAdd: Normal for paragraph styles and TableNormal for table styles.
 * SubtleEmphasisStyle, QuoteStyle and TableGridStyle set no base style and ignore the argument. No
 * method here adds the style it returns to dc.Styles, so the caller has to register it. The five
 * TableStyleGridAccent methods share one layout and differ only in name, font color, border color
 * and band shading, so any change to that layout must be repeated in all five.
 */
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Title paragraph style based on Normal. It sets letter spacing, kerning and size, and
        /// draws a single border on the bottom edge only, in the RGB value that Subtitle and
        /// IntenseQuote also use.
        /// </summary>
        private static Style TitleStyle(DocumentCore dc)
        {
            ParagraphStyle title = new ParagraphStyle("Title");
            // The cast throws InvalidCastException if GetOrAdd returns a non-paragraph style for
            // Normal. The other paragraph factories that set a base style use the same cast.
            title.BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal);
            title.CharacterFormat.FontColor = new Color(23, 54, 93);
            title.CharacterFormat.Spacing = 0.25;
            title.CharacterFormat.Kerning = 14.0;
            title.CharacterFormat.Size = 26.0;
            // Only the Bottom flag is passed, so the top, left and right borders keep whatever the
            // style starts with or inherits from Normal.
            title.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(79, 129, 189), 1.0, 4.0);
            title.ParagraphFormat.SpaceAfter = 15.0;
            // The Multiple rule with a value of 1.0 gives a line-spacing multiple of one, which
            // replaces any line spacing inherited from Normal.
            title.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            title.ParagraphFormat.LineSpacing = 1.0;
            // With this flag set, a run of consecutive Title paragraphs does not get the 15.0
            // SpaceAfter between its members, only after the last one.
            title.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;
            return title;
        }

        /// <summary>
        /// Subtitle style based on Normal. It is italic, with a font color equal to the RGB value
        /// of Title's bottom border and a size of 12.0 against Title's 26.0. It sets no paragraph
        /// format, so its spacing and borders come from Normal.
        /// </summary>
        private static Style SubtitleStyle(DocumentCore dc)
        {
            ParagraphStyle subtitle = new ParagraphStyle("Subtitle");
            subtitle.BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal);
            subtitle.CharacterFormat.Italic = true;
            subtitle.CharacterFormat.FontColor = new Color(79, 129, 189);
            subtitle.CharacterFormat.Spacing = 0.75;
            subtitle.CharacterFormat.Size = 12.0;
            return subtitle;
        }

        /// <summary>
        /// Unlike Emphasis, this style has no base style, leaves dc unused and sets no character
        /// format at all. It only zeroes SpaceAfter and sets a line-spacing multiple of 1.0, so any
        /// italic or color would have to come from elsewhere.
        /// </summary>
        private static Style SubtleEmphasisStyle(DocumentCore dc)
        {
            ParagraphStyle subtleEmphasis = new ParagraphStyle("SubtleEmphasis");
            subtleEmphasis.ParagraphFormat.SpaceAfter = 0;
            subtleEmphasis.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            subtleEmphasis.ParagraphFormat.LineSpacing = 1.0;
            return subtleEmphasis;
        }

        /// <summary>
        /// Emphasis style based on Normal. It sets Black explicitly, so the text stays black even
        /// if Normal carries another font color.
        /// </summary>
        private static Style EmphasisStyle(DocumentCore dc)
        {
            ParagraphStyle emphasis = new ParagraphStyle("Emphasis");
            emphasis.BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal);
            emphasis.CharacterFormat.Italic = true;
            emphasis.CharacterFormat.FontColor = Color.Black;
            return emphasis;
        }

        /// <summary>
        /// IntenseQuote style based on Normal, both bold and italic, in the same RGB value as its
        /// bottom border. Compared with Title, the border width argument is 0.5 instead of 1.0, and
        /// the last argument, 4, is the same.
        /// </summary>
        private static Style IntenseQuoteStyle(DocumentCore dc)
        {
            ParagraphStyle intenseQuote = new ParagraphStyle("IntenseQuote");
            intenseQuote.BaseStyle = (ParagraphStyle)dc.Styles.GetOrAdd(StyleTemplateType.Normal);
            intenseQuote.CharacterFormat.Bold = true;
            intenseQuote.CharacterFormat.Italic = true;
            intenseQuote.CharacterFormat.FontColor = new Color(79, 129, 189);
            intenseQuote.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                new Color(79, 129, 189), 0.5, 4);
            // SpaceBefore (20.0) is larger than SpaceAfter (14.0), so the gap above the quote is
            // wider than the gap below it.
            intenseQuote.ParagraphFormat.SpaceBefore = 20.0;
            intenseQuote.ParagraphFormat.SpaceAfter = 14.0;
            // Left and right indentation are equal, so the quote is inset the same amount on both
            // sides; Quote indents the left side only.
            intenseQuote.ParagraphFormat.LeftIndentation = 46.8;
            intenseQuote.ParagraphFormat.RightIndentation = 46.8;
            return intenseQuote;
        }

        /// <summary>
        /// Quote style without a base style and without character formatting. It indents only the
        /// left side, by 36.0.
        /// </summary>
        private static Style QuoteStyle(DocumentCore dc)
        {
            ParagraphStyle quote = new ParagraphStyle("Quote");
            quote.ParagraphFormat.LeftIndentation = 36.0;
            // Quote sets no SpaceBefore or SpaceAfter of its own, so this flag only matters if
            // spacing reaches these paragraphs from elsewhere.
            quote.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;
            return quote;
        }

        /// <summary>
        /// Minimal table style with no base style and no borders: it sets just the left indent and
        /// the default cell padding. TableStyleTableGrid, by contrast, has a base, paragraph
        /// settings and a full grid of borders.
        /// </summary>
        private static Style TableGridStyle(DocumentCore dc)
        {
            Tables.TableStyle tableGrid = new Tables.TableStyle("TableGrid");
            tableGrid.TableFormat.IndentFromLeft = 0.0;
            // All seven table styles in this class use this same padding value, so a change to it
            // is made in every one of them.
            tableGrid.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            return tableGrid;
        }

        /// <summary>
        /// Grid table style based on TableNormal. It combines tight paragraph spacing inside cells
        /// with single black lines on every outer edge and every inner line.
        /// </summary>
        private static Style TableStyleTableGrid(DocumentCore dc)
        {
            Tables.TableStyle tableStyleTableGrid = new Tables.TableStyle("TableStyleTableGrid");
            // The cast throws InvalidCastException if GetOrAdd returns a style that is not a
            // Tables.TableStyle for TableNormal. Each Accent factory repeats this cast.
            tableStyleTableGrid.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // SpaceAfter 0 and a multiple of 1.0 apply to paragraphs inside the table's cells, so
            // each row is only as tall as its text plus padding.
            tableStyleTableGrid.ParagraphFormat.SpaceAfter = 0.0;
            tableStyleTableGrid.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleTableGrid.ParagraphFormat.LineSpacing = 1.0;
            tableStyleTableGrid.TableFormat.IndentFromLeft = 0.0;
            // The six flags are ORed into one mask, so all edges get the same settings in a single
            // call: Single style, Black, width 0.5 and a last argument of 0.
            tableStyleTableGrid.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top |
                MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 0.5, 0);
            tableStyleTableGrid.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            return tableStyleTableGrid;
        }

        /// <summary>
        /// First accent table style, based on TableNormal, using Black for both the text and the
        /// borders and a grey band shading. The header row and the total row are bold and have only
        /// horizontal rules. The first and last columns are bold, and odd rows and odd columns are
        /// shaded.
        /// </summary>
        private static Style TableStyleGridAccent1(DocumentCore dc)
        {
            Tables.TableStyle tableGridAccent1 = new Tables.TableStyle("TableStyleGridAccent1");
            tableGridAccent1.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableGridAccent1.CharacterFormat.FontColor = Color.Black;
            tableGridAccent1.ParagraphFormat.SpaceAfter = 0;
            tableGridAccent1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableGridAccent1.ParagraphFormat.LineSpacing = 1.0;
            // A band size of 1 makes each band a single row or column, so shaded and unshaded
            // bands alternate one at a time instead of in groups.
            tableGridAccent1.TableFormat.RowBandSize = 1;
            tableGridAccent1.TableFormat.ColumnBandSize = 1;
            tableGridAccent1.TableFormat.IndentFromLeft = 0.0;
            // At table level only the top and bottom edges get a border; left, right and inside
            // lines are not set here, so the table has no vertical outer edges from this call.
            tableGridAccent1.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, Color.Black, 1.0, 0);
            tableGridAccent1.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Each TableStyleFormatType is added exactly once per style in this method, so
            // AddOrReplace is never given two formats of the same type here. Each format is added
            // first and configured afterward.
            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableGridAccent1.ConditionalFormats.AddOrReplace(firstRow);

            // The header row repeats the zero spacing and the 1.0 multiple of the table level and
            // also zeroes SpaceBefore, which the table level leaves unset.
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Top and bottom cell borders of the header row match the table's outer border:
            // Single, Black, width 1.0.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, Color.Black, 1.0, 0);
            // This flag set does not overlap the one in the previous call, so the two calls can
            // run in either order. BorderStyle.Nil with Color.Empty and width 0 removes the
            // vertical and inside lines from header cells, leaving only horizontal rules.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // The total row copies the header row's settings line for line: bold text, zero
            // spacing, a black top and bottom border, and no vertical or inside lines.
            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableGridAccent1.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, Color.Black, 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // The first and last columns only become bold. They get no border or shading of their
            // own, so their cells keep the borders and banding of the table and of the row
            // formats.
            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableGridAccent1.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableGridAccent1.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;

            // Odd columns lose their vertical and inside borders and get a grey background. The
            // odd-row format below uses the same color, so a cell that is in both an odd row and
            // an odd column looks the same from either rule.
            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableGridAccent1.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(192, 192, 192);

            // Odd rows take the same border clearing and the same grey as odd columns. With a band
            // size of 1, every other row is shaded.
            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableGridAccent1.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(192, 192, 192);

            // The style goes back with six conditional formats: first row, last row, first column,
            // last column, odd columns and odd rows.
            return tableGridAccent1;
        }

        /// <summary>
        /// Second accent table style with the same structure as Accent1. Here the font color and
        /// the border color differ, and the border color is the same RGB value used for Title's
        /// border and Subtitle's text.
        /// </summary>
        private static Style TableStyleGridAccent2(DocumentCore dc)
        {
            Tables.TableStyle tableGridAccent2 = new Tables.TableStyle("TableStyleGridAccent2");
            tableGridAccent2.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableGridAccent2.CharacterFormat.FontColor = new Color(54, 95, 145);
            tableGridAccent2.ParagraphFormat.SpaceAfter = 0;
            tableGridAccent2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableGridAccent2.ParagraphFormat.LineSpacing = 1.0;
            tableGridAccent2.TableFormat.RowBandSize = 1;
            tableGridAccent2.TableFormat.ColumnBandSize = 1;
            tableGridAccent2.TableFormat.IndentFromLeft = 0.0;
            // This border color is repeated in the header and total row borders below, so a change
            // to it has to be made in three places in this method.
            tableGridAccent2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(79, 129, 189), 1.0, 0);
            tableGridAccent2.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableGridAccent2.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(79, 129, 189), 1.0, 0);
            // As in Accent1, the header row's vertical and inside borders are set to Nil, leaving
            // only its top and bottom lines.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableGridAccent2.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(79, 129, 189), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableGridAccent2.ConditionalFormats.AddOrReplace(firstColumn);

            // The first and last columns are only bold here, just as in Accent1.
            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableGridAccent2.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableGridAccent2.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The band shading for Accent2 is set twice, once for odd columns and once for odd
            // rows, and both places must match to keep the look uniform.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(211, 223, 238);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableGridAccent2.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(211, 223, 238);

            return tableGridAccent2;
        }

        /// <summary>
        /// Third accent table style, again with Accent1's structure. Its font color differs from
        /// its border color, and its band shading is set on both odd columns and odd rows.
        /// </summary>
        private static Style TableStyleGridAccent3(DocumentCore dc)
        {
            Tables.TableStyle tableGridAccent3 = new Tables.TableStyle("TableStyleGridAccent3");
            tableGridAccent3.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableGridAccent3.CharacterFormat.FontColor = new Color(148, 54, 52);
            tableGridAccent3.ParagraphFormat.SpaceAfter = 0;
            tableGridAccent3.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableGridAccent3.ParagraphFormat.LineSpacing = 1.0;
            tableGridAccent3.TableFormat.RowBandSize = 1;
            tableGridAccent3.TableFormat.ColumnBandSize = 1;
            tableGridAccent3.TableFormat.IndentFromLeft = 0.0;
            tableGridAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(192, 80, 77), 1.0, 0);
            tableGridAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableGridAccent3.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(192, 80, 77), 1.0, 0);
            // The Nil settings clear the header row's left, right and inside lines, as in the
            // other accent styles.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableGridAccent3.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(192, 80, 77), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableGridAccent3.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableGridAccent3.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableGridAccent3.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Odd column and odd row shading share this color. The cell background is set after
            // the borders, but since the two touch different properties, their order does not
            // matter.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(239, 211, 210);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableGridAccent3.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(239, 211, 210);

            return tableGridAccent3;
        }

        /// <summary>
        /// Fourth accent table style with the shared accent layout. Its table-level border color is
        /// repeated in the header and total row borders.
        /// </summary>
        private static Style TableStyleGridAccent4(DocumentCore dc)
        {
            Tables.TableStyle tableGridAccent4 = new Tables.TableStyle("TableStyleGridAccent4");
            tableGridAccent4.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableGridAccent4.CharacterFormat.FontColor = new Color(118, 146, 60);
            tableGridAccent4.ParagraphFormat.SpaceAfter = 0;
            tableGridAccent4.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableGridAccent4.ParagraphFormat.LineSpacing = 1.0;
            tableGridAccent4.TableFormat.RowBandSize = 1;
            tableGridAccent4.TableFormat.ColumnBandSize = 1;
            tableGridAccent4.TableFormat.IndentFromLeft = 0.0;
            tableGridAccent4.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(155, 187, 89), 1.0, 0);
            tableGridAccent4.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableGridAccent4.ConditionalFormats.AddOrReplace(firstRow);

            // The header row repeats zero spacing and single line spacing even though the table
            // level already sets most of it, so header cells keep these values no matter how a
            // format further down resolves them.
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(155, 187, 89), 1.0, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableGridAccent4.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(155, 187, 89), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // Bold-only formats for the first and last columns, as in every accent style.
            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableGridAccent4.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableGridAccent4.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableGridAccent4.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(230, 238, 213);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableGridAccent4.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(230, 238, 213);

            return tableGridAccent4;
        }

        /// <summary>
        /// Fifth accent table style, the last of the set, with the same layout as the other four;
        /// only the name, the font and border colors and the band shading are its own.
        /// </summary>
        private static Style TableStyleGridAccent5(DocumentCore dc)
        {
            Tables.TableStyle tableGridAccent5 = new Tables.TableStyle("TableStyleGridAccent5");
            tableGridAccent5.BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            tableGridAccent5.CharacterFormat.FontColor = new Color(95, 73, 122);
            tableGridAccent5.ParagraphFormat.SpaceAfter = 0;
            tableGridAccent5.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableGridAccent5.ParagraphFormat.LineSpacing = 1.0;
            tableGridAccent5.TableFormat.RowBandSize = 1;
            tableGridAccent5.TableFormat.ColumnBandSize = 1;
            tableGridAccent5.TableFormat.IndentFromLeft = 0.0;
            // The border color here is used three times in this method: at table level, for the
            // header row and for the total row.
            tableGridAccent5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(128, 100, 162), 1.0, 0);
            tableGridAccent5.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableGridAccent5.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(128, 100, 162), 1.0, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableGridAccent5.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single, new Color(128, 100, 162), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableGridAccent5.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableGridAccent5.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableGridAccent5.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Odd column and odd row shading share this value, as in the other accent styles;
            // change both together to keep the banding even.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(223, 216, 232);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableGridAccent5.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(223, 216, 232);

            // Returns the style with the same six conditional formats as Accent1 through Accent4.
            return tableGridAccent5;
        }
    }
}
