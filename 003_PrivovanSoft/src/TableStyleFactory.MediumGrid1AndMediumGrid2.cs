/*
 * Builds five table styles inside a partial static factory. Each one sits on the document's
 * TableNormal style and gets single-line borders, one-row and one-column banding and a list of
 * conditional formats for header, total, edge, banded and corner cells. All five methods follow
 * the same recipe. Each creates the style, sets table-wide defaults, appends conditional formats
 * through a reused tsf variable, and returns the style without adding it to document.Styles. Grid,
 * Accent, Subtle and Highlight share one layout and differ only in color values. The banded style
 * is simpler: it mostly sets Bold and adds no white cells.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using TableStyle = PrivovanSoft.Document.Tables.TableStyle;

internal static partial class TableStyleFactory
{
    /// <summary>
    /// Builds the lightest variant. Its four edge formats only turn on bold, and only the last row
    /// gets a border. There is no black font color, and no white override for the last row, the
    /// first column or the top-left cell.
    /// </summary>
    private static PrivovanSoft.Document.Style CreateBandedTableStyle3(DocumentCore document)
    {
        // All five methods pass the same argument to StringTable.Z, so every style they return
        // carries the same name. The explicit cast throws InvalidCastException if whatever
        // GetOrAdd returns for TableNormal is not a TableStyle.
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
        };

        // The flag mask covers all four outer sides plus both inside directions, so one call draws
        // a full grid at width 1.0 in a single color.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(-413580), 1.0, 0.0);
        // Two sides get 5.4 of padding and the other two get zero. Every method in this file uses
        // the same four values.
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

        // This table-wide cell background is the fallback for cells that no conditional format
        // below recolors.
        style.CellFormat.BackgroundColor = new Color(-138032);
        // Here we set our conditional formatting
        // First, the first row
        TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
        // Properties are set on tsf after Add. They only take effect because they land on the
        // instance already in the collection, so the collection must keep that same object.
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        // Last Row
        tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        // The top edge of the total row is drawn at 2.25, more than twice the 1.0 frame width, to
        // set the total apart from the body.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-413580), 2.25, 0.0);
        // First column
        tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        // The last-column format is set up like the first-column one but has no comment marking
        // it. It only makes text bold.
        tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;

        // Odd row/column shading
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns)
        {
            CellFormat = { BackgroundColor = new Color(-275806) }
        };

        // Odd columns and odd rows below use the same color. A cell that is in both an odd row and
        // an odd column therefore looks the same whichever band format wins.
        style.ConditionalFormats.Add(tsf);
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows)
        {
            CellFormat = { BackgroundColor = new Color(-275806) }
        };

        style.ConditionalFormats.Add(tsf);

        // The style is handed back detached. Only TableNormal has been touched in document.Styles,
        // so registering the result is up to the caller.
        return style;
    }

    /// <summary>
    /// Builds a grayscale grid style. Unlike the banded style, it gives the header its own fill,
    /// whites out the total row, the first column and the top-left cell, and draws inside lines on
    /// odd rows. The outer frame, the total-row top border and those inside lines all use
    /// Color.Black.
    /// </summary>
    private static PrivovanSoft.Document.Style CreateGridTableStyle3(DocumentCore document)
    {
        // The black FontColor here is the base text color. Each edge format below sets black again
        // alongside its own bold setting.
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
        };

        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, Color.Black, 1.0, 0.0);
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

        // Cells keep this gray base fill unless a format below replaces it.
        style.CellFormat.BackgroundColor = new Color(-4144960);
        // Here we set our conditional formatting
        // First, the first row
        TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        // The header row gets its own fill, distinct from the base fill and from the band color.
        tsf.CellFormat.BackgroundColor = new Color(-1644826);

        // Last Row
        tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        // The two SetBorders calls cover disjoint masks: the top side here, the other five sides
        // next. Their order does not matter, so together they leave a single 1.5 line above the
        // totals.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
        // BorderStyle.Nil with Color.Empty and zero widths clears these sides for last-row cells,
        // so the 1.0 grid lines from the table-wide borders do not carry into the totals.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                                          | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        // A white fill makes the total row stand apart from the gray body and bands.
        tsf.CellFormat.BackgroundColor = Color.White;

        // First column
        tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        // All six border positions are cleared, so first-column cells show no lines from this
        // format. Together with the white fill, the column reads as an unboxed label column.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        tsf.CellFormat.BackgroundColor = Color.White;

        // Last Column
        tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tsf);
        // Bold is explicitly false here, while the first row, last row and first column set it
        // true. Omitting this line would leave Bold unset instead of off.
        tsf.CharacterFormat.Bold = false;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        // The last column gets its own fill, distinct from the base and band colors.
        tsf.CellFormat.BackgroundColor = new Color(-3355444);

        // Odd row/column shading
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns)
        {
            CellFormat = { BackgroundColor = new Color(-8355712) }
        };
        // This is the only format for odd columns, and it sets just a fill, with no borders.
        style.ConditionalFormats.Add(tsf);

        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows)
        {
            CellFormat = { BackgroundColor = new Color(-8355712) }
        };
        // Inside lines at 0.75 are added only to odd rows, which is thinner than the 1.0 frame.
        // Even rows rely on the table-wide inside borders alone.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.Black, 0.75, 0);
        style.ConditionalFormats.Add(tsf);

        // Top Left corner to white so it blends with the table
        tsf = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        // The top-left cell is also covered by the first-row and first-column formats. This extra
        // format gives it a white fill of its own.
        style.ConditionalFormats.Add(tsf);
        tsf.CellFormat.BackgroundColor = Color.White;

        // Returned unregistered, like the other styles in this file.
        return style;
    }

    /// <summary>
    /// Same layout as CreateGridTableStyle3, step for step. Only the color values differ, and the
    /// frame and inside-line color is a non-black value instead of Color.Black.
    /// </summary>
    private static PrivovanSoft.Document.Style CreateAccentTableStyle2(DocumentCore document)
    {
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
        };
        // This frame color is the same integer passed for the odd-row inside lines further down.
        // Change both together, or the frame and the inner lines will no longer match.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

        style.CellFormat.BackgroundColor = new Color(-2891794);
        // Here we set our conditional formatting
        // First, the first row
        TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        // The header fill is one of five distinct colors in this method: base, header, last
        // column, band and border. Only white and black repeat across the formats.
        tsf.CellFormat.BackgroundColor = new Color(-1182984);

        // Last Row
        tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                                          | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        // Here too the total row is white, and only its 1.5 black top line is drawn.
        tsf.CellFormat.BackgroundColor = Color.White;

        // First column
        tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        // The first column gets the same cleared borders and white fill as in the grid style.
        tsf.CellFormat.BackgroundColor = Color.White;

        // Last Column
        tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = false;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        // The last-column fill is distinct from the band color, so a banded cell in that column
        // shows a different shade if the column format wins.
        tsf.CellFormat.BackgroundColor = new Color(-2365967);

        // Odd row/column shading
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns)
        {
            CellFormat = { BackgroundColor = new Color(-5783586) }
        };
        // Odd columns get only this fill, while odd rows below get the same fill plus inside
        // lines.
        style.ConditionalFormats.Add(tsf);

        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows)
        {
            CellFormat = { BackgroundColor = new Color(-5783586) }
        };
        // Inside lines reuse the frame color at 0.75 width, so the odd rows match the outer
        // border.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11566659), 0.75, 0);
        style.ConditionalFormats.Add(tsf);

        // Top Left corner to white so it blends with the table
        tsf = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Add(tsf);
        // A white top-left cell completes the set of white regions: total row, first column and
        // corner.
        tsf.CellFormat.BackgroundColor = Color.White;

        return style;
    }

    /// <summary>
    /// The third copy of the grid layout, with its own colors. The frame and inside-line colors
    /// again share one integer.
    /// </summary>
    private static PrivovanSoft.Document.Style CreateSubtleTableStyle(DocumentCore document)
    {
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
        };

        // This frame color must stay equal to the one passed for the odd-row inside borders.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

        style.CellFormat.BackgroundColor = new Color(-1059886);
        // Here we set our conditional formatting
        // First, the first row
        TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        // The header fill sits on top of the base fill set just above.
        tsf.CellFormat.BackgroundColor = new Color(-463379);

        // Last Row
        tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                                          | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        tsf.CellFormat.BackgroundColor = Color.White;

        // First column
        tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        tsf.CellFormat.BackgroundColor = Color.White;

        // Last Column
        tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = false;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        // The last-column fill is separate from the band fill that follows.
        tsf.CellFormat.BackgroundColor = new Color(-861221);

        // Odd row/column shading
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns)
        {
            CellFormat = { BackgroundColor = new Color(-2119770) }
        };

        style.ConditionalFormats.Add(tsf);
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows)
        {
            CellFormat = { BackgroundColor = new Color(-2119770) }
        };
        // Same 0.75 inside-border rule as the other colored variants, using the frame color.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-4173747), 0.75, 0);
        style.ConditionalFormats.Add(tsf);

        // Top Left corner to white so it blends with the table
        tsf = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Add(tsf);
        tsf.CellFormat.BackgroundColor = Color.White;

        // The caller receives the new style unregistered.
        return style;
    }

    /// <summary>
    /// The fourth copy of the grid layout. Apart from colors it matches CreateAccentTableStyle2
    /// line for line, so a structural change made in one copy needs repeating in the other three.
    /// </summary>
    private static PrivovanSoft.Document.Style CreateHighlightTableStyle(DocumentCore document)
    {
        TableStyle style = new TableStyle(StringTable.Z(-1806926035))
        {
            BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

            CharacterFormat = { FontColor = Color.Black },
            ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
            TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
        };
        // This frame color is reused for the odd-row inside lines.
        style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
            BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
        style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

        style.CellFormat.BackgroundColor = new Color(-1642795);
        // Here we set our conditional formatting
        // First, the first row
        TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        // Header fill for this variant. Bold and black text come from the two lines above it.
        tsf.CellFormat.BackgroundColor = new Color(-657170);

        // Last Row
        tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom
                                          | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
        tsf.CellFormat.BackgroundColor = Color.White;

        // First column
        tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = true;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        tsf.CellFormat.BackgroundColor = Color.White;

        // Last Column
        tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
        style.ConditionalFormats.Add(tsf);
        tsf.CharacterFormat.Bold = false;
        tsf.CharacterFormat.FontColor = Color.Black;
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                                          | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil,
            Color.Empty, 0, 0);
        // The last-column fill differs from both the base fill and the band fill.
        tsf.CellFormat.BackgroundColor = new Color(-1379875);

        // Odd row/column shading
        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns)
        {
            CellFormat = { BackgroundColor = new Color(-3285588) }
        };
        style.ConditionalFormats.Add(tsf);

        tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows)
        {
            CellFormat = { BackgroundColor = new Color(-3285588) }
        };
        // Only odd rows get these 0.75 inside lines, matching the frame color.
        tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-6571175), 0.75, 0);
        style.ConditionalFormats.Add(tsf);

        // Top Left corner to white so it blends with the table
        tsf = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
        style.ConditionalFormats.Add(tsf);
        tsf.CellFormat.BackgroundColor = Color.White;

        // Returned without being added to document.Styles.
        return style;
    }
}
