/*
 * Builds the table-style presets for the Medium Grid 1 family (a plain version and six accent
 * variants) and a plain Medium Grid 2. Each method creates a new TableStyle named "NewStyle" and
 * bases it on the document's TableNormal style. It then sets the same paragraph spacing, banding,
 * indent and padding, and adds conditional formats for the first and last rows and columns and for
 * the odd row and column bands. The Medium Grid 1 methods differ only in three color values.
 * Medium Grid 2 adds black fonts, suppressed borders and extra backgrounds. The document is used
 * only to look up the base style, and nothing is stored between calls.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Builds the plain Medium Grid 1 style: thin borders on every side and between all cells,
        /// a light background on every cell, darker odd bands, bold text in the header, total row
        /// and edge columns, and a heavier rule above the total row.
        /// </summary>
        private static Style MediumGrid1(DocumentCore document)
        {
            // Every method in this file passes the same name, "NewStyle", and no later line in
            // these methods renames the style.
            TableStyle style = new TableStyle("NewStyle");
            // The base style is fetched through document.Styles, so a null document throws here
            // before anything else is set. The cast throws InvalidCastException if the returned
            // style is not a TableStyle.
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Space after paragraphs in cells is removed so that rows stay compact.
            style.ParagraphFormat.SpaceAfter = 0;
            // With the Multiple rule, the LineSpacing value on the next line is a factor, so 1
            // gives single spacing.
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            // A band size of 1 makes the odd and even bands alternate on every row and every
            // column. With a size of 2, the bands would alternate every two rows or columns.
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            // The table starts flush with the left margin, with no indent.
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-12566464), 1.0, 0d);
            // The first and third padding values are 5.4 and the second and fourth are zero.
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            // This background applies to every cell that no conditional format recolors. The
            // odd-band formats below replace it with a darker value on alternating rows and
            // columns.
            style.CellFormat.BackgroundColor = new Color(-4144960);
            // The FirstRow format only makes text bold. The header row keeps the style-wide
            // background and borders.
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            // The total row is marked by a top border of width 2.25, versus 1.0 for the general
            // grid. Only the top side is set, so the row's other borders come from the table-level
            // settings.
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-12566464), 2.25, 0);
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            // The odd column bands and odd row bands use one shared color, so a cell that is in
            // both an odd row and an odd column looks the same whichever format takes effect.
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-8355712);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-8355712);
            // The return type is the base Style, so a caller that needs TableStyle members has to
            // cast the result.
            return style;
        }

        /// <summary>
        /// Same layout as MediumGrid1, with accent colors. The border color (reused for the
        /// total-row rule), the whole-cell background and the odd-band background are the only
        /// values that change.
        /// </summary>
        private static Style MediumGrid1Accent1(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8675123), 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            style.CellFormat.BackgroundColor = new Color(-2891794);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            // The same 2.25 top rule as in MediumGrid1, drawn in this accent's border color.
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8675123), 2.25, 0);

            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            // The column and row bands are given identical colors here too, so overlapping odd
            // bands are indistinguishable.
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-5783586);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-5783586);
            return style;
        }

        /// <summary>
        /// Accent 2 variant of MediumGrid1. Every setting except the three color values is
        /// identical to the plain version.
        /// </summary>
        private static Style MediumGrid1Accent2(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-3179655), 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            style.CellFormat.BackgroundColor = new Color(-1059886);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-3179655), 2.25, 0);
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            // The odd column bands share this color with the odd row bands set two lines later.
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-2119770);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-2119770);
            return style;
        }

        /// <summary>
        /// Accent 3 variant of MediumGrid1, with the same structure and different border, cell and
        /// band colors.
        /// </summary>
        private static Style MediumGrid1Accent3(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4993918), 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            // Default cell background, which applies wherever neither odd-band format recolors a
            // cell.
            style.CellFormat.BackgroundColor = new Color(-1642795);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4993918), 2.25, 0);
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-3285588);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-3285588);
            return style;
        }

        /// <summary>
        /// Accent 4 variant of MediumGrid1. It differs from the plain method only in its three
        /// color values.
        /// </summary>
        private static Style MediumGrid1Accent4(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6321479), 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            // Base fill for every cell of this accent before banding is applied.
            style.CellFormat.BackgroundColor = new Color(-2107160);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-6321479), 2.25, 0);
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-4214320);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-4214320);
            return style;
        }

        /// <summary>
        /// Accent 5 variant of MediumGrid1, following the same steps with its own three colors.
        /// </summary>
        private static Style MediumGrid1Accent5(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8863532), 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            style.CellFormat.BackgroundColor = new Color(-2954511);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8863532), 2.25, 0);
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            // The same band color is applied to the odd rows below, so both band directions look
            // alike.
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-5909022);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-5909022);
            return style;
        }

        /// <summary>
        /// Accent 6 variant of MediumGrid1, with the same settings apart from its border, cell and
        /// band colors.
        /// </summary>
        private static Style MediumGrid1Accent6(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-413580), 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            // Default fill for cells outside the odd bands.
            style.CellFormat.BackgroundColor = new Color(-138032);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-413580), 2.25, 0);
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            lastcolumn.CharacterFormat.Bold = (true);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-275806);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.BackgroundColor = new Color(-275806);
            return style;
        }

        /// <summary>
        /// Builds the plain Medium Grid 2 style. Unlike MediumGrid1, it sets black text and black
        /// borders, gives the header row its own fill, removes borders from the total row's sides
        /// and from both edge columns, adds inside lines to odd row bands, and whitens the top-left
        /// cell.
        /// </summary>
        private static Style MediumGrid2(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle");
            style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);

            // Black text is set for the whole style, and each edge-row and edge-column format
            // repeats it on its own character format.
            style.CharacterFormat.FontColor = Color.Black;
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // The grid uses black single lines of width 1.0 on all six border groups, instead of
            // the colored borders of the Medium Grid 1 methods.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 1.0, 0d);
            style.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));
            style.CellFormat.BackgroundColor = new Color(-4144960);
            TableStyleFormat firstrow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstrow);
            firstrow.CharacterFormat.Bold = true;
            firstrow.CharacterFormat.FontColor = Color.Black;
            // The header row gets its own fill here, whereas MediumGrid1 leaves the header on the
            // style-wide background.
            firstrow.CellFormat.BackgroundColor = new Color(-1644826);
            TableStyleFormat lastrow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastrow);
            lastrow.CharacterFormat.Bold = (true);
            lastrow.CharacterFormat.FontColor = Color.Black;
            // The total row gets a black top rule of width 1.5, thinner than the 2.25 used in
            // MediumGrid1.
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0d);
            // The remaining five sides are set to Nil with an empty color and zero width. Top is
            // not in this mask, so the rule set on the previous line survives. Reversing these two
            // calls would not remove it either, because the masks do not overlap.
            lastrow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
            // A white fill separates the total row from the banded body above it.
            lastrow.CellFormat.BackgroundColor = Color.White;
            TableStyleFormat firstcolumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstcolumn);
            firstcolumn.CharacterFormat.Bold = (true);
            firstcolumn.CharacterFormat.FontColor = Color.Black;
            // The first column clears all six border groups, so its cells show no grid lines from
            // this format.
            firstcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
            // The first column is filled white, like the total row.
            firstcolumn.CellFormat.BackgroundColor = Color.White;
            TableStyleFormat lastcolumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastcolumn);
            // The last column sets Bold to false explicitly, while the first column, header row
            // and total row set it to true.
            lastcolumn.CharacterFormat.Bold = (false);
            lastcolumn.CharacterFormat.FontColor = Color.Black;
            // The last column drops all borders, as the first column does.
            lastcolumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0d, 0d);
            // The last column gets its own fill, distinct from the first column's white.
            lastcolumn.CellFormat.BackgroundColor = new Color(-3355444);
            TableStyleFormat oddbandedcolumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddbandedcolumns);
            // The odd column bands use the same value as MediumGrid1's bands.
            oddbandedcolumns.CellFormat.BackgroundColor = new Color(-8355712);
            TableStyleFormat oddbandedrows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddbandedrows);
            oddbandedrows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.Black, 0.75, 0d);
            // The odd rows share the band color with the odd columns above.
            oddbandedrows.CellFormat.BackgroundColor = new Color(-8355712);
            // The top-left cell, where the header row meets the first column, gets its own format
            // and a white fill.
            TableStyleFormat topleftcell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topleftcell);
            topleftcell.CellFormat.BackgroundColor = Color.White;
            // As with the other methods, the TableStyle is returned typed as Style.
            return style;
        }
    }
}
