/*
 * Builds named table styles for a DocumentCore. Each method creates a new TableStyle based on the
 * document's TableNormal style and returns it to the caller. Every method follows the same
 * sequence: set paragraph spacing and one-wide banding, apply table-level borders and default cell
 * padding, then append conditional formats and set each one's properties after it is added. The
 * only use of dc is the style-collection lookup for the base style. The six grid methods differ
 * only in their style name and three color literals, while the outline method switches off
 * individual cell borders region by region instead of drawing a full grid.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Resources;

internal static partial class TableStyleFactory
{
    #region The table-styles

    /// <summary>
    /// Produces an outline-only style: a border around the table, a heavier rule under the header,
    /// and thin separators where the total row and the edge columns meet the body. Every other
    /// border in those regions is set to Nil. Unlike the grid methods below, it sets no style-level
    /// cell background.
    /// </summary>
    private static Style CreateOutlineTableStyle(DocumentCore dc)
    {
        // The base style is fetched through GetOrAdd on dc's own style collection, so the result
        // is tied to that document. The cast throws InvalidCastException if the returned style is
        // not a TableStyle. SpaceAfter 0 with a Multiple rule of 1.0 gives single-spaced cell
        // paragraphs with no gap after them. Band sizes of 1 make each band exactly one row or one
        // column wide.
        var style = new TableStyle(SR.ColorfulGridShadingAccent4StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
            CharacterFormat =
            {
                FontColor = Color.Black
            },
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
                IndentFromLeft = 0,
            }
        };

        // Only Outside is set at table level, so the table format draws no inside grid lines.
        // unchecked is required because a hex literal with the top bit set is a uint above
        // int.MaxValue; the cast keeps the same 32 bits as a negative int. This color literal
        // appears five times in this method, so changing it means editing every occurrence.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1);
        // 54.0/10 is double division and yields 5.4 for the first and third arguments; the second
        // and fourth are zero. Every method in this file repeats this padding verbatim.
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);
        // Formats are appended in a fixed order: first row, last row, first column, last column,
        // odd column bands, odd row bands, then the two corner cells. The one variable is
        // reassigned for each new format, and each format is added to ConditionalFormats before
        // its properties are set.
        var tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);

        // The header is the only region in this method that changes font size.
        tableStyleFormat.CharacterFormat.Size = 12;
        // The header's bottom rule has width 3, against width 1 for the outside border and for the
        // other separators in this method.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 3);
        // The other five sides are Nil, including InsideVertical, so no vertical lines divide
        // header cells and only the line beneath the header remains.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil);
        // The header, the total row and both edge columns each set White explicitly, so they are
        // distinguished from the shaded odd bands defined further down.
        tableStyleFormat.CellFormat.BackgroundColor = Color.White;

        // The total row reverses the header's pattern: a width-1 rule on its top edge instead of a
        // width-3 rule on its bottom, and no font size change.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1);
        // Nil covers every side except Top, leaving only the rule between the body and the total
        // row.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil);
        tableStyleFormat.CellFormat.BackgroundColor = Color.White;

        // The edge columns apply the same idea horizontally. Each draws one width-1 line on the
        // side that faces the body (Right here, Left for the last column) and sets Nil everywhere
        // else.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil);
        tableStyleFormat.CellFormat.BackgroundColor = Color.White;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        // Right lies on the table's outer edge for this column, so it is in the Nil group together
        // with Top, Bottom and the inside lines.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(unchecked((int)0xFFF79646)), 1);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil);
        tableStyleFormat.CellFormat.BackgroundColor = Color.White;

        // With ColumnBandSize 1, shading alternates one column at a time. Even columns have no
        // format here and keep whatever background they otherwise get.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        // Column bands clear only the vertical sides and the inside lines and leave Top and Bottom
        // alone. The row-band format below does the opposite.
        tableStyleFormat.CellFormat.Borders.SetBorders(
            MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFDE4D0));

        // Row bands use the same fill as column bands, so a cell that is in both an odd row and an
        // odd column gets that one color whichever format applies.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFFDE4D0));

        // The top-left corner only resets its background to White and sets no borders of its own.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = Color.White;

        // The bottom-left corner only clears its Top border and sets no background.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil);

        // The style is returned without being added to dc.Styles.
        return style;
    }

    /// <summary>
    /// Builds a full grid: all six border kinds drawn single at width 1 in one color, one
    /// background on every cell, bold text on the first and last rows and columns, and a second
    /// fill on odd bands. The five methods after this one repeat this body exactly and change only
    /// the style name and the three color literals.
    /// </summary>
    private static Style CreateBoldGridTableStyle(DocumentCore dc)
    {
        // No character color is set at style level here, unlike the outline style.
        var style = new TableStyle(SR.GridTable4StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0,
            }
        };
        // Passing Left, Right, Top, Bottom and both inside types in one call draws every cell
        // edge. The outline style omits the inside lines, and these are what turn this style into
        // a grid.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF404040)), 1);
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);

        // This background is set on the style itself, not through a conditional format, so it
        // shows in even bands and in any cell that no band format recolors.
        style.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFC0C0C0));

        // The header only turns bold; it keeps the grid lines and the background set above.
        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // The total row's top rule repeats the grid color at width 2.25, heavier than the width-1
        // grid, to set totals apart from the body.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFF404040)), 2.25);

        // Both edge columns only turn text bold and change no border or background.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        // Odd column and odd row bands share one fill, so a cell where the two cross looks the
        // same as a cell in just one band. With band sizes of 1, the fill alternates by single
        // columns and single rows.
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF808080));

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFF808080));

        return style;
    }

    /// <summary>
    /// Same construction as the previous method. The three per-style colors are the border color
    /// (also reused for the total row's top rule), the base cell background, and the odd-band fill.
    /// </summary>
    private static Style CreateBandedGridTableStyle(DocumentCore dc)
    {
        var style = new TableStyle(SR.GridTable4Accent1StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0,
            }
        };
        // This border color literal is repeated for the total row's top rule, so changing it
        // requires both edits.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF7BA0CD)), 1);
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);
        // Even bands and unbanded cells show this background. Odd bands replace it with the band
        // color further down.
        style.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD3DFEE));

        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // Width 2.25, against 1 for the grid lines, marks off the total row.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFF7BA0CD)), 2.25);


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        // The column and row band formats must carry the same literal to keep the shared-fill
        // behavior described for the first grid style.
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFA7BFDE));

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFA7BFDE));

        return style;
    }

    /// <summary>
    /// Same structure as the other grid methods; only the name and the three color literals change.
    /// </summary>
    private static Style CreateAccentGridTableStyle(DocumentCore dc)
    {
        var style = new TableStyle(SR.GridTable4Accent2StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0,
            }
        };
        // The border color is repeated for the total row's top rule.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFFCF7B79)), 1);
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);

        // This is the base cell background, which odd bands override.
        style.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFEFD3D2));


        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFFCF7B79)), 2.25);


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFA7A6));


        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFA7A6));


        return style;
    }

    /// <summary>
    /// Another grid variant with its own name, border color, base background and band fill.
    /// </summary>
    private static Style CreateLightGridTableStyle(DocumentCore dc)
    {
        var style = new TableStyle(SR.GridTable4Accent3StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0,
            }
        };
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFFB3CC82)), 1);
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);

        style.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFE6EED5));

        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // This width-2.25 top rule reuses the border color set above.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFFB3CC82)), 2.25);

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFCDDDAC));

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        // The row-band fill matches the column-band fill set just before it.
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFCDDDAC));

        return style;
    }

    /// <summary>
    /// A grid variant that differs from its siblings only in its name and three color literals.
    /// </summary>
    private static Style CreateMediumGridTableStyle(DocumentCore dc)
    {
        var style = new TableStyle(SR.GridTable4Accent4StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0,
            }
        };
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF9F8AB9)), 1);
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);

        style.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFDFD8E8));

        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // This total-row rule reuses the table border color.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFF9F8AB9)), 2.25);

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFBFB1D0));

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFBFB1D0));

        return style;
    }

    /// <summary>
    /// The last grid variant, again differing only in its name and three colors.
    /// </summary>
    private static Style CreateDarkGridTableStyle(DocumentCore dc)
    {
        var style = new TableStyle(SR.GridTable4Accent5StyleName)
        {
            BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
                IndentFromLeft = 0,
            }
        };
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom |
                            MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(unchecked((int)0xFF78C0D4)), 1);
        style.TableFormat.DefaultCellPadding = new Padding(54.0/10, 0, 54.0/10, 0);

        style.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFD2EAF1));

        TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;
        // This top rule repeats the border color passed to SetBorders at the start of the method.
        tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(unchecked((int)0xFF78C0D4)), 2.25);
        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CharacterFormat.Bold = true;

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
        style.ConditionalFormats.Add(tableStyleFormat);
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFA5D5E2));

        tableStyleFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
        style.ConditionalFormats.Add(tableStyleFormat);
        // The odd-row fill equals the odd-column fill above, as in every grid method.
        tableStyleFormat.CellFormat.BackgroundColor = new Color(unchecked((int)0xFFA5D5E2));

        // Like the other methods, this returns the style without registering it in dc.Styles.
        return style;
    }

    #endregion
}
