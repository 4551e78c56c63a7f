/*
 * Builds six table style templates that share one layout and differ only in their background
 * colors. Each method takes a DocumentCore only to fetch the TableNormal style as its base. It
 * then creates a new TableStyle tagged with its StyleTemplateType and sets table-wide character,
 * paragraph, table and cell formatting. Next it registers six conditional formats (first row, last
 * row, first column, last column, odd banded columns, odd banded rows) and returns the style. The
 * header row, footer row and edge columns each get a visible border only on the side facing the
 * table body; every other side of those formats, and every side of both banding formats, is set to
 * Nil.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'type_or_member'

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region GridTable1Light.Accent1
        /// <summary>
        /// Builds the Accent1 variant. Every background it sets is Color.Black: the table-wide
        /// CellFormat and all six conditional formats. The table-wide font color is Color.White.
        /// The other five methods keep exactly this layout and change only the background values.
        /// </summary>
        private static Style GridTable1Light_Accent1(DocumentCore dc)
        {
            // The nested initializers such as CharacterFormat = { ... } set properties on the
            // objects the TableStyle already exposes; they do not assign new ones. BaseStyle is
            // taken from dc.Styles.GetOrAdd for TableNormal, and the explicit cast throws
            // InvalidCastException if that call returns a style that is not a TableStyle.
            // LineSpacingRule.Multiple with LineSpacing 1.0 gives single spacing, and SpaceAfter 0
            // leaves no gap after each paragraph in a cell. The padding uses 5.4 on two sides and
            // 0 on the other two.
            Tables.TableStyle res = new Tables.TableStyle(StyleTemplateType.GridTable1LightAccent1)
            {
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = Color.Black }
            };


            // Each conditional format is created with its TableStyleFormatType and handed to
            // AddOrReplace first. It is configured afterwards through the same local reference, so
            // the six blocks below all follow the pattern create, register, then set borders and
            // background.
            Tables.TableStyleFormat firstRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            res.ConditionalFormats.AddOrReplace(firstRowStyle);

            // Bold is set only here. No other format in this method touches CharacterFormat, so
            // the header row is the only place this style asks for bold text.
            firstRowStyle.CharacterFormat.Bold = true;

            // The header row's single visible line is on its Bottom edge, facing the body rows:
            // Single style, Color.White, width 2.25.
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            // This mask and the previous one do not overlap, and together they name all six flags
            // (Left, Top, Right, Bottom, InsideHorizontal, InsideVertical). Every side of the
            // header cells therefore gets an explicit value, and the five named here are marked
            // Nil with Color.Empty.
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // The header background is Color.Black in all six variants, including those whose body
            // background is a different value.
            firstRowStyle.CellFormat.BackgroundColor = Color.Black;



            // The last row mirrors the first row, except that it sets no Bold.
            Tables.TableStyleFormat lastRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            res.ConditionalFormats.AddOrReplace(lastRowStyle);

            // For the last row the visible line moves to Top, so it separates the footer from the
            // body above it.
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            // The remaining five flags are marked Nil, so Top and this mask again cover all six
            // flags exactly once.
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastRowStyle.CellFormat.BackgroundColor = Color.Black;


            // First-column cells get their visible line on Right, the side facing the body
            // columns.
            Tables.TableStyleFormat firstColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            res.ConditionalFormats.AddOrReplace(firstColStyle);

            // The four outer sides and both inside flags other than Right are cleared with Nil.
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstColStyle.CellFormat.BackgroundColor = Color.Black;



            // The last column mirrors the first column and draws its line on Left instead.
            Tables.TableStyleFormat lastColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            res.ConditionalFormats.AddOrReplace(lastColStyle);

            // Top, Right, Bottom and both inside flags are Nil, leaving only the Left line set in
            // the previous call.
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastColStyle.CellFormat.BackgroundColor = Color.Black;


            // With ColumnBandSize 1 each column band is one column wide, so this format applies to
            // every other column. No even-band format is added, so even columns keep the
            // table-wide CellFormat.
            Tables.TableStyleFormat oddVBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            res.ConditionalFormats.AddOrReplace(oddVBandingStyle);

            // One call marks all six flags Nil, so odd banded columns draw no borders of their
            // own.
            oddVBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddVBandingStyle.CellFormat.BackgroundColor = Color.Black;


            // Odd banded rows follow RowBandSize 1 the same way: every other row takes this
            // format, and even rows keep the table-wide values.
            Tables.TableStyleFormat oddHBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            res.ConditionalFormats.AddOrReplace(oddHBandingStyle);

            // All six border flags are Nil here as well. In this variant the background is the
            // same Color.Black as everywhere else, so banding shows no visible difference.
            oddHBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddHBandingStyle.CellFormat.BackgroundColor = Color.Black;


            // The TableStyle is returned as its Style base type. Code that needs
            // ConditionalFormats or TableFormat from the result has to cast it back to
            // Tables.TableStyle.
            return res;
        }
        #endregion

        #region GridTable1Light.Accent2
        /// <summary>
        /// Builds the Accent2 variant using three background values. 0xFF4F81BD fills the
        /// table-wide CellFormat, 0xFF243F60 fills the last row, and 0xFF365F91 is shared by the
        /// first column, the last column and both odd-banding formats. The first row stays
        /// Color.Black.
        /// </summary>
        private static Style GridTable1Light_Accent2(DocumentCore dc)
        {
            // The hex literal exceeds int.MaxValue, so C# types it as uint. Converting that
            // constant to int for the Color constructor is only accepted inside unchecked; without
            // it the compiler rejects the constant conversion. Every colored Color in the variants
            // below is built the same way.
            Tables.TableStyle res = new Tables.TableStyle(StyleTemplateType.GridTable1LightAccent2)
            {
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF4F81BD)) }
            };


            // The header block matches Accent1 exactly: bold text, a white line on Bottom, Nil on
            // the other five flags, and a Color.Black background even though the body here is not
            // black.
            Tables.TableStyleFormat firstRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            res.ConditionalFormats.AddOrReplace(firstRowStyle);

            firstRowStyle.CharacterFormat.Bold = true;

            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstRowStyle.CellFormat.BackgroundColor = Color.Black;



            // The footer row again draws only its Top line. It is the one conditional format in
            // this method with a background of its own, distinct from both the body value and the
            // edge-column value.
            Tables.TableStyleFormat lastRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            res.ConditionalFormats.AddOrReplace(lastRowStyle);

            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // 0xFF243F60 is used only by the last row in this variant.
            lastRowStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF243F60));


            // The first column uses 0xFF365F91, the value the last column and both banding formats
            // also use below.
            Tables.TableStyleFormat firstColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            res.ConditionalFormats.AddOrReplace(firstColStyle);

            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // Because the first and last columns share this value with the odd bands, edge columns
            // and banded cells look alike, while the last row stands apart.
            firstColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));



            // The last-column block keeps the Left-only line, and its background matches the first
            // column.
            Tables.TableStyleFormat lastColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            res.ConditionalFormats.AddOrReplace(lastColStyle);

            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));


            // With ColumnBandSize 1, odd columns take 0xFF365F91 and even columns keep the
            // table-wide 0xFF4F81BD, so the body alternates between the two values column by
            // column.
            Tables.TableStyleFormat oddVBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            res.ConditionalFormats.AddOrReplace(oddVBandingStyle);

            oddVBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddVBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));


            // Rows alternate the same way under RowBandSize 1, and odd rows use the same
            // 0xFF365F91 as the odd columns.
            Tables.TableStyleFormat oddHBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            res.ConditionalFormats.AddOrReplace(oddHBandingStyle);

            oddHBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddHBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF365F91));


            // The result is a new object on each call, so changes a caller makes to it do not
            // reach the styles that other calls return.
            return res;
        }
        #endregion

        #region GridTable1Light.Accent3
        /// <summary>
        /// Builds the Accent3 variant with the same three-role pattern as Accent2. 0xFFC0504D is
        /// the table-wide background, 0xFF622423 is used only by the last row, and 0xFF943634
        /// serves both edge columns and both odd-banding formats.
        /// </summary>
        private static Style GridTable1Light_Accent3(DocumentCore dc)
        {
            // Apart from the StyleTemplateType and the CellFormat background, this initializer is
            // identical to the other five: same white font, single spacing, zero space after, band
            // sizes of 1, zero indent and the same padding.
            Tables.TableStyle res = new Tables.TableStyle(StyleTemplateType.GridTable1LightAccent3)
            {
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFFC0504D)) }
            };


            // The header again uses Bold, a white Bottom line and Color.Black. This part is the
            // same in every variant.
            Tables.TableStyleFormat firstRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            res.ConditionalFormats.AddOrReplace(firstRowStyle);

            firstRowStyle.CharacterFormat.Bold = true;

            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstRowStyle.CellFormat.BackgroundColor = Color.Black;



            // The footer keeps the Top-only line with the other five flags Nil.
            Tables.TableStyleFormat lastRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            res.ConditionalFormats.AddOrReplace(lastRowStyle);

            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // 0xFF622423 appears nowhere else in this method, so the last row is the only cell
            // group with this background.
            lastRowStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF622423));


            // The first column draws its line on Right and uses the edge and band value
            // 0xFF943634.
            Tables.TableStyleFormat firstColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            res.ConditionalFormats.AddOrReplace(firstColStyle);

            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));



            // The last column draws its line on Left, and its background equals the first
            // column's.
            Tables.TableStyleFormat lastColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            res.ConditionalFormats.AddOrReplace(lastColStyle);

            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));


            // Odd banded columns take 0xFF943634. Even columns fall back to the table-wide
            // 0xFFC0504D.
            Tables.TableStyleFormat oddVBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            res.ConditionalFormats.AddOrReplace(oddVBandingStyle);

            oddVBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddVBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));


            // Odd banded rows reuse 0xFF943634 and likewise draw no borders.
            Tables.TableStyleFormat oddHBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            res.ConditionalFormats.AddOrReplace(oddHBandingStyle);

            oddHBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddHBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF943634));


            // Returned as Style, like every method in this class file.
            return res;
        }
        #endregion

        #region GridTable1Light.Accent4
        /// <summary>
        /// Builds the Accent4 variant. 0xFF9BBB59 is the table-wide background, 0xFF4E6128 is used
        /// only by the last row, and 0xFF76923C is shared by the first column, the last column and
        /// both banding formats.
        /// </summary>
        private static Style GridTable1Light_Accent4(DocumentCore dc)
        {
            // The base style lookup through dc is the only use of the DocumentCore parameter in
            // this method.
            Tables.TableStyle res = new Tables.TableStyle(StyleTemplateType.GridTable1LightAccent4)
            {
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF9BBB59)) }
            };


            // Header formatting matches every other variant: Bold, a Single white Bottom line at
            // 2.25, and a Color.Black background.
            Tables.TableStyleFormat firstRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            res.ConditionalFormats.AddOrReplace(firstRowStyle);

            firstRowStyle.CharacterFormat.Bold = true;

            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstRowStyle.CellFormat.BackgroundColor = Color.Black;



            // The footer draws its white line on Top, and its five remaining flags are Nil.
            Tables.TableStyleFormat lastRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            res.ConditionalFormats.AddOrReplace(lastRowStyle);

            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // 0xFF4E6128 is used only by this last-row format.
            lastRowStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4E6128));


            // The first column's visible line is on Right, and its background is the value shared
            // with the last column and the bands.
            Tables.TableStyleFormat firstColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            res.ConditionalFormats.AddOrReplace(firstColStyle);

            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));



            // The last column's visible line is on Left, with the same shared background.
            Tables.TableStyleFormat lastColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            res.ConditionalFormats.AddOrReplace(lastColStyle);

            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));


            // Under ColumnBandSize 1, odd columns show 0xFF76923C and even columns show the
            // table-wide 0xFF9BBB59.
            Tables.TableStyleFormat oddVBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            res.ConditionalFormats.AddOrReplace(oddVBandingStyle);

            oddVBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddVBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));


            // Odd rows use 0xFF76923C and even rows use 0xFF9BBB59, with no borders from either
            // banding format.
            Tables.TableStyleFormat oddHBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            res.ConditionalFormats.AddOrReplace(oddHBandingStyle);

            oddHBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddHBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF76923C));


            return res;
        }
        #endregion

        #region GridTable1Light.Accent5
        /// <summary>
        /// Builds the Accent5 variant. 0xFF8064A2 is the table-wide background, 0xFF3F3151 is used
        /// only by the last row, and 0xFF5F497A is shared by the edge columns and both odd-banding
        /// formats.
        /// </summary>
        private static Style GridTable1Light_Accent5(DocumentCore dc)
        {
            // The TableStyle is tagged GridTable1LightAccent5. Apart from that tag and the
            // CellFormat background, the initializer matches the other variants.
            Tables.TableStyle res = new Tables.TableStyle(StyleTemplateType.GridTable1LightAccent5)
            {
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF8064A2)) }
            };


            // The first row is bold with a white Bottom line and a Color.Black background, the
            // same as in every variant.
            Tables.TableStyleFormat firstRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            res.ConditionalFormats.AddOrReplace(firstRowStyle);

            firstRowStyle.CharacterFormat.Bold = true;

            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstRowStyle.CellFormat.BackgroundColor = Color.Black;



            // The last row keeps the Top-only border pattern used in every variant.
            Tables.TableStyleFormat lastRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            res.ConditionalFormats.AddOrReplace(lastRowStyle);

            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // 0xFF3F3151 is unique to the footer row in this method.
            lastRowStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF3F3151));


            // The first column has a white line on Right, and the remaining five flags are Nil.
            Tables.TableStyleFormat firstColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            res.ConditionalFormats.AddOrReplace(firstColStyle);

            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));



            // The last column has a white line on Left and the same background as the first
            // column.
            Tables.TableStyleFormat lastColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            res.ConditionalFormats.AddOrReplace(lastColStyle);

            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));


            // Odd columns take 0xFF5F497A, and even columns keep 0xFF8064A2 from the table-wide
            // CellFormat.
            Tables.TableStyleFormat oddVBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            res.ConditionalFormats.AddOrReplace(oddVBandingStyle);

            oddVBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddVBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));


            // Odd rows take 0xFF5F497A and set no visible borders.
            Tables.TableStyleFormat oddHBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            res.ConditionalFormats.AddOrReplace(oddHBandingStyle);

            oddHBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddHBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF5F497A));


            return res;
        }
        #endregion

        #region GridTable1Light.Accent6
        /// <summary>
        /// Builds the Accent6 variant. 0xFF4BACC6 is the table-wide background, 0xFF205867 is used
        /// only by the last row, and 0xFF31849B is shared by the first column, the last column and
        /// both banding formats.
        /// </summary>
        private static Style GridTable1Light_Accent6(DocumentCore dc)
        {
            // This is the last of the six initializers. Apart from the template type and the
            // CellFormat background, every value matches the other variants.
            Tables.TableStyle res = new Tables.TableStyle(StyleTemplateType.GridTable1LightAccent6)
            {
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0, 5.4, 0) },
                CellFormat = { BackgroundColor = new Color(unchecked((int)0xFF4BACC6)) }
            };


            // The first-row format is the only one in this method that sets Bold, and its
            // background is Color.Black.
            Tables.TableStyleFormat firstRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            res.ConditionalFormats.AddOrReplace(firstRowStyle);

            firstRowStyle.CharacterFormat.Bold = true;

            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            firstRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstRowStyle.CellFormat.BackgroundColor = Color.Black;



            // The footer row draws a white Top line and marks its other five flags Nil.
            Tables.TableStyleFormat lastRowStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            res.ConditionalFormats.AddOrReplace(lastRowStyle);

            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            lastRowStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            // 0xFF205867 is used only by this last-row format.
            lastRowStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF205867));


            // The first column's single visible side is Right, toward the body.
            Tables.TableStyleFormat firstColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            res.ConditionalFormats.AddOrReplace(firstColStyle);

            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            firstColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            firstColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));



            // The last column's single visible side is Left. It shares 0xFF31849B with the first
            // column.
            Tables.TableStyleFormat lastColStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            res.ConditionalFormats.AddOrReplace(lastColStyle);

            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            lastColStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            lastColStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));


            // Odd columns show 0xFF31849B, and even columns keep the table-wide 0xFF4BACC6.
            Tables.TableStyleFormat oddVBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            res.ConditionalFormats.AddOrReplace(oddVBandingStyle);

            oddVBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddVBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));


            // Odd rows use the same 0xFF31849B. As in every variant, both banding formats clear
            // all six border flags.
            Tables.TableStyleFormat oddHBandingStyle = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            res.ConditionalFormats.AddOrReplace(oddHBandingStyle);

            oddHBandingStyle.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
            oddHBandingStyle.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF31849B));


            // Returns the finished Accent6 style as a Style. Nothing here adds it to dc.Styles.
            return res;
        }
        #endregion
    }
}
