/*
 * Builds five table styles, one for each accent from 2 to 6, and hands each back to the caller as
 * a Style. Every builder runs the same sequence. It fetches the document's TableNormal style as
 * the base and sets paragraph, band and indent values. It then sets white table borders, cell
 * padding and a table-wide cell background, and attaches six conditional formats: first row, last
 * row, first column, last column, odd banded columns and odd banded rows. The five methods differ
 * only in the style name and three Color values: the whole-table background, the color shared by
 * the four edge formats, and the color shared by the two band formats. The only input they share
 * is the DocumentCore passed in, which each reads for the base style.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

/// <summary>
/// Contains templates which can be implemented to the document.
/// </summary>
/// 
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region GridTabel3_Accent2
        /// <summary>
        /// Creates a new style object on every call, and the method does not store it anywhere, so
        /// registering the result is up to the caller. The document argument is used only for the
        /// base-style lookup in the initializer. A null document makes that lookup throw a
        /// NullReferenceException.
        /// </summary>
        static Style GridTable3_Accent2(DocumentCore document)
        {
            // The nested initializers ParagraphFormat = { ... } and TableFormat = { ... } have no
            // new, so C# assigns into the objects those getters already return instead of
            // replacing them. If either getter returned null, construction would throw. The cast
            // on BaseStyle throws InvalidCastException if the style returned for TableNormal is
            // not a TableStyle. Row and column band sizes of 1 make every band one row or one
            // column wide.
            TableStyle GridTable3_Accent2 = new TableStyle("Grid Table 3 Accent 2")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            //Table
            GridTable3_Accent2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            //inside
            GridTable3_Accent2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            // Only the first and third Padding arguments are non-zero (5.4 each), so two opposite
            // sides of every cell get padding and the other two get none. Together with the white
            // outside border of width 1 and the inside border of width 0.75 set just above, this
            // forms the table-wide layout that the conditional formats below refine.
            GridTable3_Accent2.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Table-wide cell background. This is one of the three Color values that change
            // between the accent methods. The edge formats and the band formats below each set
            // their own, different value.
            GridTable3_Accent2.CellFormat.BackgroundColor = new Color(-1059886);


            // The four edge formats (first row, last row, first column, last column) share the
            // same character settings: bold, not italic, white text. Italic is set to false
            // explicitly rather than left unset, so each edge format carries its own value for it.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            GridTable3_Accent2.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            //borders
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // The bottom side of the header row gets width 3, against width 1 on its other sides,
            // which gives a heavier line between the header and the body. The three SetBorders
            // calls on this format name sides that do not overlap, so each side is set by exactly
            // one call.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            // BorderStyle.Nil together with Color.Empty and width 0 is how this file marks a side
            // as having no border, as opposed to leaving it unset. Here it covers the horizontal
            // lines inside the header row.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // All four edge formats in this method use this same Color value, so changing the edge
            // color means changing it in four places.
            firstRow.CellFormat.BackgroundColor = new Color(-4173747);


            // Mirrors the first-row format. Left, Right, Bottom and InsideVertical get width 1,
            // and the width-3 line moves to Top, the side that faces the body rows above it.
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            GridTable3_Accent2.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            //borders
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(-4173747);

            // First column: width 1 on its Left side and width 3 on its Right side, so the heavy
            // line separates it from the body. Top and Bottom are not set by this format, and its
            // inside lines are set to Nil.
            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            GridTable3_Accent2.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            //borders
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(-4173747);

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            GridTable3_Accent2.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            //borders
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            // The last column puts its width-3 line on Left, facing the body. Unlike the first
            // column, every other side, including its outer Top, Right and Bottom, is set to Nil.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-4173747);

            // Band formats carry no character settings, only borders and a background. Only odd
            // bands get a format, because this method adds no even-band format. Even rows and
            // columns therefore get only the table-wide settings of this style.
            TableStyleFormat OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            GridTable3_Accent2.ConditionalFormats.AddOrReplace(OddBandedColumns);
            //borders
            //outside
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            // Odd column bands keep a white outline of width 1 but set every inside line to Nil.
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            OddBandedColumns.CellFormat.BackgroundColor = new Color(-2119770);

            // Odd row bands list all six sides one by one instead of using Outside and Inside, and
            // set each to single white at width 1. Unlike the column bands, they keep their inside
            // lines.
            TableStyleFormat OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            GridTable3_Accent2.ConditionalFormats.AddOrReplace(OddBandedRows);
            OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                                          MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // Same Color value as the odd column band, so a cell that lies in both an odd row band
            // and an odd column band gets the same background from either format.
            OddBandedRows.CellFormat.BackgroundColor = new Color(-2119770);



            // The TableStyle is returned through the Style return type, so a caller that needs its
            // table members has to cast it back.
            return GridTable3_Accent2;
        }
        #endregion

        #region GridTabel3_Accent3
        /// <summary>
        /// Same construction as GridTable3_Accent2, line for line. Only the name string and the
        /// three Color values differ. A change to borders, padding, band sizes or character
        /// settings has to be repeated in all five methods to keep the accents alike.
        /// </summary>
        static Style GridTable3_Accent3(DocumentCore document)
        {
            // Apart from its colors, the name is the only thing that sets this style apart from
            // the other four, and it differs from them only in the accent number.
            TableStyle GridTable3_Accent3 = new TableStyle("Grid Table 3 Accent 3")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            //Table
            GridTable3_Accent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            //inside
            GridTable3_Accent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            GridTable3_Accent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // This accent's three Color values are this whole-table background, the edge color
            // used by the four edge formats, and the band color used by both band formats.
            GridTable3_Accent3.CellFormat.BackgroundColor = new Color(-1642795);


            // Conditional formats are added in a fixed sequence: first row, last row, first
            // column, last column, odd banded columns, odd banded rows. No format type is passed
            // to AddOrReplace twice within one method.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Each format is passed to AddOrReplace before its properties are set. The settings
            // that follow are made on the same local object that was passed in.
            GridTable3_Accent3.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            //borders
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // As in every accent, the header row's bottom line is three times the width of its
            // other lines (3 against 1).
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            firstRow.CellFormat.BackgroundColor = new Color(-6571175);


            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            GridTable3_Accent3.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            //borders
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // In the last row the width-3 line is on Top, the side it shares with the body rows
            // above it.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(-6571175);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            GridTable3_Accent3.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            //borders
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(-6571175);

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            GridTable3_Accent3.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            //borders
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            // This call clears five sides at once, while the first column clears only its inside
            // lines and leaves Top and Bottom unset.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-6571175);

            TableStyleFormat OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            GridTable3_Accent3.ConditionalFormats.AddOrReplace(OddBandedColumns);
            //borders
            //outside
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Band color for this accent, repeated for the odd banded rows below.
            OddBandedColumns.CellFormat.BackgroundColor = new Color(-3285588);

            TableStyleFormat OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            GridTable3_Accent3.ConditionalFormats.AddOrReplace(OddBandedRows);
            OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                                          MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            OddBandedRows.CellFormat.BackgroundColor = new Color(-3285588);



            // Returned without being added to the document's style collection by this method.
            return GridTable3_Accent3;
        }
        #endregion

        #region GridTabel3_Accent4
        /// <summary>
        /// Same layout as the other accent builders. Only the name and the three Color values
        /// belong to this accent.
        /// </summary>
        static Style GridTable3_Accent4(DocumentCore document)
        {
            TableStyle GridTable3_Accent4 = new TableStyle("Grid Table 3 Accent 4")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            //Table
            GridTable3_Accent4.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            //inside
            GridTable3_Accent4.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            GridTable3_Accent4.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Whole-table background for this accent. The edge color and the band color follow
            // further down.
            GridTable3_Accent4.CellFormat.BackgroundColor = new Color(-2107160);


            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            GridTable3_Accent4.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            //borders
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Edge color, repeated in the last-row, first-column and last-column formats of this
            // method.
            firstRow.CellFormat.BackgroundColor = new Color(-8362846);


            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            GridTable3_Accent4.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            //borders
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(-8362846);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            GridTable3_Accent4.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            //borders
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            // The heavy width-3 line sits on Right here and on Left in the last column, so both
            // heavy lines face inward toward the body.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(-8362846);

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            GridTable3_Accent4.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            //borders
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-8362846);

            TableStyleFormat OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            GridTable3_Accent4.ConditionalFormats.AddOrReplace(OddBandedColumns);
            //borders
            //outside
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Band color for this accent, shared by the odd banded rows format.
            OddBandedColumns.CellFormat.BackgroundColor = new Color(-4214320);

            TableStyleFormat OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            GridTable3_Accent4.ConditionalFormats.AddOrReplace(OddBandedRows);
            OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                                          MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            OddBandedRows.CellFormat.BackgroundColor = new Color(-4214320);



            // Ends with the same return as the other builders. The caller receives a new,
            // independent style on each call.
            return GridTable3_Accent4;
        }
        #endregion

        #region GridTabel3_Accent5
        /// <summary>
        /// Builder for accent 5. Its structure matches the other four, and it differs only in the
        /// name and three Color values.
        /// </summary>
        static Style GridTable3_Accent5(DocumentCore document)
        {
            TableStyle GridTable3_Accent5 = new TableStyle("Grid Table 3 Accent 5")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            //Table
            GridTable3_Accent5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            //inside
            GridTable3_Accent5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            GridTable3_Accent5.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Whole-table background for accent 5.
            GridTable3_Accent5.CellFormat.BackgroundColor = new Color(-2954511);


            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            GridTable3_Accent5.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            //borders
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Edge color for accent 5, shared by the first and last row and the first and last
            // column.
            firstRow.CellFormat.BackgroundColor = new Color(-11817786);


            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            GridTable3_Accent5.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            //borders
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // Width 3 on the top of the last row, matching the width-3 bottom of the first row
            // above.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(-11817786);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            GridTable3_Accent5.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            //borders
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(-11817786);

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            GridTable3_Accent5.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            //borders
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-11817786);

            TableStyleFormat OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            GridTable3_Accent5.ConditionalFormats.AddOrReplace(OddBandedColumns);
            //borders
            //outside
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Band color for accent 5, used again for the odd banded rows.
            OddBandedColumns.CellFormat.BackgroundColor = new Color(-5909022);

            TableStyleFormat OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            GridTable3_Accent5.ConditionalFormats.AddOrReplace(OddBandedRows);
            OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                                          MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            OddBandedRows.CellFormat.BackgroundColor = new Color(-5909022);



            // Returns the accent-5 style as a Style.
            return GridTable3_Accent5;
        }
        #endregion

        #region GridTabel3_Accent6
        /// <summary>
        /// Builder for accent 6, the last of the five. It is identical in layout to the others and
        /// differs only in the name and three Color values.
        /// </summary>
        static Style GridTable3_Accent6(DocumentCore document)
        {
            TableStyle GridTable3_Accent6 = new TableStyle("Grid Table 3 Accent 6")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };

            //Table
            GridTable3_Accent6.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            //inside
            GridTable3_Accent6.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            GridTable3_Accent6.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Whole-table background for accent 6.
            GridTable3_Accent6.CellFormat.BackgroundColor = new Color(-138032);


            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            GridTable3_Accent6.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.Italic = false;
            firstRow.CharacterFormat.FontColor = Color.White;
            //borders
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            // Edge color for accent 6, repeated in the other three edge formats.
            firstRow.CellFormat.BackgroundColor = new Color(-551354);


            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            GridTable3_Accent6.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.Italic = false;
            lastRow.CharacterFormat.FontColor = Color.White;
            //borders
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            lastRow.CellFormat.BackgroundColor = new Color(-551354);

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            GridTable3_Accent6.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;
            firstColumn.CharacterFormat.Italic = false;
            firstColumn.CharacterFormat.FontColor = Color.White;
            //borders
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            firstColumn.CellFormat.BackgroundColor = new Color(-551354);

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            GridTable3_Accent6.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;
            lastColumn.CharacterFormat.Italic = false;
            lastColumn.CharacterFormat.FontColor = Color.White;
            //borders
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            // As in every accent, the last column sets its Top, Right, Bottom and inside lines to
            // Nil and keeps only its width-3 Left line.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-551354);

            TableStyleFormat OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            GridTable3_Accent6.ConditionalFormats.AddOrReplace(OddBandedColumns);
            //borders
            //outside
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            // Band color for accent 6, shared with the odd banded rows format below.
            OddBandedColumns.CellFormat.BackgroundColor = new Color(-275806);

            TableStyleFormat OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            GridTable3_Accent6.ConditionalFormats.AddOrReplace(OddBandedRows);
            OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                                          MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            OddBandedRows.CellFormat.BackgroundColor = new Color(-275806);



            // Returns the accent-6 style. Like the other builders, it leaves any registration of
            // the style to the caller.
            return GridTable3_Accent6;
        }
        #endregion
    }
}
