/*
 * Builds predefined table styles for a DocumentCore. Each method creates a new TableStyle named by
 * OpcXmlUtility.GenerateHex(), bases it on the document's TableNormal style obtained through
 * dc.Styles.GetOrAdd, and returns it without adding it to dc.Styles. Every method first sets the
 * same base formatting (black text, no space after paragraphs, multiple line spacing of 1, band
 * sizes of 1, zero indent, one padding value), then creates conditional formats for the header and
 * total rows, edge columns and odd bands, registers each with ConditionalFormats.AddOrReplace, and
 * fills it in through the same local variable. The methods share no state; what each needs is that
 * dc.Styles can yield a TableStyle for TableNormal.
 */
using PrivovanSoft.Document.Tables;
using System;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region Tables

        /// <summary>
        /// Grid-light template: a heavy top border, thin outer borders in a second color, white
        /// inner grid lines and a light base fill, with a bold header, a bold white-on-dark total
        /// row, dark edge columns and two shades for banding. Each call builds a fresh style
        /// object, so the result can be changed without touching styles returned by earlier calls.
        /// </summary>
        private static PrivovanSoft.Document.Style TableGridLight(DocumentCore dc)
        {
            // The nested initializers such as CharacterFormat = { ... } set properties on the
            // format objects the new TableStyle already holds rather than assigning new ones, so
            // those members must be non-null after construction. The explicit cast on BaseStyle
            // throws InvalidCastException if GetOrAdd returns a style that is not a TableStyle.
            // With RowBandSize and ColumnBandSize of 1, each band is one row or column wide, so
            // the odd-band fills below alternate with the base cell fill one line at a time.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                }
            };

            // The top border is weight 3, six times the 0.5 used for the other outer sides. Its
            // color, (155, 187, 89), is reused for the header's bottom border below.
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(155, 187, 89), 3);
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(128, 100, 162), 0.5);
            // Inside covers the lines between cells, drawn white at 0.5 so the grid separates the
            // filled cells.
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);

            // Base fill for every cell that no conditional format below recolors.
            st.CellFormat.BackgroundColor = new Color(242, 239, 246);

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // The format is registered before its properties are set; everything after this call
            // goes through the firstRow variable.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;

            // The header's bottom edge repeats the table's top border, same color and weight 3, so
            // the header row has a heavy line above and below.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(155, 187, 89), 3);
            // BorderStyle.Nil with Color.Empty and width 0 is set on every other side of the
            // header cells, including both inner directions, so the only border defined for this
            // region is the bottom one.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            // White header fill in place of the base fill, with bold black text inherited from the
            // style's character format.
            firstRow.CellFormat.BackgroundColor = Color.White;

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            // Bold white text on the dark fill set two lines below.
            lastRow.CharacterFormat.FontColor = Color.White;

            // The total row gets a white 0.75 top border, a little heavier than the 0.5 inner
            // lines, between it and the body.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
            lastRow.CellFormat.BackgroundColor = new Color(76, 59, 98);

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            // Both edge columns use white text on the same dark color as the total row, (76, 59,
            // 98).
            firstCol.CharacterFormat.FontColor = Color.White;
            // Horizontal lines inside the first column are drawn in the column's own fill color,
            // while the next call sets all other sides to Nil.
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(76, 59, 98), 0.5);
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);

            firstCol.CellFormat.BackgroundColor = new Color(76, 59, 98);

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.FontColor = Color.White;
            // Unlike the first column, the last column clears every side, including
            // InsideHorizontal, so it defines no borders at all.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);

            lastCol.CellFormat.BackgroundColor = new Color(76, 59, 98);

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Odd banded columns and odd banded rows get different fills, (204, 192, 217) and
            // (191, 177, 208), so a cell in both an odd row and an odd column is covered by two
            // formats with different colors.
            odd.CellFormat.BackgroundColor = new Color(204, 192, 217);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(191, 177, 208);

            //Top right cell
            var cell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
            // The two top corner formats set black text, where the first and last column formats
            // above set white; they set no fill or borders.
            st.ConditionalFormats.AddOrReplace(cell);

            cell.CharacterFormat.FontColor = Color.Black;

            // The variable cell is reused for a second, new TableStyleFormat; the TopRightCell
            // format already passed to AddOrReplace is no longer referenced here.
            cell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            st.ConditionalFormats.AddOrReplace(cell);

            cell.CharacterFormat.FontColor = Color.Black;

            return st;
        }

        /// <summary>
        /// Same structure as TableGridLight, with a different palette: the top border and header
        /// bottom use (247, 150, 70), the outer sides (75, 172, 198), and the dark total row and
        /// edge columns (39, 106, 124).
        /// </summary>
        private static Style TableGridLight1Accent2(DocumentCore dc)
        {
            // Base formatting identical to TableGridLight; a change to shared defaults has to be
            // repeated in every method of this file.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                }
            };

            // Weight 3 top border in the color the header's bottom border repeats.
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(247, 150, 70), 3);
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(75, 172, 198), 0.5);
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);

            // Light base fill for cells not covered by a conditional format.
            st.CellFormat.BackgroundColor = new Color(237, 246, 249);

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered first, then configured through firstRow.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;

            // Header bottom matches the table's top border in color and weight.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(247, 150, 70), 3);
            // Clears every header border except the bottom.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            firstRow.CellFormat.BackgroundColor = Color.White;

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.White;

            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
            // Dark total-row fill, also used by both edge columns and the first column's
            // horizontal lines.
            lastRow.CellFormat.BackgroundColor = new Color(39, 106, 124);

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.FontColor = Color.White;
            // Horizontal lines inside the first column take the column's fill color, (39, 106,
            // 124).
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(39, 106, 124), 0.5);
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);

            firstCol.CellFormat.BackgroundColor = new Color(39, 106, 124);

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.FontColor = Color.White;
            // The last column clears every side, InsideHorizontal included.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);

            lastCol.CellFormat.BackgroundColor = new Color(39, 106, 124);

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Column and row bands use two different light fills, (182, 221, 232) and (165, 213,
            // 226).
            odd.CellFormat.BackgroundColor = new Color(182, 221, 232);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(165, 213, 226);

            //Top right cell
            var cell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
            // Black text for the top corners, against the white set for the edge columns.
            st.ConditionalFormats.AddOrReplace(cell);

            cell.CharacterFormat.FontColor = Color.Black;

            cell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            st.ConditionalFormats.AddOrReplace(cell);

            cell.CharacterFormat.FontColor = Color.Black;

            return st;
        }

        /// <summary>
        /// Grid-light template whose two border colors swap roles compared with
        /// TableGridLight1Accent2: (75, 172, 198) is now the heavy top and header line and (247,
        /// 150, 70) the thin outer sides. Its dark color, (182, 86, 8), fills the total row and
        /// edge columns.
        /// </summary>
        private static Style TableGridLight2Accent1(DocumentCore dc)
        {
            // Same base formatting as the other grid-light templates.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                }
            };

            // Heavy top border; its color and weight 3 reappear on the header's bottom edge.
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(75, 172, 198), 3);
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(247, 150, 70), 0.5);
            st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);

            // Base fill for cells not recolored by a conditional format.
            st.CellFormat.BackgroundColor = new Color(254, 244, 236);

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered before its properties are set.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;

            // Same color and weight as the table's top border.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(75, 172, 198), 3);
            // All header sides but the bottom are set to Nil with width 0.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            firstRow.CellFormat.BackgroundColor = Color.White;

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.White;

            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
            // Total row: bold white text on (182, 86, 8), with a white 0.75 top border above it.
            lastRow.CellFormat.BackgroundColor = new Color(182, 86, 8);

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.FontColor = Color.White;
            // The first column keeps horizontal lines in its own fill color and clears the rest.
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(182, 86, 8), 0.5);
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);

            firstCol.CellFormat.BackgroundColor = new Color(182, 86, 8);

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.FontColor = Color.White;
            // The last column clears every side, unlike the first column.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);

            lastCol.CellFormat.BackgroundColor = new Color(182, 86, 8);

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Odd column bands (251, 212, 180) and odd row bands (251, 202, 162) use different
            // fills.
            odd.CellFormat.BackgroundColor = new Color(251, 212, 180);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(251, 202, 162);

            //Top right cell
            var cell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
            // Black text for the top corners, against the white of the edge columns.
            st.ConditionalFormats.AddOrReplace(cell);

            cell.CharacterFormat.FontColor = Color.Black;

            cell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            st.ConditionalFormats.AddOrReplace(cell);

            cell.CharacterFormat.FontColor = Color.Black;

            return st;
        }

        /// <summary>
        /// Colorful-grid template: no table-level borders, a grey base fill, a white-on-colored
        /// bold header, a bold total row in the header color on white, bold edge columns without
        /// their own fill, and two grey band shades. It creates no corner-cell formats.
        /// </summary>
        private static Style ColorfulGrid(DocumentCore dc)
        {
            // The base cell fill is set in the initializer here, not after construction as in the
            // grid-light templates; the effect on the style is the same.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                },

                CellFormat =
                {
                    BackgroundColor = new Color(230, 230, 230)
                }
            };

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered first, then configured through firstRow.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // A white 1.5 bottom border separates the header from the body; no other header
            // borders are set.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            // The header color (158, 58, 56) is reused as the total row's text color.
            firstRow.CellFormat.BackgroundColor = new Color(158, 58, 56);

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            // The total row reverses the header: colored text on a white fill.
            lastRow.CharacterFormat.FontColor = new Color(158, 58, 56);

            // A black 1.5 top border separates the total row from the body.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            lastRow.CellFormat.BackgroundColor = Color.White;

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            // Edge columns are only made bold; their fill and text color come from the base or
            // band formats.
            firstCol.CharacterFormat.Bold = true;

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Odd column bands set every side to Nil with width 0, while odd row bands set no
            // borders, so the two bands differ in both fill and borders.
            odd.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            // Column bands use (192, 192, 192) and row bands (204, 204, 204), both darker than the
            // base fill (230, 230, 230).
            odd.CellFormat.BackgroundColor = new Color(192, 192, 192);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(204, 204, 204);

            // Returned without being added to dc.Styles.
            return st;
        }

        /// <summary>
        /// Same layout as ColorfulGrid, with a light base fill and band shades of its own; the
        /// header fill and total-row text keep the (158, 58, 56) used by ColorfulGrid.
        /// </summary>
        private static Style ColorfulGridAccent1(DocumentCore dc)
        {
            // Base formatting matches ColorfulGrid except for the base cell fill set in the
            // initializer.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                },

                CellFormat =
                {
                    BackgroundColor = new Color(237, 242, 248)
                }
            };

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered first, then configured through firstRow.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // White 1.5 line under the header, as in ColorfulGrid.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            // Same header color as ColorfulGrid and ColorfulGridAccent2.
            firstRow.CellFormat.BackgroundColor = new Color(158, 58, 56);

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(158, 58, 56);

            // Black 1.5 line above the total row.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            lastRow.CellFormat.BackgroundColor = Color.White;

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            // Both edge columns are only made bold.
            firstCol.CharacterFormat.Bold = true;

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Odd column bands clear all borders; odd row bands below set only a fill.
            odd.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            // Band fills (211, 223, 238) for columns and (219, 229, 241) for rows, both darker
            // than the base (237, 242, 248).
            odd.CellFormat.BackgroundColor = new Color(211, 223, 238);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(219, 229, 241);

            return st;
        }

        /// <summary>
        /// Same layout as ColorfulGrid, with a light base fill (248, 237, 237) and band shades of
        /// its own; the header and total-row color is (158, 58, 56), the same value ColorfulGrid
        /// and ColorfulGridAccent1 use.
        /// </summary>
        private static Style ColorfulGridAccent2(DocumentCore dc)
        {
            // Base formatting matches the other colorful-grid templates apart from the base cell
            // fill.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                },

                CellFormat =
                {
                    BackgroundColor = new Color(248, 237, 237)
                }
            };

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered first, then configured through firstRow.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // White 1.5 line under the header, with the colored header fill set next.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            firstRow.CellFormat.BackgroundColor = new Color(158, 58, 56);

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(158, 58, 56);

            // Black 1.5 line above the white total row.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            lastRow.CellFormat.BackgroundColor = Color.White;

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            // Edge columns get bold text only.
            firstCol.CharacterFormat.Bold = true;

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Only the column bands clear their borders.
            odd.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            // Column bands (239, 211, 210) and row bands (242, 219, 219), both darker than the
            // base fill.
            odd.CellFormat.BackgroundColor = new Color(239, 211, 210);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(242, 219, 219);

            return st;
        }

        /// <summary>
        /// Same layout as the other colorful-grid templates, but with its own accent (102, 78, 130)
        /// for the header fill and total-row text, over a light base fill (245, 248, 238).
        /// </summary>
        private static Style ColorfulGridAccent3(DocumentCore dc)
        {
            // The base cell fill is the only initializer value that differs from ColorfulGrid.
            TableStyle st = new TableStyle(OpcXmlUtility.GenerateHex())
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black,
                },

                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0d,
                    DefaultCellPadding = new Padding(5.4d, 0d, 5.4d, 0d)
                },

                CellFormat =
                {
                    BackgroundColor = new Color(245, 248, 238)
                }
            };

            //First row
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Registered first, then configured through firstRow.
            st.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            // Header fill (102, 78, 130), reused below as the total row's text color.
            firstRow.CellFormat.BackgroundColor = new Color(102, 78, 130);

            //Last row
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            st.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(102, 78, 130);

            // Black 1.5 line above the total row, with white fill and bold accent-colored text.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            lastRow.CellFormat.BackgroundColor = Color.White;

            //First column
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            st.ConditionalFormats.AddOrReplace(firstCol);
            // Edge columns only become bold.
            firstCol.CharacterFormat.Bold = true;

            //Last column
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            st.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;

            //odd columns
            TableStyleFormat odd = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            st.ConditionalFormats.AddOrReplace(odd);
            // Column bands clear all borders, while row bands set only a fill.
            odd.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d);
            // Column bands (230, 238, 213) and row bands (234, 241, 221), both darker than the
            // base fill.
            odd.CellFormat.BackgroundColor = new Color(230, 238, 213);

            TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            st.ConditionalFormats.AddOrReplace(oddRows);
            oddRows.CellFormat.BackgroundColor = new Color(234, 241, 221);

            // Returns the style with six conditional formats registered and no table-level
            // borders.
            return st;
        }
        #endregion
    }
}
