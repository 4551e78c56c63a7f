/*
 * Builds the four table styles "Table Classic 1" to "Table Classic 4" for a given document, each
 * as a new TableStyle whose base is the document's Table Normal style. Each method follows the
 * same steps: set whole-table paragraph and table formatting, then create one conditional format
 * per table region (first and last row, first and last column, odd banded rows and columns,
 * top-left and top-right cell). Each format is registered on the style and then given its
 * character, paragraph, border and background settings. The four methods use identical values
 * except for the style name and one accent background integer, which each applies to its first
 * row, first column and last column. Nothing is cached between calls; the only outside state read
 * is the document's style collection, used to get the base style.
 */
using System;
namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Builds a fresh TableStyle on every call and returns it typed as the base Style. The
        /// document argument is used only to fetch the Table Normal base style, so a null document
        /// throws NullReferenceException at the first access to document.Styles.
        /// </summary>
        private static Style CreateTableClassic1(DocumentCore document) //built-in style "Table Classic 1"
        {
            PrivovanSoft.Document.Tables.TableStyle _tableStyle;
            // The other three methods differ from this one in this name string and in the accent
            // background value, and in nothing else.
            _tableStyle = new PrivovanSoft.Document.Tables.TableStyle(@"Table Classic 1");
            // The explicit cast throws InvalidCastException if GetOrAdd returns a Style that is
            // not a TableStyle, while a null result passes through the cast as null. Settings this
            // method does not assign are left unset on the new style itself.
            _tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            // Paragraph settings for the whole table: no space after, and spacing rule Multiple
            // with a factor of 1. SpaceBefore is not set at table level; only the two row formats
            // below set it.
            _tableStyle.ParagraphFormat.SpaceAfter = 0;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _tableStyle.ParagraphFormat.LineSpacing = 1;
            // Band size 1 makes every band one row or one column wide, so the odd banded formats
            // below alternate on every other row and column rather than on groups.
            _tableStyle.TableFormat.RowBandSize = 1;
            _tableStyle.TableFormat.ColumnBandSize = 1;
            _tableStyle.TableFormat.IndentFromLeft = 0;
            // The outer frame gets a single black line of width 2.25 on the top and bottom edges
            // only. Left, right and inside lines are not assigned at table level.
            _tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            // The padding passes 5.4 in the first and third positions and 0 in the second and
            // fourth.
            _tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header row format. Like every conditional format in these methods, it is passed to
            // AddOrReplace right after construction and then configured through the same local
            // reference. Each condition type is registered once per style.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstRowStyleFormat);
            // Bold white text. The paragraph values that follow repeat the table-level SpaceAfter
            // and line spacing and add SpaceBefore 0 for this row.
            _firstRowStyleFormat.CharacterFormat.Bold = true;
            _firstRowStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _firstRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _firstRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _firstRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // Two calls with disjoint side sets, so each side is assigned exactly once. Top and
            // bottom get the same 2.25 single black line as the table frame. Left, right and both
            // inside directions get Nil with Color.Empty and width 0, so header cells show no
            // vertical or inner horizontal lines.
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent background for the header row. The same integer is used again for the first
            // and last column backgrounds below, and this integer is what changes from one Classic
            // method to the next.
            _firstRowStyleFormat.CellFormat.BackgroundColor = new Color(-11566659);

            // Total row format. It assigns no Bold, a black font instead of white, and an explicit
            // Color.White background, so it does not take on the header's look.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastRowStyleFormat);
            _lastRowStyleFormat.CharacterFormat.FontColor = Color.Black;
            _lastRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _lastRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _lastRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _lastRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // This is the only region in these styles with a Double border: a 0.75-wide double
            // line on its top edge separates it from the rows above. Its bottom repeats the 2.25
            // single frame line, and the remaining sides are cleared to Nil. The three calls touch
            // disjoint sides.
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0);
            _lastRowStyleFormat.CellFormat.BackgroundColor = Color.White; 

            // First column format: bold white text on the accent background, matching the header
            // row. Unlike the first row, its Top side is included in the Nil group, and only
            // Bottom keeps the 2.25 line.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstColumnStyleFormat);
            _firstColumnStyleFormat.CharacterFormat.Bold = true;
            _firstColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0); 
            _firstColumnStyleFormat.CellFormat.BackgroundColor = new Color(-11566659);

            // Last column format: same text and background as the first column. Its Nil call
            // leaves Top and Bottom out, and no other call sets them, so this format assigns no
            // top or bottom border at all.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastColumnStyleFormat);
            _lastColumnStyleFormat.CharacterFormat.Bold = true;
            _lastColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _lastColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _lastColumnStyleFormat.CellFormat.BackgroundColor = new Color(-11566659);

            // Odd banded columns clear the side and inside borders to Nil and use the banding
            // background -2565928. This banding value is the same in all four methods.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedColumnsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedColumnsStyleFormat); 
            _oddBandedColumnsStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _oddBandedColumnsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Odd banded rows set only the shared banding background. Unlike the banded column
            // format, no borders, character or paragraph values are assigned here.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedRowsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedRowsStyleFormat);
            _oddBandedRowsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner: borders only, with top and bottom at the 2.25 single line and the
            // rest Nil. No font, bold or background is assigned for this cell.
            PrivovanSoft.Document.Tables.TableStyleFormat _topRightCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topRightCellStyleFormat);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Top-left corner: the same borders as the top-right cell plus a white font. It sets
            // no Bold and no background, unlike the first-row format it overlaps.
            PrivovanSoft.Document.Tables.TableStyleFormat _topLeftCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topLeftCellStyleFormat);
            _topLeftCellStyleFormat.CharacterFormat.FontColor = Color.White;
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0); 

            // Returns the built style without adding it to document.Styles. Only the base-style
            // lookup touched that collection.
            return _tableStyle;
        }

        /// <summary>
        /// Same construction as Classic 1, step for step. Only the name and the accent background
        /// integer differ, so the comments on Classic 1 describe what each region's settings do
        /// here too.
        /// </summary>
        private static Style CreateTableClassic2(DocumentCore document) //built-in style "Table Classic 2"
        {
            PrivovanSoft.Document.Tables.TableStyle _tableStyle;
            _tableStyle = new PrivovanSoft.Document.Tables.TableStyle(@"Table Classic 2");
            // Same base-style rule as Classic 1: an explicit cast that throws InvalidCastException
            // on a non-TableStyle result.
            _tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            _tableStyle.ParagraphFormat.SpaceAfter = 0;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _tableStyle.ParagraphFormat.LineSpacing = 1;
            _tableStyle.TableFormat.RowBandSize = 1;
            _tableStyle.TableFormat.ColumnBandSize = 1;
            _tableStyle.TableFormat.IndentFromLeft = 0;
            // Same frame: single black top and bottom lines of width 2.25, with no left, right or
            // inside lines at table level.
            _tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header row format, registered first and configured afterwards, in the same order as
            // every other format here.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstRowStyleFormat);
            _firstRowStyleFormat.CharacterFormat.Bold = true;
            _firstRowStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _firstRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _firstRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _firstRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // Disjoint side sets again: top and bottom keep the frame line, and the other sides
            // are Nil with Color.Empty and width 0.
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0); 
            // This style's accent value, used again for the first and last column backgrounds
            // below. It is the one value besides the name that differs from Classic 1.
            _firstRowStyleFormat.CellFormat.BackgroundColor = new Color(-4173747);

            // Total row: black text and an explicit white background rather than the accent.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastRowStyleFormat);
            _lastRowStyleFormat.CharacterFormat.FontColor = Color.Black;
            _lastRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _lastRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _lastRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _lastRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // Double 0.75 top border on the total row, single 2.25 bottom, other sides Nil.
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0);
            _lastRowStyleFormat.CellFormat.BackgroundColor = Color.White;

            // First column: the accent background with bold white text. Top is cleared along with
            // the other sides, and only Bottom keeps the 2.25 line.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstColumnStyleFormat);
            _firstColumnStyleFormat.CharacterFormat.Bold = true;
            _firstColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, 
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _firstColumnStyleFormat.CellFormat.BackgroundColor = new Color(-4173747);

            // Last column: no top or bottom border is assigned, only the side and inside Nil
            // group.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastColumnStyleFormat);
            _lastColumnStyleFormat.CharacterFormat.Bold = true;
            _lastColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _lastColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _lastColumnStyleFormat.CellFormat.BackgroundColor = new Color(-4173747);

            // Banded columns: side and inside borders cleared, banding background the same as in
            // Classic 1.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedColumnsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedColumnsStyleFormat);
            _oddBandedColumnsStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0); 
            _oddBandedColumnsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Banded rows set only the banding background, with no borders.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedRowsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedRowsStyleFormat);
            _oddBandedRowsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner: borders only, no font or background.
            PrivovanSoft.Document.Tables.TableStyleFormat _topRightCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topRightCellStyleFormat);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Top-left corner: white font plus top and bottom lines, with no bold and no
            // background.
            PrivovanSoft.Document.Tables.TableStyleFormat _topLeftCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topLeftCellStyleFormat);
            _topLeftCellStyleFormat.CharacterFormat.FontColor = Color.White;
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Returns the new style. It is not registered in the document by this method.
            return _tableStyle;
        }

        /// <summary>
        /// Builds "Table Classic 3" with the same sequence and values as Classic 1, except the name
        /// and the accent background integer.
        /// </summary>
        private static Style CreateTableClassic3(DocumentCore document) //built-in style "Table Classic 3"
        {
            PrivovanSoft.Document.Tables.TableStyle _tableStyle;
            _tableStyle = new PrivovanSoft.Document.Tables.TableStyle(@"Table Classic 3");
            // Base style from the document's Table Normal style. The explicit cast throws if a
            // different Style type comes back.
            _tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            _tableStyle.ParagraphFormat.SpaceAfter = 0;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _tableStyle.ParagraphFormat.LineSpacing = 1;
            _tableStyle.TableFormat.RowBandSize = 1;
            _tableStyle.TableFormat.ColumnBandSize = 1;
            _tableStyle.TableFormat.IndentFromLeft = 0;
            // Table-level top and bottom frame lines, single and black at width 2.25.
            _tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header row format for this style.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstRowStyleFormat);
            _firstRowStyleFormat.CharacterFormat.Bold = true;
            _firstRowStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _firstRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _firstRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _firstRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // The arguments are split over two lines but are the same as in the other methods: top
            // and bottom get the single 2.25 line.
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
                                 BorderStyle.Single, Color.Black, 2.25, 0);
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0); 
            // Accent value for Classic 3, repeated for the first and last column backgrounds
            // below.
            _firstRowStyleFormat.CellFormat.BackgroundColor = new Color(-6571175);

            // Total row: black text on an explicit white background, with no Bold assigned.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastRowStyleFormat);
            _lastRowStyleFormat.CharacterFormat.FontColor = Color.Black;
            _lastRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _lastRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _lastRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _lastRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // The total row's double 0.75 top edge, followed by its single 2.25 bottom and the Nil
            // remainder.
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0);
            _lastRowStyleFormat.CellFormat.BackgroundColor = Color.White;

            // First column: bold white text on the accent background. Its top edge is cleared.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstColumnStyleFormat);
            _firstColumnStyleFormat.CharacterFormat.Bold = true;
            _firstColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0); 
            _firstColumnStyleFormat.CellFormat.BackgroundColor = new Color(-6571175);

            // Last column: the accent background, with top and bottom left unassigned.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastColumnStyleFormat);
            _lastColumnStyleFormat.CharacterFormat.Bold = true;
            _lastColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _lastColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _lastColumnStyleFormat.CellFormat.BackgroundColor = new Color(-6571175);

            // Banded columns use the shared banding background and cleared side and inside
            // borders.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedColumnsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedColumnsStyleFormat);
            _oddBandedColumnsStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _oddBandedColumnsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Banded rows use the shared banding background only.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedRowsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedRowsStyleFormat);
            _oddBandedRowsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner: borders only.
            PrivovanSoft.Document.Tables.TableStyleFormat _topRightCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topRightCellStyleFormat);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Top-left corner: white font and borders, with no bold and no background.
            PrivovanSoft.Document.Tables.TableStyleFormat _topLeftCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topLeftCellStyleFormat);
            _topLeftCellStyleFormat.CharacterFormat.FontColor = Color.White;
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Returns the configured style to the caller.
            return _tableStyle;
        }

        /// <summary>
        /// Builds "Table Classic 4", again matching Classic 1 in every setting except the name and
        /// the accent background integer.
        /// </summary>
        private static Style CreateTableClassic4(DocumentCore document) //built-in style "Table Classic 4"
        {
            PrivovanSoft.Document.Tables.TableStyle _tableStyle;
            _tableStyle = new PrivovanSoft.Document.Tables.TableStyle(@"Table Classic 4");
            // Same base-style lookup and cast as the other three methods.
            _tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
            _tableStyle.ParagraphFormat.SpaceAfter = 0;
            _tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _tableStyle.ParagraphFormat.LineSpacing = 1;
            _tableStyle.TableFormat.RowBandSize = 1;
            _tableStyle.TableFormat.ColumnBandSize = 1;
            _tableStyle.TableFormat.IndentFromLeft = 0;
            // Single 2.25 black top and bottom frame lines at table level.
            _tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Header row format for this style.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstRowStyleFormat);
            _firstRowStyleFormat.CharacterFormat.Bold = true;
            _firstRowStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _firstRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _firstRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _firstRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // The header's top and bottom lines match the frame, and the other sides are set to
            // Nil on the next call.
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0);
            // Accent value for Classic 4, shared with the first and last column backgrounds below.
            _firstRowStyleFormat.CellFormat.BackgroundColor = new Color(-8362846);

            // Total row: black text and an explicit white background.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastRowStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastRowStyleFormat);
            _lastRowStyleFormat.CharacterFormat.FontColor = Color.Black;
            _lastRowStyleFormat.ParagraphFormat.SpaceBefore = 0;
            _lastRowStyleFormat.ParagraphFormat.SpaceAfter = 0;
            _lastRowStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            _lastRowStyleFormat.ParagraphFormat.LineSpacing = 1;
            // Double 0.75 top edge on the total row, the only double line in the style.
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _lastRowStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                 BorderStyle.Nil, Color.Empty, 0, 0);
            _lastRowStyleFormat.CellFormat.BackgroundColor = Color.White;

            // First column: bold white text on the accent, with only Bottom keeping a line.
            PrivovanSoft.Document.Tables.TableStyleFormat _firstColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_firstColumnStyleFormat);
            _firstColumnStyleFormat.CharacterFormat.Bold = true;
            _firstColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _firstColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _firstColumnStyleFormat.CellFormat.BackgroundColor = new Color(-8362846);

            // Last column: the accent background and no top or bottom border assignment.
            PrivovanSoft.Document.Tables.TableStyleFormat _lastColumnStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            _tableStyle.ConditionalFormats.AddOrReplace(_lastColumnStyleFormat);
            _lastColumnStyleFormat.CharacterFormat.Bold = true;
            _lastColumnStyleFormat.CharacterFormat.FontColor = Color.White;
            _lastColumnStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _lastColumnStyleFormat.CellFormat.BackgroundColor = new Color(-8362846);

            // Banded columns use the same banding background as every other Classic style.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedColumnsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedColumnsStyleFormat);
            _oddBandedColumnsStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);
            _oddBandedColumnsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Banded rows set the banding background and nothing else.
            PrivovanSoft.Document.Tables.TableStyleFormat _oddBandedRowsStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            _tableStyle.ConditionalFormats.AddOrReplace(_oddBandedRowsStyleFormat);
            _oddBandedRowsStyleFormat.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner: top and bottom lines, with the other sides Nil.
            PrivovanSoft.Document.Tables.TableStyleFormat _topRightCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topRightCellStyleFormat);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topRightCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Top-left corner: white font with the same borders as the top-right corner.
            PrivovanSoft.Document.Tables.TableStyleFormat _topLeftCellStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            _tableStyle.ConditionalFormats.AddOrReplace(_topLeftCellStyleFormat);
            _topLeftCellStyleFormat.CharacterFormat.FontColor = Color.White;
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
            _topLeftCellStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                    BorderStyle.Nil, Color.Empty, 0, 0);

            // Returns the finished style. Like the other three methods, it does not add it to
            // document.Styles.
            return _tableStyle;
        }
    }
}
