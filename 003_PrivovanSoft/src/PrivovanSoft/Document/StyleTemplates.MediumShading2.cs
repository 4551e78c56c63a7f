/*
 * Builds four table styles for a document, each as a new Tables.TableStyle derived from the
 * document's TableNormal style and returned to the caller as a Style. Every builder follows the
 * same sequence. It first sets table-wide paragraph, banding, border and padding defaults. It then
 * registers conditional formats for the first row, last row, first column, last column, odd banded
 * columns, odd banded rows and the two top corner cells, filling in each format after it is added.
 * The four builders differ only in the fill for the header row, first column and last column, so a
 * change to any other setting usually has to be repeated in all four methods.
 */
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Plain variant: the header row, first column and last column get a Color.Black fill with
        /// white text. Banded rows and banded columns share one light shade, and only top and
        /// bottom outer lines are drawn. The document argument is used only to find the base style.
        /// The new style is not added to any collection here, so the caller decides where it goes.
        /// </summary>
        private static Style MediumShading2(DocumentCore document)
        {
            // The initializer fills the objects that ParagraphFormat and TableFormat already hold
            // rather than replacing them. BaseStyle comes through document.Styles.GetOrAdd, and
            // the explicit cast throws InvalidCastException if that call returns something other
            // than a Tables.TableStyle. A band size of 1 makes each row and each column its own
            // band, so the odd-band shading below alternates one row or column at a time. Every
            // builder in this class passes the same name "NewStyle".
            Tables.TableStyle s = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };

            // Table-level outer lines: only top and bottom get a single black line of width 2.25.
            // Left and right are not set in this method.
            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // Two sides of the default cell padding get 5.4 and the other two get 0, in the order
            // Padding's constructor takes them.
            s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header row format. It is registered with AddOrReplace before its properties are set,
            // and the lines that follow edit the same instance that was passed in.
            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(firstRow);
            // Bold white text here is the header look that the first and last columns reuse below.
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            // Spacing is set explicitly on the header even though the table-wide ParagraphFormat
            // already has SpaceAfter 0 and multiple spacing of 1.0. SpaceBefore is set only here
            // and in the last row, never at table level.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Header edges: top and bottom match the table's 2.25 outer line. The second call
            // turns the side and inner lines off using BorderStyle.Nil, Color.Empty and width 0.
            // The two calls cover disjoint sides, so their order does not matter.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Header fill. This is the value each accent variant replaces with its own packed
            // color.
            firstRow.CellFormat.BackgroundColor = Color.Black;

            // Total row: black, non-bold text on a white fill. A thin double line on top sets it
            // apart from the body, and the same heavy single line the table uses at its bottom
            // closes it.
            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(lastRow);
            // Total row text is black and, unlike the header and both outer columns, never made
            // bold.
            lastRow.CharacterFormat.FontColor = Color.Black;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Top gets BorderStyle.Double at 0.75, a third of the 2.25 width used for the outer
            // lines. Bottom repeats the heavy single line, and the next call switches off the side
            // and inner lines.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Unlike the header and column regions, the total row gets an explicit white fill
            // rather than the dark one.
            lastRow.CellFormat.BackgroundColor = Color.White;

            // First column: bold white text on the dark fill, like the header. Its bottom edge
            // keeps the heavy single line, while top, left, right and inner lines are switched off
            // in one call.
            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.Black;

            // Last column copies the first column's text style and fill but sets no top or bottom
            // border. It only switches off the side and inner lines.
            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = Color.Black;

            // Odd banded columns get the shared shade and lose their side and inner lines. With
            // ColumnBandSize 1, this shades every other column.
            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The same packed value -2565928 fills both banding formats in all four builders, so
            // banded rows and columns share one shade whatever the accent.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            // Odd banded rows set only the fill. Unlike the banded columns, they leave every
            // border as it is.
            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner cell: heavy single top and bottom lines with the other sides off.
            // It sets no fill or text color of its own.
            Tables.TableStyleFormat topRight = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            s.ConditionalFormats.AddOrReplace(topRight);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // Top-left corner cell: the same borders as the top-right one, plus white text. Bold
            // is not set here; only the header row and the two outer columns set it.
            Tables.TableStyleFormat topLeft = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            s.ConditionalFormats.AddOrReplace(topLeft);
            topLeft.CharacterFormat.FontColor = Color.White;
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);


            // Returned as the base Style type. Callers that need table-specific members must cast
            // back to Tables.TableStyle.
            return s;
        }

        /// <summary>
        /// Accent1 variant: identical to MediumShading2 in every setting, except that the header
        /// row, first column and last column use the packed color -11566659 as fill instead of
        /// Color.Black. Banding, borders, text colors and spacing match the plain variant.
        /// </summary>
        private static Style MediumShading2Accent1(DocumentCore document)
        {
            // Same construction as the plain variant: TableNormal base, zero space after, multiple
            // spacing of 1.0, one-row and one-column bands, and no left indent.
            Tables.TableStyle s = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };

            // The outer lines stay Color.Black even with a colored header, so the header's heavy
            // top edge matches the table's top edge in color.
            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header format set up in the same order as before: added to ConditionalFormats first,
            // then filled in.
            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The accent fill. The same value appears again for the first and last columns below,
            // so changing the accent means editing three lines in this method.
            firstRow.CellFormat.BackgroundColor = new Color(-11566659);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.FontColor = Color.Black;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Total row borders are not accented: the double top and heavy bottom lines stay
            // Color.Black, and the fill stays white.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Second use of the Accent1 value, matching the header fill.
            firstColumn.CellFormat.BackgroundColor = new Color(-11566659);

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Third use of the Accent1 value, so both outer columns and the header share one fill.
            lastColumn.CellFormat.BackgroundColor = new Color(-11566659);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The banding shade is not tied to the accent; it is the same value used in every
            // builder.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat topRight = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            s.ConditionalFormats.AddOrReplace(topRight);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            // Both corner formats are unchanged from the plain variant and carry no fill.
            Tables.TableStyleFormat topLeft = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            s.ConditionalFormats.AddOrReplace(topLeft);
            topLeft.CharacterFormat.FontColor = Color.White;
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);


            // Returned without being added to the document, like the other builders.
            return s;
        }

        /// <summary>
        /// Accent2 variant: the plain layout with -4173747 as the fill for the header row, first
        /// column and last column. Every other value matches MediumShading2.
        /// </summary>
        private static Style MediumShading2Accent2(DocumentCore document)
        {
            // Construction, base style and banding sizes match the other builders exactly.
            Tables.TableStyle s = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };

            // Table-wide top and bottom lines and cell padding, unchanged across variants.
            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent2 fill for the header, repeated below for both outer columns.
            firstRow.CellFormat.BackgroundColor = new Color(-4173747);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.FontColor = Color.Black;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // The total row's double line and heavy bottom are independent of the accent and match
            // every other builder.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Same Accent2 value as the header fill.
            firstColumn.CellFormat.BackgroundColor = new Color(-4173747);

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Third use of the Accent2 value.
            lastColumn.CellFormat.BackgroundColor = new Color(-4173747);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Shared banding shade, the same packed value as in the other variants.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Banded rows again get only a fill, with no border changes.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat topRight = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            s.ConditionalFormats.AddOrReplace(topRight);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat topLeft = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            s.ConditionalFormats.AddOrReplace(topLeft);
            topLeft.CharacterFormat.FontColor = Color.White;
            // Corner borders repeat the header's top and bottom lines, so the corner does not
            // break the header's outline.
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);


            // Returned to the caller unattached.
            return s;
        }

        /// <summary>
        /// Accent3 variant: the plain layout with -6571175 filling the header row, first column and
        /// last column. All other settings match the other three builders.
        /// </summary>
        private static Style MediumShading2Accent3(DocumentCore document)
        {
            // Same base style, paragraph defaults and one-row, one-column banding as the other
            // variants.
            Tables.TableStyle s = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };

            // Outer lines and padding as in every builder; only the accent fills below differ.
            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent3 fill for the header row. The same value follows for both outer columns.
            firstRow.CellFormat.BackgroundColor = new Color(-6571175);

            Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.FontColor = Color.Black;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Total row borders: a thin black double top and a heavy black single bottom, as in
            // the other variants.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.FontColor = Color.White;
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Second use of the Accent3 value.
            firstColumn.CellFormat.BackgroundColor = new Color(-6571175);

            Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.FontColor = Color.White;
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Third use of the Accent3 value, on the last column.
            lastColumn.CellFormat.BackgroundColor = new Color(-6571175);

            Tables.TableStyleFormat oddBandedColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Banded columns use the common shade and drop their side and inner lines.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat oddBandedRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(oddBandedRows);
            // Banded rows share that shade and set no borders.
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

            Tables.TableStyleFormat topRight = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
            s.ConditionalFormats.AddOrReplace(topRight);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topRight.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);

            Tables.TableStyleFormat topLeft = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
            s.ConditionalFormats.AddOrReplace(topLeft);
            topLeft.CharacterFormat.FontColor = Color.White;
            // White text in the top-left corner cell without bold, as in every variant.
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            topLeft.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);


            // Returned as Style, like the other three builders.
            return s;
        }
    }
}
