/*
 * Builds eight table styles for a DocumentCore, each constructed from scratch on every call. Every
 * method follows the same order. It creates a TableStyle whose name comes from StringTable.Get
 * with one shared key, bases it on the document's TableNormal style via GetOrAdd, and sets black
 * text, single line spacing, no space after paragraphs, one-row and one-column bands and fixed
 * cell padding. It then adds six conditional formats: first row, last row, first column, last
 * column, odd column bands and odd row bands. The first two methods give the header row a colored
 * fill with white bold text and draw rules under the header and above the footer. The other six
 * add thin white horizontal rules between rows, bold header and footer rows on a shared fill,
 * white text on a dark fill in both edge columns, and one fill for both band directions.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

/// <summary>
/// Table styles.
/// </summary>
internal static partial class TableStyleFactory
{
    /// <summary>
    /// Builds the first of the two bordered-header styles: pale body cells, a strong header fill
    /// with white bold text, a footer row whose text takes that header color on white, and banding
    /// in both directions. The document is used only to resolve the TableNormal base style.
    /// </summary>
    private static Style CreateGreenHeaderTableStyle(DocumentCore dc)
    {
        // All eight methods pass the same StringTable key, so every style they produce carries the
        // same name. Callers that register more than one of them in a document must take that into
        // account. GetOrAdd in the initializer can add TableNormal to dc.Styles if the document
        // does not have it yet.
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            },
            CellFormat =
            {
                BackgroundColor = new Color(-1181959)
            }
        };


        //Header
        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        // The header format targets the first row only. Bold, white text and a fill are set on it
        // after it has joined the style's conditional formats.
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // White header text depends on the dark header fill set a few lines below; changing one
        // without the other can make the header unreadable.
        tableStyleFormat.CharacterFormat.FontColor = Color.White;
        //Border
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
            Color.White, 1.5, 0);
        //BackgroundColor
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-888054);

        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        // The footer format targets the last row. It is bold and reverses the header scheme:
        // colored text on a white fill, separated from the body by a black single line across the
        // top of its cells.
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        // This text color uses the same value as the header fill (-888054), so header and footer
        // share one accent color. Change both together to keep them matched.
        tableStyleFormatFooter.CharacterFormat.FontColor = new Color(-888054);
        //Border
        tableStyleFormatFooter.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
            Color.Black, 1.5, 0);
        //BackgroundColor
        tableStyleFormatFooter.CellFormat.BackgroundColor = Color.White;

        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        // Both edge columns get bold text only; no fill or color, so their cells keep the body or
        // band fill underneath.
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.Bold = true;

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.Bold = true;

        //Odd columns

        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        // With ColumnBandSize set to 1, odd column bands alternate one column at a time. For
        // columns 1 to 5 of the banded area, columns 1, 3 and 5 use this format and 2 and 4 keep
        // the base fill.
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        //Border
        tableStyleFormatOddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top |
            MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0, 0);

        // All six border positions above are set to Nil with zero width and an empty color. Cells
        // in odd column bands therefore carry an explicit no-border setting, and their look comes
        // from this fill alone.
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-2954511);
       

        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        // Odd row bands also alternate every single row because RowBandSize is 1; they only change
        // the fill and add no borders.
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-2429197);

        // The style is returned as a Style with its six conditional formats in place. The caller
        // decides whether and where it gets added to a document.
        return tableStyle;
    }

    /// <summary>
    /// Same layout as the green-header method, step for step: bold white header on a strong fill
    /// with a white rule below, white footer with colored bold text and a black rule above, bold
    /// edge columns and banding in both directions. Only the color values differ.
    /// </summary>
    private static Style CreateOrangeHeaderTableStyle(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            },
            CellFormat =
            {
                BackgroundColor = new Color(-68372)
            }

        };


        //Header
        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        // The header again joins the conditional formats first and is configured afterwards. Its
        // bold, white text and bottom rule match the green variant.
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.CharacterFormat.FontColor = Color.White;
        //Border
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single,
            Color.White, 1.5, 0);
        //BackgroundColor
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-13333083);


        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        // The footer text reuses the header fill value (-13333083), so header background and
        // footer text share one accent color as in the green variant.
        tableStyleFormatFooter.CharacterFormat.FontColor = new Color(-13333083);
        //Border
        tableStyleFormatFooter.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single,
            Color.Black, 1.5, 0);
        //BackgroundColor
        tableStyleFormatFooter.CellFormat.BackgroundColor = Color.White;

        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.Bold = true;

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.Bold = true;

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        // The Nil borders on all six positions give odd column bands no borders of their own,
        // exactly as in the green variant.
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        //Border
        tableStyleFormatOddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top |
            MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Nil, Color.Empty, 0, 0);

        // The odd column band fill (-138032) and the odd row band fill (-136743) are different
        // values here, so vertical and horizontal banding can be told apart.
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-138032);

        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-136743);


        return tableStyle;
    }

    /// <summary>
    /// The first of six methods with a second layout. A white rule runs between rows, header and
    /// footer share one fill with bold text, both edge columns are white-on-black, and column and
    /// row bands share one fill.
    /// </summary>
    private static Style CreateGrayTableStyle(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            }

        };

        TableStyleFormat tableStyleFormat;
        // This border goes on the table format, not on a conditional format, so it applies to
        // every inside horizontal edge. The white 0.5 rule separates rows on top of the colored
        // cell fills.
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            Color.White, 0.5, 0.0);

        // This is the body fill every cell gets unless a conditional format below sets its own.
        // Unlike the first two methods, it is set after the initializer instead of inside it.
        tableStyle.CellFormat.BackgroundColor = new Color(-3355444); //Color(204, 204, 204)


        //Header
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // The header gets bold text and a darker fill but no font color, so its text stays black
        // from the style's character format.
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-6710887); //Color(153, 153, 153)


        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        tableStyleFormatFooter.CharacterFormat.FontColor = Color.Black;
        // The footer uses the same fill value as the header (-6710887), so the first and last rows
        // frame the table in one shade.
        tableStyleFormatFooter.CellFormat.BackgroundColor = new Color(-6710887); //Color(153, 153, 153);


        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
        // Both edge columns pair white text with a black fill. The text color must stay light as
        // long as this fill stays dark.
        tableStyleFormatFirstColumn.CellFormat.BackgroundColor = Color.Black;

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
        // The last column repeats the first column's white-on-black settings exactly, so the
        // table's edges look the same on both sides.
        tableStyleFormatLastColumn.CellFormat.BackgroundColor = Color.Black;

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        // Odd column bands and odd row bands (below) use the same value (-8355712). A cell in both
        // bands therefore shows this shade whichever format takes effect.
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-8355712);


        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);


        return tableStyle;
    }

    /// <summary>
    /// Same layout as the gray method: white inside horizontal rules, a body fill, bold header and
    /// footer on one shared fill, white text in edge columns on a dark fill, and one fill shared by
    /// both band directions. Only the color values differ.
    /// </summary>
    private static Style CreateBlueTableStyle2(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            }

        };

        TableStyleFormat tableStyleFormat;
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            Color.White, 0.5, 0.0);

        // Body fill for every cell not covered by a conditional format; the header, footer, edge
        // columns and bands each override it.
        tableStyle.CellFormat.BackgroundColor = new Color(-2365967);


        //Header
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-4666140);


        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        tableStyleFormatFooter.CharacterFormat.FontColor = Color.Black;
        tableStyleFormatFooter.CellFormat.BackgroundColor = new Color(-4666140);


        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
        // The first and last columns share -13213807 as their fill, with white text on both so it
        // stays readable against that fill.
        tableStyleFormatFirstColumn.CellFormat.BackgroundColor = new Color(-13213807);

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
        tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-13213807);

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        // Column and row bands both use -5783586, so alternation looks the same whether it runs
        // across columns or down rows.
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-5783586);


        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);


        return tableStyle;
    }

    /// <summary>
    /// Same layout as the gray and blue methods, with its own set of colors. Header and footer
    /// share one fill, both edge columns share another, and both band directions share a third.
    /// </summary>
    private static Style CreateLightTableStyle2(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            }

        };

        TableStyleFormat tableStyleFormat;
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            Color.White, 0.5, 0.0);

        // The body fill is applied after the initializer, like in the other five methods of this
        // layout, and sits under the white inside horizontal rules.
        tableStyle.CellFormat.BackgroundColor = new Color(-861221);


        //Header
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // The header sets only bold and a fill; its text color is the black from the style's
        // character format.
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-1722185);


        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        tableStyleFormatFooter.CharacterFormat.FontColor = Color.Black;
        tableStyleFormatFooter.CellFormat.BackgroundColor = new Color(-1722185);


        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
        // The edge columns use -7064012 with white text; the last column below repeats both
        // settings.
        tableStyleFormatFirstColumn.CellFormat.BackgroundColor = new Color(-7064012);

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
        tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-7064012);

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-2119770);


        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-2119770);


        return tableStyle;
    }

    /// <summary>
    /// Same layout as the gray, blue and light methods, with its own color values for the body, the
    /// header and footer, the edge columns and the bands.
    /// </summary>
    private static Style CreateTealTableStyle(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            }


        };

        TableStyleFormat tableStyleFormat;
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            Color.White, 0.5, 0.0);

        // Body fill for all cells without their own conditional fill; the white rules from the
        // previous statement run between the rows.
        tableStyle.CellFormat.BackgroundColor = new Color(-1379875);

        //Header
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-2694212);



        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        tableStyleFormatFooter.CharacterFormat.FontColor = Color.Black;
        tableStyleFormatFooter.CellFormat.BackgroundColor = new Color(-2694212);



        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
        // White text over -9006532 in the first column, repeated for the last column so both edges
        // look the same.
        tableStyleFormatFirstColumn.CellFormat.BackgroundColor = new Color(-9006532);

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
        tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-9006532);

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        // Both band formats use -3285588, so a cell that is in an odd column and an odd row shows
        // this shade whichever format takes effect.
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-3285588);


        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-3285588);


        return tableStyle;
    }

    /// <summary>
    /// Same layout as the other methods with white inside rules, with olive-named color values.
    /// Only the fills differ from the teal method.
    /// </summary>
    private static Style CreateOliveTableStyle(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            }


        };

        TableStyleFormat tableStyleFormat;
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            Color.White, 0.5, 0.0);

        // The body fill is what even column and row bands show, since only odd bands get a fill of
        // their own.
        tableStyle.CellFormat.BackgroundColor = new Color(-1712148);


        //Header
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-3358503);


        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        tableStyleFormatFooter.CharacterFormat.FontColor = Color.Black;
        tableStyleFormatFooter.CellFormat.BackgroundColor = new Color(-3358503);


        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
        // The edge columns use -10532486 with white text; the last column repeats the same pair.
        tableStyleFormatFirstColumn.CellFormat.BackgroundColor = new Color(-10532486);

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
        tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-10532486);

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        // Odd column and odd row bands share -4214320.
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-4214320);


        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-4214320);


        return tableStyle;
    }


    /// <summary>
    /// Same layout as the gray, blue, light, teal and olive methods, with its own color values.
    /// </summary>
    private static Style CreatePurpleTableStyle2(DocumentCore dc)
    {
        TableStyle tableStyle = new TableStyle(StringTable.Get(-1806926035))
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
            ParagraphFormat =
            {
                SpaceAfter = 0.0,
                LineSpacingRule = LineSpacingRule.Multiple,
                LineSpacing = 1.0
            },
            TableFormat =
            {
                RowBandSize = 1,
                ColumnBandSize = 1,
                IndentFromLeft = 0,
                DefaultCellPadding = new Padding(5.4, 0, 5.4, 0),
            }


        };

        TableStyleFormat tableStyleFormat;
        tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single,
            Color.White, 0.5, 0.0);

        // The body fill here (-2429197) is the same value the green-header method uses for its odd
        // row bands.
        tableStyle.CellFormat.BackgroundColor = new Color(-2429197);

        //Header
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.CellFormat.BackgroundColor = new Color(-4792856);



        //Footer
        TableStyleFormat tableStyleFormatFooter = new TableStyleFormat(TableStyleFormatType.LastRow);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFooter);
        tableStyleFormatFooter.CharacterFormat.Bold = true;
        tableStyleFormatFooter.CharacterFormat.FontColor = Color.Black;
        tableStyleFormatFooter.CellFormat.BackgroundColor = new Color(-4792856);



        //FirstColumn
        TableStyleFormat tableStyleFormatFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatFirstColumn);
        tableStyleFormatFirstColumn.CharacterFormat.FontColor = Color.White;
        // The first and last columns share -13532005 with white text so the text stays readable on
        // this fill.
        tableStyleFormatFirstColumn.CellFormat.BackgroundColor = new Color(-13532005);

        //LastColumn
        TableStyleFormat tableStyleFormatLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
        tableStyle.ConditionalFormats.Add(tableStyleFormatLastColumn);
        tableStyleFormatLastColumn.CharacterFormat.FontColor = Color.White;
        tableStyleFormatLastColumn.CellFormat.BackgroundColor = new Color(-13532005);

        //Odd columns
        TableStyleFormat tableStyleFormatOddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedColumns);
        tableStyleFormatOddBandedColumns.CellFormat.BackgroundColor = new Color(-5909022);


        //Odd rows
        TableStyleFormat tableStyleFormatOddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        tableStyle.ConditionalFormats.Add(tableStyleFormatOddBandedRows);
        tableStyleFormatOddBandedRows.CellFormat.BackgroundColor = new Color(-5909022);


        // Returns the finished style with all six conditional formats in place, in the same order
        // used by every other method in this class.
        return tableStyle;
    }
}
