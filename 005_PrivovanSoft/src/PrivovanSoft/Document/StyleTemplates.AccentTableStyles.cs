/*
 * Builds six table styles named "Accent 1" through "Accent 6" for a DocumentCore, each based on
 * the TableNormal style returned by dc.Styles.GetOrAdd. Every method runs the same sequence:
 * construct the TableStyle with table-wide paragraph, banding and indent settings, set the
 * table-level borders and default cell padding, then register seven conditional formats (first and
 * last row, first and last column, odd banded columns, odd and even banded rows) and fill each one
 * in. Accents 1, 2 and 3 share one layout: an unfilled header over a thick bottom rule, and
 * borders on every banded format. Accents 4, 5 and 6 share another: a header filled in the border
 * color with white bold text, inside borders set to Nil, and banded formats that carry fills but
 * no outer borders. Within a method one color value is used for every visible border, and a second
 * value fills both the odd banded columns and the odd banded rows.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region Table Styles

        /// <summary>
        /// Gets table style representing the Accent 1 table style.
        /// </summary>
        private static Style CreateAccent1TableStyle(DocumentCore dc)
        {
            // Accent 1, 2 and 3 are built by identical steps and differ only in their color
            // values, so a layout change made here normally has to be repeated in those two
            // methods. The braces after ParagraphFormat and TableFormat are nested object
            // initializers: they set properties on the objects those getters return instead of
            // assigning new ones, so both getters must return non-null instances. The explicit
            // cast throws if the style that GetOrAdd returns for TableNormal is not a TableStyle.
            TableStyle tableStyle = new TableStyle("Accent 1")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // All six edge kinds get a single border at width 1: the four outer edges plus the
            // inside horizontal and vertical lines. This gives plain body cells a full grid, and
            // the conditional formats below then set their own borders for particular regions.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right |
                MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Initialize first row.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // Each of the seven formats in this method has its own TableStyleFormatType and is
            // passed to AddOrReplace right after construction, before its properties are set. To
            // add a region, create a format with a new type; reusing a type would pass two formats
            // for the same region to AddOrReplace.
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);

            // SpaceAfter, LineSpacingRule and LineSpacing repeat the style-level values set in the
            // initializer. SpaceBefore, which the style level leaves alone, is also zeroed here,
            // so the header paragraphs carry all four values in their own format.
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1;
            // The outer edges and the vertical lines between header cells stay at width 1.0. The
            // bottom edge, set on the next call, is 2.25, more than twice as wide, which marks
            // where the header ends and the body begins.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-8362846), 1.0, 0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 2.25, 0);
            // InsideHorizontal is given BorderStyle.Nil with Color.Empty and width 0 rather than
            // left unset, so this format explicitly specifies no horizontal line inside the header
            // region.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize last row.
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);

            // The last row copies the header's bold text and paragraph spacing, but its separating
            // rule is on the top edge instead of the bottom.
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1;
            // The top edge is a Double border at width 0.75, narrower than the 1.0 single lines
            // used for the remaining edges on the next call.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8362846), 0.75, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-8362846), 1.0, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize FirstColumn.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);

            // The first column changes only the text weight; its borders and fill come from the
            // table-level and banding settings.
            tableStyleFormat3.CharacterFormat.Bold = true;

            // Initialize LastColumn.
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);

            tableStyleFormat4.CharacterFormat.Bold = true;
            // The last column is bold like the first, but it also gets its own single outside
            // border in the accent color. The first column does not.
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0);

            // Initialize OddColumnBanding.
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);

            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0);
            // This fill value is also used for odd banded rows below. Where both banding kinds
            // apply, cells in odd columns and cells in odd rows show the same shade.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);

            // Odd and even banded rows set the same five edges and leave out InsideHorizontal, so
            // the only difference between them is the background fill on the next line.
            tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-8362846), 1.0, 0);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            // Even banded rows get borders but no BackgroundColor. With RowBandSize set to 1, each
            // band is one row, so the first, third and fifth bands take the fill from the odd
            // format while the second and fourth bands take no fill of their own.
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
            // The TableStyle is returned typed as Style, so a caller that needs table-specific
            // members must cast it back.
            return tableStyle;
        }

        /// <summary>
        /// Gets a style representing the Accent 2 table style.
        /// </summary>
        private static Style CreateAccent2TableStyle(DocumentCore dc)
        {
            // Same steps as CreateAccent1TableStyle with a different border color value and
            // banding fill; keep the two methods in step when changing the layout.
            TableStyle tableStyle = new TableStyle("Accent 2")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // Unlike in Accent 4, 5 and 6, the table-level borders here include InsideVertical,
            // which gives the body vertical grid lines.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
             MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Initialize first row.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-11817786), 1.0, 0);
            // As in Accent 1, the rule under the header is 2.25 wide against 1.0 for its other
            // edges.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 2.25, 0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize last row.
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1;
            // The last row's separator is a Double top border at 0.75, the same weights as in
            // Accent 1.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11817786), 0.75, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-11817786), 1.0, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize FirstColumn.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            // Initialize LastColumn.
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0);

            // Initialize OddColumnBanding.
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            // The same fill value is applied to odd banded rows a few lines below, so odd columns
            // and odd rows share one shade.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-11817786), 1.0, 0);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            // Even banded rows repeat the odd rows' borders without a fill, so alternate rows show
            // the fill from the odd format.
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-11817786), 1.0, 0);
            // Each call builds a new TableStyle instance; TableNormal is the only style this
            // method looks up in dc.Styles.
            return tableStyle;

        }

        /// <summary>
        /// Gets a style representing the Accent 3 table style.
        /// </summary>
        private static Style CreateAccent3TableStyle(DocumentCore dc)
        {
            // The third style in the Accent 1 layout; only the border color value and the banding
            // fill value differ from the other two.
            TableStyle tableStyle = new TableStyle("Accent 3")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // A full grid, including InsideVertical, in this method's single border color.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |
             MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Initialize first row.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);

            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-551354), 1.0, 0);
            // A 2.25 bottom rule under the header against 1.0 for the other header edges, as in
            // Accent 1 and 2.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 2.25, 0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize last row.
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);

            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1;
            // The Double top border at 0.75 separates the last row from the body above it.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-551354), 0.75, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-551354), 1.0, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize FirstColumn.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            // Initialize LastColumn.
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0);

            // Initialize OddColumnBanding.
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0);
            // The odd banded rows further down get this same fill value.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-551354), 1.0, 0);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            // Even banded rows have borders only, so the fill alternates row by row with a band
            // size of 1.
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical,
             BorderStyle.Single, new Color(-551354), 1.0, 0);
            return tableStyle;
        }

        /// <summary>
        /// Gets a style representing the Accent 5 table style.
        /// </summary>
        private static Style CreateAccent5TableStyle(DocumentCore dc)
        {
            // The first of the second layout, shared with Accent 4 and 6. The table-level borders
            // leave out InsideVertical, the header is filled, and the banded formats set inside
            // borders to Nil instead of drawing outer borders.
            TableStyle tableStyle = new TableStyle("Accent 5")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            // Only five edge kinds are set, without InsideVertical. The body therefore has
            // horizontal lines between rows but no vertical lines between cells unless a
            // conditional format supplies them.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
             BorderStyle.Single, new Color(-12566464), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Initialize first row.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            // The white text goes with the header fill set a few lines below, which uses the same
            // color value as the borders, so the header appears as a solid band in the accent
            // color.
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1;
            // The header's outside border has the same color value as its fill, so the edge line
            // matches the filled band.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-12566464), 1, 0);
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-12566464);
            // This layout uses the Inside flag value here, where Accent 1 to 3 use
            // InsideHorizontal, with Nil style, Color.Empty and width 0.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize last row.
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1;
            // The last row keeps the Double 0.75 top rule of the first layout.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-12566464), 0.75, 0);
            // Unlike in Accent 1 to 3, the last row's single borders leave out InsideVertical, and
            // the next call sets Inside to Nil.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
             new Color(-12566464), 1.0, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            // Initialize FirstColumn.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            // Initialize LastColumn.
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            // In this layout the last column is only bold; no borders are set for it, unlike in
            // Accent 1 to 3.
            tableStyleFormat4.CharacterFormat.Bold = true;

            // Initialize OddColumnBanding.
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Odd banded columns get only a fill, without the outside border that Accent 1 to 3
            // give them.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            // Odd banded rows set inside borders to Nil and take the same fill as odd columns.
            tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-4144960);

            TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            // Even banded rows only set inside borders to Nil. With no fill, the banding shows as
            // filled odd rows against unfilled even rows.
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // Returns a new instance typed as Style, like the other methods in this file.
            return tableStyle;
        }

        /// <summary>
        /// Gets a style representing the Accent 6 table style.
        /// </summary>
        private static Style CreateAccent6TableStyle(DocumentCore dc)
        {
            // Same steps as CreateAccent5TableStyle; only the border color, which also fills the
            // header, and the banding fill value differ.
            TableStyle tableStyle = new TableStyle("Accent 6")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
             BorderStyle.Single, new Color(-8675123), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // This method has no section comments, but the seven formats are created and
            // registered in the same order as in the Accent 5 method.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8675123), 1, 0);
            // The header fill uses the border color value, and the white FontColor above keeps the
            // header text readable against it.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-8675123);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1;
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8675123), 0.75, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
             new Color(-8675123), 1.0, 0);
            // As in Accent 5, the last row sets Inside to Nil after its outer borders.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Odd columns and odd rows share this fill value; neither of them sets a border.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2891794);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2891794);
            TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            // Even banded rows only set inside borders to Nil, leaving them unfilled between the
            // filled odd rows.
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            return tableStyle;
        }

        /// <summary>
        /// Gets a style representing the Accent 4 table style.
        /// </summary>
        private static Style CreateAccent4TableStyle(DocumentCore dc)
        {
            // The third style in the Accent 5 layout, with its own border color value and banding
            // fill value.
            TableStyle tableStyle = new TableStyle("Accent 4")
            {
                BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 }
            };
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal,
             BorderStyle.Single, new Color(-3179655), 1.0, 0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-3179655), 1, 0);
            // As in Accent 5 and 6, the header fill equals the border color value, with white bold
            // text.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-3179655);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1;
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-3179655), 0.75, 0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single,
             new Color(-3179655), 1.0, 0);
            // The Inside edges of the last row are set to Nil, so only the Double top and single
            // outer borders are drawn.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // The same fill value is set again for odd banded rows two formats later.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1059886);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1059886);
            TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            // Even banded rows only set inside borders to Nil; the alternation comes from the
            // odd-row fill with RowBandSize of 1.
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            return tableStyle;
        }

        #endregion
    }
}
