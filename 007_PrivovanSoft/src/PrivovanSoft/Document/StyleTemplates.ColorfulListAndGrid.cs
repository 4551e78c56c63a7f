/*
 * Builds nine table styles for a DocumentCore and returns each one as a Style: three list
 * variants, one plain grid and five grid accents. Every factory creates a new TableStyle based on
 * the document's TableNormal style and gives it the same black text, zero space after, line
 * spacing of 1.0 under the Multiple rule, band sizes of 1 and cell padding. It then adds six
 * conditional formats in a fixed order: first row, last row, first column, last column, odd banded
 * columns and odd banded rows. The list variants set their cell background inside the object
 * initializer and draw borders on the first and last rows. The grid variants add white inside
 * horizontal borders after the initializer and color the first and last columns instead. The calls
 * share no state; the only outside data each one reads is the document's style collection, through
 * GetOrAdd.
 */
using System;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Needs a non-null document, because reading document.Styles on null throws a
        /// NullReferenceException before anything is built. The result of GetOrAdd is cast to
        /// TableStyle, which throws an InvalidCastException if that entry is some other Style
        /// subtype. Each call returns a fresh TableStyle, and this method does not put it into any
        /// collection.
        /// </summary>
        private static Style CreateColorfulListAccent4(DocumentCore document)
        {
            // The nested initializers such as CharacterFormat = { ... } have no new, so C# assigns
            // into the objects that the TableStyle getters already return. Those members must
            // exist on a newly constructed style. The constructor argument is the same expression
            // in all nine factories.
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-856074)
                }
            };
            // Each conditional format follows the same order: construct it, pass it to
            // AddOrReplace, then write its properties on that same instance. All six formats added
            // here have different TableStyleFormatType values.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
            // Worked example: a header row gets bold white text and a single white bottom border
            // (arguments 1.5 and 0.0) on background Color(-8479680). The last row reuses -8479680
            // as its text color, so changing this accent means editing both places.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-8479680);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-8479680);
            // The last row mirrors the header: its border is on top instead of bottom, black
            // instead of white, and its background is Color.White.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
            tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
            // The first and last column formats only switch on bold; they set no color or border
            // here.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // All six border flags are passed together with BorderStyle.Nil, Color.Empty and zero
            // width and spacing. Odd banded columns therefore carry an explicit Nil value on every
            // outer edge and inside line instead of leaving the borders unset.
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2107160);
            // Odd banded rows only change the background. The value -1712148 is the same number
            // that CreateColorfulGridAccent4 uses as its base cell background.
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1712148);
            // The TableStyle is returned typed as Style, so a caller that needs ConditionalFormats
            // or TableFormat has to cast it back.
            return tableStyle;
        }

        /// <summary>
        /// Same layout and the same null and cast preconditions as CreateColorfulListAccent4. Only
        /// five color values change: base background -1181959, header background and last-row text
        /// -888054, banded columns -2954511, banded rows -2429197.
        /// </summary>
        private static Style CreateColorfulListAccent5(DocumentCore document)
        {
            // The base cell background goes into the initializer here, unlike the grid factories,
            // which set it after construction.
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-1181959)
                }
            };
            // The header row keeps white bold text and a white bottom border; only the background
            // value changes from the Accent4 version.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
            // This value also appears as the last row's font color; keep the two in step.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-888054);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-888054);
            // The black top border on the last row has width 1.5, the same width as the header's
            // white bottom border.
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
            tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
            // As in the other list styles, the first and last columns get bold text only.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Clearing every border kind on odd banded columns applies to all three list variants;
            // the grid factories do not do this.
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2954511);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            // The banded-row value -2429197 equals the base cell background used in
            // CreateColorfulGridAccent5.
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2429197);
            return tableStyle;
        }

        /// <summary>
        /// Third list variant with the same structure and preconditions. Its colors are base
        /// background -68372, header background and last-row text -13333083, banded columns -138032
        /// and banded rows -136743.
        /// </summary>
        private static Style CreateColorfulListAccent6(DocumentCore document)
        {
            // The padding arguments are 5.4, 0.0, 5.4, 0.0 in this and every other factory, so a
            // change to padding has to be made in all nine.
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                },
                CellFormat =
                {
                    BackgroundColor = new Color(-68372)
                }
            };
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CharacterFormat.FontColor = Color.White;
            tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
            // The header background value is repeated as the last row's text color a few lines
            // below.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-13333083);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = new Color(-13333083);
            tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
            tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.Bold = true;
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Odd banded columns again get explicit Nil borders with zero width before their
            // background is set.
            tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-138032);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            // Unlike the Accent4 and Accent5 list styles, this banded-row value matches no base
            // background in the grid factories.
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-136743);
            return tableStyle;
        }

        /// <summary>
        /// Neutral grid style; the grid accent factories below copy its structure with other color
        /// values. The initializer leaves CellFormat out, and the background is assigned after
        /// construction instead. Same null and cast preconditions as the list factories.
        /// </summary>
        private static Style CreateColorfulGrid(DocumentCore document)
        {
            // The initializer matches the list factories apart from the missing CellFormat block.
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                }
            };
            // Only InsideHorizontal is set, white, with width 0.5 against 1.5 on the list styles'
            // row borders. Outer edges and inside vertical lines get no value from this style.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0.0);
            // The base cell background is set after the initializer; the outcome is the same as
            // setting it inside, because both write to tableStyle.CellFormat.
            tableStyle.CellFormat.BackgroundColor = new Color(-3355444);
            // The header row is bold on -6710887 and keeps the style-level black text, because no
            // font color is set here.
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-6710887);
            // The last row uses the same -6710887 background as the header and sets black text
            // explicitly, which equals the style-level font color.
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.CellFormat.BackgroundColor = new Color(-6710887);
            // The first and last columns both get white text on Color.Black, with no bold and no
            // borders.
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            tableStyleFormat3.CellFormat.BackgroundColor = Color.Black;
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.BackgroundColor = Color.Black;
            // Banded columns and banded rows both use -8355712. A cell in both an odd banded row
            // and an odd banded column gets that value whichever format applies.
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-8355712);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-8355712);
            return tableStyle;
        }

        /// <summary>
        /// First grid accent, built the same way as CreateColorfulGrid. Its colors come in pairs:
        /// base -2365967, header and last row -4666140, first and last columns -13213807, and both
        /// banding formats -5783586.
        /// </summary>
        private static Style CreateColorfulGridAccent1(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                }
            };
            // Each grid accent sets the same white inside horizontal border of width 0.5 right
            // after the initializer.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0.0);
            tableStyle.CellFormat.BackgroundColor = new Color(-2365967);
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            // The header and last-row background share one value, so editing one without the other
            // breaks the match between top and bottom rows.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-4666140);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.CellFormat.BackgroundColor = new Color(-4666140);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            // The first and last columns share -13213807, each with white text.
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-13213807);
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-13213807);
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // One value serves both the column and row banding formats.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-5783586);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-5783586);
            return tableStyle;
        }

        /// <summary>
        /// Second grid accent. Its pairs: base -861221, header and last row -1722185, first and
        /// last columns -7064012, banding -2119770.
        /// </summary>
        private static Style CreateColorfulGridAccent2(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                }
            };
            // The border call and its arguments are identical across all six grid factories.
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0.0);
            tableStyle.CellFormat.BackgroundColor = new Color(-861221);
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            // The header row stays bold and relies on the style-level black text.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-1722185);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.CellFormat.BackgroundColor = new Color(-1722185);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            // White text over this column background, repeated for the last column.
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-7064012);
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-7064012);
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // The odd banded rows below use this same value.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2119770);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2119770);
            return tableStyle;
        }

        /// <summary>
        /// Third grid accent. Its pairs: base -1379875, header and last row -2694212, first and
        /// last columns -9006532, banding -3285588.
        /// </summary>
        private static Style CreateColorfulGridAccent3(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                }
            };
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0.0);
            // This base background is assigned after construction, as in every grid factory.
            tableStyle.CellFormat.BackgroundColor = new Color(-1379875);
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            // The last row repeats this background a few lines below.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-2694212);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.CellFormat.BackgroundColor = new Color(-2694212);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            // The first and last columns share this value.
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-9006532);
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-9006532);
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Both banding formats use -3285588.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-3285588);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-3285588);
            return tableStyle;
        }

        /// <summary>
        /// Fourth grid accent. Its pairs: base -1712148, header and last row -3358503, first and
        /// last columns -10532486, banding -4214320.
        /// </summary>
        private static Style CreateColorfulGridAccent4(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                }
            };
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0.0);
            // -1712148 is also the banded-row color in CreateColorfulListAccent4.
            tableStyle.CellFormat.BackgroundColor = new Color(-1712148);
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            // The header and last-row backgrounds match, as in the other grid accents.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-3358503);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.CellFormat.BackgroundColor = new Color(-3358503);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            // The first and last columns share -10532486, with white text.
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-10532486);
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-10532486);
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Both banding formats use -4214320.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-4214320);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-4214320);
            return tableStyle;
        }

        /// <summary>
        /// Fifth grid accent. Its pairs: base -2429197, header and last row -4792856, first and
        /// last columns -13532005, banding -5909022.
        /// </summary>
        private static Style CreateColorfulGridAccent5(DocumentCore document)
        {
            TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat =
                {
                    FontColor = Color.Black
                },
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0,
                    DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
                }
            };
            tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0.0);
            // -2429197 is also the banded-row color in CreateColorfulListAccent5.
            tableStyle.CellFormat.BackgroundColor = new Color(-2429197);
            TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
            tableStyleFormat.CharacterFormat.Bold = true;
            // The last row repeats this header background and adds explicit black bold text.
            tableStyleFormat.CellFormat.BackgroundColor = new Color(-4792856);
            TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat2);
            tableStyleFormat2.CharacterFormat.Bold = true;
            tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
            tableStyleFormat2.CellFormat.BackgroundColor = new Color(-4792856);
            TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat3);
            tableStyleFormat3.CharacterFormat.FontColor = Color.White;
            // The first and last columns share -13532005 with white text.
            tableStyleFormat3.CellFormat.BackgroundColor = new Color(-13532005);
            TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat4);
            tableStyleFormat4.CharacterFormat.FontColor = Color.White;
            tableStyleFormat4.CellFormat.BackgroundColor = new Color(-13532005);
            TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat5);
            // Both banding formats use -5909022, so the row and column stripes cannot be told
            // apart by color.
            tableStyleFormat5.CellFormat.BackgroundColor = new Color(-5909022);
            TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat6);
            tableStyleFormat6.CellFormat.BackgroundColor = new Color(-5909022);
            // As with every factory here, the style is returned as Style and is not stored.
            return tableStyle;
        }
    }
}
