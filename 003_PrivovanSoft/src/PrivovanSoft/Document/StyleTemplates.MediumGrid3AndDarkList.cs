/*
 * Builds preset table styles for a document, one static factory per look: two grid styles with
 * white rules over tinted cells, and four list styles with solid fills and white separator rules.
 * Every factory follows the same sequence. It fetches or creates the document's TableNormal style
 * as the base, then creates a TableStyle with tight paragraph spacing and banding in steps of one
 * row and one column. It then sets the table-wide fill and padding, and registers conditional
 * formats for the first and last rows, the first and last columns, and the odd banded rows and
 * columns. The factories share no state with each other, and every returned style carries the same
 * name, "NewStyle".
 */
using System;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Returns a grid style in which body cells share one light fill, while the header row,
        /// total row, edge columns and odd bands use stronger fills, all separated by white single
        /// rules. The document is used only to resolve the base style; a null document throws
        /// NullReferenceException on the first access to Styles.
        /// </summary>
        static Style MediumGrid3Accent5(DocumentCore document)
        {
            // Because the base style comes from GetOrAdd, calling this on a document without
            // TableNormal adds that style to the document as a side effect. The cast requires the
            // stored entry to be a TableStyle; any other Style type throws InvalidCastException
            // here. Band sizes of 1 make the banding alternate with every single row and column
            // rather than in groups.
            var style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };

            // Table-wide rules are white: width 1 for the outer frame and 0.75 for every inner
            // grid line, so the grid shows as thin gaps between tinted cells. The cell borders set
            // by the conditional formats below apply on their own edges.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            // All six factories use this same padding: 5.4 in the first and third positions and
            // zero in the other two.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Fill for body cells that no conditional format covers. The odd-band fill (165, 213,
            // 226) is lower in every channel (165 < 210, 213 < 234, 226 < 241), which gives the
            // alternating darker stripes.
            style.CellFormat.BackgroundColor = new Color(210, 234, 241);

            // Header row: bold white text on the strong fill. Italic is set to false explicitly
            // rather than left unset. The format is passed to AddOrReplace before its properties
            // are filled in.
            var first_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(first_row);
            first_row.CharacterFormat.Bold = true;
            first_row.CharacterFormat.Italic = false;
            first_row.CharacterFormat.FontColor = Color.White;
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // A heavier width-3 rule under the header separates it from the body. The inside
            // horizontal edge is Nil, so the header region draws no line between its own rows.
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            first_row.CellFormat.BackgroundColor = new Color(75, 172, 198);

            // The total row mirrors the header, with the same fill and bold white text, but its
            // width-3 rule moves from the bottom edge to the top so that it sits between the body
            // and the totals.
            var last_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(last_row);
            last_row.CharacterFormat.Bold = true;
            last_row.CharacterFormat.Italic = false;
            last_row.CharacterFormat.FontColor = Color.White;
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            last_row.CellFormat.BackgroundColor = new Color(75, 172, 198);

            // First column: width 1 on the left, a width-3 rule on the right separating it from
            // the body, and every inside edge set to Nil. The top and bottom edges are not set
            // here.
            var first_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(first_col);
            first_col.CharacterFormat.Bold = true;
            first_col.CharacterFormat.Italic = false;
            first_col.CharacterFormat.FontColor = Color.White;
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            first_col.CellFormat.BackgroundColor = new Color(75, 172, 198);

            // The last column keeps only its width-3 rule on the left edge. Every other edge is
            // Nil, so unlike the first column it draws no outer line on its right, top or bottom.
            var last_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(last_col);
            last_col.CharacterFormat.Bold = true;
            last_col.CharacterFormat.Italic = false;
            last_col.CharacterFormat.FontColor = Color.White;
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            last_col.CellFormat.BackgroundColor = new Color(75, 172, 198);

            // Odd banded columns get the darker band fill, a white width-1 frame around the band
            // and no lines inside it.
            var band1_vert = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(band1_vert);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            band1_vert.CellFormat.BackgroundColor = new Color(165, 213, 226);

            // Odd banded rows set all six edge kinds to width 1, so, unlike the column bands,
            // their inner vertical lines stay visible. Both band formats use the same fill, so a
            // cell where an odd row crosses an odd column shows that colour whichever band
            // applies.
            var band1_horz = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(band1_horz);
            band1_horz.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            band1_horz.CellFormat.BackgroundColor = new Color(165, 213, 226);

            return style;
        }
        /// <summary>
        /// Same structure as MediumGrid3Accent5, line for line; only the three fills differ: body
        /// (253, 228, 208), edge rows and columns (247, 150, 70), odd bands (251, 202, 162). Any
        /// change to borders, spacing or padding in one of the two grid factories has to be
        /// repeated in the other to keep them matching.
        /// </summary>
        static Style MediumGrid3Accent6(DocumentCore document)
        {
            // The base-style lookup and cast behave as in MediumGrid3Accent5: a missing
            // TableNormal is added to the document, and a non-table entry makes the cast throw.
            var style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0
                }
            };

            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);

            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // The band fill falls between this body fill and the header fill in every channel: 253
            // > 251 > 247 in red, 228 > 202 > 150 in green, and 208 > 162 > 70 in blue.
            style.CellFormat.BackgroundColor = new Color(253, 228, 208);

            var first_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(first_row);
            first_row.CharacterFormat.Bold = true;
            first_row.CharacterFormat.Italic = false;
            first_row.CharacterFormat.FontColor = Color.White;
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // As in the Accent5 grid, the width-3 bottom rule marks the end of the header, and Nil
            // clears the horizontal lines inside it.
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3);
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            first_row.CellFormat.BackgroundColor = new Color(247, 150, 70);

            var last_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(last_row);
            last_row.CharacterFormat.Bold = true;
            last_row.CharacterFormat.Italic = false;
            last_row.CharacterFormat.FontColor = Color.White;
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            // The total row's width-3 rule sits on its top edge, the mirror of the header's bottom
            // rule.
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0);
            last_row.CellFormat.BackgroundColor = new Color(247, 150, 70);

            var first_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(first_col);
            first_col.CharacterFormat.Bold = true;
            first_col.CharacterFormat.Italic = false;
            first_col.CharacterFormat.FontColor = Color.White;
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            first_col.CellFormat.BackgroundColor = new Color(247, 150, 70);

            var last_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(last_col);
            last_col.CharacterFormat.Bold = true;
            last_col.CharacterFormat.Italic = false;
            last_col.CharacterFormat.FontColor = Color.White;
            // The last column draws only its left width-3 rule; the Nil call clears the remaining
            // five edge kinds.
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            last_col.CellFormat.BackgroundColor = new Color(247, 150, 70);

            var band1_vert = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(band1_vert);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0);
            band1_vert.CellFormat.BackgroundColor = new Color(251, 202, 162);

            var band1_horz = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(band1_horz);
            // Odd banded rows keep every edge at width 1, while the odd banded columns above clear
            // their inside edges.
            band1_horz.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1);
            band1_horz.CellFormat.BackgroundColor = new Color(251, 202, 162);

            return style;
        }
        /// <summary>
        /// Returns a list style on an all-black fill with white text. Every conditional format here
        /// sets the background back to black, so the regions differ only in the white width-2.25
        /// rules and the bold header, not in colour. Unlike the grid factories, the padding and
        /// base fill are set inside the initializer, and no table-wide borders are set.
        /// </summary>
        static Style DarkList(DocumentCore document)
        {
            // The white font is set once on the style itself. None of the conditional formats in
            // this method sets a font colour, so every region keeps white text.
            var style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.White
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat =
                {
                    BackgroundColor = Color.Black,
                },
            };

            // Header: only this format sets Bold, so the total row stays at regular weight, unlike
            // in the grid styles.
            var first_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(first_row);
            first_row.CharacterFormat.Bold = true;
            // A single white rule under the header, with every other edge kind set to Nil.
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            first_row.CellFormat.BackgroundColor = Color.Black;

            var last_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(last_row);
            // The total row places its single rule on the top edge and clears the rest.
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            last_row.CellFormat.BackgroundColor = Color.Black;

            var first_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(first_col);
            // The first column keeps one rule on its right edge, separating it from the body.
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            first_col.CellFormat.BackgroundColor = Color.Black;

            var last_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(last_col);
            // The last column keeps one rule on its left edge, the mirror of the first column.
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            last_col.CellFormat.BackgroundColor = Color.Black;

            // Both band formats clear every edge kind and repeat the black fill, so odd rows and
            // columns look the same as the body in this variant.
            var band1_vert = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(band1_vert);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            band1_vert.CellFormat.BackgroundColor = Color.Black;

            var band1_horz = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(band1_horz);
            band1_horz.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            band1_horz.CellFormat.BackgroundColor = Color.Black;

            return style;
        }
        /// <summary>
        /// Same layout as DarkList with a coloured scheme: body (79, 129, 189), header black, total
        /// row (36, 63, 96), and edge columns and both band formats (54, 95, 145). The bands use a
        /// darker fill than the body, so odd rows and columns show as stripes, which the all-black
        /// DarkList cannot show.
        /// </summary>
        static Style DarkListAccent1(DocumentCore document)
        {
            // Only the CellFormat background differs from DarkList's initializer; white text,
            // spacing, banding and padding are identical.
            var style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.White
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(79, 129, 189),
                },
            };

            var first_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(first_row);
            first_row.CharacterFormat.Bold = true;
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The header stays black here, as in DarkList, whatever the body colour.
            first_row.CellFormat.BackgroundColor = Color.Black;

            var last_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(last_row);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The total row gets the darkest non-black fill in every channel: 36 < 54 < 79, 63 <
            // 95 < 129, and 96 < 145 < 189.
            last_row.CellFormat.BackgroundColor = new Color(36, 63, 96);

            var first_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(first_col);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The first column, the last column and both band formats share this middle fill.
            first_col.CellFormat.BackgroundColor = new Color(54, 95, 145);

            var last_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(last_col);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            last_col.CellFormat.BackgroundColor = new Color(54, 95, 145);

            var band1_vert = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(band1_vert);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The band formats clear all edges, as in DarkList, so the stripes come from the fill
            // alone.
            band1_vert.CellFormat.BackgroundColor = new Color(54, 95, 145);

            var band1_horz = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(band1_horz);
            band1_horz.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            band1_horz.CellFormat.BackgroundColor = new Color(54, 95, 145);

            return style;
        }
        /// <summary>
        /// Same as DarkListAccent1 with a red-dominant palette: body (192, 80, 77), header black,
        /// total row (98, 36, 35), and edge columns and bands (148, 54, 52). The ordering holds
        /// again in every channel (98 &lt; 148 &lt; 192, 36 &lt; 54 &lt; 80, 35 &lt; 52 &lt; 77),
        /// so the total row is darkest and the bands sit between it and the body.
        /// </summary>
        static Style DarkListAccent2(DocumentCore document)
        {
            // This initializer matches DarkListAccent1's except for the body BackgroundColor.
            var style = new Tables.TableStyle("NewStyle")
            {
                BaseStyle = (Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.White
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(192, 80, 77),
                },
            };

            var first_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(first_row);
            first_row.CharacterFormat.Bold = true;
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
            first_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // Black header, independent of the body colour, as in the other list factories.
            first_row.CellFormat.BackgroundColor = Color.Black;

            var last_row = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(last_row);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
            last_row.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The darkest coloured fill marks the total row below its width-2.25 top rule.
            last_row.CellFormat.BackgroundColor = new Color(98, 36, 35);

            var first_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(first_col);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
            first_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The edge columns use the middle fill, matching the bands below.
            first_col.CellFormat.BackgroundColor = new Color(148, 54, 52);

            var last_col = new Tables.TableStyleFormat(Tables.TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(last_col);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
            last_col.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            last_col.CellFormat.BackgroundColor = new Color(148, 54, 52);

            var band1_vert = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(band1_vert);
            band1_vert.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            // The band formats repeat the middle fill and clear every edge kind, so alternation
            // shows only as colour.
            band1_vert.CellFormat.BackgroundColor = new Color(148, 54, 52);

            var band1_horz = new Tables.TableStyleFormat(Tables.TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(band1_horz);
            band1_horz.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0);
            band1_horz.CellFormat.BackgroundColor = new Color(148, 54, 52);

            return style;
        }
    }
}
