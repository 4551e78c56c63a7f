/*
 * Builds five table styles for a document. Each one is a new TableStyle named "Style" that
 * inherits from the document's TableNormal style and adds table-wide top and bottom borders, cell
 * padding and a list of conditional formats for particular rows, columns, bands or cells. Three
 * methods share one layout of six conditional formats: a rule under the header, a bold last row,
 * bold first and last columns and shaded odd bands. They differ only in their border and band
 * colors. The other two share a layout of eight formats with filled header and side columns, thick
 * rules and a double rule over the last row, and they differ only in that fill color. In each
 * method, dc is used only to fetch or add the TableNormal base style, so a call can change
 * dc.Styles, but whether the returned style is stored is up to the caller.
 */
using System;
using System.Linq;
using System.Resources;
using PrivovanSoft.Document;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Returns a style whose lines are all Color.Black at width 1.0: table top and bottom, a rule
    /// under the header row, and rules above and below the last row and the last column. Odd banded
    /// rows and columns are filled with Color(192, 192, 192). CreateOutlinedBandedTableStyle and
    /// CreateAccentBandedTableStyle repeat this exact structure with other colors, so a change to
    /// the layout here usually has to be made in all three.
    /// </summary>
    private static Style CreateGrayBandedTableStyle(DocumentCore dc)
    {
        // The style name is the literal "Style" in every method of this class, so any two styles
        // built here carry the same name. The explicit cast throws InvalidCastException if
        // GetOrAdd returns a style that is not a TableStyle. A RowBandSize and ColumnBandSize of 1
        // make each band one row or column wide, so the odd-band fills set below alternate with
        // plain bands one at a time; a size of 2 would group rows or columns in pairs. SpaceAfter
        // 0 with a Multiple rule of 1.0 gives single-spaced cell text with no gap after each
        // paragraph.
        PrivovanSoft.Document.Tables.TableStyle docStyle3 = new PrivovanSoft.Document.Tables.TableStyle("Style")
        {
            BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat =
            {
                SpaceAfter = 0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0.0
            }
        };

        // Style the table's default borders
        docStyle3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 1.0);
        // Padding gets 5.4 in its first and third positions and zero in the other two, so two
        // opposite sides of each cell get space and the other two get none. All five methods in
        // this class use this same value.
        docStyle3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The header-row format is added to ConditionalFormats before its borders are set, and
        // every conditional format in this class follows that same order of creating, adding and
        // then configuring.
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition1 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
        docStyle3.ConditionalFormats.Add(tableCondition1);
        // A single rule of width 1.0 goes under the header row, separating it from the body. The
        // header sets no character formatting of its own, so nothing in this format makes header
        // text bold or recolored.
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
            Color.Black, 1.0);
        // The header's own top side is set to Nil with Color.Empty, so the header format itself
        // draws only the rule beneath it.
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty);

        // Redefine style for last row
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition2 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
        docStyle3.ConditionalFormats.Add(tableCondition2);
        // The last row is bold and uses Color(31, 73, 125) for its text. This font value is the
        // same in all three banded methods even though their border colors differ.
        tableCondition2.CharacterFormat.Bold = true;
        tableCondition2.CharacterFormat.FontColor = new Color(31, 73, 125);
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 1.0);

        // Redefine style for first column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition3 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
        docStyle3.ConditionalFormats.Add(tableCondition3);
        // The first column only becomes bold. It receives no borders or fill of its own, unlike
        // the last column, which also gets top and bottom rules.
        tableCondition3.CharacterFormat.Bold = true;

        // Redefine style for last column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition4 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
        // The last column is bold and takes the same top and bottom rules as the last row, so a
        // cell in both the last row and the last column gets the same border request from either
        // format.
        docStyle3.ConditionalFormats.Add(tableCondition4);
        tableCondition4.CharacterFormat.Bold = true;
        tableCondition4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 1.0);

        // Redefine style for odd columns
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition5 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
        docStyle3.ConditionalFormats.Add(tableCondition5);
        // Odd banded columns and odd banded rows use the same fill value. A cell lying in both an
        // odd row band and an odd column band therefore shows the same shade whichever format
        // applies.
        tableCondition5.CellFormat.BackgroundColor = new Color(192, 192, 192);

        // Redefine style for odd rows
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition6 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
        docStyle3.ConditionalFormats.Add(tableCondition6);
        tableCondition6.CellFormat.BackgroundColor = new Color(192, 192, 192);

        return docStyle3;
    }
    /// <summary>
    /// Same layout as CreateGrayBandedTableStyle, except that every rule uses Color(79, 129, 189)
    /// and both band fills use Color(211, 223, 238); the last-row font stays Color(31, 73, 125).
    /// The border color literal appears four times: the table borders, the header rule, the last
    /// row and the last column. Changing it means editing each occurrence.
    /// </summary>
    private static Style CreateOutlinedBandedTableStyle(DocumentCore dc)
    {
        // Apart from the variable name and its color literals, this initializer matches the other
        // banded methods. The style-level black font covers any text that no conditional format
        // recolors.
        PrivovanSoft.Document.Tables.TableStyle docStyle2 = new PrivovanSoft.Document.Tables.TableStyle("Style")
        {
            BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat =
            {
                SpaceAfter = 0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0.0
            }
        };

        // Style the table's default borders
        docStyle2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(79, 129, 189), 1.0);
        docStyle2.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // As in the other banded methods, the header format carries only borders: a rule beneath
        // in the method's border color and a Nil top.
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition1 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
        docStyle2.ConditionalFormats.Add(tableCondition1);
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
            new Color(79, 129, 189), 1.0);
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty);

        // Redefine style for last row
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition2 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
        docStyle2.ConditionalFormats.Add(tableCondition2);
        // The last row is bold with the shared Color(31, 73, 125) font, which does not follow this
        // method's Color(79, 129, 189) border color.
        tableCondition2.CharacterFormat.Bold = true;
        tableCondition2.CharacterFormat.FontColor = new Color(31, 73, 125);
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(79, 129, 189), 1.0);

        // Redefine style for first column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition3 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
        docStyle2.ConditionalFormats.Add(tableCondition3);
        tableCondition3.CharacterFormat.Bold = true;

        // Redefine style for last column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition4 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
        docStyle2.ConditionalFormats.Add(tableCondition4);
        tableCondition4.CharacterFormat.Bold = true;
        tableCondition4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(79, 129, 189), 1.0);

        // Redefine style for odd columns
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition5 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
        docStyle2.ConditionalFormats.Add(tableCondition5);
        // Both band fills use Color(211, 223, 238); changing them together keeps shaded rows and
        // shaded columns matching where they cross.
        tableCondition5.CellFormat.BackgroundColor = new Color(211, 223, 238);

        // Redefine style for odd rows
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition6 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
        docStyle2.ConditionalFormats.Add(tableCondition6);
        tableCondition6.CellFormat.BackgroundColor = new Color(211, 223, 238);

        return docStyle2;
    }
    /// <summary>
    /// Same layout again, with rules in Color(192, 80, 77) and band fills in Color(239, 211, 210).
    /// As in the other two banded methods, all widths are 1.0 and the last-row font is Color(31,
    /// 73, 125).
    /// </summary>
    private static Style CreateAccentBandedTableStyle(DocumentCore dc)
    {
        PrivovanSoft.Document.Tables.TableStyle docStyle5 = new PrivovanSoft.Document.Tables.TableStyle("Style")
        {
            BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat =
            {
                SpaceAfter = 0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0.0
            }
        };

        // Style the table's default borders
        docStyle5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(192, 80, 77), 1.0);
        docStyle5.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The header rule uses this method's border color, Color(192, 80, 77), while the header's
        // top side stays Nil as in the other banded styles.
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition1 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
        docStyle5.ConditionalFormats.Add(tableCondition1);
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
            new Color(192, 80, 77), 1.0);
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty);

        // Redefine style for last row
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition2 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
        docStyle5.ConditionalFormats.Add(tableCondition2);
        tableCondition2.CharacterFormat.Bold = true;
        tableCondition2.CharacterFormat.FontColor = new Color(31, 73, 125);
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(192, 80, 77), 1.0);

        // Redefine style for first column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition3 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
        docStyle5.ConditionalFormats.Add(tableCondition3);
        tableCondition3.CharacterFormat.Bold = true;

        // Redefine style for last column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition4 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
        // Only the first and last columns become bold; the last column additionally repeats the
        // last row's top and bottom rules in Color(192, 80, 77).
        docStyle5.ConditionalFormats.Add(tableCondition4);
        tableCondition4.CharacterFormat.Bold = true;
        tableCondition4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(192, 80, 77), 1.0);

        // Redefine style for odd columns
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition5 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
        docStyle5.ConditionalFormats.Add(tableCondition5);
        // Column and row bands share Color(239, 211, 210) so that overlapping bands look alike.
        tableCondition5.CellFormat.BackgroundColor = new Color(239, 211, 210);

        // Redefine style for odd rows
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition6 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
        docStyle5.ConditionalFormats.Add(tableCondition6);
        tableCondition6.CellFormat.BackgroundColor = new Color(239, 211, 210);

        // Each call constructs a new style, so two calls return two separate objects that are both
        // named "Style".
        return docStyle5;
    }
    /// <summary>
    /// Builds a style with thick black rules of width 2.25 at the table's top and bottom. The
    /// header row, first column and last column are filled with Color(75, 172, 198) and carry white
    /// bold text. A white last row sits under a double rule, and odd bands are filled with
    /// Color(216, 216, 216). Unlike the banded methods, it sets no style-level font color and adds
    /// eight conditional formats, including separate ones for the top-left and top-right cells.
    /// CreateAltThickRuleTableStyle is identical except for that fill color.
    /// </summary>
    private static Style CreateThickRuleTableStyle(DocumentCore dc)
    {
        // The initializer has no CharacterFormat, so the body font color is not set here and is
        // left to the base style.
        PrivovanSoft.Document.Tables.TableStyle docStyle = new PrivovanSoft.Document.Tables.TableStyle("Style")
        {
            BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat =
            {
                SpaceAfter = 0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0.0
            }
        };

        // Style the table's default borders
        docStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        // These 2.25-width rules match the header and corner rules below, so the table's outer top
        // edge and the header's own top border have the same weight.
        docStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition1 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
        docStyle.ConditionalFormats.Add(tableCondition1);
        // The header repeats the style's paragraph settings and adds SpaceBefore = 0, so header
        // paragraphs get zero space before and after and single spacing from this format directly.
        tableCondition1.CharacterFormat.Bold = true;
        tableCondition1.CharacterFormat.FontColor = Color.White;
        tableCondition1.ParagraphFormat.SpaceBefore = 0;
        tableCondition1.ParagraphFormat.SpaceAfter = 0;
        tableCondition1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableCondition1.ParagraphFormat.LineSpacing = 1.0;
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        // Every side other than top and bottom is set to Nil with Color.Empty, including the
        // inside borders between header cells. This leaves the filled header bounded only by its
        // two thick rules.
        tableCondition1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        // The header fill matches the first and last column fills below. All three use Color(75,
        // 172, 198) with white text, so changing one without the others breaks the matching frame.
        tableCondition1.CellFormat.BackgroundColor = new Color(75, 172, 198);

        // Redefine style for last row
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition2 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
        docStyle.ConditionalFormats.Add(tableCondition2);
        // The last row explicitly sets black text and a white fill, so it stands apart from the
        // colored header and side columns. It is not made bold.
        tableCondition2.CharacterFormat.FontColor = Color.Black;
        tableCondition2.ParagraphFormat.SpaceBefore = 0;
        tableCondition2.ParagraphFormat.SpaceAfter = 0;
        tableCondition2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableCondition2.ParagraphFormat.LineSpacing = 1.0;
        // The last row has a Double rule of width 0.75 on top and a Single rule of width 2.25 on
        // the bottom, so it sits between a thin double line and the same thick rule used at the
        // table's edges.
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black,
            0.75);
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black,
            2.25);
        // The remaining sides and the inside borders of the last row are Nil, so its cells are
        // divided by no vertical lines.
        tableCondition2.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition2.CellFormat.BackgroundColor = Color.White;

        // Redefine style for first column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition3 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
        docStyle.ConditionalFormats.Add(tableCondition3);
        // The first column is bold and white on the header fill. It draws a thick rule only on its
        // bottom side and sets Nil on every other side, including Top, which the last column
        // format leaves untouched.
        tableCondition3.CharacterFormat.Bold = true;
        tableCondition3.CharacterFormat.FontColor = Color.White;
        tableCondition3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black,
            2.25);
        tableCondition3.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition3.CellFormat.BackgroundColor = new Color(75, 172, 198);

        // Redefine style for last column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition4 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
        docStyle.ConditionalFormats.Add(tableCondition4);
        tableCondition4.CharacterFormat.Bold = true;
        tableCondition4.CharacterFormat.FontColor = Color.White;
        // The last column clears its side and inside borders but sets neither Top nor Bottom, so
        // it adds no rules of its own, only the fill and the bold white text.
        tableCondition4.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition4.CellFormat.BackgroundColor = new Color(75, 172, 198);

        // Redefine style for odd columns
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition5 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
        docStyle.ConditionalFormats.Add(tableCondition5);
        // Odd banded columns clear side and inside borders as well as taking the gray fill. Odd
        // banded rows below set only the fill. Both use Color(216, 216, 216), so cells where the
        // bands cross show one shade.
        tableCondition5.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition5.CellFormat.BackgroundColor = new Color(216, 216, 216);

        // Redefine style for odd rows
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition6 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
        docStyle.ConditionalFormats.Add(tableCondition6);
        tableCondition6.CellFormat.BackgroundColor = new Color(216, 216, 216);

        // Redefine style for top right cell
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition7 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
        // The top-right cell repeats the header's thick top and bottom rules and its Nil sides but
        // sets no fill or font. Whether the header's fill shows there depends on how the library
        // combines the two formats.
        docStyle.ConditionalFormats.Add(tableCondition7);
        tableCondition7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        tableCondition7.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);

        // Redefine style for top left cell
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition8 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
        docStyle.ConditionalFormats.Add(tableCondition8);
        // The top-left cell sets white text, unlike the top-right cell, but does not set bold. Its
        // borders mirror the top-right cell: thick top and bottom, Nil elsewhere.
        tableCondition8.CharacterFormat.FontColor = Color.White;
        tableCondition8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        tableCondition8.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);

        return docStyle;
    }
    /// <summary>
    /// Identical to CreateThickRuleTableStyle except that the header, first column and last column
    /// fill is Color(247, 150, 70) instead of Color(75, 172, 198). That literal appears three
    /// times, once in each of those formats, and the gray band fill Color(216, 216, 216) is
    /// unchanged.
    /// </summary>
    private static Style CreateAltThickRuleTableStyle(DocumentCore dc)
    {
        PrivovanSoft.Document.Tables.TableStyle docStyle4 = new PrivovanSoft.Document.Tables.TableStyle("Style")
        {
            BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat =
            {
                SpaceAfter = 0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0.0
            }
        };

        // Style the table's default borders
        docStyle4.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        docStyle4.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition1 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
        // The header again pairs bold white text with the method's fill color and resets paragraph
        // spacing to zero before and after, at single line spacing.
        docStyle4.ConditionalFormats.Add(tableCondition1);
        tableCondition1.CharacterFormat.Bold = true;
        tableCondition1.CharacterFormat.FontColor = Color.White;
        tableCondition1.ParagraphFormat.SpaceBefore = 0;
        tableCondition1.ParagraphFormat.SpaceAfter = 0;
        tableCondition1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableCondition1.ParagraphFormat.LineSpacing = 1.0;
        tableCondition1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        tableCondition1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        // This is the first of the three Color(247, 150, 70) fills; the first and last column
        // formats below must use the same value to keep the frame uniform.
        tableCondition1.CellFormat.BackgroundColor = new Color(247, 150, 70);

        // Redefine style for last row
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition2 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
        docStyle4.ConditionalFormats.Add(tableCondition2);
        tableCondition2.CharacterFormat.FontColor = Color.Black;
        tableCondition2.ParagraphFormat.SpaceBefore = 0;
        tableCondition2.ParagraphFormat.SpaceAfter = 0;
        tableCondition2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableCondition2.ParagraphFormat.LineSpacing = 1.0;
        // As in the other thick-rule style, a thin Double rule of width 0.75 sits above the last
        // row and a thick Single rule of width 2.25 sits below it.
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black,
            0.75);
        tableCondition2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black,
            2.25);
        tableCondition2.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition2.CellFormat.BackgroundColor = Color.White;

        // Redefine style for first column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition3 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
        docStyle4.ConditionalFormats.Add(tableCondition3);
        tableCondition3.CharacterFormat.Bold = true;
        tableCondition3.CharacterFormat.FontColor = Color.White;
        // Only the bottom side of the first column is drawn. Top is cleared together with the
        // sides and inside borders, so the column itself draws no top rule.
        tableCondition3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black,
            2.25);
        tableCondition3.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition3.CellFormat.BackgroundColor = new Color(247, 150, 70);

        // Redefine style for last column
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition4 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
        docStyle4.ConditionalFormats.Add(tableCondition4);
        tableCondition4.CharacterFormat.Bold = true;
        tableCondition4.CharacterFormat.FontColor = Color.White;
        // The last column clears left, right and inside borders but keeps Top and Bottom unset,
        // matching CreateThickRuleTableStyle.
        tableCondition4.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        tableCondition4.CellFormat.BackgroundColor = new Color(247, 150, 70);

        // Redefine style for odd columns
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition5 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
        docStyle4.ConditionalFormats.Add(tableCondition5);
        tableCondition5.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);
        // The band fill stays Color(216, 216, 216) in both thick-rule styles; only the header and
        // side-column fill differs between them.
        tableCondition5.CellFormat.BackgroundColor = new Color(216, 216, 216);

        // Redefine style for odd rows
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition6 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
        docStyle4.ConditionalFormats.Add(tableCondition6);
        tableCondition6.CellFormat.BackgroundColor = new Color(216, 216, 216);

        // Redefine style for top right cell
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition7 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
        docStyle4.ConditionalFormats.Add(tableCondition7);
        // The corner cells reuse the header's 2.25 top and bottom rules, so the rules stay
        // continuous where the header meets the first and last columns.
        tableCondition7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        tableCondition7.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);

        // Redefine style for top left cell
        PrivovanSoft.Document.Tables.TableStyleFormat tableCondition8 =
            new PrivovanSoft.Document.Tables.TableStyleFormat(
                PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
        docStyle4.ConditionalFormats.Add(tableCondition8);
        // The top-left cell sets white text, as the header and first column do, but no fill of its
        // own.
        tableCondition8.CharacterFormat.FontColor = Color.White;
        tableCondition8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, Color.Black, 2.25);
        tableCondition8.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty);

        return docStyle4;
    }
}
