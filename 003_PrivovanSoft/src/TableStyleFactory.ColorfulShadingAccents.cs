/*
 * Builds four table styles that share one layout and differ only in their colour values. Each
 * method makes a new TableStyle under the same StringTable.Z name and bases it on the document's
 * TableNormal style. It then sets paragraph, padding and border defaults and adds eight
 * conditional formats: first row, last row, first and last columns, odd row and column bands, and
 * the two top corner cells. The methods share no state; each reads the document's style collection
 * only to fetch the base style. In every method the header's bottom rule repeats the table's top
 * border colour, and the last row, first column and last column share one fill colour.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Returns a new, fully configured table style as a Style. It does not add the style to
    /// doc.Styles; doc is used only to fetch the base style, so registering the result is left to
    /// the caller. Because all four builders pass the same name, two of their results cannot tell
    /// each other apart by name alone.
    /// </summary>
    private static Style CreateBorderedTableStyle(DocumentCore doc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        // Whatever GetOrAdd returns for TableNormal must be a TableStyle, or this explicit cast
        // throws InvalidCastException before any formatting is applied. Properties set below are
        // the ones this style defines on top of that base.
        tableStyle.BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        // Black text is the table-wide default; the last row and the first and last columns switch
        // to white, and the two corner formats switch back to black.
        tableStyle.CharacterFormat.FontColor = Color.Black;
        tableStyle.ParagraphFormat.SpaceAfter = 0;
        // Multiple rule with a factor of 1 gives single line spacing, and together with zero space
        // after it keeps rows tight inside their cells.
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1;

        // A band size of 1 makes each band a single row or column, so the odd-band fills set
        // further down alternate with the body fill on every row and every column rather than in
        // blocks of two or more.
        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0;
        // The first and third values are 5.4 and the second and fourth are zero, so cells get
        // padding on two opposite sides only. All four builders use these same values.
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The top edge is drawn six times as wide as the other outer edges (3 against 0.5). In
        // this builder the left, right and bottom edges use the same colour as the top; in the
        // other three that colour differs.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
             BorderStyle.Single, new Color(-4173747), 0.5d, 0d);
        // White inside lines at 0.5 separate neighbouring cells where their fills would otherwise
        // run together.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5d, 0d);

        // Body fill for any cell that no conditional format below gives its own background.
        tableStyle.CellFormat.BackgroundColor = new Color(-463379);

        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(firstRow);
        firstRow.CharacterFormat.Bold = true;
        // The header's bottom rule repeats the table's top border exactly (same colour, width 3),
        // so the header sits between two matching heavy lines.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3, 0d);
        // Nil style with an empty colour and zero width removes the header's other edges and inner
        // lines, including the white inside lines set at table level, leaving only the bottom rule
        // on a white fill.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                           BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.White;

        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.White;
        // A white 0.75 line over the coloured fill separates the last row from the body above it,
        // slightly wider than the 0.5 inside lines.
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
            Color.White, 0.75, 0d);
        // This fill colour is reused for the first column, its horizontal lines and the last
        // column, so these edge regions read as one colour.
        lastRow.CellFormat.BackgroundColor = new Color(-8967126);

        TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(firstCol);
        firstCol.CharacterFormat.FontColor = Color.White;
        // Horizontal lines between first-column cells take the column's own fill colour, so the
        // white inside lines set at table level do not show through that column.
        firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            new Color(-8967126), 0.5, 0d);
        // All other first-column edges, including the vertical line to the next column, are
        // removed.
        firstCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstCol.CellFormat.BackgroundColor = new Color(-8967126);

        TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(lastCol);
        lastCol.CharacterFormat.FontColor = Color.White;
        // Unlike the first column, the last column removes every edge, horizontal inner lines
        // included, rather than redrawing them in its fill colour.
        lastCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastCol.CellFormat.BackgroundColor = new Color(-8967126);

        TableStyleFormat oddColBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(oddColBanding);
        // Odd column bands get their own fill. With column band size 1, every other column takes
        // it and the rest keep the body fill.
        oddColBanding.CellFormat.BackgroundColor = new Color(-1722185);

        TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(oddRowBanding);
        // Odd row bands use a different fill from odd columns, so a cell that falls in both bands
        // can be told apart from one in a single band.
        oddRowBanding.CellFormat.BackgroundColor = new Color(-2119770);

        // The top corner cells sit in both the white-filled first row and the white-text first or
        // last column. Setting black text here keeps them readable; the top-left format below does
        // the same.
        TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        tableStyle.ConditionalFormats.Add(topRightCell);
        topRightCell.CharacterFormat.FontColor = Color.Black;

        TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        tableStyle.ConditionalFormats.Add(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.Black;

        return tableStyle;
    }

    /// <summary>
    /// Like the other three builders, this one adds TopRightCell and TopLeftCell conditional
    /// formats, so its top corner cells keep black text on the white header fill.
    /// </summary>
    private static Style CreateTintedTableStyle(DocumentCore doc)
    {
        // Identical in structure to the first builder; only the colour values differ, so a layout
        // change has to be repeated in all four methods to keep them alike.
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.CharacterFormat.FontColor = Color.Black;
        tableStyle.ParagraphFormat.SpaceAfter = 0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1;

        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0;
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The top edge and the header rule share one colour, but the left, right and bottom edges
        // use another, which is the top colour of the warm builder.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 3, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
             BorderStyle.Single, new Color(-6571175), 0.5d, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5d, 0d);

        tableStyle.CellFormat.BackgroundColor = new Color(-657170);

        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(firstRow);
        firstRow.CharacterFormat.Bold = true;
        // Same colour as the table's top edge, keeping the header between two matching width-3
        // lines.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 3, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                           BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.White;

        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.White;
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
            Color.White, 0.75, 0d);
        // Shared with the first column's fill and lines and with the last column's fill in this
        // method.
        lastRow.CellFormat.BackgroundColor = new Color(-10586832);

        TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(firstCol);
        firstCol.CharacterFormat.FontColor = Color.White;
        firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            new Color(-10586832), 0.5, 0d);
        firstCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstCol.CellFormat.BackgroundColor = new Color(-10586832);

        TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(lastCol);
        lastCol.CharacterFormat.FontColor = Color.White;
        lastCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastCol.CellFormat.BackgroundColor = new Color(-10586832);

        TableStyleFormat oddColBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(oddColBanding);
        // Odd columns and odd rows get different fills, as in the other builders.
        oddColBanding.CellFormat.BackgroundColor = new Color(-2694212);

        TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(oddRowBanding);
        oddRowBanding.CellFormat.BackgroundColor = new Color(-3285588);

        TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        tableStyle.ConditionalFormats.Add(topRightCell);
        topRightCell.CharacterFormat.FontColor = Color.Black;

        TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        tableStyle.ConditionalFormats.Add(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.Black;

        return tableStyle;
    }

    /// <summary>
    /// Same layout as the other builders with its own colour set; the name argument matches theirs,
    /// so only the colours distinguish the result.
    /// </summary>
    private static Style CreateWarmTableStyle2(DocumentCore doc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.CharacterFormat.FontColor = Color.Black;
        tableStyle.ParagraphFormat.SpaceAfter = 0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1;

        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0;
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The top colour here is the outer edge colour of the tinted builder, and the outer edge
        // colour is the tinted builder's top colour, so the two styles swap these values.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-6571175), 3, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
             BorderStyle.Single, new Color(-8362846), 0.5d, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5d, 0d);

        tableStyle.CellFormat.BackgroundColor = new Color(-856074);

        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(firstRow);
        firstRow.CharacterFormat.Bold = true;
        // Repeats the table's top border colour and width so the header rule matches the top edge.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 3, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                           BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.White;

        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.White;
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
            Color.White, 0.75, 0d);
        // Shared with the first column's fill and lines and with the last column's fill in this
        // method.
        lastRow.CellFormat.BackgroundColor = new Color(-11781278);

        TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(firstCol);
        firstCol.CharacterFormat.FontColor = Color.White;
        firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            new Color(-11781278), 0.5, 0d);
        firstCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstCol.CellFormat.BackgroundColor = new Color(-11781278);

        TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(lastCol);
        lastCol.CharacterFormat.FontColor = Color.White;
        lastCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastCol.CellFormat.BackgroundColor = new Color(-11781278);

        TableStyleFormat oddColBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(oddColBanding);
        oddColBanding.CellFormat.BackgroundColor = new Color(-3358503);

        TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(oddRowBanding);
        oddRowBanding.CellFormat.BackgroundColor = new Color(-4214320);

        TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        tableStyle.ConditionalFormats.Add(topRightCell);
        topRightCell.CharacterFormat.FontColor = Color.Black;

        TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        tableStyle.ConditionalFormats.Add(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.Black;

        return tableStyle;
    }

    /// <summary>
    /// Same layout as the other builders with its own colour set; as in each of them, the top edge,
    /// header rule and both corner formats follow the shared pattern.
    /// </summary>
    private static Style CreateAccentTableStyle3(DocumentCore doc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035));
        tableStyle.BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
        tableStyle.CharacterFormat.FontColor = Color.Black;
        tableStyle.ParagraphFormat.SpaceAfter = 0;
        tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        tableStyle.ParagraphFormat.LineSpacing = 1;

        tableStyle.TableFormat.RowBandSize = 1;
        tableStyle.TableFormat.ColumnBandSize = 1;
        tableStyle.TableFormat.IndentFromLeft = 0;
        tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The top edge and the left, right and bottom edges use two different colours, like the
        // tinted and warm builders.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-551354), 3, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom,
             BorderStyle.Single, new Color(-11817786), 0.5d, 0d);
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5d, 0d);

        tableStyle.CellFormat.BackgroundColor = new Color(-1181959);

        TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(firstRow);
        firstRow.CharacterFormat.Bold = true;
        // Repeats the table's top border colour at width 3, as the header rule does in every
        // builder.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 3, 0d);
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                           BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstRow.CellFormat.BackgroundColor = Color.White;

        TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(lastRow);
        lastRow.CharacterFormat.Bold = true;
        lastRow.CharacterFormat.FontColor = Color.White;
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
            Color.White, 0.75, 0d);
        // Shared with the first column's fill and lines and with the last column's fill in this
        // method.
        lastRow.CellFormat.BackgroundColor = new Color(-14194052);

        TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(firstCol);
        firstCol.CharacterFormat.FontColor = Color.White;
        firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            new Color(-14194052), 0.5, 0d);
        firstCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        firstCol.CellFormat.BackgroundColor = new Color(-14194052);

        TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(lastCol);
        lastCol.CharacterFormat.FontColor = Color.White;
        lastCol.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0d, 0d);
        lastCol.CellFormat.BackgroundColor = new Color(-14194052);

        TableStyleFormat oddColBanding = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(oddColBanding);
        // Band fills for odd columns and odd rows; as elsewhere, band size 1 makes them alternate
        // on every column and row.
        oddColBanding.CellFormat.BackgroundColor = new Color(-4792856);

        TableStyleFormat oddRowBanding = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(oddRowBanding);
        oddRowBanding.CellFormat.BackgroundColor = new Color(-5909022);

        // Black text on the top corner cells, which the first and last column formats would
        // otherwise turn white.
        TableStyleFormat topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        tableStyle.ConditionalFormats.Add(topRightCell);
        topRightCell.CharacterFormat.FontColor = Color.Black;

        TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        tableStyle.ConditionalFormats.Add(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.Black;

        return tableStyle;
    }
}
