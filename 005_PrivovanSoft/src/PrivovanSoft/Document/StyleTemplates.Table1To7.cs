/*
 * Builds seven ready-made table styles, each a new TableStyle named through
 * StyleTemplateType.GetStyleName() and based on the document's TableNormal style. Every style gets
 * the same body spacing and band sizes, then six conditional formats: first row, last row, first
 * column, last column, odd banded columns and odd banded rows. Tables 1 and 2 draw only top and
 * bottom rules in one color, clear the other edges with Nil borders and fill odd bands with a
 * tint. Tables 3 through 7 draw an outside border, fill the header row behind white bold text, put
 * a double line above the last row and outline odd-band cells. The only thing each builder reads
 * from the DocumentCore is the base style, and it returns the new style without registering it
 * anywhere.
 */
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        //----------------------[ TABLE ]----------------------
        private static Style GetTable1(DocumentCore dc)
        {
            // Object initializer sets the whole-table defaults in one expression. The base comes
            // from dc.Styles.GetOrAdd, so building this style can itself add TableNormal to the
            // document's style collection. The explicit cast throws InvalidCastException if the
            // style handed back is not a TableStyle. SpaceAfter 0 with LineSpacing 1.0 under the
            // Multiple rule gives single-spaced cell paragraphs with no gap after them, overriding
            // whatever the base supplies. A band size of 1 makes each band one row or column wide,
            // so odd and even bands alternate one line at a time; a size of 2 would shade pairs.
            PrivovanSoft.Document.Tables.TableStyle table1 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table1.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = new Color(-13532005),
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // Only the Top and Bottom flags are passed, so the table-level border has no left,
            // right or inside lines. The same color value is reused below for the header and
            // footer rules, so changing the accent means editing all three calls.
            table1.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-11817786),
                1, 0);
            // The two 5.4 values and the two zeros are split across the four sides by the Padding
            // constructor's parameter order. Every cell of a table using this style starts from
            // this padding.
            table1.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            // The conditional format is created with its FormatType fixed at construction and
            // registered before its properties are filled in. Each later block follows the same
            // create, register and then configure order.
            table1.ConditionalFormats.AddOrReplace(firstRow);
            // Header text is bold, and the paragraph settings below repeat the table-level spacing
            // so the header row does not pick up different spacing elsewhere.
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Draws the header row's top and bottom edges with the same single line and color as
            // the table border.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-11817786),
                1, 0);
            // Nil with Color.Empty and zeros clears the left, right and inside edges for header
            // cells. Because this call and the previous one name disjoint edge flags, their order
            // does not matter; if a flag appeared in both, the later call would decide that edge.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            // The footer format mirrors the header format exactly: bold text, zero spacing,
            // single-multiple line spacing and rules only on top and bottom.
            table1.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Same line style, color and numbers as the header's rules, so the footer is framed
            // like the header.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-11817786),
                1, 0);
            // Clears the footer's side and inside edges, again on flags disjoint from the previous
            // call.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            // First and last columns only change weight; their borders and fills come from the
            // table-level format and any other conditional format that applies.
            table1.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table1.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            // Odd banded columns get the same treatment as odd banded rows below. No even-band
            // format is added, so even bands show only the table-level formatting.
            table1.ConditionalFormats.AddOrReplace(oddBandedColumn);
            // Removes vertical and inside lines so the shaded columns read as solid stripes rather
            // than boxed cells.
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);
            // Band fill; the value is shared with the odd banded rows so rows and columns shade
            // identically.
            oddBandedColumn.CellFormat.BackgroundColor = new Color(-2954511);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            // Odd banded rows, with the band size of 1 set above, shade every other row.
            table1.ConditionalFormats.AddOrReplace(oddBandedRow);
            // Same Nil clearing as the column bands, split over two lines but with the identical
            // four flags.
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);
            // Same fill value as the column band so both band kinds match.
            oddBandedRow.CellFormat.BackgroundColor = new Color(-2954511);

            // Returned as the base Style type; a caller needing the table-specific members must
            // cast back to TableStyle.
            return table1;
        }

        /// <summary>
        /// Builds the Table2 style with the same structure as GetTable1: a table-level font color,
        /// top and bottom rules only, Nil side and inside edges on the header and footer, bold
        /// first and last columns, and tinted odd bands. Only the style name and three color values
        /// differ: one for text, one for every rule, and one for both band fills.
        /// </summary>
        private static Style GetTable2(DocumentCore dc)
        {
            // Initializer identical to Table1 apart from the name and the font color; the
            // TableNormal base is looked up through the same GetOrAdd call and cast.
            PrivovanSoft.Document.Tables.TableStyle table2 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table2.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = new Color(-1872886),
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // This color value recurs in the header and footer rules; keeping all three in step
            // keeps the rules matching.
            table2.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-551354),
                1, 0);
            // Same cell padding as every other style in this class.
            table2.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            // Header format: bold with zero spacing, as in Table1.
            table2.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Header top and bottom rules in the table's accent color.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-551354),
                1, 0);
            // Clears the remaining header edges; disjoint from the flags in the previous call.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            // Footer format mirrors the header, including the two border calls that follow.
            table2.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-551354),
                1, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            // First column is bold only.
            table2.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table2.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            // Odd banded columns: edges cleared, then a fill.
            table2.ConditionalFormats.AddOrReplace(oddBandedColumn);
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);
            // Band fill for columns; the odd banded rows below use the same value.
            oddBandedColumn.CellFormat.BackgroundColor = new Color(-138032);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            // Odd banded rows with the same Nil clearing as the columns.
            table2.ConditionalFormats.AddOrReplace(oddBandedRow);
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil,
                Color.Empty,
                0, 0);
            // Same fill as the column band.
            oddBandedRow.CellFormat.BackgroundColor = new Color(-138032);

            // Returned unregistered, like every builder here.
            return table2;
        }

        /// <summary>
        /// Builds the Table3 style, the black-and-white member of the outlined family that Tables 4
        /// to 7 copy with an accent color. No table-level font color is set, so body text color
        /// comes from the TableNormal base. The header row is filled black with white bold text,
        /// the footer gets a double top line and single side and bottom lines, and odd band cells
        /// are outlined but not filled.
        /// </summary>
        private static Style GetTable3(DocumentCore dc)
        {
            // Same initializer as Tables 1 and 2 except that CharacterFormat is left out, so no
            // font color is set at table level.
            PrivovanSoft.Document.Tables.TableStyle table3 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table3.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // MultipleBorderTypes.Outside frames the table on all four outer edges, unlike the
            // top-and-bottom rules of Tables 1 and 2; no inside lines are set at table level.
            table3.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                Color.Black,
                1, 0);
            // Same cell padding as the other styles.
            table3.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            // Header format registered before it is configured, in the same order as the other
            // blocks.
            table3.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            // White text set here sits on the black fill set below; changing one without the other
            // can leave header text unreadable.
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Solid header fill; no header borders are set, so none are added by this format.
            firstRow.CellFormat.BackgroundColor = Color.Black;

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            // Footer keeps bold and the same spacing but differs from the header in its borders
            // and has no fill.
            table3.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // A double line on the footer's top edge only, passed 0.75 where the single borders
            // pass 1.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top,
                BorderStyle.Double,
                Color.Black,
                0.75, 0);
            // Single lines on the remaining outer edges of footer cells. The flags here and in the
            // double-line call are disjoint, so the top stays double whichever call runs first.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                Color.Black,
                1, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            // First and last columns are bold only, as in the other styles.
            table3.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table3.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            // Odd banded columns are outlined rather than filled.
            table3.ConditionalFormats.AddOrReplace(oddBandedColumn);
            // Outside on a cell format draws a single black box around each cell in an odd column
            // band.
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                Color.Black,
                1, 0);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            // Odd banded rows use the same outline as the columns.
            table3.ConditionalFormats.AddOrReplace(oddBandedRow);
            // Identical border call to the column band; a cell in both an odd row band and an odd
            // column band gets the same box from either format.
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                Color.Black,
                1, 0);

            // Returned unregistered, like the others.
            return table3;
        }

        /// <summary>
        /// Builds the Table4 style with the same layout as Table3, replacing Color.Black with one
        /// accent color value in every place Table3 uses black. That value is used for the outside
        /// table border, the header fill, both footer border calls and both odd-band outlines. The
        /// header text stays Color.White.
        /// </summary>
        private static Style GetTable4(DocumentCore dc)
        {
            // Same initializer as Table3, with no table-level font color.
            PrivovanSoft.Document.Tables.TableStyle table4 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table4.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // Outside frame in the accent color; the same value appears in six more calls below.
            table4.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-11566659),
                1, 0);
            // Same cell padding as every other style.
            table4.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            // Header: bold white text over an accent fill.
            table4.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Header fill uses the same value as the table border, so the header blends into the
            // frame.
            firstRow.CellFormat.BackgroundColor = new Color(-11566659);

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            table4.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Double top line on the footer at 0.75 in the accent color, followed by single lines
            // on the other edges.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top,
                BorderStyle.Double,
                new Color(-11566659),
                0.75, 0);
            // Disjoint from the double-line call, so the two calls can be reordered without
            // changing any edge.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-11566659),
                1, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            table4.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table4.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            table4.ConditionalFormats.AddOrReplace(oddBandedColumn);
            // Odd banded columns are outlined in the accent color, with no fill.
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-11566659),
                1, 0);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            table4.ConditionalFormats.AddOrReplace(oddBandedRow);
            // Odd banded rows carry the same outline as the columns.
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-11566659),
                1, 0);

            // Returned unregistered.
            return table4;
        }

        /// <summary>
        /// Builds the Table5 style, identical to Table4 except for its name and a different single
        /// accent value used for the frame, header fill, footer borders and band outlines.
        /// </summary>
        private static Style GetTable5(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle table5 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table5.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // Accent color for the outside frame; it is repeated in the header fill and in every
            // border call below.
            table5.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-4173747),
                1, 0);
            table5.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            table5.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Header fill in the accent color behind the white bold text set above.
            firstRow.CellFormat.BackgroundColor = new Color(-4173747);

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            table5.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Footer double top line at 0.75; the single-line call below covers the other three
            // edges.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top,
                BorderStyle.Double,
                new Color(-4173747),
                0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-4173747),
                1, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            table5.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table5.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            table5.ConditionalFormats.AddOrReplace(oddBandedColumn);
            // Odd column bands outlined with the accent color; the odd row band below uses the
            // identical call.
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-4173747),
                1, 0);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            table5.ConditionalFormats.AddOrReplace(oddBandedRow);
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-4173747),
                1, 0);

            // Returned unregistered.
            return table5;
        }

        /// <summary>
        /// Builds the Table6 style, identical to Table4 except for its name and one further accent
        /// value applied everywhere Table4 uses its accent.
        /// </summary>
        private static Style GetTable6(DocumentCore dc)
        {
            PrivovanSoft.Document.Tables.TableStyle table6 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table6.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // Accent color for the frame, also used for the header fill and all later borders.
            table6.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-6571175),
                1, 0);
            table6.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            table6.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Accent header fill behind white bold text.
            firstRow.CellFormat.BackgroundColor = new Color(-6571175);

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            table6.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Footer double top line at 0.75, then single left, right and bottom lines in the next
            // call.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top,
                BorderStyle.Double,
                new Color(-6571175),
                0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-6571175),
                1, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            table6.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table6.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            table6.ConditionalFormats.AddOrReplace(oddBandedColumn);
            // Odd column band outline in the accent color, matched by the row band below.
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-6571175),
                1, 0);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            table6.ConditionalFormats.AddOrReplace(oddBandedRow);
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-6571175),
                1, 0);

            // Returned unregistered.
            return table6;
        }

        /// <summary>
        /// Builds the Table7 style, the last of the outlined family, identical to Table4 except for
        /// its name and its own accent value used in the frame, header fill, footer borders and
        /// band outlines.
        /// </summary>
        private static Style GetTable7(DocumentCore dc)
        {
            // Same initializer shape as Tables 3 to 6, based on TableNormal through the same
            // GetOrAdd call and cast.
            PrivovanSoft.Document.Tables.TableStyle table7 = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.Table7.GetStyleName())
            {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };
            // Accent value for the outside frame; the header fill and all six later border calls
            // reuse it.
            table7.TableFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-8362846),
                1, 0);
            table7.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0), new double?(5.4), new double?(0));

            //----------------------[ First ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            table7.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1.0;
            // Header fill in the accent color under white bold text.
            firstRow.CellFormat.BackgroundColor = new Color(-8362846);

            //----------------------[ Last ROW ]----------------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            table7.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1.0;
            // Double top line on the footer at 0.75; the next call sets the other footer edges and
            // touches none of the same flags.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top,
                BorderStyle.Double,
                new Color(-8362846),
                0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
                BorderStyle.Single,
                new Color(-8362846),
                1, 0);

            //----------------------[ First COLUMN ]--------------
            PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            table7.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            //----------------------[ Last COLUMN ]---------------
            PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            table7.ConditionalFormats.AddOrReplace(lastColumn);
            // Last column is bold only, the same as the first column.
            lastColumn.CharacterFormat.Bold = true;

            //----------------------[ Odd BANDED COLUMN ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            table7.ConditionalFormats.AddOrReplace(oddBandedColumn);
            // Odd column band cells are boxed in the accent color with no fill.
            oddBandedColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-8362846),
                1, 0);

            //-----------------------[ Odd BANDED ROW ]------
            PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            table7.ConditionalFormats.AddOrReplace(oddBandedRow);
            // Odd row band cells get the same box as the column bands.
            oddBandedRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Outside,
                BorderStyle.Single,
                new Color(-8362846),
                1, 0);

            // Returned as a Style without being added to dc.Styles.
            return table7;
        }
    }
}
