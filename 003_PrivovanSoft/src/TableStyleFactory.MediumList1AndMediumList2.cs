/*
 * Builds table styles for a document. Six factory methods each create a new TableStyle based on
 * the document's TableNormal style, with black text, single-spaced paragraphs with no space after,
 * band sizes of one and fixed cell padding. Each then attaches conditional formats for the header
 * row, last row, first and last columns, odd banded columns and odd banded rows. Four methods give
 * a ruled look, with rules only above and below the table and a shaded odd-band fill. Two give a
 * grid look, with an outside frame and extra top-left and bottom-left cell formats. Within each
 * family the methods differ only in the color values passed in.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Builds the first ruled variant and returns it typed as Style, although it is a TableStyle.
    /// The three methods that follow repeat this layout step for step and change only the border
    /// color and the band fill color. A structural change here must be copied into them to keep the
    /// family consistent.
    /// </summary>
    private static Style CreateRuledTableStyle(DocumentCore dc)
    {
        // The key passed to StringTable.Z is the same in every method of this file. The cast on
        // the GetOrAdd result throws InvalidCastException if the document returns a style that is
        // not a TableStyle. The Multiple rule with LineSpacing 1 gives single spacing. Band sizes
        // of 1 make bands alternate with every row and every column: across four body rows, the
        // odd-band fill lands on the first and third bands.
        var listTableAccent2 = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };

        // Table-level rules are set only on the top and bottom, so this level has no side or inner
        // lines. The same color value reappears on the header, last-row and last-column borders
        // below, four uses in all. Changing the accent means editing each of them, in every
        // sibling method.
        listTableAccent2.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-6571175), 1, 0);
        // Padding is identical in all six methods: 5.4 in the first and third positions and zero
        // in the other two.
        listTableAccent2.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // 1. Header row
        var firstRowStyle1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
        // Each conditional format is added to the collection before its properties are set. The
        // assignments that follow reach the style only while the collection holds this same
        // instance.
        listTableAccent2.ConditionalFormats.Add(firstRowStyle1);
        // The header rule sits on the bottom side of the header cells and divides the header from
        // the body. The top side is then marked Nil, with an empty color and zero numbers. This is
        // an explicit no-border setting, not a side left unset.
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175),
            1, 0);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);

        // 2. Summary row
        var lastRowStyle1 = new TableStyleFormat(TableStyleFormatType.LastRow);
        listTableAccent2.ConditionalFormats.Add(lastRowStyle1);
        // The last row is bold and has its own font color. That font color is the same value in
        // all four ruled methods, unlike the border and fill colors.
        lastRowStyle1.CharacterFormat.Bold = true;
        lastRowStyle1.CharacterFormat.FontColor = new Color(-14726787);
        // Rules above and below the last-row cells reuse the table's accent color.
        lastRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-6571175), 1, 0);

        // 3. First column
        var firstColumnStyle1 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        listTableAccent2.ConditionalFormats.Add(firstColumnStyle1);
        // The first column only gets bold text; this method gives it no border or fill of its own.
        firstColumnStyle1.CharacterFormat.Bold = true;

        // 4. Last column
        var lastColumnStyle1 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        listTableAccent2.ConditionalFormats.Add(lastColumnStyle1);
        // The last column is bold like the first column, but unlike it also carries top and bottom
        // rules in the accent color.
        lastColumnStyle1.CharacterFormat.Bold = true;
        lastColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-6571175), 1, 0);

        // 5. Banded Columns
        var oddColumnStyle1 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        listTableAccent2.ConditionalFormats.Add(oddColumnStyle1);
        // Odd banded columns and odd banded rows share one fill value. Where an odd column crosses
        // an odd row, the cell gets the same shade from either format.
        oddColumnStyle1.CellFormat.BackgroundColor = new Color(-1642795);

        // 6. Banded Rows
        var oddRowStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        listTableAccent2.ConditionalFormats.Add(oddRowStyle);
        oddRowStyle.CellFormat.BackgroundColor = new Color(-1642795);

        // The style is returned without being added to dc.Styles in this method.
        return listTableAccent2;
    }

    /// <summary>
    /// Same layout as CreateRuledTableStyle; only the accent border color and the shared band fill
    /// value differ.
    /// </summary>
    private static Style CreateRuledTableAltStyle(DocumentCore dc)
    {
        var listTableAccent3 = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };

        // The accent value here is used on the table rules, the header bottom rule, the last-row
        // rules and the last-column rules, as in the first ruled variant.
        listTableAccent3.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-8362846), 1, 0);
        listTableAccent3.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // 1. Header row
        var firstRowStyle1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
        listTableAccent3.ConditionalFormats.Add(firstRowStyle1);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846),
            1, 0);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);

        // 2. Summary row
        var lastRowStyle1 = new TableStyleFormat(TableStyleFormatType.LastRow);
        listTableAccent3.ConditionalFormats.Add(lastRowStyle1);
        lastRowStyle1.CharacterFormat.Bold = true;
        lastRowStyle1.CharacterFormat.FontColor = new Color(-14726787);
        lastRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-8362846), 1, 0);

        // 3. First column
        var firstColumnStyle1 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        listTableAccent3.ConditionalFormats.Add(firstColumnStyle1);
        firstColumnStyle1.CharacterFormat.Bold = true;

        // 4. Last column
        var lastColumnStyle1 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        listTableAccent3.ConditionalFormats.Add(lastColumnStyle1);
        lastColumnStyle1.CharacterFormat.Bold = true;
        lastColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-8362846), 1, 0);

        // 5. Banded Columns
        var oddColumnStyle1 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        listTableAccent3.ConditionalFormats.Add(oddColumnStyle1);
        // Band fill for this variant; the row and column formats again share one value.
        oddColumnStyle1.CellFormat.BackgroundColor = new Color(-2107160);

        // 6. Banded Rows
        var oddRowStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        listTableAccent3.ConditionalFormats.Add(oddRowStyle);
        oddRowStyle.CellFormat.BackgroundColor = new Color(-2107160);

        return listTableAccent3;
    }

    /// <summary>
    /// A third ruled variant, built step for step like CreateRuledTableStyle with its own accent
    /// and band fill values. The last-row font color stays the same as in the other ruled methods.
    /// </summary>
    private static Style CreateRuledTableMutedStyle(DocumentCore dc)
    {
        var listTableAccent6 = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };

        // Accent color for this variant. It is repeated on the header, last-row and last-column
        // borders, so all four places must change together.
        listTableAccent6.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-11817786), 1, 0);
        listTableAccent6.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // 1. Header row
        var firstRowStyle1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
        listTableAccent6.ConditionalFormats.Add(firstRowStyle1);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786),
            1, 0);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);

        // 2. Summary row
        var lastRowStyle1 = new TableStyleFormat(TableStyleFormatType.LastRow);
        listTableAccent6.ConditionalFormats.Add(lastRowStyle1);
        lastRowStyle1.CharacterFormat.Bold = true;
        lastRowStyle1.CharacterFormat.FontColor = new Color(-14726787);
        lastRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-11817786), 1, 0);

        // 3. First column
        var firstColumnStyle1 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        listTableAccent6.ConditionalFormats.Add(firstColumnStyle1);
        firstColumnStyle1.CharacterFormat.Bold = true;

        // 4. Last column
        var lastColumnStyle1 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        listTableAccent6.ConditionalFormats.Add(lastColumnStyle1);
        lastColumnStyle1.CharacterFormat.Bold = true;
        lastColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-11817786), 1, 0);

        // 5. Banded Columns
        var oddColumnStyle1 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        listTableAccent6.ConditionalFormats.Add(oddColumnStyle1);
        // The band fill is shared with the odd banded rows below.
        oddColumnStyle1.CellFormat.BackgroundColor = new Color(-2954511);

        // 6. Banded Rows
        var oddRowStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        listTableAccent6.ConditionalFormats.Add(oddRowStyle);
        oddRowStyle.CellFormat.BackgroundColor = new Color(-2954511);

        return listTableAccent6;
    }

    /// <summary>
    /// A fourth ruled variant with the same structure as the other three; only the accent and band
    /// fill values differ.
    /// </summary>
    private static Style CreateRuledTableWarmStyle(DocumentCore dc)
    {
        var listTableAccent5 = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };

        // Accent border color for this variant, reused on the header, last-row and last-column
        // rules.
        listTableAccent5.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-551354), 1, 0);
        listTableAccent5.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // 1. Header row
        var firstRowStyle1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
        listTableAccent5.ConditionalFormats.Add(firstRowStyle1);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354),
            1, 0);
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);

        // 2. Summary row
        var lastRowStyle1 = new TableStyleFormat(TableStyleFormatType.LastRow);
        listTableAccent5.ConditionalFormats.Add(lastRowStyle1);
        lastRowStyle1.CharacterFormat.Bold = true;
        lastRowStyle1.CharacterFormat.FontColor = new Color(-14726787);
        lastRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-551354), 1, 0);

        // 3. First column
        var firstColumnStyle1 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        listTableAccent5.ConditionalFormats.Add(firstColumnStyle1);
        firstColumnStyle1.CharacterFormat.Bold = true;

        // 4. Last column
        var lastColumnStyle1 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        listTableAccent5.ConditionalFormats.Add(lastColumnStyle1);
        lastColumnStyle1.CharacterFormat.Bold = true;
        lastColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
            BorderStyle.Single, new Color(-551354), 1, 0);

        // 5. Banded Columns
        var oddColumnStyle1 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        listTableAccent5.ConditionalFormats.Add(oddColumnStyle1);
        // The band fill, identical for the odd banded columns and odd banded rows.
        oddColumnStyle1.CellFormat.BackgroundColor = new Color(-138032);

        // 6. Banded Rows
        var oddRowStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        listTableAccent5.ConditionalFormats.Add(oddRowStyle);
        oddRowStyle.CellFormat.BackgroundColor = new Color(-138032);

        return listTableAccent5;
    }

    /// <summary>
    /// Builds the black grid variant. Unlike the ruled methods, it draws an outside frame and
    /// clears most cell borders inside each conditional region. It gives the header, last row and
    /// edge columns a white fill and adds two corner-cell formats. CreateGridTableAltStyle repeats
    /// this and changes only the colors.
    /// </summary>
    private static Style CreateGridTableStyle(DocumentCore dc)
    {
        var gridTable = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };

        // Outside covers the four outer edges in one flag, where the ruled styles use only the Top
        // and Bottom pair.
        gridTable.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
        gridTable.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // 1. Header row
        var firstRowStyle1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
        gridTable.ConditionalFormats.Add(firstRowStyle1);
        // The header text size is set to 12; no other region in this file changes the font size.
        firstRowStyle1.CharacterFormat.Size = 12;
        // The header's bottom rule passes 3 where every other single border in this file passes 1,
        // so it stands apart from the last-row and column lines.
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 3, 0);
        // Every other side of the header cells, including the inner lines between them, is set to
        // Nil. The header therefore shows only its bottom rule.
        firstRowStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty,
            0, 0);
        // The header, last row and both edge columns get a white fill, while the ruled styles give
        // those regions no fill setting at all. Only the banded formats below get a colored fill.
        firstRowStyle1.CellFormat.BackgroundColor = Color.White;

        // 2. Summary row
        var lastRowStyle1 = new TableStyleFormat(TableStyleFormatType.LastRow);
        gridTable.ConditionalFormats.Add(lastRowStyle1);
        // The last row mirrors the header: a single rule on its top side and every other side Nil,
        // with no size change.
        lastRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1, 0);
        lastRowStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0,
            0);
        // This white fill repeats the header's, keeping the summary row visually apart from the
        // shaded bands.
        lastRowStyle1.CellFormat.BackgroundColor = Color.White;

        // 3. First column
        var firstColumnStyle1 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        gridTable.ConditionalFormats.Add(firstColumnStyle1);
        // The first column keeps a rule only on its right side, dividing it from the body. The
        // last column below mirrors this with its left side.
        firstColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.Black, 1,
            0);
        firstColumnStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0,
            0);
        firstColumnStyle1.CellFormat.BackgroundColor = Color.White;

        // 4. Last column
        var lastColumnStyle1 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        gridTable.ConditionalFormats.Add(lastColumnStyle1);
        lastColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.Black, 1,
            0);
        lastColumnStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0,
            0);
        lastColumnStyle1.CellFormat.BackgroundColor = Color.White;

        // 5. Banded Columns
        var oddColumnStyle1 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        gridTable.ConditionalFormats.Add(oddColumnStyle1);
        // Banded columns clear their side and inner borders but leave top and bottom unset. Banded
        // rows below do the reverse, clearing top, bottom and inner borders and leaving left and
        // right unset.
        oddColumnStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        // Odd banded columns and odd banded rows share this fill value.
        oddColumnStyle1.CellFormat.BackgroundColor = new Color(-4144960);

        // 6. Banded Rows
        var oddRowStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        gridTable.ConditionalFormats.Add(oddRowStyle);
        oddRowStyle.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        oddRowStyle.CellFormat.BackgroundColor = new Color(-4144960);

        // The top-left cell gets a white fill of its own; no border is set for it here.
        var tl_cell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        gridTable.ConditionalFormats.Add(tl_cell);
        tl_cell.CellFormat.BackgroundColor = Color.White;

        // The bottom-left cell only clears its top border, using Nil, an empty color and zeros.
        // Its fill and its other sides are left to the other formats.
        var bot_left = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
        gridTable.ConditionalFormats.Add(bot_left);
        bot_left.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);

        // Returned without being added to dc.Styles in this method.
        return gridTable;
    }

    /// <summary>
    /// Builds the colored grid variant, step for step the same as CreateGridTableStyle. One color
    /// value replaces Color.Black on the frame and all cell rules, and the band fill value differs.
    /// </summary>
    private static Style CreateGridTableAltStyle(DocumentCore dc)
    {
        var gridTableAccent1 = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
        };

        // This color value appears five times in this method: on the outside frame, the header
        // bottom rule, the last-row top rule, and the first- and last-column side rules.
        gridTableAccent1.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single,
            new Color(-11566659), 1, 0);
        gridTableAccent1.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

        // 1. Header row
        var firstRowStyle1 = new TableStyleFormat(TableStyleFormatType.FirstRow);
        gridTableAccent1.ConditionalFormats.Add(firstRowStyle1);
        firstRowStyle1.CharacterFormat.Size = 12;
        // As in the black grid, the header's bottom rule passes 3 rather than the 1 used on every
        // other rule.
        firstRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659),
            3, 0);
        firstRowStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty,
            0, 0);
        firstRowStyle1.CellFormat.BackgroundColor = Color.White;

        // 2. Summary row
        var lastRowStyle1 = new TableStyleFormat(TableStyleFormatType.LastRow);
        gridTableAccent1.ConditionalFormats.Add(lastRowStyle1);
        lastRowStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11566659), 1,
            0);
        lastRowStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0,
            0);
        lastRowStyle1.CellFormat.BackgroundColor = Color.White;

        // 3. First column
        var firstColumnStyle1 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        gridTableAccent1.ConditionalFormats.Add(firstColumnStyle1);
        firstColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single,
            new Color(-11566659), 1, 0);
        firstColumnStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0,
            0);
        firstColumnStyle1.CellFormat.BackgroundColor = Color.White;

        // 4. Last column
        var lastColumnStyle1 = new TableStyleFormat(TableStyleFormatType.LastColumn);
        gridTableAccent1.ConditionalFormats.Add(lastColumnStyle1);
        lastColumnStyle1.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-11566659),
            1, 0);
        lastColumnStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom |
            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0,
            0);
        lastColumnStyle1.CellFormat.BackgroundColor = Color.White;

        // 5. Banded Columns
        var oddColumnStyle1 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        gridTableAccent1.ConditionalFormats.Add(oddColumnStyle1);
        oddColumnStyle1.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        // Fill shared by the odd banded columns and rows in this variant. The white fills on the
        // edge regions and the top-left cell stay as in the black grid.
        oddColumnStyle1.CellFormat.BackgroundColor = new Color(-2891794);

        // 6. Banded Rows
        var oddRowStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        gridTableAccent1.ConditionalFormats.Add(oddRowStyle);
        oddRowStyle.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
            MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        oddRowStyle.CellFormat.BackgroundColor = new Color(-2891794);

        // Same corner handling as CreateGridTableStyle: a white fill on the top-left cell and a
        // Nil top border on the bottom-left cell.
        var tl_cell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        gridTableAccent1.ConditionalFormats.Add(tl_cell);
        tl_cell.CellFormat.BackgroundColor = Color.White;

        var bot_left = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
        gridTableAccent1.ConditionalFormats.Add(bot_left);
        bot_left.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);

        // Returned without being added to dc.Styles, like the result of every other method in this
        // file.
        return gridTableAccent1;
    }
}
