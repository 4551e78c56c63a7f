/*
 * Builds five table styles: three of one shading layout and two of one list layout, each returned
 * as a new TableStyle typed as Style. Every method follows the same sequence. It creates the style
 * and takes TableNormal from document.Styles as its base. It sets table-wide paragraph, banding,
 * border and padding values. Then it adds one conditional format per table region and fills in
 * that region's text, spacing, border and fill settings. The methods share no fields, use no
 * document member except document.Styles, and can be called in any order.
 */
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Builds the shading table: single rules of width 2.25 on the table's top and bottom, and
        /// one fill integer on the header row, first column and last column. A second fill integer
        /// shades the odd bands. MediumShading2Accent5 and MediumShading2Accent6 repeat this body
        /// step for step and differ only in that first fill integer. Any layout change made here
        /// has to be copied into both of them to keep the three in line.
        /// </summary>
        private static Style MediumShading2Accent4(DocumentCore document)
        {
            // The nested initializers write into the ParagraphFormat and TableFormat objects the
            // constructor already made rather than replacing them, so both must be non-null right
            // after construction. The explicit cast throws InvalidCastException if GetOrAdd
            // returns a Style that is not a TableStyle. Every method in this file passes the same
            // name, so the name alone does not tell these styles apart.
            PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("NewStyle") { BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };
            // Only the top and bottom edges get a rule at table level. Left, right and inside
            // edges are left unset here, and the region formats below mark them Nil where needed.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // All five methods in this file use this same padding value.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Header-row format. It is added to ConditionalFormats first, and its properties are
            // set afterwards on the same object. Each region type is added once per method, so no
            // call here adds a type that an earlier call in the same method already added.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableFormat);
            tableFormat.CharacterFormat.Bold = true;
            tableFormat.CharacterFormat.FontColor = Color.White;
            // The style-level format already sets SpaceAfter 0 and line spacing 1, but SpaceBefore
            // is set only here and in the last-row format. The header therefore restates all four
            // values so they are fixed at this level too.
            tableFormat.ParagraphFormat.SpaceBefore = 0;
            tableFormat.ParagraphFormat.SpaceAfter = 0;
            tableFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableFormat.ParagraphFormat.LineSpacing = 1;
            // Restates the table's 2.25 top and bottom rule on the header cells, then marks every
            // other side Nil. The two calls name disjoint sides, so swapping their order gives the
            // same result.
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent-specific header fill. The same integer is reused for the first-column and
            // last-column fills below, so all three must change together.
            tableFormat.CellFormat.BackgroundColor = new Color(-8362846);
            // Total-row format: black text on a white fill with no Bold setting. A double rule of
            // width 0.75 sits on top, against the single 2.25 rule kept at the bottom.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableFormat2);
            tableFormat2.CharacterFormat.FontColor = Color.Black;
            tableFormat2.ParagraphFormat.SpaceBefore = 0;
            tableFormat2.ParagraphFormat.SpaceAfter = 0;
            tableFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableFormat2.ParagraphFormat.LineSpacing = 1;
            // Top and bottom are set by separate calls because they differ in style and width. The
            // Nil call after them names neither side, so it leaves both rules as set.
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Gives the last row an explicit white fill instead of leaving it unset.
            tableFormat2.CellFormat.BackgroundColor = Color.White;
            // First column: bold white text on the accent fill. Unlike the header row, its Nil
            // call includes the top edge, so the bottom rule is the only cell border it draws.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat3);
            tableFormat3.CharacterFormat.Bold = true;
            tableFormat3.CharacterFormat.FontColor = Color.White;
            tableFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableFormat3.CellFormat.BackgroundColor = new Color(-8362846);
            // Last column: bold white text on the accent fill. It sets no top or bottom cell
            // border, only Nil on the left, right and inside edges.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat4);
            tableFormat4.CharacterFormat.Bold = true;
            tableFormat4.CharacterFormat.FontColor = Color.White;
            tableFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableFormat4.CellFormat.BackgroundColor = new Color(-8362846);
            // Odd banded columns get the shared banding fill, which is the same integer in all
            // three shading methods. They also mark left, right and inside edges Nil.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableFormat5);
            tableFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableFormat5.CellFormat.BackgroundColor = new Color(-2565928);
            // Odd banded rows set only the fill, with no border changes, unlike the banded-column
            // format above.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableFormat6);
            tableFormat6.CellFormat.BackgroundColor = new Color(-2565928);
            // Top-right corner cell: the 2.25 top and bottom rule with every other side Nil, and
            // no text or fill setting.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat7 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(tableFormat7);
            tableFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Top-left corner cell: the same borders plus white text. It sets neither Bold nor a
            // fill, although the first row and first column, which both contain this cell, set
            // both.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat8 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(tableFormat8);
            tableFormat8.CharacterFormat.FontColor = Color.White;
            tableFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The caller receives the Style base type and needs a cast to reach table-specific
            // members.
            return style;
        }

        /// <summary>
        /// Same construction as MediumShading2Accent4, step for step. Only the fill integer for the
        /// header row, first column and last column differs. Banding fill, borders, padding,
        /// spacing and text settings are identical.
        /// </summary>
        private static Style MediumShading2Accent5(DocumentCore document)
        {
            // Base-style lookup and nested initializers behave as in MediumShading2Accent4: the
            // cast throws on a base style that is not a TableStyle, and the initializers write
            // into sub-objects that already exist.
            PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("NewStyle") { BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableFormat);
            tableFormat.CharacterFormat.Bold = true;
            tableFormat.CharacterFormat.FontColor = Color.White;
            tableFormat.ParagraphFormat.SpaceBefore = 0;
            tableFormat.ParagraphFormat.SpaceAfter = 0;
            tableFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableFormat.ParagraphFormat.LineSpacing = 1;
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent fill for this method, repeated at the first-column and last-column formats
            // below. Changing it means editing all three places.
            tableFormat.CellFormat.BackgroundColor = new Color(-11817786);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableFormat2);
            tableFormat2.CharacterFormat.FontColor = Color.Black;
            tableFormat2.ParagraphFormat.SpaceBefore = 0;
            tableFormat2.ParagraphFormat.SpaceAfter = 0;
            tableFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableFormat2.ParagraphFormat.LineSpacing = 1;
            // A double rule of width 0.75 above the total row. The outer single rules are 2.25, so
            // this rule is a third of their width.
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableFormat2.CellFormat.BackgroundColor = Color.White;
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat3);
            tableFormat3.CharacterFormat.Bold = true;
            tableFormat3.CharacterFormat.FontColor = Color.White;
            tableFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Same accent fill as the header row.
            tableFormat3.CellFormat.BackgroundColor = new Color(-11817786);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat4);
            tableFormat4.CharacterFormat.Bold = true;
            tableFormat4.CharacterFormat.FontColor = Color.White;
            tableFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Same accent fill again, this time for the last column.
            tableFormat4.CellFormat.BackgroundColor = new Color(-11817786);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableFormat5);
            tableFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The banding fill is unchanged from MediumShading2Accent4, so only the accent regions
            // change color between these methods.
            tableFormat5.CellFormat.BackgroundColor = new Color(-2565928);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableFormat6);
            tableFormat6.CellFormat.BackgroundColor = new Color(-2565928);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat7 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            // The corner cells carry the same borders in all three shading methods.
            style.ConditionalFormats.AddOrReplace(tableFormat7);
            tableFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat8 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(tableFormat8);
            tableFormat8.CharacterFormat.FontColor = Color.White;
            tableFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            return style;
        }

        /// <summary>
        /// Third copy of the shading layout. The fill integer used at the header row, first column
        /// and last column is the only value that differs from the two methods above.
        /// </summary>
        private static Style MediumShading2Accent6(DocumentCore document)
        {
            PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("NewStyle") { BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableFormat);
            tableFormat.CharacterFormat.Bold = true;
            tableFormat.CharacterFormat.FontColor = Color.White;
            tableFormat.ParagraphFormat.SpaceBefore = 0;
            tableFormat.ParagraphFormat.SpaceAfter = 0;
            tableFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableFormat.ParagraphFormat.LineSpacing = 1;
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent fill for this method, used again at the first column and the last column.
            tableFormat.CellFormat.BackgroundColor = new Color(-551354);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableFormat2);
            tableFormat2.CharacterFormat.FontColor = Color.Black;
            tableFormat2.ParagraphFormat.SpaceBefore = 0;
            tableFormat2.ParagraphFormat.SpaceAfter = 0;
            tableFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableFormat2.ParagraphFormat.LineSpacing = 1;
            // The total row's double top rule and single bottom rule match the other two shading
            // methods.
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            tableFormat2.CellFormat.BackgroundColor = Color.White;
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat3);
            tableFormat3.CharacterFormat.Bold = true;
            tableFormat3.CharacterFormat.FontColor = Color.White;
            tableFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // First-column fill, equal to the header fill above.
            tableFormat3.CellFormat.BackgroundColor = new Color(-551354);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat4);
            tableFormat4.CharacterFormat.Bold = true;
            tableFormat4.CharacterFormat.FontColor = Color.White;
            tableFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // Last-column fill, equal to the header fill above.
            tableFormat4.CellFormat.BackgroundColor = new Color(-551354);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableFormat5);
            tableFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The shared banding fill, the same integer as in the other shading methods.
            tableFormat5.CellFormat.BackgroundColor = new Color(-2565928);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableFormat6);
            tableFormat6.CellFormat.BackgroundColor = new Color(-2565928);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat7 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            style.ConditionalFormats.AddOrReplace(tableFormat7);
            tableFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat8 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(tableFormat8);
            // White text without a fill on the top-left cell, as in the other shading methods.
            tableFormat8.CharacterFormat.FontColor = Color.White;
            tableFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            tableFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            return style;
        }

        /// <summary>
        /// Builds the list table: black text for the whole table and rules of width 1 on its top
        /// and bottom. The header keeps only its bottom rule, the total row is bold in its own text
        /// color, the first and last columns are bold, and odd bands are shaded. Unlike the shading
        /// methods, it sets no header fill or white text, and its font color is set at the style
        /// level.
        /// </summary>
        private static Style MediumList1(DocumentCore document)
        {
            // CharacterFormat is also filled through a nested initializer here, so the constructor
            // must already supply it. FontColor black is set for the whole style, and the last-row
            // format below sets its own color.
            PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("NewStyle") { BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };
            // Border width is 1 here, against 2.25 in the shading methods. MediumList1Accent1
            // swaps Color.Black for its own color integer at each border call.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableFormat);
            // Header row: the bottom rule is kept and the top is set Nil, so the header cells do
            // not repeat the table's top rule at this level. No text or fill setting is made for
            // the header.
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableFormat2);
            // The total row is bold and uses a text color integer that MediumList1Accent1 reuses
            // unchanged.
            tableFormat2.CharacterFormat.Bold = true;
            tableFormat2.CharacterFormat.FontColor = new Color(-14726787);
            // The total row sets both top and bottom rules. The bottom rule matches the
            // table-level bottom edge in style, color and width.
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
            // The first column only turns bold, with no border or fill setting.
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat3);
            tableFormat3.CharacterFormat.Bold = true;
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat4);
            tableFormat4.CharacterFormat.Bold = true;
            // Unlike the first column, the last column also gets top and bottom rules of width 1.
            tableFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableFormat5);
            // One fill integer shades both odd banded columns and odd banded rows. Neither band
            // format changes borders in this method.
            tableFormat5.CellFormat.BackgroundColor = new Color(-4144960);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableFormat6);
            tableFormat6.CellFormat.BackgroundColor = new Color(-4144960);
            return style;
        }

        /// <summary>
        /// Mirrors MediumList1 step for step, with two changes: each Color.Black border becomes new
        /// Color(-11566659), and the banding fill integer differs. The text colors, widths, bold
        /// settings and the list of regions are the same.
        /// </summary>
        private static Style MediumList1Accent1(DocumentCore document)
        {
            PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle("NewStyle") { BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = { FontColor = Color.Black }, ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 }, TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0 } };
            // This border color integer appears four times in this method: the table edges, the
            // header bottom, the last-row edges and the last-column edges. All four must change
            // together to keep the borders consistent.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(tableFormat);
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
            // As in MediumList1, the header's top edge is Nil while its bottom keeps the accent
            // rule.
            tableFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(tableFormat2);
            tableFormat2.CharacterFormat.Bold = true;
            // The same total-row text color integer as MediumList1.
            tableFormat2.CharacterFormat.FontColor = new Color(-14726787);
            tableFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat3);
            tableFormat3.CharacterFormat.Bold = true;
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(tableFormat4);
            tableFormat4.CharacterFormat.Bold = true;
            // The last-column rules use the accent border color, like every other border call in
            // this method.
            tableFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(tableFormat5);
            // Accent banding fill, shared with the odd banded rows below. It replaces the integer
            // MediumList1 uses for both bands.
            tableFormat5.CellFormat.BackgroundColor = new Color(-2891794);
            PrivovanSoft.Document.Tables.TableStyleFormat tableFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(tableFormat6);
            tableFormat6.CellFormat.BackgroundColor = new Color(-2891794);
            // Like every method here, the style is only built and returned; nothing in this method
            // adds it to document.Styles.
            return style;
        }
    }
}
