/*
 * Builds four table styles that share one layout and differ only in the colour of their lines and
 * the shade of their banded cells. Each method creates a TableStyle on top of the document's
 * TableNormal style. It sets single-spaced paragraphs, one-row and one-column bands and a grid of
 * single lines. It then adds conditional formats for the first and last rows, the first and last
 * columns, odd banded columns, and odd and even banded rows. The document is only used to look up
 * the base style, and each method returns its new style to the caller. All four name their style
 * with the same StringTable.Z key.
 */
using System;
using PrivovanSoft.Document;
using Tables = PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Black variant: every line uses Color.Black, and the shaded bands use 0xFFC0C0C0.
    /// </summary>
    private static Style CreateBlackBorderTableStyle2(DocumentCore document)
    {
        // The cast requires GetOrAdd to hand back a TableStyle for TableNormal; any other Style
        // type would throw InvalidCastException here, before any formatting is applied. The object
        // initializer sets properties on the nested ParagraphFormat and TableFormat objects rather
        // than replacing them.
        Tables.TableStyle bs = new Tables.TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0
            }
        };

        // Draws a grid of single lines of width 1 on all four outer edges and both inside
        // directions. The header and footer formats below rework parts of this grid.
        bs.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, Color.Black, 1, 0);

        // Two of the four padding sides get 5.4 and the other two get 0, so cell text is inset on
        // one axis only.
        bs.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // Header format. It is added to ConditionalFormats first and then filled in, so later
        // edits go through the fmt reference.
        Tables.TableStyleFormat fmt = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        bs.ConditionalFormats.Add(fmt);
        fmt.CharacterFormat.Bold = true;
        // The first row also zeroes SpaceBefore, which the style-wide paragraph format above
        // leaves unset.
        fmt.ParagraphFormat.SpaceBefore = 0;
        fmt.ParagraphFormat.SpaceAfter = 0;
        fmt.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt.ParagraphFormat.LineSpacing = 1;
        // The header keeps thin single lines on its left, top and right edges and between its
        // columns.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
        MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1, 0);
        // The header's bottom edge is 2.25 wide, more than twice the width 1 used everywhere else,
        // to mark it off from the body.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        // Nil with Color.Empty and width 0 clears the horizontal line inside the header row,
        // whereas the table-level grid sets InsideHorizontal to Single.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        // Footer format. It mirrors the header: bold and single-spaced, but with a double line on
        // top instead of a thick line below.
        Tables.TableStyleFormat fmt1 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        bs.ConditionalFormats.Add(fmt1);
        fmt1.CharacterFormat.Bold = true;
        fmt1.ParagraphFormat.SpaceBefore = 0;
        fmt1.ParagraphFormat.SpaceAfter = 0;
        fmt1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt1.ParagraphFormat.LineSpacing = 1;
        // The double line across the footer's top is 0.75 wide, thinner than the header's 2.25
        // bottom edge.
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
        MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1, 0);
        // As in the header, the horizontal line inside the footer row is cleared.
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        // The first column only turns bold; its lines come from the table-level grid.
        Tables.TableStyleFormat fmt2 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        bs.ConditionalFormats.Add(fmt2);
        fmt2.CharacterFormat.Bold= true;

        // The last column is bold like the first column, and also sets its own Outside border.
        Tables.TableStyleFormat fmt3 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        bs.ConditionalFormats.Add(fmt3);
        fmt3.CharacterFormat.Bold = true;
        fmt3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);

       // With ColumnBandSize 1, each column is its own band. For example, in a five-column table,
       // columns 1, 3 and 5 are odd bands and get this shade.
       Tables.TableStyleFormat fmt4 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        bs.ConditionalFormats.Add(fmt4);
        fmt4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
        fmt4.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

        // With RowBandSize 1, odd rows alternate with even rows one by one. They use the same
        // shade as odd columns, so a cell in an odd row and an odd column shows one colour, not
        // two.
        Tables.TableStyleFormat fmt2a = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        bs.ConditionalFormats.Add(fmt2a);
        fmt2a.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1, 0);
        fmt2a.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

        // Even rows repeat the odd-row lines but set no BackgroundColor. This gap is what makes
        // the bands alternate shaded and unshaded.
        Tables.TableStyleFormat fmt5 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
        bs.ConditionalFormats.Add(fmt5);
        fmt5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1, 0);

        // The style is returned as is. Nothing in this method adds it to document.Styles.
        return bs;
    }


    /// <summary>
    /// Second variant: the same layout as the black style, with 0xFF4F81BD for every line and
    /// 0xFFD3DFEE for the shaded bands.
    /// </summary>
    private static Style CreateSecondBorderTableStyle(DocumentCore document)
    {
        // The name key is the same one the black style uses, so the name alone does not tell these
        // styles apart.
        Tables.TableStyle bs = new Tables.TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat = 
            { 
                SpaceAfter = 0, 
                LineSpacingRule = LineSpacingRule.Multiple, 
                LineSpacing = 1.0 },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0
            }
        };

        // The same six-edge grid as before, in 0xFF4F81BD at width 1.
        bs.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);

        bs.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The header rules match the black style: bold text, zero spacing and thin side lines.
        Tables.TableStyleFormat fmt = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        bs.ConditionalFormats.Add(fmt);
        fmt.CharacterFormat.Bold = true;
        fmt.ParagraphFormat.SpaceBefore = 0;
        fmt.ParagraphFormat.SpaceAfter = 0;
        fmt.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt.ParagraphFormat.LineSpacing = 1;
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
        MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);
        // The header's bottom edge keeps the 2.25 width, now in 0xFF4F81BD.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 2.25, 0);
        // The inner horizontal line of the header row is still cleared with Nil and Color.Empty,
        // not recoloured.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        Tables.TableStyleFormat fmt1 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        bs.ConditionalFormats.Add(fmt1);
        fmt1.CharacterFormat.Bold = true;
        fmt1.ParagraphFormat.SpaceBefore = 0;
        fmt1.ParagraphFormat.SpaceAfter = 0;
        fmt1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt1.ParagraphFormat.LineSpacing = 1;
        // The footer's top is a 0.75 double line in the line colour of this style.
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFF4F81BD)), 0.75, 0);
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);
        // The footer row clears its inner horizontal line, just as the header does.
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        Tables.TableStyleFormat fmt2 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        bs.ConditionalFormats.Add(fmt2);
        // The first column changes only its weight; it adds no lines and no shading.
        fmt2.CharacterFormat.Bold = true;

        Tables.TableStyleFormat fmt3 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        bs.ConditionalFormats.Add(fmt3);
        fmt3.CharacterFormat.Bold = true;
        // The last column's Outside border uses the same colour and width as the grid.
        fmt3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);

        Tables.TableStyleFormat fmt4 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        bs.ConditionalFormats.Add(fmt4);
        fmt4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);
        // Odd banded columns get 0xFFD3DFEE; odd banded rows below get the same value.
        fmt4.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

        Tables.TableStyleFormat fmt2a = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        bs.ConditionalFormats.Add(fmt2a);
        fmt2a.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);
        // The band shade is repeated here, so a change to one band colour has to be made in both
        // places.
        fmt2a.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

        Tables.TableStyleFormat fmt5 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
        bs.ConditionalFormats.Add(fmt5);
        // Even rows get lines but no shading, which keeps the alternating pattern.
        fmt5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF4F81BD)), 1, 0);

        // Returned to the caller like the other variants.
        return bs;
    }

    /// <summary>
    /// Third variant: the same layout, with 0xFFC0504D for every line and 0xFFEFD3D2 for the shaded
    /// bands.
    /// </summary>
    private static Style CreateThirdBorderTableStyle(DocumentCore document)
    {
        // The base style is looked up the same way, so this style also depends on TableNormal
        // being a TableStyle.
        Tables.TableStyle bs = new Tables.TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0
            }
        };

        // The grid lines use 0xFFC0504D at width 1 on every edge.
        bs.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);

        // The padding matches the other variants: 5.4 on two sides and 0 on the other two.
        bs.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        Tables.TableStyleFormat fmt = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        bs.ConditionalFormats.Add(fmt);
        fmt.CharacterFormat.Bold = true;
        fmt.ParagraphFormat.SpaceBefore = 0;
        fmt.ParagraphFormat.SpaceAfter = 0;
        fmt.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt.ParagraphFormat.LineSpacing = 1;
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
        MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);
        // The header bottom is 2.25 wide. The header's other lines, set just above, stay at 1.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 2.25, 0);
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        Tables.TableStyleFormat fmt1 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        bs.ConditionalFormats.Add(fmt1);
        fmt1.CharacterFormat.Bold = true;
        fmt1.ParagraphFormat.SpaceBefore = 0;
        fmt1.ParagraphFormat.SpaceAfter = 0;
        fmt1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt1.ParagraphFormat.LineSpacing = 1;
        // The footer's top gets the 0.75 double line in 0xFFC0504D.
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFFC0504D)), 0.75, 0);
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        Tables.TableStyleFormat fmt2 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        bs.ConditionalFormats.Add(fmt2);
        fmt2.CharacterFormat.Bold = true;

        Tables.TableStyleFormat fmt3 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        bs.ConditionalFormats.Add(fmt3);
        fmt3.CharacterFormat.Bold = true;
        // The last column sets its own Outside line in the same colour.
        fmt3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);

        Tables.TableStyleFormat fmt4 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        bs.ConditionalFormats.Add(fmt4);
        fmt4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);
        // 0xFFEFD3D2 is the one band shade of this variant, and it is repeated for odd rows below.
        fmt4.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

        Tables.TableStyleFormat fmt2a = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        bs.ConditionalFormats.Add(fmt2a);
        fmt2a.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);
        fmt2a.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));

        Tables.TableStyleFormat fmt5 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
        bs.ConditionalFormats.Add(fmt5);
        // Even rows are left unshaded, so only odd rows and odd columns carry 0xFFEFD3D2.
        fmt5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFFC0504D)), 1, 0);

        // The finished style goes back to the caller without being registered.
        return bs;
    }

    /// <summary>
    /// Fourth variant: the same layout, with 0xFF9BBB59 for every line and 0xFFE6EED5 for the
    /// shaded bands.
    /// </summary>
    private static Style CreateFourthBorderTableStyle(DocumentCore document)
    {
        Tables.TableStyle bs = new Tables.TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat = 
            { 
                SpaceAfter = 0, 
                LineSpacingRule = LineSpacingRule.Multiple, 
                LineSpacing = 1.0 },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0
            }
        };

        // The grid lines use 0xFF9BBB59 at width 1 on all six edges.
        bs.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);

        bs.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The conditional formats are added in the same order as in the other three methods: first
        // row, last row, first column, last column, odd columns, odd rows, even rows.
        Tables.TableStyleFormat fmt = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        bs.ConditionalFormats.Add(fmt);
        fmt.CharacterFormat.Bold = true;
        fmt.ParagraphFormat.SpaceBefore = 0;
        fmt.ParagraphFormat.SpaceAfter = 0;
        fmt.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt.ParagraphFormat.LineSpacing = 1;
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
        MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);
        // The thick 2.25 header bottom is the only place this variant uses a width other than 1 or
        // 0.75.
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 2.25, 0);
        fmt.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        Tables.TableStyleFormat fmt1 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        bs.ConditionalFormats.Add(fmt1);
        fmt1.CharacterFormat.Bold = true;
        fmt1.ParagraphFormat.SpaceBefore = 0;
        fmt1.ParagraphFormat.SpaceAfter = 0;
        fmt1.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        fmt1.ParagraphFormat.LineSpacing = 1;
        // The footer's top is a double line of width 0.75 in 0xFF9BBB59.
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(unchecked((int)0xFF9BBB59)), 0.75, 0);
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);
        fmt1.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

        Tables.TableStyleFormat fmt2 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        bs.ConditionalFormats.Add(fmt2);
        fmt2.CharacterFormat.Bold = true;

        Tables.TableStyleFormat fmt3 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        bs.ConditionalFormats.Add(fmt3);
        fmt3.CharacterFormat.Bold = true;
        // The last column is outlined in the grid colour at width 1.
        fmt3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);

        Tables.TableStyleFormat fmt4 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        bs.ConditionalFormats.Add(fmt4);
        fmt4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);
        // Odd columns are shaded 0xFFE6EED5, the same value the odd rows use.
        fmt4.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

        Tables.TableStyleFormat fmt2a = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        bs.ConditionalFormats.Add(fmt2a);
        fmt2a.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);
        fmt2a.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

        Tables.TableStyleFormat fmt5 = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
        bs.ConditionalFormats.Add(fmt5);
        // Even rows draw the grid lines with no background, so shading appears only on odd bands.
        fmt5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(unchecked((int)0xFF9BBB59)), 1, 0);

        // Like the others, this returns a new style object on each call.
        return bs;
    }
}
