/*
 * Builds four table styles for a document. Each one is a new TableStyle based on the document's
 * TableNormal style and returned as a Style. Each builder first sets whole-table defaults: text
 * colour, no space after paragraphs, single line spacing, one-row and one-column bands, no left
 * indent and fixed cell padding. It then creates conditional formats for the first and last rows,
 * the first and last columns and the odd banded rows and columns. The dark and colored builders
 * share one layout and differ only in colour values. The gray and blue builders share a second
 * layout that adds table-level borders and corner-cell formats.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Builds a style with white text on a coloured body. It has a black bold header row, tinted
    /// edge columns and tinted bands, and uses white 2.25 rules only where the header, the total
    /// row and the edge columns meet the body.
    /// </summary>
    private static Style CreateDarkTableStyle(DocumentCore document)
    {
        // This mask covers both inner border directions. It is OR-ed into each conditional
        // format's clearing call, so the lines between cells inside that region are set to Nil.
        MultipleBorderTypes allInside = MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical;

        // The name comes from the same StringTable call with the same number in all four builders,
        // so all four styles get an identical name argument. The base style is cast to TableStyle,
        // and the cast throws InvalidCastException if GetOrAdd returns a style of another type.
        // With RowBandSize and ColumnBandSize at 1, each band is a single row or column, so the
        // odd-band formats below apply to every other row or column. Padding is 5.4 in its first
        // and third components and zero in its second and fourth.
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.White },
            ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d, DefaultCellPadding = new Padding(5.4, 0d, 5.4, 0d) },
            CellFormat = { BackgroundColor = new Color(-11817786) }
        };

        // The format is passed to ConditionalFormats.Z first and only configured afterwards. The
        // same order is used for every conditional format in this file.
        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        // Gives the header a single white 2.25 line on its bottom edge, separating it from the
        // body. The next call sets the header's other outer edges and inner lines to Nil with an
        // empty colour and zero width.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        // The header fill is black. The total row, the edge columns and the bands each get their
        // own fill value below.
        firstRow.CellFormat.BackgroundColor = Color.Black;

        // Mirrors the header: a white 2.25 line on the top edge and every other side set to Nil.
        // Unlike the header, this row does not set bold.
        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0d);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastRow.CellFormat.BackgroundColor = new Color(-14657433);

        // Edge columns get a white line only on the side that faces the body: the right side for
        // the first column and the left side for the last column. Both edge columns share one fill
        // value.
        TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0d);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstColumn.CellFormat.BackgroundColor = new Color(-13532005);

        TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0d);
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastColumn.CellFormat.BackgroundColor = new Color(-13532005);

        // This mask includes all four outer sides and both inner directions. The band formats use
        // it to clear every border of a banded cell.
        MultipleBorderTypes everyBorder = MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | allInside;

        // The odd column bands and odd row bands use the same fill, which is also the edge-column
        // fill. Both band formats set all borders to Nil.
        TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddBandedColumns);
        oddBandedColumns.CellFormat.Borders.SetBorders(everyBorder, BorderStyle.Nil, Color.Empty, 0d, 0d);
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-13532005);

        TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddBandedRows);
        oddBandedRows.CellFormat.Borders.SetBorders(everyBorder, BorderStyle.Nil, Color.Empty, 0d, 0d);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-13532005);

        // Returns the TableStyle through its Style base type.
        return style;
    }

    /// <summary>
    /// Has the same structure, border widths and order of calls as the dark builder. Only the body,
    /// total-row and shared edge-and-band colour values differ; the header is still black with
    /// white text.
    /// </summary>
    private static Style CreateColoredTableStyle(DocumentCore document)
    {
        MultipleBorderTypes allInside = MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical;

        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.White },
            ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d, DefaultCellPadding = new Padding(5.4, 0d, 5.4, 0d) },
            CellFormat = { BackgroundColor = new Color(-551354) }
        };

        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.Black;

        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0d);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastRow.CellFormat.BackgroundColor = new Color(-6863098);

        TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0d);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstColumn.CellFormat.BackgroundColor = new Color(-1872886);

        TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0d);
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | allInside, BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastColumn.CellFormat.BackgroundColor = new Color(-1872886);

        MultipleBorderTypes everyBorder = MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | allInside;

        TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddBandedColumns);
        oddBandedColumns.CellFormat.Borders.SetBorders(everyBorder, BorderStyle.Nil, Color.Empty, 0d, 0d);
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-1872886);

        TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddBandedRows);
        oddBandedRows.CellFormat.Borders.SetBorders(everyBorder, BorderStyle.Nil, Color.Empty, 0d, 0d);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-1872886);

        return style;
    }

    /// <summary>
    /// Builds a style with black text and table-level borders. A thick top rule is repeated under a
    /// white header, the total row and the edge columns are black with white text, and two
    /// different grey band fills are used. Corner-cell formats turn the text back to black.
    /// </summary>
    private static Style CreateGrayTableStyle2(DocumentCore document)
    {
        // This base block sets no cell background. The body fill is assigned separately after the
        // table borders.
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d, DefaultCellPadding = new Padding(5.4, 0d, 5.4, 0d) }
        };
        // Sets table-level borders: a 3-wide top rule in one colour, 0.5 black left, right and
        // bottom edges, and 0.5 white inner lines. These apply wherever no conditional format
        // overrides them.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3d, 0d);
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 0.5, 0d);
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0d);
        style.CellFormat.BackgroundColor = new Color(-1644826);

        // The header has bold text on a white fill. Its bottom border reuses the colour and the 3
        // width of the table's top rule, so the header is framed above and below by the same line.
        // Its other sides and inner lines are set to Nil.
        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3d, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.White;

        // The total row has bold white text on black with a thin white top line. Its other sides
        // are not changed here, so the table-level borders still apply to them.
        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.White;
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0d);
        lastRow.CellFormat.BackgroundColor = Color.Black;

        // The first column has white text on black. A black 0.5 line between its rows is kept, and
        // every other side is set to Nil, including the inner vertical line.
        TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CharacterFormat.FontColor = Color.White;
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.Black, 0.5, 0d);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstColumn.CellFormat.BackgroundColor = Color.Black;

        // The last column has white text on black with all borders set to Nil. It has no
        // row-separating line, unlike the first column.
        TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CharacterFormat.FontColor = Color.White;
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastColumn.CellFormat.BackgroundColor = Color.Black;

        // Odd column bands and odd row bands use two different fills, so the cells where they
        // cross differ from cells in only one band. No band borders are changed.
        TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddBandedColumns);
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-6710887);

        TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddBandedRows);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);

        // The first row has a white fill, while the first and last columns set white text. These
        // corner formats set the text back to black in the cells where the header meets an edge
        // column, keeping that text readable on the white header fill.
        TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        style.ConditionalFormats.Z(topRightCell);
        topRightCell.CharacterFormat.FontColor = Color.Black;

        TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Z(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.Black;

        return style;
    }

    /// <summary>
    /// Has the same structure, widths and call order as the gray builder, with blue-family colour
    /// values in place of black and greys. The top rule and the header's bottom rule use the same
    /// colour value as in the gray style.
    /// </summary>
    private static Style CreateBlueTableStyle4(DocumentCore document)
    {
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1d },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0d, DefaultCellPadding = new Padding(5.4, 0d, 5.4, 0d) }
        };
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3d, 0d);
        // Unlike the gray style, the outer left, right and bottom edges use a colour value rather
        // than black. The top rule and the white inner lines stay as in the gray style.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 0.5, 0d);
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0d);
        style.CellFormat.BackgroundColor = new Color(-1182984);

        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Z(firstRow);
        firstRow.CharacterFormat.Bold = true;
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3d, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.White;

        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Z(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.White;
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0d);
        // One colour value is shared by the total-row fill, the first-column fill, the
        // first-column row lines and the last-column fill. This matches the gray style, where
        // black fills all four of those roles.
        lastRow.CellFormat.BackgroundColor = new Color(-13874060);

        TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Z(firstColumn);
        firstColumn.CharacterFormat.FontColor = Color.White;
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-13874060), 0.5, 0d);
        firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstColumn.CellFormat.BackgroundColor = new Color(-13874060);

        TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Z(lastColumn);
        lastColumn.CharacterFormat.FontColor = Color.White;
        lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastColumn.CellFormat.BackgroundColor = new Color(-13874060);

        // The two band fills differ, so the cells where a column band and a row band cross stand
        // apart. As in the gray style, no band borders are set.
        TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Z(oddBandedColumns);
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-4666140);

        TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Z(oddBandedRows);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);

        // Sets the text back to black in the corner cells where the white-filled header meets the
        // white-text edge columns.
        TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        style.ConditionalFormats.Z(topRightCell);
        topRightCell.CharacterFormat.FontColor = Color.Black;

        TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Z(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.Black;

        return style;
    }
}
