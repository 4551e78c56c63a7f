/*
 * Builds five table styles for a document: four light-grid variants and one medium-shading
 * variant, each returned as a new TableStyle named "NewStyle". Every builder takes the document's
 * TableNormal style as its base, sets shared paragraph and table defaults, and draws the table
 * borders in one colour. It then registers conditional formats with
 * ConditionalFormats.AddOrReplace for the first and last rows and columns and for banded rows and
 * columns. The only document state touched is document.Styles, read through GetOrAdd. The four
 * light-grid builders share one layout and differ only in their colour values.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region Grid
        #region Light

        #region LightGridAccent3
        /// <summary>
        /// Returns a grid style with these traits: every cell edge is a single line of one colour,
        /// header and footer rows and the outer columns are bold, and odd bands get a fill while
        /// even banded rows keep the grid without one. The built style is not added to
        /// document.Styles here; only its base style is taken from there.
        /// </summary>
        private static Style LightGridAccent3(DocumentCore document)
        {
            // Every builder in this file uses the same name, "NewStyle", so the name alone does
            // not tell the styles apart. SpaceAfter 0 with a multiple spacing of 1 gives
            // single-spaced cell text with no gap after paragraphs. Band sizes of 1 make each band
            // one row or one column wide, so the banded formats alternate on every row and column.
            TableStyle lightGridAccent3 = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // All six edges are drawn single with width 1 and spacing 0: the four outer edges and
            // both inside directions. Without any conditional format, the table is therefore a
            // full grid. The same colour value is passed to every border call in this method, so a
            // colour change has to touch each call.
            lightGridAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0);

            // Two of the four padding values are 5.4 and two are 0, in the first and third
            // positions. Cells therefore get space on one pair of opposite sides only.
            lightGridAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Each conditional format follows the same steps: it is created with its type,
            // registered through AddOrReplace, and only then filled in through the builder's own
            // reference.
            TableStyleFormat lightGridAccent3FirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstRow);
            lightGridAccent3FirstRow.CharacterFormat.Bold = true;
            // SpaceBefore is set here as well as SpaceAfter, although the table-level paragraph
            // format sets only SpaceAfter. The header row therefore states both gaps as 0, along
            // with single multiple spacing.
            lightGridAccent3FirstRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacing = 1;
            // The header keeps single width-1 lines on the left, top and right and between
            // columns, matching the table grid on those sides.
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0.0);
            // The line under the header is 2.25 wide, more than twice the width 1 used elsewhere,
            // which sets the header apart from the body.
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 2.25, 0.0);
            // InsideHorizontal is set explicitly to Nil with Color.Empty and zero width instead of
            // being left unset. The header row thus names no line of its own between rows inside
            // it.
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The last row mirrors the header's paragraph settings and bold text. Its boundary is
            // marked by a double line on top instead of a heavy line below.
            TableStyleFormat lightGridAccent3LastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastRow);
            lightGridAccent3LastRow.CharacterFormat.Bold = true;
            lightGridAccent3LastRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacing = 1;
            // The top edge is a double line of width 0.75, thinner per stroke than the width-1
            // grid lines used on the row's other edges.
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6571175), 0.75, 0.0);
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0.0);
            // As in the header, the inside horizontal line is cleared explicitly rather than
            // inherited.
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The first column only turns bold. It sets no borders or fill, so its cells keep
            // whatever the table and band formats give them.
            TableStyleFormat lightGridAccent3FirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstColumn);
            lightGridAccent3FirstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lightGridAccent3LastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastColumn);
            lightGridAccent3LastColumn.CharacterFormat.Bold = true;
            // Outside covers the outer edges in one flag, so the last column's cells get the same
            // single width-1 line as the table grid on those sides.
            lightGridAccent3LastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1, 0.0);

            // Only odd banded columns get a format. Even banded columns have none in this style,
            // so they keep the table-level borders and no fill.
            TableStyleFormat lightGridAccent3OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedColumns);
            lightGridAccent3OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1, 0.0);
            // The same fill value is used for odd banded rows below. A cell that is in both an odd
            // row band and an odd column band gets the same fill whichever format wins.
            lightGridAccent3OddBandedColumns.CellFormat.BackgroundColor = new Color(-1642795);

            TableStyleFormat lightGridAccent3OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedRows);
            // InsideHorizontal is left out of this set, unlike the table-level borders. This
            // format names lines on the cell's own four sides and between columns only.
            lightGridAccent3OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0.0);
            lightGridAccent3OddBandedRows.CellFormat.BackgroundColor = new Color(-1642795);

            // Even banded rows get the same five edges as odd banded rows but no fill. With
            // RowBandSize 1, body rows therefore alternate between filled and plain: filled,
            // plain, filled, and so on.
            TableStyleFormat lightGridAccent3EvenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3EvenBandedRows);
            lightGridAccent3EvenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0);
            // The style goes back to the caller still unattached; only TableNormal was touched in
            // the document, through GetOrAdd.
            return lightGridAccent3;
        }
        #endregion


        #region LightGridAccent4
        /// <summary>
        /// Follows LightGridAccent3 step for step, with its own border colour value and band fill
        /// value. The local variable keeps the name lightGridAccent3.
        /// </summary>
        private static Style LightGridAccent4(DocumentCore document)
        {
            TableStyle lightGridAccent3 = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // This method's border colour value starts here and repeats in every border call
            // below. Changing the colour means editing each call.
            lightGridAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0);

            // The padding, like every setting except the colours, matches the other light-grid
            // builders exactly.
            lightGridAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            TableStyleFormat lightGridAccent3FirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstRow);
            lightGridAccent3FirstRow.CharacterFormat.Bold = true;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacing = 1;
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0.0);
            // The heavy 2.25 line under the header is drawn in the same colour value as the grid.
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 2.25, 0.0);
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lightGridAccent3LastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastRow);
            lightGridAccent3LastRow.CharacterFormat.Bold = true;
            lightGridAccent3LastRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacing = 1;
            // The footer row's top edge is the double 0.75 line, as in the other light-grid
            // builders.
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8362846), 0.75, 0.0);
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0.0);
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lightGridAccent3FirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstColumn);
            lightGridAccent3FirstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lightGridAccent3LastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastColumn);
            lightGridAccent3LastColumn.CharacterFormat.Bold = true;
            lightGridAccent3LastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1, 0.0);

            TableStyleFormat lightGridAccent3OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedColumns);
            lightGridAccent3OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1, 0.0);
            // This band fill value is shared by odd banded columns and odd banded rows in this
            // method.
            lightGridAccent3OddBandedColumns.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat lightGridAccent3OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedRows);
            lightGridAccent3OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0.0);
            lightGridAccent3OddBandedRows.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat lightGridAccent3EvenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3EvenBandedRows);
            // Even banded rows keep the grid lines and take no fill, which leaves unfilled rows
            // between the filled odd ones.
            lightGridAccent3EvenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0);
            return lightGridAccent3;
        }
        #endregion


        #region LightGridAccent5
        /// <summary>
        /// Same construction as LightGridAccent3, with a different border colour value and band
        /// fill value. The local variable is again named lightGridAccent3.
        /// </summary>
        private static Style LightGridAccent5(DocumentCore document)
        {
            TableStyle lightGridAccent3 = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // Every border call in this method repeats this colour value. The cleared inside lines
            // use Color.Empty instead.
            lightGridAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0);

            lightGridAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            TableStyleFormat lightGridAccent3FirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstRow);
            lightGridAccent3FirstRow.CharacterFormat.Bold = true;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacing = 1;
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0.0);
            // The 2.25 bottom edge separates the header from the body. The header's other edges
            // stay at width 1.
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 2.25, 0.0);
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lightGridAccent3LastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastRow);
            lightGridAccent3LastRow.CharacterFormat.Bold = true;
            lightGridAccent3LastRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacing = 1;
            // The double top line on the last row uses width 0.75, the same as in the other grid
            // variants.
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11817786), 0.75, 0.0);
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0.0);
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lightGridAccent3FirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstColumn);
            lightGridAccent3FirstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lightGridAccent3LastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastColumn);
            lightGridAccent3LastColumn.CharacterFormat.Bold = true;
            lightGridAccent3LastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1, 0.0);

            TableStyleFormat lightGridAccent3OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedColumns);
            lightGridAccent3OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1, 0.0);
            // The fill for odd banded columns matches the fill for odd banded rows below, so
            // crossings of the two bands look the same.
            lightGridAccent3OddBandedColumns.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat lightGridAccent3OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedRows);
            lightGridAccent3OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0.0);
            lightGridAccent3OddBandedRows.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat lightGridAccent3EvenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3EvenBandedRows);
            // There is no fill on even banded rows, so the alternation comes from the odd row fill
            // alone.
            lightGridAccent3EvenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0);
            return lightGridAccent3;
        }
        #endregion


        #region LightGridAccent6
        /// <summary>
        /// Same construction as LightGridAccent3, with its own border colour value and band fill
        /// value. The local variable name lightGridAccent3 is kept.
        /// </summary>
        private static Style LightGridAccent6(DocumentCore document)
        {
            TableStyle lightGridAccent3 = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // The single border colour for this variant is passed to each border call that
            // follows.
            lightGridAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0);

            lightGridAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            TableStyleFormat lightGridAccent3FirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstRow);
            lightGridAccent3FirstRow.CharacterFormat.Bold = true;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3FirstRow.ParagraphFormat.LineSpacing = 1;
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0.0);
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 2.25, 0.0);
            // The inside horizontal line is set to Nil, so the header row states no line between
            // rows inside it.
            lightGridAccent3FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lightGridAccent3LastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastRow);
            lightGridAccent3LastRow.CharacterFormat.Bold = true;
            lightGridAccent3LastRow.ParagraphFormat.SpaceBefore = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.SpaceAfter = 0.0;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lightGridAccent3LastRow.ParagraphFormat.LineSpacing = 1;
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-551354), 0.75, 0.0);
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0.0);
            // The last row clears its inside horizontal line in the same way as the header row.
            lightGridAccent3LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            TableStyleFormat lightGridAccent3FirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3FirstColumn);
            lightGridAccent3FirstColumn.CharacterFormat.Bold = true;

            TableStyleFormat lightGridAccent3LastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3LastColumn);
            lightGridAccent3LastColumn.CharacterFormat.Bold = true;
            lightGridAccent3LastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1, 0.0);

            TableStyleFormat lightGridAccent3OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedColumns);
            lightGridAccent3OddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1, 0.0);
            // This is the shared odd-band fill value, reused for odd banded rows below.
            lightGridAccent3OddBandedColumns.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat lightGridAccent3OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3OddBandedRows);
            lightGridAccent3OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0.0);
            lightGridAccent3OddBandedRows.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat lightGridAccent3EvenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            lightGridAccent3.ConditionalFormats.AddOrReplace(lightGridAccent3EvenBandedRows);
            // Even banded rows repeat the five-edge grid but set no background.
            lightGridAccent3EvenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0);
            return lightGridAccent3;
        }
        #endregion



        #endregion

        #endregion

        #region Shading

        #region MediumShading1
        /// <summary>
        /// Builds a shaded variant with no vertical grid lines, a header filled in the line colour
        /// with white text, and fills on odd bands only. It follows the same order as the
        /// light-grid builders: base style and defaults, table borders, padding, then conditional
        /// formats.
        /// </summary>
        private static Style MediumShading1(DocumentCore document)
        {
            // The local named mediumShadingAccent1 holds the style and is returned at the end of
            // the method. The base style and the paragraph and table defaults match the light-grid
            // builders.
            TableStyle mediumShadingAccent1 = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };

            // Unlike the grid builders, this call leaves out InsideVertical. The table draws its
            // outer edges and lines between rows, but none between columns.
            mediumShadingAccent1.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-12566464), 1, 0);
            mediumShadingAccent1.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            TableStyleFormat mediumShading1FirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1FirstRow);
            mediumShading1FirstRow.CharacterFormat.Bold = true;
            // White text relies on a dark header fill for contrast. The header is filled with the
            // table's line colour below.
            mediumShading1FirstRow.CharacterFormat.FontColor = Color.White;
            // The fill is passed the same value as every border in this method.
            mediumShading1FirstRow.CellFormat.BackgroundColor = new Color(-12566464);
            mediumShading1FirstRow.ParagraphFormat.SpaceBefore = 0.0;
            mediumShading1FirstRow.ParagraphFormat.SpaceAfter = 0.0;
            mediumShading1FirstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            mediumShading1FirstRow.ParagraphFormat.LineSpacing = 1;
            // Outside frames the header cells with a single width-1 line in the line colour.
            mediumShading1FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-12566464), 1, 0.0);
            // Clearing Inside removes the lines between the header's cells, so the fill runs
            // unbroken across the row.
            mediumShading1FirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);


            // The last row is bold with the same paragraph spacing as the header, but it has no
            // fill and no font colour change.
            TableStyleFormat mediumShading1LastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1LastRow);
            mediumShading1LastRow.CharacterFormat.Bold = true;
            mediumShading1LastRow.ParagraphFormat.SpaceBefore = 0.0;
            mediumShading1LastRow.ParagraphFormat.SpaceAfter = 0.0;
            mediumShading1LastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            mediumShading1LastRow.ParagraphFormat.LineSpacing = 1;
            // As in the light-grid styles, the footer's top edge is a double line of width 0.75.
            mediumShading1LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-12566464), 0.75, 0.0);
            // InsideVertical is absent from this set, matching the table-level borders, which draw
            // no column lines in this style.
            mediumShading1LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-12566464), 1, 0.0);
            // Both inside directions are cleared for the last row, not just the horizontal one as
            // in the grid styles.
            mediumShading1LastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // The first column only turns bold; no border or fill is set for it.
            TableStyleFormat mediumShading1FirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1FirstColumn);
            mediumShading1FirstColumn.CharacterFormat.Bold = true;

            // Unlike the light-grid last column, this one sets no Outside border, only bold text.
            TableStyleFormat mediumShading1LastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1LastColumn);
            mediumShading1LastColumn.CharacterFormat.Bold = true;

            // Odd banded columns get a fill and no borders at all.
            TableStyleFormat mediumShading1OddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1OddBandedColumns);
            // The same fill value is used for odd banded rows below, so a cell in both odd bands
            // gets one fill either way.
            mediumShading1OddBandedColumns.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat mediumShading1OddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1OddBandedRows);
            // Odd banded rows clear both inside directions explicitly and then take the band fill.
            mediumShading1OddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            mediumShading1OddBandedRows.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat mediumShading1EvenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            mediumShadingAccent1.ConditionalFormats.AddOrReplace(mediumShading1EvenBandedRows);
            // Even banded rows clear the inside lines like the odd rows but add no fill. With
            // RowBandSize 1, body rows alternate filled and plain.
            mediumShading1EvenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // The finished style is returned without being added to the document; only its
            // TableNormal base was read from there.
            return mediumShadingAccent1;
        }
        #endregion

        #endregion
    }
}
