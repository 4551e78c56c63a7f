/*
 * Builds three table styles for a DocumentCore. Each method creates a new Tables.TableStyle, names
 * it through StringTable.Z with the same fixed argument, and bases it on the document's
 * TableNormal style from document.Styles.GetOrAdd. It then sets table-wide paragraph spacing,
 * banding, indent, borders and padding. After that it creates one TableStyleFormat per conditional
 * region (rows, columns, bands, corner cells), passes it to style.ConditionalFormats.Z, and sets
 * its text, spacing, border and fill values. The methods share no state, and CreateMonochromeStyle
 * and CreateHeaderStyle differ only in the fill colour of the first row and the first and last
 * columns.
 */
using System;
using PrivovanSoft.Document;
using Tables = PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Builds a one-colour scheme: a single colour at width 1.0 draws the outer frame, the
    /// horizontal lines between rows and the header fill, while a second colour fills the banded
    /// rows and columns.
    /// </summary>
    private static Style CreateAccentStyle(DocumentCore document)
    {
        // The name comes from StringTable.Z with the same argument used by the other two methods,
        // so all three styles receive the same name from it.
        Tables.TableStyle style = new Tables.TableStyle(StringTable.Z(-1806926035));
        // The explicit cast throws at run time if GetOrAdd returns a style that is not a
        // Tables.TableStyle, so TableNormal must resolve to a table style.
        style.BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        // Zero space after and a 1.0 multiple line spacing give single-spaced paragraphs with no
        // gap below them, matching the values repeated in the first and last row formats.
        style.ParagraphFormat.SpaceAfter = 0.0;
        style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        style.ParagraphFormat.LineSpacing = 1.0;
        // Specify general formatting of this style.
        style.TableFormat.RowBandSize = 1;
        // With both band sizes set to 1, each band is one row or one column wide, so the banded
        // fills alternate with every row or column instead of every second one.
        style.TableFormat.ColumnBandSize = 1;
        style.TableFormat.IndentFromLeft = 0.0;
        // Vertical inside lines are left out at the table level, so only the frame and the lines
        // between rows are drawn by default.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
        // Two sides get 5.4 and two get zero, so cell text is inset on two sides only and sits
        // flush on the other two.
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        // Each conditional format is passed to ConditionalFormats.Z before its properties are set,
        // and the same variable is then used to configure it.
        Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CharacterFormat.FontColor = Color.White;
        firstRow.ParagraphFormat.SpaceBefore = 0.0;
        firstRow.ParagraphFormat.SpaceAfter = 0.0;
        firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        firstRow.ParagraphFormat.LineSpacing = 1.0;
        // Outside and Inside are disjoint sets, so the two calls do not overwrite each other: the
        // header cells keep a frame in the scheme colour and lose their internal lines.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The header fill uses the same colour as the borders, which is why the header text is set
        // to white in bold above.
        firstRow.CellFormat.BackgroundColor = new Color(-413580);
        Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.ParagraphFormat.SpaceBefore = 0.0;
        lastRow.ParagraphFormat.SpaceAfter = 0.0;
        lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        lastRow.ParagraphFormat.LineSpacing = 1.0;
        // A 0.75 double line on top separates the total row from the body; the other three edges
        // are drawn at the single 1.0 width used for the frame.
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-413580), 0.75, 0.0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The first and last column formats change only the font weight here, with no fill or
        // border of their own.
        Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CharacterFormat.Bold = true;
        Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CharacterFormat.Bold = true;
        // Odd banded columns and odd banded rows use the same fill colour, so a cell in both gets
        // the same shade either way.
        Tables.TableStyleFormat oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddColumns);
        oddColumns.CellFormat.BackgroundColor = new Color(-138032);
        Tables.TableStyleFormat oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddRows);
        // Banded rows, both odd and even, clear their inside borders with Nil, Color.Empty and
        // zero widths.
        oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        oddRows.CellFormat.BackgroundColor = new Color(-138032);
        Tables.TableStyleFormat evenRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.EvenBandedRows);
        style.ConditionalFormats.Z(evenRows);
        evenRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The style is returned without any other change to the document apart from the GetOrAdd
        // lookup.
        return style;
    }

    /// <summary>
    /// Builds a black-and-white scheme: heavy 2.25 black lines at the top and bottom, black header
    /// and side columns with white bold text, and one grey shade for the banded rows and columns.
    /// </summary>
    private static Style CreateMonochromeStyle(DocumentCore document)
    {
        Tables.TableStyle style = new Tables.TableStyle(StringTable.Z(-1806926035));
        style.BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        style.ParagraphFormat.SpaceAfter = 0.0;
        style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        style.ParagraphFormat.LineSpacing = 1.0;
        // Specify general formatting of this style.
        style.TableFormat.RowBandSize = 1;
        // As in the other methods, band size 1 makes the grey banding alternate with every single
        // row or column.
        style.TableFormat.ColumnBandSize = 1;
        style.TableFormat.IndentFromLeft = 0.0;
        // Only the top and bottom edges are drawn at the table level, so the table has no side
        // frame and no inside grid by default.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        // The header row repeats the 2.25 top and bottom lines and clears every other edge with a
        // Nil border, Color.Empty and zero width.
        Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CharacterFormat.FontColor = Color.White;
        firstRow.ParagraphFormat.SpaceBefore = 0.0;
        firstRow.ParagraphFormat.SpaceAfter = 0.0;
        firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        firstRow.ParagraphFormat.LineSpacing = 1.0;
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        // The side and inside edges listed here do not overlap the top and bottom set just above,
        // so the order of these two calls has no effect.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        firstRow.CellFormat.BackgroundColor = Color.Black;
        // The total row gets black text without bold, a thin 0.75 double line on top and the heavy
        // 2.25 line at the bottom.
        Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CharacterFormat.FontColor = Color.Black;
        lastRow.ParagraphFormat.SpaceBefore = 0.0;
        lastRow.ParagraphFormat.SpaceAfter = 0.0;
        lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        lastRow.ParagraphFormat.LineSpacing = 1.0;
        // The top is double at 0.75 while the bottom is single at 2.25, so the two widths differ
        // deliberately across the same row.
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0.0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // An explicit white fill is set on the total row instead of leaving it unfilled.
        lastRow.CellFormat.BackgroundColor = Color.White;
        // The first column draws only its bottom edge at 2.25 and clears the rest, including its
        // top edge, unlike the header row.
        Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CharacterFormat.Bold = true;
        firstColumn.CharacterFormat.FontColor = Color.White;
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        // The Top flag is included in this clearing call, and it is the only SetBorders call in
        // the first column format that names Top.
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        firstColumn.CellFormat.BackgroundColor = Color.Black;
        // The last column sets no border at top or bottom, only clearing its sides and inside
        // lines before receiving the black fill.
        Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CharacterFormat.Bold = true;
        lastColumn.CharacterFormat.FontColor = Color.White;
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        lastColumn.CellFormat.BackgroundColor = Color.Black;
        // Odd banded columns clear their side and inside edges before taking the grey fill; odd
        // banded rows take the same grey with no border change.
        Tables.TableStyleFormat oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddColumns);
        oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // This grey value is reused for odd banded rows below and in CreateHeaderStyle.
        oddColumns.CellFormat.BackgroundColor = new Color(-2565928);
        Tables.TableStyleFormat oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddRows);
        oddRows.CellFormat.BackgroundColor = new Color(-2565928);
        // The top-right cell sets borders only, with no font or fill change.
        Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
        style.ConditionalFormats.Z(topRightCell);
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The top-left cell sets white text but not bold, and no fill of its own.
        Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Z(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.White;
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The returned style carries ten conditional formats, one for each TableStyleFormat
        // created above.
        return style;
    }

    /// <summary>
    /// Builds the same layout as CreateMonochromeStyle, line for line, except that the first row,
    /// first column and last column are filled with a non-black colour instead of black.
    /// </summary>
    private static Style CreateHeaderStyle(DocumentCore document)
    {
        Tables.TableStyle style = new Tables.TableStyle(StringTable.Z(-1806926035));
        style.BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        style.ParagraphFormat.SpaceAfter = 0.0;
        style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        style.ParagraphFormat.LineSpacing = 1.0;
        // Band size 1 on both axes means each grey band covers a single row or column.
        style.TableFormat.RowBandSize = 1;
        style.TableFormat.ColumnBandSize = 1;
        style.TableFormat.IndentFromLeft = 0.0;
        // As in the monochrome style, the table has heavy 2.25 top and bottom lines and no side or
        // inside borders by default.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
        Tables.TableStyleFormat firstRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CharacterFormat.FontColor = Color.White;
        firstRow.ParagraphFormat.SpaceBefore = 0.0;
        firstRow.ParagraphFormat.SpaceAfter = 0.0;
        firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        firstRow.ParagraphFormat.LineSpacing = 1.0;
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // This fill value is the only change from CreateMonochromeStyle for the header row; the
        // white bold text stays the same.
        firstRow.CellFormat.BackgroundColor = new Color(-11566659);
        Tables.TableStyleFormat lastRow = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CharacterFormat.FontColor = Color.Black;
        lastRow.ParagraphFormat.SpaceBefore = 0.0;
        lastRow.ParagraphFormat.SpaceAfter = 0.0;
        lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        lastRow.ParagraphFormat.LineSpacing = 1.0;
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0.0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        lastRow.CellFormat.BackgroundColor = Color.White;
        // The first column clears its top edge and keeps only a 2.25 bottom line, as in the
        // monochrome style.
        Tables.TableStyleFormat firstColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CharacterFormat.Bold = true;
        firstColumn.CharacterFormat.FontColor = Color.White;
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The first and last columns use the same fill value as the header row, so the three
        // regions share one colour.
        firstColumn.CellFormat.BackgroundColor = new Color(-11566659);
        Tables.TableStyleFormat lastColumn = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CharacterFormat.Bold = true;
        lastColumn.CharacterFormat.FontColor = Color.White;
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // Any change to this header colour has to be repeated in the first row and first column
        // formats above to keep the three regions alike.
        lastColumn.CellFormat.BackgroundColor = new Color(-11566659);
        // The banded fills keep the grey used by the monochrome style, so only the header and side
        // colours separate the two schemes.
        Tables.TableStyleFormat oddColumns = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddColumns);
        oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        oddColumns.CellFormat.BackgroundColor = new Color(-2565928);
        Tables.TableStyleFormat oddRows = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddRows);
        oddRows.CellFormat.BackgroundColor = new Color(-2565928);
        // The corner cell formats repeat the header row's 2.25 top and bottom lines and clear all
        // other edges.
        Tables.TableStyleFormat topRightCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopRightCell);
        style.ConditionalFormats.Z(topRightCell);
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The top-left cell sets white text without bold and no fill of its own.
        Tables.TableStyleFormat topLeftCell = new Tables.TableStyleFormat(Tables.TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Z(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.White;
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
        // The returned style has the same ten conditional formats as CreateMonochromeStyle.
        return style;
    }
}
