/*
 * Builds four table styles for a DocumentCore, one per method, each with the same layout and
 * differing only in the Color values it passes. Each method creates a TableStyle based on the
 * document's TableNormal style and gives it white body text, single line spacing, band sizes of
 * one and a body background color. It then creates six conditional formats: first row, last row,
 * first column, last column, odd banded columns and odd banded rows. Each format is passed to
 * ConditionalFormats.Z right after it is constructed and is then configured. The edge rows and
 * columns get one white single border on the side facing the body and Nil on every other side,
 * while both banding formats set Nil on all sides.
 */
using System;
using System.Linq;
namespace PrivovanSoft.Document
{
    internal static partial class TableStyleFactory
    {
        /// <summary>
        /// Declared to return Style, though the object built and returned is a Tables.TableStyle,
        /// so callers need a cast to reach table-specific settings. The colors used here are
        /// -11566659 for the body, -14401696 for the last row, and -13213807, which is shared by
        /// both edge columns and both banding formats.
        /// </summary>
        static Style CreateBlueTableStyle(DocumentCore dc)
        {
            // All four methods pass the same StringTable.Z key to this constructor. The cast
            // throws InvalidCastException if GetOrAdd returns a style that is not a
            // Tables.TableStyle. LineSpacing 1 under the Multiple rule means one times the normal
            // line height, and with SpaceAfter 0 lines in cells stack without extra gaps. A band
            // size of 1 makes each band one row or one column wide, so banding alternates every
            // row and column rather than every pair. DefaultCellPadding is 5.40 on two sides and 0
            // on the other two.
            var tableBlue = new Tables.TableStyle(StringTable.Z(-1806926035))
            {                
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White},
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1                    
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.40, 0, 5.40, 0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-11566659)
                }
            };

            // Header-row format. In this method and the three below, the formats are created in
            // the same order: first row, last row, first column, last column, odd columns, odd
            // rows.
            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            // The format is passed to ConditionalFormats.Z before any of its properties are set,
            // and the lines that follow change this same object.
            tableBlue.ConditionalFormats.Z(firstRow);

            // Only this format sets Bold, so header text is bold and white, while the last row and
            // the edge columns keep the body's font settings.
            firstRow.CharacterFormat.Bold = true;
            // A white single line of width 2.25 on the bottom edge separates the header from the
            // body.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0);
            // This set of flags names every side except Bottom, so the line set above is not among
            // the sides it clears. Nil with Color.Empty and zero width removes the outer borders
            // and the inside horizontal and vertical lines for header cells.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top | 
                MultipleBorderTypes.Right |                 
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The header fill is the fixed Color.Black in all four variants, so header rows look
            // the same whichever style is chosen.
            firstRow.CellFormat.BackgroundColor = Color.Black;        

            // Footer-row format, which mirrors the header: one white line on the side that faces
            // the body.
            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableBlue.ConditionalFormats.Z(lastRow);
            // The white line goes on Top here because the last row sits below the body.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0);
            // This set of flags leaves out Top, so it clears the other outer sides and the inside
            // lines without touching the line set just above.
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The last row gets its own fill, -14401696, which differs from both the body color
            // and the shared banding color.
            lastRow.CellFormat.BackgroundColor = new Color(-14401696);

            // First-column format. Its single white line is on the Right, next to the body
            // columns.
            var firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableBlue.ConditionalFormats.Z(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0);
            // Clears every side except Right, using the same Nil, Color.Empty and zero-width
            // arguments as the other formats.
            firstColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Bottom |     
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The first column, last column, odd columns and odd rows all use -13213807, so an
            // edge-column cell and a banded cell get the same fill.
            firstColumn.CellFormat.BackgroundColor = new Color(-13213807);

            // Last-column format. It mirrors the first column, with the white line on the Left,
            // the side facing the body.
            var lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableBlue.ConditionalFormats.Z(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0);
            // Leaves Left out of this set, so the line set above stays.
            lastColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-13213807);

            // Odd banded columns have no white line of their own. All six border types are set to
            // Nil, and the format only changes the fill.
            var oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableBlue.ConditionalFormats.Z(oddColumns);            
            oddColumns.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // With ColumnBandSize 1, alternate columns take this fill and the rest keep the body
            // color -11566659.
            oddColumns.CellFormat.BackgroundColor = new Color(-13213807);

            // Odd banded rows follow the same pattern as the odd columns, with Nil on all six
            // border types and one fill color.
            var oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableBlue.ConditionalFormats.Z(oddRows);
            oddRows.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // With RowBandSize 1, alternate body rows take -13213807 and the others show the body
            // fill -11566659.
            oddRows.CellFormat.BackgroundColor = new Color(-13213807);

            // The returned style carries the six conditional formats configured above.
            return tableBlue;
        }
        /// <summary>
        /// Same steps and border settings as the method above. The colors are -4173747 for the
        /// body, -10345437 for the last row, and -7064012 shared by both edge columns and both
        /// banding formats.
        /// </summary>
        static Style CreateRedTableStyle(DocumentCore dc)
        {
            // The initializer matches the other methods in every setting except the CellFormat
            // background color.
            var tableRed = new Tables.TableStyle(StringTable.Z(-1806926035))
            {                
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White},
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.40, 0, 5.40, 0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-4173747)
                }
            };

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            // As in the other methods, the format is passed to ConditionalFormats.Z first and then
            // configured through the same reference.
            tableRed.ConditionalFormats.Z(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0);
            // Clears every side but Bottom, so the white separator under the header stays.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top | 
                MultipleBorderTypes.Right |                 
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // Fixed black header fill, the same as in the other variants.
            firstRow.CellFormat.BackgroundColor = Color.Black;        

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableRed.ConditionalFormats.Z(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // Footer fill for this variant. It is not the same value as the banding color
            // -7064012.
            lastRow.CellFormat.BackgroundColor = new Color(-10345437);

            var firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableRed.ConditionalFormats.Z(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Bottom |     
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // This value is repeated for the last column and both banding formats below, so all
            // four share one fill.
            firstColumn.CellFormat.BackgroundColor = new Color(-7064012);

            var lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableRed.ConditionalFormats.Z(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0);
            lastColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-7064012);

            // Border-free banding, and the band width of 1 comes from ColumnBandSize in the
            // initializer.
            var oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tableRed.ConditionalFormats.Z(oddColumns);            
            oddColumns.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            oddColumns.CellFormat.BackgroundColor = new Color(-7064012);

            var oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableRed.ConditionalFormats.Z(oddRows);
            // Nil on every border type, so banded rows are set apart only by their fill color.
            oddRows.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            oddRows.CellFormat.BackgroundColor = new Color(-7064012);

            // Returns the TableStyle typed as Style.
            return tableRed;
        }
        /// <summary>
        /// Same steps and border settings as the methods above. The colors are -6571175 for the
        /// body, -11640536 for the last row, and -9006532 shared by both edge columns and both
        /// banding formats.
        /// </summary>
        static Style CreateGreenTableStyle2(DocumentCore dc)
        {
            // The initializer matches the other methods except for the CellFormat background
            // color.
            var tableGreen = new Tables.TableStyle(StringTable.Z(-1806926035))
            {                
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White},
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.40, 0, 5.40, 0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-6571175)
                }
            };

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tableGreen.ConditionalFormats.Z(firstRow);

            // Bold is set only on the header format here too.
            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0);
            // Leaves Bottom out of this set, so the header keeps its white separator line.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top | 
                MultipleBorderTypes.Right |                 
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            firstRow.CellFormat.BackgroundColor = Color.Black;        

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tableGreen.ConditionalFormats.Z(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // Footer fill, different from both the body fill and the banding fill.
            lastRow.CellFormat.BackgroundColor = new Color(-11640536);

            var firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tableGreen.ConditionalFormats.Z(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Bottom |     
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The first-column fill is reused for the last column, odd columns and odd rows.
            firstColumn.CellFormat.BackgroundColor = new Color(-9006532);

            var lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tableGreen.ConditionalFormats.Z(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0);
            lastColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-9006532);

            var oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            // Like the other banding formats, this one removes every border and sets only a fill.
            tableGreen.ConditionalFormats.Z(oddColumns);            
            oddColumns.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            oddColumns.CellFormat.BackgroundColor = new Color(-9006532);

            var oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tableGreen.ConditionalFormats.Z(oddRows);
            oddRows.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // Alternate rows take -9006532, and the others keep the body fill -6571175.
            oddRows.CellFormat.BackgroundColor = new Color(-9006532);

            return tableGreen;
        }
        /// <summary>
        /// Same steps and border settings as the methods above. The colors are -8362846 for the
        /// body, -12635823 for the last row, and -10532486 shared by both edge columns and both
        /// banding formats.
        /// </summary>
        static Style CreatePurpleTableStyle(DocumentCore dc)
        {
            // The initializer matches the other methods except for the CellFormat background
            // color.
            var tablePurple = new Tables.TableStyle(StringTable.Z(-1806926035))
            {                
                BaseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.White},
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.40, 0, 5.40, 0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-8362846)
                }
            };

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            tablePurple.ConditionalFormats.Z(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0);
            // Clears every side except Bottom, and Nil with zero width leaves no visible line on
            // those sides.
            firstRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top | 
                MultipleBorderTypes.Right |                 
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            firstRow.CellFormat.BackgroundColor = Color.Black;        

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            tablePurple.ConditionalFormats.Z(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0);
            lastRow.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // The footer has its own fill, and no Bold is set for it.
            lastRow.CellFormat.BackgroundColor = new Color(-12635823);

            var firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            tablePurple.ConditionalFormats.Z(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0);
            firstColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Bottom |     
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // This value is repeated for the last column and both banding formats, so they look
            // alike.
            firstColumn.CellFormat.BackgroundColor = new Color(-10532486);

            var lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            tablePurple.ConditionalFormats.Z(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0);
            lastColumn.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            lastColumn.CellFormat.BackgroundColor = new Color(-10532486);

            var oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            tablePurple.ConditionalFormats.Z(oddColumns);            
            // All six border types are set to Nil, so banded columns differ from the body only by
            // fill.
            oddColumns.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            oddColumns.CellFormat.BackgroundColor = new Color(-10532486);

            var oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            tablePurple.ConditionalFormats.Z(oddRows);
            oddRows.CellFormat.Borders.SetBorders(
                MultipleBorderTypes.Left |
                MultipleBorderTypes.Top |
                MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal |
                MultipleBorderTypes.InsideVertical,
                BorderStyle.Nil, Color.Empty, 0, 0);
            // Alternate rows take -10532486, and the others keep the body fill -8362846.
            oddRows.CellFormat.BackgroundColor = new Color(-10532486);

            // Returns the purple-named variant as a Style.
            return tablePurple;
        }
    }
}
