/*
 * Builds table styles for a document, with one private factory per StyleTemplateType value, and
 * each factory takes the DocumentCore whose style collection supplies the TableNormal base style.
 * Every method follows the same path: it fetches and casts the base style, then constructs a
 * TableStyle with paragraph and table defaults in an object initializer. Next it sets the
 * table-wide borders and cell padding. Last, it creates conditional formats for the header and
 * footer rows, the first and last columns and the banded rows and columns, adds each to
 * ConditionalFormats and fills it in. The methods share no state, and each returns its new style
 * to the caller without storing it here.
 */
using SkiaSharp;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Produces a light grid style in which one color value outlines the table, fills the
        /// header row and draws the footer and odd-band borders, with white header text on that
        /// fill. Unlike the grid methods further down, it sets table-level borders through
        /// MultipleBorderTypes.Outside rather than an explicit side list, and it adds no
        /// EvenBandedRows format.
        /// </summary>
        private static Style GridTable1Light_Accent1(DocumentCore dc)
        {
            // The explicit cast throws InvalidCastException if the TableNormal entry is not a
            // Tables.TableStyle, and it does so before anything is built. A null result casts to
            // null and becomes a null BaseStyle.
            var baseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            // ParagraphFormat and TableFormat here are nested object initializers, so they assign
            // into the instances the TableStyle constructor already created rather than replacing
            // them. Those properties must be non-null at this point or the initializer throws
            // NullReferenceException.
            var style = new Tables.TableStyle(StyleTemplateType.GridTable1Light_Accent1)
            {
                BaseStyle = baseStyle,
                ParagraphFormat =
                {
                    SpaceAfter = 0
                  , LineSpacingRule = LineSpacingRule.Multiple
                  , LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1
                  , ColumnBandSize = 1
                  , IndentFromLeft = 0
                },
            };

            // The hex literal is larger than int.MaxValue, so it is a uint constant, and unchecked
            // lets the cast to int wrap to a negative value instead of failing at compile time.
            // The same value recurs for the fill and borders below, so a color change means
            // editing every occurrence.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0);
            // Padding is 5.4 on the x and right parameters and zero on y and bottom, the same
            // numbers every method in this file uses.
            style.TableFormat.DefaultCellPadding = new Padding(x: 5.4, y: 0, right: 5.4, bottom: 0);

            // Each conditional format is created with its type, passed to AddOrReplace and only
            // then configured; the assignments that follow act on the same instance that was
            // passed in.
            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            // The header repeats the table's SpaceAfter 0 and line-spacing multiple of 1 and also
            // sets SpaceBefore 0, so both spacing sides are fixed at this level.
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header fill is the same color value as the outer border, and the white FontColor
            // set above sits on it.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF4BACC6));

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // Top gets a double line at 0.75 and the other three sides a single line at 1.0. The
            // two side sets don't overlap, so the calls can run in either order. The trailing 0
            // argument appears only in the two GridTable1Light methods.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFF4BACC6)), 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0);

            // In this style the first and last column formats only make text bold; they set no
            // borders or fill.
            var firstCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.Bold = true;

            var lastCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;

            // Odd banded columns and odd banded rows get the same single 1.0 outline in the
            // table's color and no background fill.
            var odedCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(odedCol);
            odedCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0);

            var oddedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddedRow);
            oddedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4BACC6)), 1.0);

            // The TableStyle is returned as its base type Style, and this method does not add it
            // to dc.Styles itself.
            return style;
        }

        /// <summary>
        /// Matches GridTable1Light_Accent1 step for step; it differs only in the StyleTemplateType
        /// given to the constructor and the one color value used for the outline, header fill and
        /// footer and band borders.
        /// </summary>
        private static Style GridTable1Light_Accent2(DocumentCore dc)
        {
            var baseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            var style = new Tables.TableStyle(StyleTemplateType.GridTable1Light_Accent2)
            {
                BaseStyle = baseStyle,
                ParagraphFormat =
                {
                    SpaceAfter = 0
                  , LineSpacingRule = LineSpacingRule.Multiple
                  , LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1
                  , ColumnBandSize = 1
                  , IndentFromLeft = 0
                },
            };

            // Every color literal in this method is the same value, repeated in the header fill,
            // footer borders and band outlines, so keep them in step when changing it.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(x: 5.4, y: 0, right: 5.4, bottom: 0);

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.CharacterFormat.FontColor = Color.White;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // As in the Accent1 variant, white header text sits on a fill equal to the border
            // color.
            firstRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFF79646));

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // Like the Accent1 method, this Top call passes a trailing 0 that the grid methods
            // below do not.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFFF79646)), 0.75, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0);

            var firstCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.Bold = true;

            var lastCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;

            // Only odd bands get formats here; no EvenBandedRows or EvenBandedColumns entry is
            // added in this method.
            var odedCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(odedCol);
            odedCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0);

            var oddedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddedRow);
            oddedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1.0);

            return style;
        }

        /// <summary>
        /// Builds a grid style whose borders all use Color.Black, with a single fill literal shared
        /// by odd row and odd column bands, while the other methods use accent color literals. The
        /// header sets no fill or font color. This is the first method here that adds an
        /// EvenBandedRows format and gives the header a heavier bottom line.
        /// </summary>
        private static Style GridTable4_Plain_Accent2(DocumentCore dc)
        {
            var baseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            var style = new Tables.TableStyle(StyleTemplateType.GridTable4_Plain_Accent2)
            {
                BaseStyle = baseStyle,
                ParagraphFormat =
                {
                    SpaceAfter = 0
                  , LineSpacingRule = LineSpacingRule.Multiple
                  , LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1
                  , ColumnBandSize = 1
                  , IndentFromLeft = 0
                },
            };

            // The table-level call lists all four sides plus both inside directions, so inner grid
            // lines get a single black 1.0 line as well as the outline.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(x: 5.4, y: 0, right: 5.4, bottom: 0);

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header splits its borders into three calls over disjoint sides: the outer sides
            // and inside verticals at 1.0, the bottom at 2.25, and the inside horizontals as Nil.
            // No side appears in two calls, so their order does not matter.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25);
            // Nil comes with Color.Empty and width 0.0 for InsideHorizontal here, whereas the
            // table-level format gives that direction a single line.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The footer gets a double top line at 0.75, single 1.0 lines on left, right, bottom
            // and inside verticals, and Nil inside horizontals. This Top call has no trailing 0
            // argument, unlike the GridTable1Light methods.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var firstCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstCol);
            // The first column stays bold-only, while the last column below also gets an outline.
            firstCol.CharacterFormat.Bold = true;

            var lastCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;
            // Unlike the GridTable1Light methods, the last column adds a single black outline at
            // 1.0 on top of bold text.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0);

            var odedCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(odedCol);
            odedCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0);
            // The odd column band and odd row band share this fill literal. The even row band
            // below gets borders but no fill, so alternating rows differ only by fill.
            odedCol.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

            var oddedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddedRow);
            // Banded rows list Left, Top, Right, Bottom and InsideVertical but leave out
            // InsideHorizontal, so no inside-horizontal border is set at band level.
            oddedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);
            oddedRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

            // EvenBandedRows repeats the odd-row border call exactly and adds no BackgroundColor.
            var evendedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evendedRow);
            evendedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0);

            return style;
        }

        /// <summary>
        /// Same layout as GridTable4_Plain_Accent2, but one accent literal takes the place of
        /// Color.Black for every border that is not Nil, and a second literal serves as the shared
        /// fill of the odd row and odd column bands.
        /// </summary>
        private static Style GridTable6_Colorful_Accent3(DocumentCore dc)
        {
            var baseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            var style = new Tables.TableStyle(StyleTemplateType.GridTable6_Colorful_Accent3)
            {
                BaseStyle = baseStyle,
                ParagraphFormat =
                {
                    SpaceAfter = 0
                  , LineSpacingRule = LineSpacingRule.Multiple
                  , LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1
                  , ColumnBandSize = 1
                  , IndentFromLeft = 0
                },
            };

            // This border literal recurs in every non-Nil border call in the method, so keep every
            // copy identical; the Nil borders use Color.Empty instead.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(x: 5.4, y: 0, right: 5.4, bottom: 0);

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);
            // The header bottom is 2.25 wide, against 1.0 for the other header sides set just
            // above.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 2.25);
            // Header inside horizontals are Nil with zero width, as in the plain variant.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The footer top is a double line at 0.75, and the next two calls cover the remaining
            // sides without overlap.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFF4F81BD)), 0.75);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var firstCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.Bold = true;

            var lastCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;
            // The last column gets a single outline in the border color, while the first column
            // above only sets bold.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);

            var odedCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(odedCol);
            odedCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);
            // This fill literal also appears on the odd row band below; changing only one makes
            // row and column bands differ.
            odedCol.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

            var oddedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddedRow);
            oddedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);
            oddedRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

            // Even rows receive the same borders as odd rows and no fill.
            var evendedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evendedRow);
            evendedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1.0);

            return style;
        }

        /// <summary>
        /// Identical in structure to GridTable6_Colorful_Accent3; only the StyleTemplateType, the
        /// border literal and the band fill literal differ.
        /// </summary>
        private static Style GridTable5Dark_Accent3(DocumentCore dc)
        {
            var baseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            var style = new Tables.TableStyle(StyleTemplateType.GridTable5Dark_Accent3)
            {
                BaseStyle = baseStyle,
                ParagraphFormat =
                {
                    SpaceAfter = 0
                  , LineSpacingRule = LineSpacingRule.Multiple
                  , LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1
                  , ColumnBandSize = 1
                  , IndentFromLeft = 0
                },
            };

            // One border literal is used for the grid and for every non-Nil border set below, so a
            // color change touches each of those calls.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(x: 5.4, y: 0, right: 5.4, bottom: 0);

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);
            // As in the other grid methods, the header bottom is 2.25 against 1.0 for its other
            // sides, and inside horizontals follow as Nil.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The footer uses a double 0.75 top line plus single 1.0 lines on the remaining sides,
            // split over disjoint side sets.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFFC0504D)), 0.75);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var firstCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.Bold = true;

            var lastCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;
            // The last column gets an outline in the border literal, and the first column stays
            // bold-only.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);

            var odedCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(odedCol);
            odedCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);
            // Band fill literal shared by odd columns and the odd rows below.
            odedCol.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

            var oddedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddedRow);
            oddedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);
            oddedRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

            var evendedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evendedRow);
            // Even rows get the same border call as odd rows and no fill, and the style is
            // returned right after.
            evendedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1.0);
            return style;
        }

        /// <summary>
        /// Follows the GridTable4_Plain_Accent2 layout but replaces Color.Black with one border
        /// literal and that method's fill with a different band fill literal. Apart from the
        /// StyleTemplateType, only these two color values distinguish it from the two Accent3
        /// methods above.
        /// </summary>
        private static Style GridTable4_Accent2(DocumentCore dc)
        {
            var baseStyle = (Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            var style = new Tables.TableStyle(StyleTemplateType.GridTable4_Accent2)
            {
                BaseStyle = baseStyle,
                ParagraphFormat =
                {
                    SpaceAfter = 0
                  , LineSpacingRule = LineSpacingRule.Multiple
                  , LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1
                  , ColumnBandSize = 1
                  , IndentFromLeft = 0
                },
            };

            // The grid and outline are drawn in this border literal at 1.0, including both inside
            // directions.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(x: 5.4, y: 0, right: 5.4, bottom: 0);

            var firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;
            firstRow.ParagraphFormat.SpaceBefore = 0;
            firstRow.ParagraphFormat.SpaceAfter = 0;
            firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            firstRow.ParagraphFormat.LineSpacing = 1;
            // The header's three border calls cover disjoint sides: outer sides and inside
            // verticals at 1.0, the bottom at 2.25, and inside horizontals as Nil.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 2.25);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            lastRow.ParagraphFormat.SpaceBefore = 0;
            lastRow.ParagraphFormat.SpaceAfter = 0;
            lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            lastRow.ParagraphFormat.LineSpacing = 1;
            // The footer has a double top at 0.75 and single 1.0 lines elsewhere, with inside
            // horizontals switched to Nil.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFF9BBB59)), 0.75);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);

            var firstCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstCol);
            firstCol.CharacterFormat.Bold = true;

            var lastCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastCol);
            lastCol.CharacterFormat.Bold = true;
            // The last column adds a single outline at 1.0 to its bold text.
            lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);

            var odedCol = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(odedCol);
            odedCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);
            // The same fill is set on the odd row band below, while even rows get none.
            odedCol.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

            var oddedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddedRow);
            oddedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);
            oddedRow.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

            var evendedRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(evendedRow);
            // Even banded rows repeat the odd-row borders without a fill.
            evendedRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1.0);

            // Returns the finished TableStyle as Style for the caller to register or use.
            return style;
        }
    }
}
