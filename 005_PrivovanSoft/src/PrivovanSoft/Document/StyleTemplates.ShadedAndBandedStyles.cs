/*
 * Builds seven predefined table styles, each a fresh TableStyle based on the document's
 * TableNormal style with conditional formats for the header row, total row, edge columns, corner
 * cells and alternating bands. Every builder follows the same order: create the style with its
 * base style and shared paragraph and table settings, set the outer top and bottom rules and
 * default cell padding, then create each conditional format, add it to ConditionalFormats and fill
 * in its character, paragraph and cell settings. The two shaded builders fill the header row and
 * edge columns with a solid color and draw 2.25-wide black rules, while the five banded builders
 * draw 1.0-wide colored rules, bold the edges and shade alternate bands. The builders share no
 * state; the document is touched only by the GetOrAdd call for TableNormal, and each finished
 * style is returned to the caller without being added to the document's style collection here.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Shaded variant whose header row, first column and last column share one solid fill, with
        /// white text on that fill and thick black rules above and below.
        /// </summary>
        private static Style CreateShadedStyleTeal(DocumentCore document) {
            // BaseStyle comes from GetOrAdd on the document's style collection, so the document
            // passed in must be able to supply TableNormal, and the cast throws
            // InvalidCastException if the returned Style is not a TableStyle. The nested
            // initializers such as ParagraphFormat = { ... } set properties on the objects the
            // getters return rather than assigning new objects. A RowBandSize and ColumnBandSize
            // of 1 make each band one row or one column wide, so the odd-band shading set below
            // alternates with every single row and column.
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // At table level only the outer Top and Bottom edges get a rule, 2.25 wide and single;
            // this style sets no left, right or inside borders at table level.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            // Default padding for every cell: the first and third arguments are 5.4 and the second
            // and fourth are 0, each passed as a double? because Padding takes nullable sides;
            // which physical side each slot means is defined by the Padding constructor.
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            // Header row format. It is created, handed to AddOrReplace and then configured; the
            // property writes that follow go to the same instance that was passed in.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            // The header repeats the zero spacing and single line spacing of the style itself, so
            // its paragraph layout stays the same even if the header text is formatted differently
            // from the body.
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
            // The header's top and bottom edges get the same 2.25 single black rule as the table's
            // outer edges, so the rule above the header lines up with the table border.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            // Nil with Color.Empty and zero width marks the side and inside edges of the header as
            // explicitly borderless, which differs from leaving them unset and letting inherited
            // borders show through.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // This fill value is reused for the first and last columns below, so a change here has
            // to be made in all three places to keep the edges matching the header.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-11817786);

            // Total row format: black text and the same paragraph spacing reset as the header, but
            // set apart from the body by a double rule rather than by a fill.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
            // The top edge of the last row gets a double rule 0.75 wide while the bottom keeps the
            // 2.25 single rule of the outer table edge.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0.0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // A white fill is set explicitly, so the last row carries its own background instead
            // of the odd-band shading that would otherwise reach it.
            tableStyleFormat2.CellFormat.BackgroundColor = Color.White;

            // First column format: bold white text on the same fill as the header row.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            // Only the bottom edge keeps a thick rule; Top is part of the Nil set, unlike the
            // header row, so the first column shows no rule above its cells.
            tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-11817786);

            // Last column format: bold white text on the header fill, like the first column.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            // Only the side and inside edges are set to Nil; Top and Bottom are left unset here,
            // so this column sets no top or bottom rule of its own.
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-11817786);

            // Odd column bands: with a band size of 1, this applies to every other column.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Column bands clear side and inside edges to Nil, while the row bands below set only
            // a fill and leave borders alone.
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // The same shading value is used for the odd row bands, so row and column bands carry
            // an identical background.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2565928);

            // Odd row bands: with a band size of 1, this applies to every other row.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2565928);

            // Corner cell where the header row meets the last column: it repeats the thick top and
            // bottom rules and the Nil side edges, and sets no fill or font of its own here.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat7 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // Corner cell where the header row meets the first column: white text and the same
            // thick top and bottom rules, but, unlike the header and first column, no Bold and no
            // fill are set on this format.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat8 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat8);
            tableStyleFormat8.CharacterFormat.FontColor = Color.White;
            tableStyleFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // The TableStyle is returned as a Style; it is not registered in document.Styles by
            // this method.
            return tableStyle;
        }
        /// <summary>
        /// Same construction as the teal builder, step by step; the only values that differ are the
        /// fill for the header row, first column and last column. A change to borders, padding or
        /// banding in one shaded builder has to be repeated in the other to keep the pair
        /// consistent.
        /// </summary>
        private static Style CreateShadedStyleOrange(DocumentCore document) {
            // Same base style, zero paragraph spacing, single line spacing and one-wide bands as
            // the teal variant.
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // Thick outer top and bottom rules, matching the rules drawn on the header and total
            // row below.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            // Header row: bold white text, paragraph spacing reset, thick top and bottom rules and
            // Nil side and inside edges.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
            tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
            tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Header fill for this variant; the same value is set again on the first and last
            // columns further down.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-551354);

            // Total row: black text on an explicit white fill, same as in the teal builder.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
            tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
            tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
            // Double 0.75 rule above the total row and a thick single rule below it, matching the
            // outer bottom edge.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0.0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat2.CellFormat.BackgroundColor = Color.White;

            // First column: thick bottom rule only, with Top included in the Nil set as in the
            // teal builder.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Second use of the header fill, so the first column matches the header row.
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-551354);

            // Last column: side and inside edges cleared, top and bottom left unset.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Third use of the header fill value; all three have to change together.
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-551354);

            // The band shading value is the same as in the teal builder, so only the header and
            // edge-column fill tells the two shaded styles apart.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2565928);

            // Row bands set only a fill and no borders, unlike the column bands just above.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2565928);

            // Top-right corner cell: rules and Nil edges only, with no fill or font set on this
            // format.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat7 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat7);
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // Top-left corner cell: white text and thick rules, but no Bold and no fill on this
            // format.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat8 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat8);
            tableStyleFormat8.CharacterFormat.FontColor = Color.White;
            tableStyleFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
            tableStyleFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            // Returned without being added to the document's styles.
            return tableStyle;
        }
        /// <summary>
        /// Banded pattern shared by all five banded builders: 1.0-wide single rules instead of
        /// 2.25, black body text, no solid header fill, a bold total row and bold edge columns, and
        /// shaded odd bands. The banded builders differ only in the rule color and the band shading
        /// value.
        /// </summary>
        private static Style CreateBandedStyleBlack(DocumentCore document) {
            // Unlike the shaded builders, the style itself sets FontColor to black, so body text
            // is black unless a conditional format sets another color, as the total row does.
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // Outer top and bottom rules in black at width 1.0; the same color and width are
            // repeated for the header, total row and last column rules below.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            // The header gets no fill, font color or bold here; it is set apart only by a rule
            // under it.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);
            // The header cells carry an explicit Nil on their top edge, the opposite of the
            // table-level top rule set above.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            // Total row: bold text in a color that is set separately from the rule color.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            // This font color value is the same in all five banded builders, so the total row text
            // keeps one color whichever rule color a variant uses.
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-14726787);
            // Rules above and below the total row, so it is boxed off from the body as well as
            // from the table end.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);

            // First column: bold only, with no borders or fill set.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            // Last column: bold like the first column, but it also draws top and bottom rules,
            // which the first column does not.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1.0, 0.0);

            // Odd column bands, one column wide, shaded with the band value of this variant.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Same value as the odd row bands, so both band directions share one shade.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-4144960);

            // Odd row bands, one row wide; only the fill is set, no borders.
            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-4144960);
            // Returned without being added to the document's styles.
            return tableStyle;
        }
        /// <summary>
        /// Same steps as the black banded builder; the rule color becomes -11566659 in place of
        /// Color.Black and the band shading becomes -2891794.
        /// </summary>
        private static Style CreateBandedStyleBlue(DocumentCore document) {
            // Black body text, zero spacing after paragraphs, single line spacing and one-wide
            // bands, as in every banded builder.
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // The rule color value appears four times in this method, on the table edges, the
            // header bottom, the total row and the last column, and all four have to change
            // together to keep the rules one color.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            // Second use of the rule color: the line under the header, with the header's top edge
            // cleared to Nil.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            // Total row font color shared with the other banded builders, independent of this
            // variant's rule color.
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-14726787);
            // Third use of the rule color, above and below the total row.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            // First column is bold only, as in every banded builder.
            tableStyleFormat3.CharacterFormat.Bold = true;

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            // Fourth use of the rule color, on the last column's top and bottom edges.
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Band shading for this variant; the same value is used for the row bands just below.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2891794);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2891794);
            // Returned without being added to the document's styles.
            return tableStyle;
        }
        /// <summary>
        /// Same steps as the black banded builder; the rule color is -4173747 and the band shading
        /// is -1059886.
        /// </summary>
        private static Style CreateBandedStyleRed(DocumentCore document) {
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // First of four uses of this variant's rule color: table edges, header bottom, total
            // row and last column.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            // Rule under the header, with the header's top edge cleared to Nil.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            // Same total row font color as the other banded builders.
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-14726787);
            // Rules above and below the total row in this variant's color.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            // Last column top and bottom rules in this variant's color.
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Band shading value for this variant, repeated for the row bands below.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1059886);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1059886);
            // Returned without being added to the document's styles.
            return tableStyle;
        }
        /// <summary>
        /// Same steps as the black banded builder; the rule color is -6571175 and the band shading
        /// is -1642795.
        /// </summary>
        private static Style CreateBandedStyleGreen(DocumentCore document) {
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // First of four uses of this variant's rule color: table edges, header bottom, total
            // row and last column.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            // Rule under the header, with the header's top edge cleared to Nil.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            // Same total row font color as the other banded builders.
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-14726787);
            // Rules above and below the total row in this variant's color.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            // Last column top and bottom rules in this variant's color.
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Band shading value for this variant, repeated for the row bands below.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1642795);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1642795);
            // Returned without being added to the document's styles.
            return tableStyle;
        }
        /// <summary>
        /// Same steps as the black banded builder; the rule color is -8362846 and the band shading
        /// is -2107160.
        /// </summary>
        private static Style CreateBandedStylePurple(DocumentCore document) {
            PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle(t.afc(945896917)) {
                BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
            };
            // First of four uses of this variant's rule color: table edges, header bottom, total
            // row and last column.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
            tableStyle.TableFormat.DefaultCellPadding = new Padding(new double?(5.4), new double?(0.0), new double?(5.4), new double?(0.0));

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            // Rule under the header, with the header's top edge cleared to Nil.
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            // Same total row font color as the other banded builders.
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-14726787);
            // Rules above and below the total row in this variant's color.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            // Last column top and bottom rules in this variant's color.
            tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Band shading value for this variant, repeated for the row bands below.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2107160);

            PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2107160);
            // Returned without being added to the document's styles.
            return tableStyle;
        }
    }
}
