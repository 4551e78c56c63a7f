/*
 * Builds the six GridTable4 accent table styles for a document. Each one is a new TableStyle whose
 * base is the TableNormal entry taken from dc.Styles, with conditional formats layered on top for
 * the first and last row, the first and last column, odd banded columns, and odd and even banded
 * rows. The methods share no fields, and dc is used only for that base lookup. Accent1 to Accent3
 * follow one layout: full grid borders and a heavier line under the header row. Accent4 to Accent6
 * follow another: no inner vertical lines, a header filled in the border colour with white text,
 * and inner borders cleared on banded rows. Within each group, only the colour values differ from
 * method to method.
 */
using System.Drawing;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Defines built-in styles.
    /// </summary>
    static partial class StyleTemplates
    {
        
        /// <summary>
        /// Accent1 form of the bordered-grid layout it shares with Accent2 and Accent3. One colour,
        /// 128, 100, 162, draws every border, and 223, 216, 232 fills the odd banded rows and
        /// columns. A fresh style is built on each call and is not added to dc.Styles here; only
        /// its base is looked up there.
        /// </summary>
        private static Style GetGridTable4_Accent1(DocumentCore dc)
        {
            TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("GridTable4_Accent1");
            // The base comes from dc.Styles rather than being built here, so it depends on what
            // that collection returns for TableNormal. The explicit cast throws
            // InvalidCastException if that entry is not a TableStyle.
            style.BaseStyle = (TableStyle) dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // These paragraph settings apply at style level. The FirstRow and LastRow formats
            // below repeat them and also set SpaceBefore to 0, which this level does not set.
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            // Band sizes of 1 go with the OddBanded and EvenBanded formats added further down;
            // every method in this file uses the same values.
            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // Table-level borders use the accent colour on all four outer sides and in both inner
            // directions. The conditional formats below then set cell borders region by region.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(128, 100, 162), 1, 0);
            // DefaultCellPadding gets 5.4 in its first and third positions and 0 in the other two;
            // all six methods use these same values.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // FirstRow gets bold text and the style's paragraph spacing, repeated here.
            TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                // The three SetBorders calls cover different sides. Left, top, right and
                // InsideVertical take the common value 1, Bottom takes 2.25, and InsideHorizontal
                // is set to Nil with Color.Empty and zeros.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(128, 100, 162), 1, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(128, 100, 162), 2.25, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // LastRow mirrors FirstRow but marks its top edge instead: a Double border with 0.75.
            // The remaining outer sides and InsideVertical use Single with 1, and again there is
            // no inner horizontal line.
            tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(128, 100, 162), 0.75, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(128, 100, 162), 1, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            // FirstColumn only turns the text bold; it sets no borders or fill of its own.
            tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;

            // LastColumn is bold like FirstColumn, but in this group of three it also draws
            // Outside borders in the accent colour. Accent4 to Accent6 leave that border call out.
            tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(128, 100, 162), 1, 0);

            // Odd banded columns get Outside borders plus the light fill. The same fill value is
            // written again for odd banded rows below.
            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(128, 100, 162), 1, 0);
                tsf.CellFormat.BackgroundColor = new Color(223, 216, 232);

            // Odd banded rows get the light fill and Single borders on every side in the mask.
            // InsideHorizontal is not part of that mask.
            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(128, 100, 162), 1, 0);
                tsf.CellFormat.BackgroundColor = new Color(223, 216, 232);

            // Even banded rows use the same border mask as odd rows but get no fill, so only odd
            // bands carry shading from this style.
            tsf = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(128, 100, 162), 1, 0);

            // The declared return type is Style, so table-specific members such as
            // ConditionalFormats need a cast at the call site.
            return style;
        }

        /// <summary>
        /// Accent2 repeats Accent1 step for step, using 75, 172, 198 for every line and 210, 234,
        /// 241 for the banded fill. A layout change made in any of Accent1 to Accent3 has to be
        /// copied to the other two by hand.
        /// </summary>
        private static Style GetGridTable4_Accent2(DocumentCore dc)
        {
            TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("GridTable4_Accent2");
            // Same base lookup and cast as in Accent1, with the same InvalidCastException risk if
            // TableNormal resolves to a non-table style.
            style.BaseStyle = (TableStyle) dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(75, 172, 198), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(75, 172, 198), 1, 0);
                // The 2.25 value under the header matches Accent1 and Accent3; change all three
                // together to keep the group consistent.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(75, 172, 198), 2.25, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                // The Double top line at 0.75 here and the 2.25 header bottom are the only borders
                // in this method not drawn with 1.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(75, 172, 198), 0.75, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(75, 172, 198), 1, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(75, 172, 198), 1, 0);

            // Each TableStyleFormatType is added once per method, so no AddOrReplace call in this
            // method meets a type that is already present.
            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(75, 172, 198), 1, 0);
                // This fill value is written twice, here for odd columns and again for odd rows;
                // edit both to keep the bands in one shade.
                tsf.CellFormat.BackgroundColor = new Color(210, 234, 241);

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(75, 172, 198), 1, 0);
                tsf.CellFormat.BackgroundColor = new Color(210, 234, 241);

            tsf = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                // Even banded rows repeat the odd rows' border mask without a fill.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(75, 172, 198), 1, 0);

            return style;
        }

        /// <summary>
        /// Accent3 uses the same layout as Accent1 and Accent2, with 247, 150, 70 for lines and
        /// 253, 228, 208 for the banded fill.
        /// </summary>
        private static Style GetGridTable4_Accent3(DocumentCore dc)
        {
            TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("GridTable4_Accent3");
            style.BaseStyle = (TableStyle) dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // This mask includes InsideVertical, as in Accent1 and Accent2; Accent4 to Accent6
            // leave it out at table level.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(247, 150, 70), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(247, 150, 70), 1, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(247, 150, 70), 2.25, 0);
                // Calling SetBorders with Nil, Color.Empty and zeros is how this file removes a
                // border. The later methods use the same pattern to clear Inside borders.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                // The header bottom is drawn with 2.25 and this top edge as Double with 0.75, so
                // the header and the total row use different line styles.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(247, 150, 70), 0.75, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(247, 150, 70), 1, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                // This Outside border in the accent colour is what distinguishes LastColumn from
                // FirstColumn in this group.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(247, 150, 70), 1, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tsf);
                // The banded column format again carries Outside borders along with its fill, as
                // in Accent1 and Accent2.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(247, 150, 70), 1, 0);
                tsf.CellFormat.BackgroundColor = new Color(253, 228, 208);

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(247, 150, 70), 1, 0);
                tsf.CellFormat.BackgroundColor = new Color(253, 228, 208);

            tsf = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                // This mask leaves out InsideHorizontal, like the odd-row mask above, so neither
                // banded row format sets that side.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                    | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(247, 150, 70), 1, 0);

            return style;
        }

        /// <summary>
        /// Accent4 starts the second layout: table borders on the outer sides and between rows
        /// only, and a header filled in 64, 64, 64 with white bold text. Banded cells use 192, 192,
        /// 192, and inner borders are cleared on banded rows. Accent5 and Accent6 repeat this with
        /// other colours.
        /// </summary>
        private static Style GetGridTable4_Accent4(DocumentCore dc)
        {
            TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("GridTable4_Accent4");
            style.BaseStyle = (TableStyle) dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // InsideVertical is missing from this mask, and no conditional format in this method
            // adds it, so nothing here draws a line between columns.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(64, 64, 64), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                // The header text is white, on a FirstRow fill in the border colour set below.
                tsf.CharacterFormat.FontColor = Color.White;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                // The header borders are applied as Outside in the header colour, then the fill in
                // that same colour, then Inside cleared with Nil.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(64, 64, 64), 1, 0);
                tsf.CellFormat.BackgroundColor = new Color(64, 64, 64);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                // LastRow keeps the 0.75 Double top line from the first layout. Its Single lines
                // cover only left, right and bottom, and it clears all Inside borders rather than
                // just InsideHorizontal.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(64, 64, 64), 0.75, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(64, 64, 64), 1, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                // LastColumn sets only bold here; unlike Accent1 to Accent3, it adds no Outside
                // border.
                tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tsf);
                // OddBandedColumns carries only the fill here, with no border call.
                tsf.CellFormat.BackgroundColor = new Color(192, 192, 192);

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                // Both banded row formats clear Inside borders, but only the odd one adds the 192,
                // 192, 192 fill.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
                tsf.CellFormat.BackgroundColor = new Color(192, 192, 192);

            tsf = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            // Nothing in this method reads the returned object again, so the caller decides
            // whether and where to store it.
            return style;
        }

        /// <summary>
        /// Accent5 is Accent4's layout with 123, 160, 205 for lines and the header fill, and 211,
        /// 223, 238 for the banded fill.
        /// </summary>
        private static Style GetGridTable4_Accent5(DocumentCore dc)
        {
            TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("GridTable4_Accent5");
            style.BaseStyle = (TableStyle) dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // The line colour is written out as a literal each time rather than shared. Changing
            // it means editing these table borders, the header borders and fill, and the last-row
            // borders together.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(123, 160, 205), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                // The header text is white on a fill in the border colour, as in Accent4.
                tsf.CharacterFormat.FontColor = Color.White;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(123, 160, 205), 1, 0);
                // The header fill uses the exact border colour value; keep the two in step when
                // changing either.
                tsf.CellFormat.BackgroundColor = new Color(123, 160, 205);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;
                tsf.ParagraphFormat.SpaceBefore = 0;
                tsf.ParagraphFormat.SpaceAfter = 0;
                tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                tsf.ParagraphFormat.LineSpacing = 1;
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(123, 160, 205), 0.75, 0);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(123, 160, 205), 1, 0);
                // This clears all Inside borders in the last row, matching the header, so neither
                // end row has inner lines of its own.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tsf);
                // Odd banded columns get only the fill, with no border call, as in Accent4.
                tsf.CellFormat.BackgroundColor = new Color(211, 223, 238);

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
                // The odd-row fill repeats the column fill value 211, 223, 238.
                tsf.CellFormat.BackgroundColor = new Color(211, 223, 238);

            tsf = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                // Even banded rows only clear Inside borders and set no fill.
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            return style;
        }

        /// <summary>
        /// Accent6 is Accent4's layout with 207, 123, 121 for lines and the header fill, and 239,
        /// 211, 210 for the banded fill.
        /// </summary>
        private static Style GetGridTable4_Accent6(DocumentCore dc)
        {
            TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("GridTable4_Accent6");
            style.BaseStyle = (TableStyle) dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            style.ParagraphFormat.SpaceAfter = 0;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            style.ParagraphFormat.LineSpacing = 1;

            style.TableFormat.RowBandSize = 1;
            style.TableFormat.ColumnBandSize = 1;
            style.TableFormat.IndentFromLeft = 0;
            // As in Accent4 and Accent5, this mask omits InsideVertical, so this layout has no
            // vertical inner lines anywhere.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right
                | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(207, 123, 121), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat tsf = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tsf);
            tsf.CharacterFormat.Bold = true;
            // The header text is white, on a fill in the border colour.
            tsf.CharacterFormat.FontColor = Color.White;
            tsf.ParagraphFormat.SpaceBefore = 0;
            tsf.ParagraphFormat.SpaceAfter = 0;
            tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tsf.ParagraphFormat.LineSpacing = 1;
            tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(207, 123, 121), 1, 0);
            // The header fill equals the border colour value used on this style's other borders.
            tsf.CellFormat.BackgroundColor = new Color(207, 123, 121);
            tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tsf);
            tsf.CharacterFormat.Bold = true;
            tsf.ParagraphFormat.SpaceBefore = 0;
            tsf.ParagraphFormat.SpaceAfter = 0;
            tsf.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tsf.ParagraphFormat.LineSpacing = 1;
            // The Double top edge at 0.75 is the one non-Single border in this method.
            tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(207, 123, 121), 0.75, 0);
            tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(207, 123, 121), 1, 0);
            tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            tsf = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
            tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tsf);
            tsf.CharacterFormat.Bold = true;

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tsf);
            // Odd banded columns get only this fill, with no border call.
            tsf.CellFormat.BackgroundColor = new Color(239, 211, 210);

            tsf = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
                tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
                tsf.CellFormat.BackgroundColor = new Color(239, 211, 210);

            tsf = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
            style.ConditionalFormats.AddOrReplace(tsf);
            // Clearing Inside borders on even rows matches the odd-row format, so banded rows in
            // this layout differ only by fill.
            tsf.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

            // Every conditional format added above is part of the returned style; none is removed
            // or replaced before this return.
            return style;
        }
    }
}
