/*
 * Builds three table styles for a DocumentCore that differ only in the background given to the
 * first-row, first-column and last-column formats: -4173747, -6571175 and -8362846 in turn. Each
 * builder creates a TableStyle whose base is the document's TableNormal style, fetched or added
 * through dc.Styles.GetOrAdd, so calling any builder can add that base style to the document as a
 * side effect. It then sets table-wide spacing, banding, border and padding values, adds eight
 * conditional formats, and returns the style without adding it to dc.Styles. All three pass the
 * same value to StringTable.Z for the name argument and share -2565928 as the banded shading.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Builds the variant whose header row, first column and last column take background -4173747.
    /// The body of this method matches the two builders below except for those three colour values,
    /// so a change to spacing, borders, padding or text formatting has to be made in all three to
    /// keep the styles in step.
    /// </summary>
    private static Style BuildTableStyleOne(DocumentCore dc)
    {
        #region Add built-in styles
        // The nested initializers such as ParagraphFormat = { ... } set members on the existing
        // ParagraphFormat and TableFormat objects instead of replacing them. The cast assumes
        // GetOrAdd returns a TableStyle for TableNormal; any other Style subtype would throw
        // InvalidCastException here. LineSpacing 1 under the Multiple rule is a multiplier of one,
        // and band sizes of 1 make each row band and each column band one row or one column wide.
        var table = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };
        // Only the outer top and bottom borders of the whole table are set, as Single at width
        // 2.25; sides and inside lines are not named here, and the header row and corner cells
        // repeat the same 2.25 lines on their own cells.
        table.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        // The Padding value has 5.4 in its first and third arguments and 0 in its second and
        // fourth, so only two of the four padding positions get space.
        table.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // The header-row format is added to ConditionalFormats first and configured afterwards
        // through the same variable, as every other conditional format in this method is.
        var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        table.ConditionalFormats.Add(firstRow);

        // Bold white text sits on the accent background set further down, so changing the accent
        // colour may also call for checking that white text still reads on it.
        firstRow.CharacterFormat.Bold = true;
        firstRow.CharacterFormat.FontColor = Color.White;

        // These values restate the table-level spacing and add SpaceBefore 0, so the header row
        // itself carries zero space before and after and single line spacing.
        firstRow.ParagraphFormat.SpaceBefore = 0;
        firstRow.ParagraphFormat.SpaceAfter = 0;
        firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        firstRow.ParagraphFormat.LineSpacing = 1;

        // The heavy top and bottom cell lines match the table's own outer lines set above.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                BorderStyle.Single, Color.Black, 2.25, 0);

        // Left, right and both inside directions get Nil with Color.Empty and width 0 in a second
        // call because they need a different style from top and bottom; the two calls name
        // disjoint sets of sides.
        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                BorderStyle.Nil, Color.Empty, 0, 0);
        // The same value is used again for the first and last columns below, so the header row and
        // both edge columns share one accent colour in this variant.
        firstRow.CellFormat.BackgroundColor = new Color(-4173747);

        // The total row uses black text with no Bold setting and a white background, in contrast
        // with the bold white-on-accent header.
        var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        table.ConditionalFormats.Add(lastRow);

        lastRow.CharacterFormat.FontColor = Color.Black;
        lastRow.ParagraphFormat.SpaceBefore = 0;
        lastRow.ParagraphFormat.SpaceAfter = 0;
        lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        lastRow.ParagraphFormat.LineSpacing = 1;

        // Top and bottom need separate calls because they differ in both style and width: a thin
        // Double line at 0.75 above, and the heavy Single line at 2.25 below, matching the table's
        // outer bottom border.
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                BorderStyle.Nil, Color.Empty, 0, 0);

        // The background is set explicitly to Color.White rather than left unset.
        lastRow.CellFormat.BackgroundColor = Color.White;

        // The first column uses the same bold white text and accent colour as the header row.
        var firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        table.ConditionalFormats.Add(firstcolumn);
        firstcolumn.CharacterFormat.Bold = true;
        firstcolumn.CharacterFormat.FontColor = Color.White;

        // Only the bottom border is drawn here; the next call sets left, top, right and inside
        // lines to Nil, so unlike the header row this column has no top line of its own.
        firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);

        // Same accent value as the header row and last column in this builder.
        firstcolumn.CellFormat.BackgroundColor = new Color(-4173747);

        // The last column copies the first column's text and background but names no Top or Bottom
        // border, so those two sides are not set by this format.
        var lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        table.ConditionalFormats.Add(lastcolumn);
        lastcolumn.CharacterFormat.Bold = true;
        lastcolumn.CharacterFormat.FontColor = Color.White;

        // Only the sides and inside lines are cleared to Nil; Top and Bottom are left out of this
        // mask.
        lastcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);
        lastcolumn.CellFormat.BackgroundColor = new Color(-4173747);

        // With ColumnBandSize 1 each odd band is a single column; these cells get Nil side and
        // inside borders and the shared band shading.
        var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        table.ConditionalFormats.Add(oddBandedColumns);
        oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);
        // -2565928 is the band shading used by all three builders, so only the accent colours tell
        // the variants apart.
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

        // Odd banded rows name only a background; unlike the column bands, no borders are set for
        // them.
        var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        table.ConditionalFormats.Add(oddBandedRows);
        // Same shading value as the odd banded columns.
        oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

        // The top-right corner cell names only borders: the heavy top and bottom lines of the
        // header row, and Nil on the other sides and inside lines. No character format or
        // background is set for it here.
        var topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        table.ConditionalFormats.Add(topRightCell);
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                    BorderStyle.Single, Color.Black, 2.25, 0);

        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                    MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty, 0, 0);

        // The top-left corner cell sets white text without Bold and names no background, then the
        // same border pair as the top-right cell.
        var topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        table.ConditionalFormats.Add(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.White;
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                  BorderStyle.Single, Color.Black, 2.25, 0);

        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                  MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);

        #endregion

        // The style is returned as its Style base type and is not registered in dc.Styles here.
        return table;
    }

    /// <summary>
    /// Same construction as the first builder, step for step; only the accent value -6571175
    /// differs, applied to the first row, first column and last column.
    /// </summary>
    private static Style BuildTableStyleTwo(DocumentCore dc)
    {
        #region Add built-in styles
        // Same base style lookup, spacing and band sizes as the first builder, and the same
        // StringTable.Z argument, so all three builders pass the same name argument.
        var table = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };
        table.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        table.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        table.ConditionalFormats.Add(firstRow);

        firstRow.CharacterFormat.Bold = true;
        firstRow.CharacterFormat.FontColor = Color.White;

        firstRow.ParagraphFormat.SpaceBefore = 0;
        firstRow.ParagraphFormat.SpaceAfter = 0;
        firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        firstRow.ParagraphFormat.LineSpacing = 1;

        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                BorderStyle.Single, Color.Black, 2.25, 0);

        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                BorderStyle.Nil, Color.Empty, 0, 0);

        // Accent background for this variant; it appears again for the first and last columns.
        firstRow.CellFormat.BackgroundColor = new Color(-6571175);

        var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        table.ConditionalFormats.Add(lastRow);

        lastRow.CharacterFormat.FontColor = Color.Black;
        lastRow.ParagraphFormat.SpaceBefore = 0;
        lastRow.ParagraphFormat.SpaceAfter = 0;
        lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        lastRow.ParagraphFormat.LineSpacing = 1;

        // Thin Double line above the total row and heavy Single line below, as in the first
        // builder.
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                BorderStyle.Nil, Color.Empty, 0, 0);

        lastRow.CellFormat.BackgroundColor = Color.White;

        var firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        table.ConditionalFormats.Add(firstcolumn);
        firstcolumn.CharacterFormat.Bold = true;
        firstcolumn.CharacterFormat.FontColor = Color.White;

        firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);

        // Same accent value as the header row in this builder.
        firstcolumn.CellFormat.BackgroundColor = new Color(-6571175);

        var lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        table.ConditionalFormats.Add(lastcolumn);
        lastcolumn.CharacterFormat.Bold = true;
        lastcolumn.CharacterFormat.FontColor = Color.White;

        lastcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);
        // Same accent value again; the last column still names no Top or Bottom border.
        lastcolumn.CellFormat.BackgroundColor = new Color(-6571175);

        var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        table.ConditionalFormats.Add(oddBandedColumns);
        oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                      BorderStyle.Nil, Color.Empty, 0, 0);

        // The band shading stays -2565928 in every variant.
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

        var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        table.ConditionalFormats.Add(oddBandedRows);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

        // Corner cell borders repeat the header row's top and bottom lines, with Nil elsewhere.
        var topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        table.ConditionalFormats.Add(topRightCell);
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                   BorderStyle.Single, Color.Black, 2.25, 0);

        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                    MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty, 0, 0);

        var topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        table.ConditionalFormats.Add(topLeftCell);
        topLeftCell.CharacterFormat.FontColor = Color.White;
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                  BorderStyle.Single, Color.Black, 2.25, 0);

        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                  MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);

        #endregion

        // Returned unregistered, as in the first builder.
        return table;
    }

    /// <summary>
    /// Third variant with accent -8362846 on the first row, first column and last column; every
    /// other value matches the first two builders.
    /// </summary>
    private static Style BuildTableStyleThree(DocumentCore dc)
    {
        #region Add built-in styles
        var table = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };
        table.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        table.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
        table.ConditionalFormats.Add(firstRow);

        firstRow.CharacterFormat.Bold = true;
        firstRow.CharacterFormat.FontColor = Color.White;

        firstRow.ParagraphFormat.SpaceBefore = 0;
        firstRow.ParagraphFormat.SpaceAfter = 0;
        firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        firstRow.ParagraphFormat.LineSpacing = 1;

        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                BorderStyle.Single, Color.Black, 2.25, 0);

        firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                BorderStyle.Nil, Color.Empty, 0, 0);

        // Accent background for this variant, reused for the first and last columns below.
        firstRow.CellFormat.BackgroundColor = new Color(-8362846);

        var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
        table.ConditionalFormats.Add(lastRow);

        lastRow.CharacterFormat.FontColor = Color.Black;
        lastRow.ParagraphFormat.SpaceBefore = 0;
        lastRow.ParagraphFormat.SpaceAfter = 0;
        lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
        lastRow.ParagraphFormat.LineSpacing = 1;

        // Same Double-over-Single pairing for the total row as in the other builders.
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                BorderStyle.Nil, Color.Empty, 0, 0);

        lastRow.CellFormat.BackgroundColor = Color.White;

        var firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        table.ConditionalFormats.Add(firstcolumn);
        firstcolumn.CharacterFormat.Bold = true;
        firstcolumn.CharacterFormat.FontColor = Color.White;

        firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
        firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);

        // Same accent value as the header row in this builder.
        firstcolumn.CellFormat.BackgroundColor = new Color(-8362846);

        var lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        table.ConditionalFormats.Add(lastcolumn);
        lastcolumn.CharacterFormat.Bold = true;
        lastcolumn.CharacterFormat.FontColor = Color.White;

        lastcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);
        // Same accent value again for the last column, which names no Top or Bottom border.
        lastcolumn.CellFormat.BackgroundColor = new Color(-8362846);

        var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        table.ConditionalFormats.Add(oddBandedColumns);
        oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                      BorderStyle.Nil, Color.Empty, 0, 0);

        // The shared band shading, unchanged across the three variants.
        oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);

        var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        table.ConditionalFormats.Add(oddBandedRows);
        oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);

        var topRightCell = new TableStyleFormat(TableStyleFormatType.TopRightCell);
        table.ConditionalFormats.Add(topRightCell);
        // Heavy top and bottom lines on the top-right cell, matching the header row.
        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                   BorderStyle.Single, Color.Black, 2.25, 0);

        topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                    MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty, 0, 0);

        var topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        table.ConditionalFormats.Add(topLeftCell);
        // White text without Bold on the top-left cell, as in the other two builders.
        topLeftCell.CharacterFormat.FontColor = Color.White;
        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                                  BorderStyle.Single, Color.Black, 2.25, 0);

        topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right |
                                                  MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Nil, Color.Empty, 0, 0);

        #endregion

        // Returned as a Style without being added to dc.Styles.
        return table;
    }
}
