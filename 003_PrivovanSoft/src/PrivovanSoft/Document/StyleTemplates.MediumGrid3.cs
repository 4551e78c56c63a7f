/*
 * Builds five table styles that share one layout and differ only in colour. Each method creates a
 * TableStyle on top of the document's TableNormal style and gives it white single-line grid
 * borders and a cell fill. It then registers six conditional formats (first row, last row, first
 * column, last column, odd banded columns, odd banded rows), each overriding borders and fill, and
 * for the four edge regions also setting bold white text. The methods share no state and read only
 * the DocumentCore's style collection, returning a new style object on each call.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region MediumGrid3
        /// <summary>
        /// Plain variant: the four edge regions are filled with the named Color.Black, while the
        /// table fill and banded fill are integer values passed to the Color constructor. The
        /// document is dereferenced inside the initializer to reach Styles, so a null document
        /// throws NullReferenceException before any format is built.
        /// </summary>
        private static Style MediumGrid3(DocumentCore document)
        {
            // Every method here names its style "NewStyle", so the name alone does not tell which
            // template built it. The ParagraphFormat and TableFormat initializers have no new, so
            // they assign into the objects the TableStyle already holds, which must be non-null
            // right after construction. The BaseStyle cast throws InvalidCastException if GetOrAdd
            // returns a style that is not a TableStyle. A band size of 1 makes each band one row
            // or one column wide, so the odd-band formats alternate single rows and single
            // columns.
            TableStyle ts = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1d,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };
            // Table-level borders: a single white line of width 1 around the outside and width
            // 0.75 for the inner grid, so inner lines are thinner than the frame. The final
            // SetBorders argument is 0 in every call in this file.
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            // Default padding for every cell of a table using this style: 5.4 in the first and
            // third arguments, 0 in the second and fourth.
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Fill for body cells that no conditional format covers; the signed integer is handed
            // straight to the Color constructor.
            ts.CellFormat.BackgroundColor = new Color(-4144960);
            // Each conditional format is registered with AddOrReplace first and configured
            // afterwards through the same local variable, so code that stored a copy instead of
            // this object would lose every setting made after the add.
            TableStyleFormat sfFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(sfFirstRow);
            // Header text is bold and white; Italic is set to false explicitly rather than left
            // unspecified.
            sfFirstRow.CharacterFormat.Bold = true;
            sfFirstRow.CharacterFormat.Italic = false;
            sfFirstRow.CharacterFormat.FontColor = Color.White;
            // Header borders: width-1 white lines on the left, top, right and between header
            // cells, then a width-3 white line under the header marking it off from the body.
            // Inside horizontal lines get BorderStyle.Nil with Color.Empty and zero width instead
            // of a white line.
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            sfFirstRow.CellFormat.BackgroundColor = Color.Black;
            // The total row mirrors the header with the heavy line moved. Width-1 lines go on the
            // left, right, bottom and between cells, the width-3 line goes on the top edge facing
            // the body, and inside horizontal lines get Nil.
            TableStyleFormat sfLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(sfLastRow);
            sfLastRow.CharacterFormat.Bold = true;
            sfLastRow.CharacterFormat.Italic = false;
            sfLastRow.CharacterFormat.FontColor = Color.White;
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastRow.CellFormat.BackgroundColor = Color.Black;
            // First column: width-1 white line on the left, width-3 white line on the right facing
            // the body, and Nil for all inside lines. Top and bottom are not set by this format,
            // and the text matches the header's bold white.
            TableStyleFormat sfFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(sfFirstColumn);
            sfFirstColumn.CharacterFormat.Bold = true;
            sfFirstColumn.CharacterFormat.Italic = false;
            sfFirstColumn.CharacterFormat.FontColor = Color.White;
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            sfFirstColumn.CellFormat.BackgroundColor = Color.Black;
            // Last column: its width-3 line is on the left, facing the body, and top, right,
            // bottom and both inside directions are set to Nil. Unlike the first column, this
            // format draws no outer edge line at all.
            TableStyleFormat sfLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(sfLastColumn);
            sfLastColumn.CharacterFormat.Bold = true;
            sfLastColumn.CharacterFormat.Italic = false;
            sfLastColumn.CharacterFormat.FontColor = Color.White;
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastColumn.CellFormat.BackgroundColor = Color.Black;
            // Odd banded columns get a width-1 white outside frame, Nil inside lines and their own
            // fill. With ColumnBandSize 1, columns alternate between this fill and the table-wide
            // fill.
            TableStyleFormat sfBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(sfBandedColumns);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // Banded columns and banded rows use the same integer here, so a cell in both an odd
            // column and an odd row shows this fill whichever format wins.
            sfBandedColumns.CellFormat.BackgroundColor = new Color(-8355712);
            // Odd banded rows set width-1 single white lines on all six flags combined here,
            // including both inside directions, unlike the banded columns, which set their inside
            // lines to Nil.
            TableStyleFormat sfBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(sfBandedRows);
            sfBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfBandedRows.CellFormat.BackgroundColor = new Color(-8355712);
            // The TableStyle is returned as its base type Style. The method's only use of document
            // is to obtain the base style, and it does not put the returned style into
            // document.Styles.
            return ts;
        }
        #endregion
        #region MediumGrid3Accent1
        /// <summary>
        /// Same construction as MediumGrid3. The edge regions share one integer fill in place of
        /// Color.Black, and the table fill and the shared banded fill get their own integers. Each
        /// shared value is repeated as a literal in every place it appears, so changing it means
        /// editing every copy.
        /// </summary>
        private static Style MediumGrid3Accent1(DocumentCore document)
        {
            // Identical base setup to MediumGrid3: TableNormal base, single-spaced paragraphs with
            // no space after, and one-wide row and column bands.
            TableStyle ts = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1d,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Table-wide body fill for this variant; it differs from the banded fill, so banding
            // stays visible against it.
            ts.CellFormat.BackgroundColor = new Color(-2891794);
            TableStyleFormat sfFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(sfFirstRow);
            sfFirstRow.CharacterFormat.Bold = true;
            sfFirstRow.CharacterFormat.Italic = false;
            sfFirstRow.CharacterFormat.FontColor = Color.White;
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            // Header fill; the same integer recurs for the total row, first column and last
            // column, giving all four edge regions one colour.
            sfFirstRow.CellFormat.BackgroundColor = new Color(-11566659);
            TableStyleFormat sfLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(sfLastRow);
            sfLastRow.CharacterFormat.Bold = true;
            sfLastRow.CharacterFormat.Italic = false;
            sfLastRow.CharacterFormat.FontColor = Color.White;
            // Total-row borders keep the header pattern reversed: width-1 on the left, right,
            // bottom and between cells, width 3 on the top.
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastRow.CellFormat.BackgroundColor = new Color(-11566659);
            TableStyleFormat sfFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(sfFirstColumn);
            sfFirstColumn.CharacterFormat.Bold = true;
            sfFirstColumn.CharacterFormat.Italic = false;
            sfFirstColumn.CharacterFormat.FontColor = Color.White;
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // First-column fill uses the shared edge integer, so where the header and first column
            // meet, either format yields the same fill.
            sfFirstColumn.CellFormat.BackgroundColor = new Color(-11566659);
            TableStyleFormat sfLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(sfLastColumn);
            sfLastColumn.CharacterFormat.Bold = true;
            sfLastColumn.CharacterFormat.Italic = false;
            sfLastColumn.CharacterFormat.FontColor = Color.White;
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            // The last column takes the same edge fill, and its borders are Nil on every side
            // except the width-3 left line.
            sfLastColumn.CellFormat.BackgroundColor = new Color(-11566659);
            TableStyleFormat sfBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(sfBandedColumns);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // Banded-column fill; the banded rows use the identical integer.
            sfBandedColumns.CellFormat.BackgroundColor = new Color(-5783586);
            TableStyleFormat sfBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(sfBandedRows);
            sfBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            // Odd banded rows share the banded-column fill and, unlike banded columns, draw
            // width-1 white lines on their inside edges.
            sfBandedRows.CellFormat.BackgroundColor = new Color(-5783586);
            // Returns the new TableStyle as Style; each call builds a separate instance.
            return ts;
        }
        #endregion
        #region MediumGrid3Accent2
        /// <summary>
        /// Same construction as MediumGrid3 with a third set of colours: table fill, a shared edge
        /// fill for header, total row and outer columns, and a shared banded fill. Borders, padding
        /// and text settings match the other methods.
        /// </summary>
        private static Style MediumGrid3Accent2(DocumentCore document)
        {
            // The BaseStyle cast and nested initializers behave as in the other methods: a
            // non-TableStyle base throws InvalidCastException, and the format objects are filled
            // in place.
            TableStyle ts = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1d,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Body fill for cells outside every conditional format in this variant.
            ts.CellFormat.BackgroundColor = new Color(-1059886);
            TableStyleFormat sfFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(sfFirstRow);
            sfFirstRow.CharacterFormat.Bold = true;
            sfFirstRow.CharacterFormat.Italic = false;
            sfFirstRow.CharacterFormat.FontColor = Color.White;
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            // Edge fill, repeated for the total row, first column and last column.
            sfFirstRow.CellFormat.BackgroundColor = new Color(-4173747);
            TableStyleFormat sfLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(sfLastRow);
            sfLastRow.CharacterFormat.Bold = true;
            sfLastRow.CharacterFormat.Italic = false;
            sfLastRow.CharacterFormat.FontColor = Color.White;
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastRow.CellFormat.BackgroundColor = new Color(-4173747);
            TableStyleFormat sfFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(sfFirstColumn);
            sfFirstColumn.CharacterFormat.Bold = true;
            sfFirstColumn.CharacterFormat.Italic = false;
            sfFirstColumn.CharacterFormat.FontColor = Color.White;
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            sfFirstColumn.CellFormat.BackgroundColor = new Color(-4173747);
            TableStyleFormat sfLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(sfLastColumn);
            sfLastColumn.CharacterFormat.Bold = true;
            sfLastColumn.CharacterFormat.Italic = false;
            sfLastColumn.CharacterFormat.FontColor = Color.White;
            // Last column: width-3 line on the left and Nil elsewhere, matching the other
            // variants.
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastColumn.CellFormat.BackgroundColor = new Color(-4173747);
            TableStyleFormat sfBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(sfBandedColumns);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // Banded fill, repeated for odd banded rows, so odd columns and odd rows look alike.
            sfBandedColumns.CellFormat.BackgroundColor = new Color(-2119770);
            TableStyleFormat sfBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(sfBandedRows);
            sfBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfBandedRows.CellFormat.BackgroundColor = new Color(-2119770);
            // Returns the style as Style; document is read only to fetch the base style.
            return ts;
        }
        #endregion
        #region MediumGrid3Accent3
        /// <summary>
        /// Same construction as MediumGrid3 with a fourth colour set: one integer for the table
        /// fill, one for all four edge regions and one shared by both banded regions.
        /// </summary>
        private static Style MediumGrid3Accent3(DocumentCore document)
        {
            TableStyle ts = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1d,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Body fill for this variant; it applies wherever no conditional format overrides it.
            ts.CellFormat.BackgroundColor = new Color(-1642795);
            TableStyleFormat sfFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(sfFirstRow);
            sfFirstRow.CharacterFormat.Bold = true;
            sfFirstRow.CharacterFormat.Italic = false;
            sfFirstRow.CharacterFormat.FontColor = Color.White;
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            // Edge fill, reused for the total row, first column and last column.
            sfFirstRow.CellFormat.BackgroundColor = new Color(-6571175);
            TableStyleFormat sfLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(sfLastRow);
            sfLastRow.CharacterFormat.Bold = true;
            sfLastRow.CharacterFormat.Italic = false;
            sfLastRow.CharacterFormat.FontColor = Color.White;
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastRow.CellFormat.BackgroundColor = new Color(-6571175);
            TableStyleFormat sfFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(sfFirstColumn);
            sfFirstColumn.CharacterFormat.Bold = true;
            sfFirstColumn.CharacterFormat.Italic = false;
            sfFirstColumn.CharacterFormat.FontColor = Color.White;
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            // The width-3 right border on the first column separates it from the body, as in every
            // variant.
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            sfFirstColumn.CellFormat.BackgroundColor = new Color(-6571175);
            TableStyleFormat sfLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(sfLastColumn);
            sfLastColumn.CharacterFormat.Bold = true;
            sfLastColumn.CharacterFormat.Italic = false;
            sfLastColumn.CharacterFormat.FontColor = Color.White;
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastColumn.CellFormat.BackgroundColor = new Color(-6571175);
            TableStyleFormat sfBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(sfBandedColumns);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // Banded fill, repeated for odd banded rows.
            sfBandedColumns.CellFormat.BackgroundColor = new Color(-3285588);
            TableStyleFormat sfBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(sfBandedRows);
            sfBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfBandedRows.CellFormat.BackgroundColor = new Color(-3285588);
            // Returns the new style; nothing here registers it with the document.
            return ts;
        }
        #endregion
        #region MediumGrid3Accent4
        /// <summary>
        /// Same construction as MediumGrid3 with a fifth colour set, differing from the other
        /// methods only in the table, edge and banded fill integers.
        /// </summary>
        private static Style MediumGrid3Accent4(DocumentCore document)
        {
            TableStyle ts = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0d,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1d,
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                }
            };
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            ts.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
            ts.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
            // Body fill for cells outside every conditional format in this variant.
            ts.CellFormat.BackgroundColor = new Color(-2107160);
            TableStyleFormat sfFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            ts.ConditionalFormats.AddOrReplace(sfFirstRow);
            sfFirstRow.CharacterFormat.Bold = true;
            sfFirstRow.CharacterFormat.Italic = false;
            sfFirstRow.CharacterFormat.FontColor = Color.White;
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
            sfFirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            // Edge fill, repeated for the total row, first column and last column.
            sfFirstRow.CellFormat.BackgroundColor = new Color(-8362846);
            TableStyleFormat sfLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            ts.ConditionalFormats.AddOrReplace(sfLastRow);
            sfLastRow.CharacterFormat.Bold = true;
            sfLastRow.CharacterFormat.Italic = false;
            sfLastRow.CharacterFormat.FontColor = Color.White;
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
            sfLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastRow.CellFormat.BackgroundColor = new Color(-8362846);
            TableStyleFormat sfFirstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            ts.ConditionalFormats.AddOrReplace(sfFirstColumn);
            sfFirstColumn.CharacterFormat.Bold = true;
            sfFirstColumn.CharacterFormat.Italic = false;
            sfFirstColumn.CharacterFormat.FontColor = Color.White;
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
            sfFirstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            sfFirstColumn.CellFormat.BackgroundColor = new Color(-8362846);
            TableStyleFormat sfLastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            ts.ConditionalFormats.AddOrReplace(sfLastColumn);
            sfLastColumn.CharacterFormat.Bold = true;
            sfLastColumn.CharacterFormat.Italic = false;
            sfLastColumn.CharacterFormat.FontColor = Color.White;
            // Last column: width-3 line on the left and Nil on every other side.
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
            sfLastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            sfLastColumn.CellFormat.BackgroundColor = new Color(-8362846);
            TableStyleFormat sfBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            ts.ConditionalFormats.AddOrReplace(sfBandedColumns);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
            sfBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);
            // Banded fill, repeated for odd banded rows.
            sfBandedColumns.CellFormat.BackgroundColor = new Color(-4214320);
            TableStyleFormat sfBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            ts.ConditionalFormats.AddOrReplace(sfBandedRows);
            // Odd banded rows draw width-1 white lines on all sides and both inside directions, as
            // in every variant.
            sfBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
            sfBandedRows.CellFormat.BackgroundColor = new Color(-4214320);
            // Returns the TableStyle as Style; a separate instance is built on each call.
            return ts;
        }
        #endregion
    }
}
