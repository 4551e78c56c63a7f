/*
 * Builds grid-style table styles for a document. Each method takes a DocumentCore and returns a
 * new TableStyle typed as Style. Every builder follows the same order. First, a nested object
 * initializer links the style to the TableNormal style obtained from dc.Styles and fixes font
 * color, paragraph spacing, band sizes, indent and default padding. Then come table borders and
 * the body cell fill. Last, TableStyleFormat objects are created for the first and last row, the
 * first and last column and the odd bands (plus the two top corner cells in three builders); each
 * is registered with ConditionalFormats.AddOrReplace before its properties are filled in.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region GridTables

        #region GridTable1Light

        /// <summary>
        /// Builds a style with a width-3d top border, 0.5d left, right and bottom borders in a
        /// second color, and white 0.5d inside lines. The header row repeats the top color at 3d on
        /// its bottom edge over a white fill. The dc argument is used only to resolve the base
        /// style, and each call constructs a new TableStyle.
        /// </summary>
        private static Style GridTable1Light(DocumentCore dc)
        {
           // The nested initializers set properties on the CharacterFormat, ParagraphFormat and
           // TableFormat objects that ts already exposes; they do not assign new ones, so each
           // getter must return a non-null object or construction throws NullReferenceException.
           // The explicit cast throws InvalidCastException if dc.Styles returns a Style for
           // TableNormal that is not a TableStyle. RowBandSize and ColumnBandSize of 1 make bands
           // switch at every single row and column, where 2 would group them in pairs. Padding
           // gets 5.4 in its first and third positions and 0 in the other two.
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // Each SetBorders call takes a combination of side flags joined with |, a style, a
            // color, a width and a trailing 0, so one call covers several sides. This top-edge
            // color is reused at the same 3d width for the header row's bottom border further
            // down.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    new Color(0x9B, 0xBB, 0x59), 3d, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom, BorderStyle.Single,
                    new Color(0x80, 0x64, 0xA2), 0.5d, 0);
            // Interior lines are white at 0.5d, the same width as the outer left, right and bottom
            // sides.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single,
                    Color.White, 0.5d, 0);


            // Body fill set on the style itself; six of the eight conditional formats below set
            // their own BackgroundColor, while the two corner formats do not.
            ts.CellFormat.BackgroundColor = new Color(0xF2, 0xEF, 0xF6);

            // Every format in this file is passed to AddOrReplace first and only then given its
            // properties, so the setters act on the same object reference that was registered.
            // Each TableStyleFormatType is registered once per method.
            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            // The header row's only defined line is this 3d bottom edge in the table's top-border
            // color.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    new Color(0x9B, 0xBB, 0x59), 3d, 0);
            // The five remaining header edges are set to Nil with an empty color and zero width.
            // PrivovanSoft.Document.Color is the same type that the unqualified Color resolves to
            // elsewhere in this namespace.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal
                    | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0, 0);
            // The header sets no FontColor, unlike the last row and both edge columns, which set
            // white text.
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            // The total row gets bold white text, and a white 0.75d top edge marks it off from the
            // body above.
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.White, 0.75d, 0);
            // This dark value appears four times in the method: as the total-row fill, as the
            // first column's inside-horizontal border color, and as the first and last column
            // fills. A palette change needs all four edits.
            lastRow.CellFormat.BackgroundColor = new Color(0x4C, 0x3B, 0x62);

            // The first column draws its horizontal dividers in its own fill color at 0.5d.
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            firstCol.CharacterFormat.FontColor = Color.White;
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal,
                    BorderStyle.Single, new Color(0x4C, 0x3B, 0x62), 0.5d, 0);
            // The other five listed edges of the first column are set to Nil, leaving
            // InsideHorizontal as its only drawn border.
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
                    Color.Empty, 0, 0);
            firstCol.CellFormat.BackgroundColor = new Color(0x4C, 0x3B, 0x62);

            // The last column matches the first column's white text and fill, but sets all six
            // edge flags, InsideHorizontal included, to Nil.
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            lastCol.CharacterFormat.FontColor = Color.White;
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            lastCol.CellFormat.BackgroundColor = new Color(0x4C, 0x3B, 0x62);

            // Each band format sets only BackgroundColor. Columns and rows use two different
            // fills.
            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xCC, 0xC0, 0xD9);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xBF, 0xB1, 0xD0);


            // Both corner formats set only a black FontColor. They cover the cells where the
            // header row meets a first or last column that sets white text.
            TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
            ts.ConditionalFormats.AddOrReplace(topRightCell);
            topRightCell.CharacterFormat.FontColor = Color.Black;

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            // The TableStyle is returned through the Style return type. A caller that needs
            // table-specific members must cast it back.
            return ts;
        }
        #endregion

        #region GridTable2

        /// <summary>
        /// Follows GridTable1Light step for step, with the same widths, flags and registration
        /// order; only the RGB arguments differ. A structural change made to one of these methods
        /// has to be repeated in the other to keep them alike.
        /// </summary>
        private static Style GridTable2(DocumentCore dc)
        {
           // The initializer is the same as in GridTable1Light, including the cast of the
           // TableNormal style and the in-place setting of the existing sub-format objects.
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // The 3d top color returns on the header's bottom edge. The 0.5d left, right and
            // bottom color set next is not used by any conditional format.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    new Color(0xF7, 0x96, 0x46), 3d, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom, BorderStyle.Single,
                    new Color(0x4B, 0xAC, 0xC6), 0.5d, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single,
                    Color.White, 0.5d, 0);


            // Light body fill. The band formats, the total row and both edge columns later
            // override BackgroundColor for their cells with their own values.
            ts.CellFormat.BackgroundColor = new Color(0xED, 0xF6, 0xF9);

            // As in every builder here, AddOrReplace runs before the header's Bold and border
            // settings are applied to the same object.
            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    new Color(0xF7, 0x96, 0x46), 3d, 0);
            // Left, top, right and both inner edges of the header are cleared with Nil and zero
            // width, so the bottom line is its only defined border.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal
                    | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0, 0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            // Bold white text on a dark fill. That fill value recurs as the first column's divider
            // color and as both column fills.
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.White;
            // A white 0.75d line separates the total row from the body rows.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.White, 0.75d, 0);
            lastRow.CellFormat.BackgroundColor = new Color(0x27, 0x6A, 0x7C);

            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            // The first column has white text, horizontal dividers in its fill color at 0.5d, and
            // Nil on the other five listed edges.
            firstCol.CharacterFormat.FontColor = Color.White;
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal,
                    BorderStyle.Single, new Color(0x27, 0x6A, 0x7C), 0.5d, 0);
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
                    Color.Empty, 0, 0);
            firstCol.CellFormat.BackgroundColor = new Color(0x27, 0x6A, 0x7C);

            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            // The last column clears all six edge flags with Nil, unlike the first column, which
            // keeps InsideHorizontal.
            lastCol.CharacterFormat.FontColor = Color.White;
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            lastCol.CellFormat.BackgroundColor = new Color(0x27, 0x6A, 0x7C);

            // The two band formats set only a fill each: one value for odd column bands and a
            // different one for odd row bands.
            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xB6, 0xDD, 0xE8);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xA5, 0xD5, 0xE2);

            // The corner formats are registered last and set black text and nothing else.
            TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
            ts.ConditionalFormats.AddOrReplace(topRightCell);
            topRightCell.CharacterFormat.FontColor = Color.Black;

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            return ts;
        }
        #endregion

        #region GridTable3

        /// <summary>
        /// Same steps as GridTable1Light and GridTable2. The two outer-border colors of GridTable2
        /// are swapped here: 0x4B,0xAC,0xC6 becomes the 3d top and header-bottom color, and
        /// 0xF7,0x96,0x46 the 0.5d left, right and bottom color.
        /// </summary>
        private static Style GridTable3(DocumentCore dc)
        {
           // The initializer matches every other builder in this file, except that GridTable4 and
           // the GridTable5 variants also set a CellFormat background inside it.
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // This top-edge color reappears only on the header row's bottom border, at the same 3d
            // width.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    new Color(0x4B, 0xAC, 0xC6), 3d, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom, BorderStyle.Single,
                    new Color(0xF7, 0x96, 0x46), 0.5d, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single,
                    Color.White, 0.5d, 0);


            // Light body fill. Darker fills for the bands, the total row and both edge columns are
            // set on their conditional formats further down.
            ts.CellFormat.BackgroundColor = new Color(0xFE, 0xF4, 0xEC);

            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            // The header mirrors the table's top border on its bottom edge, and the next call
            // clears its five other listed edges.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    new Color(0x4B, 0xAC, 0xC6), 3d, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal
                    | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0, 0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            // The total row has bold white text on a dark fill. That fill value is used four times
            // in this method, so keep the four uses in step when changing it.
            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = Color.White;
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.White, 0.75d, 0);
            lastRow.CellFormat.BackgroundColor = new Color(0xB6, 0x56, 0x08);

            // The first column puts white text on the same dark fill, with horizontal dividers
            // drawn in that fill color at 0.5d.
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            firstCol.CharacterFormat.FontColor = Color.White;
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal,
                    BorderStyle.Single, new Color(0xB6, 0x56, 0x08), 0.5d, 0);
            firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
                    Color.Empty, 0, 0);
            firstCol.CellFormat.BackgroundColor = new Color(0xB6, 0x56, 0x08);

            // The last column shares the first column's text color and fill but sets every edge,
            // dividers included, to Nil.
            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            lastCol.CharacterFormat.FontColor = Color.White;
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            lastCol.CellFormat.BackgroundColor = new Color(0xB6, 0x56, 0x08);

            // Odd column bands and odd row bands each get their own fill and no other property.
            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xFB, 0xD4, 0xB4);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xFB, 0xCA, 0xA2);

            // Black text for both top corners, the only setting these two formats carry.
            TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
            ts.ConditionalFormats.AddOrReplace(topRightCell);
            topRightCell.CharacterFormat.FontColor = Color.Black;

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            ts.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CharacterFormat.FontColor = Color.Black;

            return ts;
        }
        #endregion

        #region GridTable4

        /// <summary>
        /// Uses a different layout from the first three builders. No table-level borders are set,
        /// and the body fill sits in the initializer's CellFormat. The header is bold white text on
        /// a dark fill with a white 1.5d bottom line. The total row takes the header's fill value
        /// as its font color over white, with a black 1.5d top line. The first and last columns
        /// only turn bold, and no corner formats are added.
        /// </summary>
        private static Style GridTable4(DocumentCore dc)
        {
           // CellFormat is filled through the nested initializer here. The first three builders
           // instead assign BackgroundColor after construction, which gives the same property
           // value.
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(0xE6, 0xE6, 0xE6) }
            };


            // Six conditional formats are registered in this method, each type once.
            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            // Only the header's bottom edge is set. Its other edges get no Nil clearing, unlike in
            // the first three builders.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    Color.White, 1.5d, 0);

            firstRow.CellFormat.BackgroundColor = new Color(0x9E, 0x3A, 0x38);

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            // The total-row font color equals the header fill value, so changing the header color
            // means changing this one too if the two should keep matching.
            lastRow.CharacterFormat.FontColor = new Color(0x9E, 0x3A, 0x38);

            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.Black, 1.5d, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            // The first and last columns set only Bold; these formats give them no fill or text
            // color.
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            firstCol.CharacterFormat.Bold = true;

            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            lastCol.CharacterFormat.Bold = true;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            // The odd column bands set all six edge flags to Nil before taking their gray fill.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xC0, 0xC0, 0xC0);

            // The odd row bands set only a fill and carry no border settings of their own.
            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xCC, 0xCC, 0xCC);

            return ts;
        }
        #endregion

        #region GridTable5DarkAccent1
        /// <summary>
        /// Repeats GridTable4's steps, flags and widths exactly, including header fill
        /// 0x9E,0x3A,0x38 reused as the total-row font color. Only the initializer's body fill and
        /// the two band fills differ.
        /// </summary>
        private static Style GridTable5DarkAccent1(DocumentCore dc)
        {
           // The body fill is set inside the initializer next to the other sub-formats, as in
           // GridTable4.
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(0xED, 0xF2, 0xF8) }
            };


            // The header has bold white text over the dark fill and a white 1.5d bottom line. Its
            // other edges are not set by this format.
            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    Color.White, 1.5d, 0);

            firstRow.CellFormat.BackgroundColor = new Color(0x9E, 0x3A, 0x38);

            // The total row has bold text in the header's fill color on white, with a black 1.5d
            // top border.
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(0x9E, 0x3A, 0x38);

            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.Black, 1.5d, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            // The first and last columns differ from body cells only by Bold in these formats.
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            firstCol.CharacterFormat.Bold = true;

            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            lastCol.CharacterFormat.Bold = true;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            // The odd column bands clear all six edge flags and then take their own fill. The odd
            // row bands below set only a fill.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xD3, 0xDF, 0xEE);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xDB, 0xE5, 0xF1);

            // Returned as Style, like every builder in this file.
            return ts;
        }
        #endregion

        #region GridTable5DarkAccent2

        /// <summary>
        /// Same steps and values as GridTable5DarkAccent1, including the header fill reused as the
        /// total-row font color. Only the body fill and the two band fills change.
        /// </summary>
        private static Style GridTable5DarkAccent2(DocumentCore dc)
        {
           // The initializer carries this variant's body fill in CellFormat. Everything else in it
           // matches the other builders.
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(0xF8, 0xED, 0xED) }
            };


            // The header has bold white text, a white 1.5d bottom line, and the same dark fill
            // value used by GridTable4 and GridTable5DarkAccent1.
            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    Color.White, 1.5d, 0);

            firstRow.CellFormat.BackgroundColor = new Color(0x9E, 0x3A, 0x38);

            // The total row reuses the header fill as its bold font color over white, below a
            // black 1.5d top border.
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(0x9E, 0x3A, 0x38);

            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.Black, 1.5d, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            // The first and last columns set only Bold.
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            firstCol.CharacterFormat.Bold = true;

            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            lastCol.CharacterFormat.Bold = true;

            // Odd column bands: Nil on all six edges, then this variant's column fill.
            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xEF, 0xD3, 0xD2);

            // Odd row bands: this variant's row fill only.
            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xF2, 0xDB, 0xDB);

            return ts;
        }
        #endregion

        #region GridTable5DarkAccent3

        /// <summary>
        /// Same steps as the other GridTable5 builders, but the header fill and the matching
        /// total-row font color use 0x66,0x4E,0x82 in both places. The body and band fills are also
        /// this method's own.
        /// </summary>
        private static Style GridTable5DarkAccent3(DocumentCore dc)
        {
           TableStyle ts = new(t.afc(945896917))
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },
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
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(0xF5, 0xF8, 0xEE) }
            };


            // The header has bold white text on the 0x66,0x4E,0x82 fill and a white 1.5d bottom
            // border.
            TableStyleFormat firstRow = new(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(firstRow);

            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;

            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
                    Color.White, 1.5d, 0);

            firstRow.CellFormat.BackgroundColor = new Color(0x66, 0x4E, 0x82);

            // The total-row font color repeats the header fill value. If one changes, the other
            // must change with it to stay matched.
            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(lastRow);

            lastRow.CharacterFormat.Bold = true;
            lastRow.CharacterFormat.FontColor = new Color(0x66, 0x4E, 0x82);

            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
                    Color.Black, 1.5d, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            // The first and last columns again set only Bold, with no fill, color or border.
            TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(firstCol);

            firstCol.CharacterFormat.Bold = true;

            TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(lastCol);

            lastCol.CharacterFormat.Bold = true;

            // Odd column bands set all six edges to Nil and then apply this variant's column fill.
            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(oddBandedColumns);

            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top
                    | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                    | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                    BorderStyle.Nil, Color.Empty, 0, 0);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(0xE6, 0xEE, 0xD5);

            // Odd row bands get only a fill. No corner formats follow in this builder.
            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(oddBandedRows);

            oddBandedRows.CellFormat.BackgroundColor = new Color(0xEA, 0xF1, 0xDD);

            return ts;
        }
        #endregion

        #endregion
    }
}
