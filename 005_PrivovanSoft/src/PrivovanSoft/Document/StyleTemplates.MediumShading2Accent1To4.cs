/*
 * Builds four table styles that share one layout and differ only in one accent background color.
 * Each builder takes the document's TableNormal style from its style collection and makes it the
 * base of a new TableStyle. It then sets the table-wide borders, padding and single line spacing.
 * Next it adds eight conditional formats: header row, total row, first column, last column, odd
 * column bands, odd row bands, and the two top corner cells. Each format is created, registered
 * with AddOrReplace, and only then given its properties, and the finished style goes back to the
 * caller.
 */
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
	{
        /// <summary>
        /// Returns a table style that uses -11566659 as the background of the header row, first
        /// column and last column, and -2565928 for the odd bands. The document must not be null,
        /// because document.Styles is read inside the object initializer before anything else is
        /// set.
        /// </summary>
        private static Style CreateMediumShading2Accent1(DocumentCore document)
        {
            // The nested TableFormat = { ... } and ParagraphFormat = { ... } blocks are object
            // initializers. They set properties on the objects the new style already exposes
            // instead of assigning new ones, so they throw if either property is null. The
            // explicit cast throws InvalidCastException if GetOrAdd returns a style that is not a
            // TableStyle. A band size of 1 makes each row band and column band one line wide, so
            // the odd-band formats below shade every other row and column.
            Tables.TableStyle style = new Tables.TableStyle(t.afc(945896917))
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                // Table general.
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                },
                // Paragraph general.
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                }
            };

            // The table frame puts a single black line of width 2.25 on the top and bottom only.
            // The left, right and inside sides are not set at table level here.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);

            // Two of the four padding values are 5.4 and the other two are 0. All four builders
            // use these same values.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header-row format. The bold, color, spacing and border assignments that follow all
            // go through the same firstRow variable that is passed to AddOrReplace.
            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            // This method calls AddOrReplace eight times, and no two calls share a
            // TableStyleFormatType.
            style.ConditionalFormats.AddOrReplace(firstRow);

            // The header text is bold and white, to be drawn on the accent background that is set
            // further down for these cells.
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // Paragraph.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            // Header paragraphs repeat the table-wide SpaceAfter and single-spacing values. They
            // also set SpaceBefore to 0, which the table-wide ParagraphFormat block does not
            // assign.
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // The header cells keep the same 2.25 single black rule on top and bottom as the table
            // frame. Left, right and both inside directions get style Nil with Color.Empty and
            // width 0. The two calls name disjoint sets of sides.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // This accent value is reused for the first and last columns. It is the only number
            // that differs between this builder and the other three.
            firstRow.CellFormat.BackgroundColor = new Color(-11566659);

            // Total-row format. Only its font color is set; Bold is never assigned here, unlike in
            // the header and column formats.
            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.FontColor = Color.Black;

            // Paragraph.
            lastRow.ParagraphFormat.SpaceBefore = 0;
            // The total row gets the same zero-spacing, single-spacing paragraph settings as the
            // header row.
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            // The bottom of the total row takes the 2.25 single rule of the table frame. Its top
            // takes a double rule of width 0.75, which is one third of 2.25.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // The sides and inside lines of the total row are cleared to Nil, the same way as in
            // the header row.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The total row has a white cell background with black text; it does not use the
            // accent color.
            lastRow.CellFormat.BackgroundColor = Color.White;

            // First-column format: bold white text on the accent background.
            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // Top is in the Nil list here, together with left, right and the inside lines. So
            // within this format only the bottom side carries a line, the 2.25 single rule set
            // just above.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(-11566659);

            // Last-column format. Its text and background are the same as the first column's, but
            // it sets no bottom rule, and Top is not among its Nil sides.
            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // This is the third use of the accent value in this method, after the header row and
            // the first column.
            lastColumn.CellFormat.BackgroundColor = new Color(-11566659);

            // Odd column bands: the sides and inside lines are cleared, and only the background is
            // colored.
            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);

            // Cell.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The band color -2565928 is the same in all four builders and does not change with
            // the accent.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            // Odd row bands set only a background. Unlike the odd column bands, this format has no
            // SetBorders call.
            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);

            // Cell.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner: it has the 2.25 top and bottom rules of the header and cleared
            // sides and inside lines. It assigns no font color, bold or background.
            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);

            // Cell.
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            // Top-left corner: it has the same border calls as the top-right corner, plus white
            // text. It sets no background and no bold.
            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);

            topLeftCell.CharacterFormat.FontColor = Color.White;

            // Cell.
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The style is returned without being added to document.Styles in this method; only
            // TableNormal goes through GetOrAdd here.
            return style;
        }

        /// <summary>
        /// Runs the same steps as CreateMediumShading2Accent1, with -4173747 in place of -11566659.
        /// The band color, borders, padding and fonts match exactly, so any change to the shared
        /// layout has to be repeated in all four builders.
        /// </summary>
        private static Style CreateMediumShading2Accent2(DocumentCore document)
        {
            // This builder constructs its style with the same t.afc(945896917) argument as the
            // other three.
            Tables.TableStyle style = new Tables.TableStyle(t.afc(945896917))
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                // Table general.
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                },
                // Paragraph general.
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                }
            };

            // The frame matches the Accent1 builder: a 2.25 single black line on top and bottom,
            // and the same padding values.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);

            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The header row is registered before it is configured, in the same order as in the
            // other builders.
            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // Paragraph.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // -4173747 appears three times in this method: for the header row, the first column
            // and the last column. Changing the accent means changing all three.
            firstRow.CellFormat.BackgroundColor = new Color(-4173747);

            // The total row here also sets black text without assigning Bold.
            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.FontColor = Color.Black;

            // Paragraph.
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            // The total row is framed by a double 0.75 rule on top and a single 2.25 rule at the
            // bottom, the same as in every builder.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The total-row background stays white whatever the accent is.
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The first column uses the same accent as the header row.
            firstColumn.CellFormat.BackgroundColor = new Color(-4173747);

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column's background is also the accent value.
            lastColumn.CellFormat.BackgroundColor = new Color(-4173747);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);

            // Cell.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The odd column bands keep the shared neutral -2565928 shading.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);

            // Cell.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);

            // Cell.
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);

            // The top-left corner gets white text, while the top-right corner sets no font color.
            topLeftCell.CharacterFormat.FontColor = Color.White;

            // Cell.
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The caller receives a new TableStyle each time this method runs.
            return style;
        }

        /// <summary>
        /// Runs the Accent1 steps with -6571175 as the accent. Everything else, including the band
        /// color -2565928, is unchanged.
        /// </summary>
        private static Style CreateMediumShading2Accent3(DocumentCore document)
        {
            Tables.TableStyle style = new Tables.TableStyle(t.afc(945896917))
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                // Table general.
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                },
                // Paragraph general.
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                }
            };

            // The table frame and default padding are the same as in the other builders.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);

            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // Paragraph.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The first use of -6571175, for the header row. The same value reappears for the
            // first and last columns.
            firstRow.CellFormat.BackgroundColor = new Color(-6571175);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.FontColor = Color.Black;

            // Paragraph.
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // A white total row with black text, as in every builder.
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The first-column accent matches the header row's.
            firstColumn.CellFormat.BackgroundColor = new Color(-6571175);

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last-column accent matches the header row's.
            lastColumn.CellFormat.BackgroundColor = new Color(-6571175);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);

            // Cell.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The odd column bands keep -2565928.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);

            // Cell.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);

            // Cell.
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // The top-right corner clears left, right and inside lines but keeps the 2.25 top and
            // bottom rules.
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);

            topLeftCell.CharacterFormat.FontColor = Color.White;

            // Cell.
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // A new style is returned here, just as in the other three builders.
            return style;
        }

        /// <summary>
        /// Runs the Accent1 steps with -8362846 as the accent. The remaining settings are identical
        /// to the other three builders.
        /// </summary>
        private static Style CreateMediumShading2Accent4(DocumentCore document)
        {
            Tables.TableStyle style = new Tables.TableStyle(t.afc(945896917))
            {
                BaseStyle = (Tables.TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                // Table general.
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                },
                // Paragraph general.
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                }
            };

            // A 2.25 single rule on top and bottom of the table, with the same padding values as
            // the other builders.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);

            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // Paragraph.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The header row uses -8362846. This value is repeated for the first and last columns
            // below.
            firstRow.CellFormat.BackgroundColor = new Color(-8362846);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.FontColor = Color.Black;

            // Paragraph.
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;

            // Cell.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            // The total row has a double 0.75 top rule and a single 2.25 bottom rule.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The total-row background is white, as in every builder.
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);

            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The first column uses the same accent as the header row.
            firstColumn.CellFormat.BackgroundColor = new Color(-8362846);

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);

            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;

            // Cell.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column also uses the accent.
            lastColumn.CellFormat.BackgroundColor = new Color(-8362846);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);

            // Cell.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The odd column bands keep the shared -2565928 shading.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);

            // Cell.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(topRightCell);

            // Cell.
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);

            // Only the top-left corner sets a font color among the two corner formats.
            topLeftCell.CharacterFormat.FontColor = Color.White;

            // Cell.
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The caller receives the finished Accent4 table style.
            return style;
        }
    }
}
