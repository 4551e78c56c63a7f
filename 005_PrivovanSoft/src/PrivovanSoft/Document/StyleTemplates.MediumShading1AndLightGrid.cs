/*
 * Builds nine predefined table styles for a DocumentCore: three "Medium Shading 1" accent variants
 * and six "Light Grid" variants. Each method reads only the TableNormal style from doc.Styles,
 * uses it as the base, and creates a fresh TableStyle on every call. It sets whole-table defaults
 * in an object initializer, then attaches conditional formats for the first and last row, first
 * and last column, and odd-banded columns and rows. It returns the style to the caller. The
 * methods share no fields or other state and can be called in any order.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document;
using System.Drawing;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region h4_Illustration4

        /// <summary>
        /// MediumShading1Accent4
        /// </summary>
        static Style h4_Illustration4(DocumentCore doc)
        {
            // Nested initializers such as CharacterFormat = { ... } do not create new objects;
            // they set properties on the objects the TableStyle getters return, so a null from any
            // getter would throw here. The cast throws InvalidCastException if the TableNormal
            // entry is not a TableStyle. The Padding values 5.4, 0, 5.4, 0 and the band sizes of 1
            // are the same in all nine methods. The whole-table cell background (242, 239, 246) is
            // the lightest of this style's three tints.
            TableStyle s = new TableStyle("Medium Shading 1 Accent 4")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(242, 239, 246) }
            };


            // Each local holds the conditional format being configured. Each block first assigns a
            // new TableStyleFormat, so no settings carry over from one condition to the next.
            TableStyleFormat rowFormat;
            TableStyleFormat columnFormat;
            TableStyleFormat format;

            // The header row uses bold white text on the accent fill. The white bottom border of
            // width 1.5 separates it from the body rows.
            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            // The format is registered first and then configured through the same local reference.
            // Every later setting in this block depends on the registered instance being the
            // object referenced by format.
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.White;
            // This call passes four arguments, while the banded-column call further down passes a
            // fifth argument of 0.
            format.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            format.CellFormat.BackgroundColor = new Color(126, 156, 64);

            // The total row mirrors the header: bold text in the accent colour on a white fill,
            // with a black top border instead of a bottom one.
            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // This RGB value matches the header background set above. Changing the accent colour
            // of this style means editing both places.
            format.CharacterFormat.FontColor = new Color(126, 156, 64);
            // Only the top edge gets a border here. The other edges keep whatever the base style
            // and other conditional formats supply.
            format.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            format.CellFormat.BackgroundColor = Color.White;

            // The first and last columns differ from body cells only by bold text. They set no
            // colour or border, so their shading comes from the whole-table or banded formats.
            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;

            // Banded columns clear all six border kinds by passing BorderStyle.Nil, Color.Empty
            // and zero widths. They then apply the darkest tint (223, 216, 232), which is darker
            // than the banded-row tint (229, 223, 236) and the base tint (242, 239, 246).
            columnFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(columnFormat);
            // All six flags are combined with bitwise OR, so a single call covers every outer and
            // inside edge at once.
            columnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            columnFormat.CellFormat.BackgroundColor = new Color(223, 216, 232);

            // Only odd bands get a format. Even rows fall back to the whole-table background,
            // which produces the alternating shading.
            rowFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(rowFormat);
            rowFormat.CellFormat.BackgroundColor = new Color(229, 223, 236);

            // The style goes back to the caller fully configured. This method does not add it to
            // doc.Styles itself.
            return s;
        }

        #endregion

        #region h5_Illustration5

        /// <summary>
        /// MediumShading1Accent5
        /// </summary>
        static Style h5_Illustration5(DocumentCore doc)
        {
            // Same construction as the Accent 4 variant, with only the colours changed. The base
            // tint is (237, 246, 249), the banded-row tint (218, 238, 243) and the banded-column
            // tint (210, 234, 241).
            TableStyle s = new TableStyle("Medium Shading 1 Accent 5")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(237, 246, 249) }
            };


            TableStyleFormat rowFormat;
            TableStyleFormat columnFormat;
            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            // The header fill (242, 115, 10) is reused as the total-row font colour below. Keep
            // the two values in step.
            format.CellFormat.BackgroundColor = new Color(242, 115, 10);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // Same RGB as the header fill above. The total row uses the accent as text colour on a
            // white background.
            format.CharacterFormat.FontColor = new Color(242, 115, 10);
            format.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            format.CellFormat.BackgroundColor = Color.White;

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;

            columnFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(columnFormat);
            // Borders are cleared for banded columns exactly as in the Accent 4 variant, including
            // the fifth argument of 0.
            columnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            columnFormat.CellFormat.BackgroundColor = new Color(210, 234, 241);

            rowFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(rowFormat);
            // The banded-row tint (218, 238, 243) sits between the base tint (237, 246, 249) and
            // the column tint (210, 234, 241) in each channel.
            rowFormat.CellFormat.BackgroundColor = new Color(218, 238, 243);

            return s;
        }

        #endregion

        #region h6_Illustration6

        /// <summary>
        /// MediumShading1Accent6
        /// </summary>
        static Style h6_Illustration6(DocumentCore doc)
        {
            // Same layout as the other Medium Shading 1 builders, with a warm base tint (254, 244,
            // 236) for body cells.
            TableStyle s = new TableStyle("Medium Shading 1 Accent 6")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                },
                CellFormat = { BackgroundColor = new Color(254, 244, 236) }
            };


            TableStyleFormat rowFormat;
            TableStyleFormat columnFormat;
            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5);
            // The accent (52, 141, 165) appears twice, as this header fill and as the total-row
            // font colour below.
            format.CellFormat.BackgroundColor = new Color(52, 141, 165);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = new Color(52, 141, 165);
            format.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
            format.CellFormat.BackgroundColor = Color.White;

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;

            columnFormat = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(columnFormat);
            // As in the other medium variants, banded columns remove every border before setting
            // their tint (253, 228, 208).
            columnFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
            columnFormat.CellFormat.BackgroundColor = new Color(253, 228, 208);

            rowFormat = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(rowFormat);
            // Odd banded rows get (253, 233, 217). Even rows show the base tint (254, 244, 236).
            rowFormat.CellFormat.BackgroundColor = new Color(253, 233, 217);

            return s;
        }

        #endregion

        #region h7_Illustration7

        /// <summary>
        /// LightGrid
        /// </summary>
        static Style h7_Illustration7(DocumentCore doc)
        {
            // The Light Grid builders set the whole-table cell background and inside-horizontal
            // border after the initializer rather than inside it. Both statements reach the same
            // properties of s as an initializer entry would.
            TableStyle s = new TableStyle("Light Grid")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            // A white horizontal rule of width 0.5 is drawn between rows across the whole table.
            // No other table-level border is set.
            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
            // Plain Light Grid uses greys. Body cells get (204, 204, 204), header and total rows
            // (153, 153, 153), banded cells (128, 128, 128), and first and last columns
            // Color.Black with white text.
            s.CellFormat.BackgroundColor = new Color(204, 204, 204);

            TableStyleFormat format;

            // In Light Grid the header is bold only. It keeps the base font colour (black) and
            // sets no border of its own.
            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CellFormat.BackgroundColor = new Color(153, 153, 153);

            // The total row uses the same fill as the header, so both ends of the table match.
            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // Black is set explicitly even though the base CharacterFormat is already black. The
            // total row stays black if the base colour is edited.
            format.CharacterFormat.FontColor = Color.Black;
            format.CellFormat.BackgroundColor = new Color(153, 153, 153);

            // The first and last columns are not bold. They use white text on the darkest fill,
            // with identical settings for both.
            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = Color.Black;

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = Color.Black;

            // Banded columns and banded rows share one tint here. A cell in both an odd column and
            // an odd row gets the same colour either way.
            format = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(128, 128, 128);

            // Unlike the medium variants, banded formats in Light Grid clear no borders, so the
            // inside horizontal rule stays visible.
            format = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(128, 128, 128);

            return s;
        }

        #endregion

        #region h8_Illustration8

        /// <summary>
        /// LightGridAccent1
        /// </summary>
        static Style h8_Illustration8(DocumentCore doc)
        {
            // Accent 1 version of Light Grid. The structure matches the grey variant and only the
            // RGB values differ.
            TableStyle s = new TableStyle("Light Grid Accent 1")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
            s.CellFormat.BackgroundColor = new Color(219, 229, 241);

            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // Header and total rows share (184, 204, 228). Edit both blocks together to keep them
            // matched.
            format.CellFormat.BackgroundColor = new Color(184, 204, 228);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.Black;
            format.CellFormat.BackgroundColor = new Color(184, 204, 228);

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            // The dark accent (54, 95, 145) with white text is repeated verbatim for the last
            // column below.
            format.CellFormat.BackgroundColor = new Color(54, 95, 145);

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = new Color(54, 95, 145);

            // The banding tint (167, 191, 222) is used for both odd columns and odd rows, and is
            // darker than the base (219, 229, 241).
            format = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(167, 191, 222);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(167, 191, 222);

            return s;
        }

        #endregion

        #region h9_Illustration7

        /// <summary>
        /// LightGridAccent2
        /// </summary>
        static Style h9_Illustration7(DocumentCore doc)
        {
            // Accent 2 version of Light Grid, with a base tint of (242, 219, 219) and otherwise
            // the same steps as the other Light Grid builders.
            TableStyle s = new TableStyle("Light Grid Accent 2")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
            s.CellFormat.BackgroundColor = new Color(242, 219, 219);

            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // The header fill (229, 184, 183) is duplicated in the total-row block.
            format.CellFormat.BackgroundColor = new Color(229, 184, 183);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.Black;
            format.CellFormat.BackgroundColor = new Color(229, 184, 183);

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            // Both edge columns use (148, 54, 52) with white text. The banding tint below is (223,
            // 167, 166).
            format.CellFormat.BackgroundColor = new Color(148, 54, 52);

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = new Color(148, 54, 52);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(223, 167, 166);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(223, 167, 166);

            return s;
        }

        #endregion

        #region h10_Illustration10

        /// <summary>
        /// LightGridAccent3
        /// </summary>
        static Style h10_Illustration10(DocumentCore doc)
        {
            // Accent 3 version of Light Grid. Body cells start at (234, 241, 221) and are
            // overridden by the conditional formats below.
            TableStyle s = new TableStyle("Light Grid Accent 3")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
            s.CellFormat.BackgroundColor = new Color(234, 241, 221);

            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // The header and total-row fill (214, 227, 188) is bold-only styling, with no border
            // change.
            format.CellFormat.BackgroundColor = new Color(214, 227, 188);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.Black;
            format.CellFormat.BackgroundColor = new Color(214, 227, 188);

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            // The edge columns use (118, 146, 60). Banded rows and columns both get (205, 221,
            // 172).
            format.CellFormat.BackgroundColor = new Color(118, 146, 60);

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = new Color(118, 146, 60);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(205, 221, 172);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(205, 221, 172);

            return s;
        }

        #endregion

        #region h11_Illustration11

        /// <summary>
        /// LightGridAccent4
        /// </summary>
        static Style h11_Illustration11(DocumentCore doc)
        {
            // Accent 4 version of Light Grid. Body cells use (229, 223, 236).
            TableStyle s = new TableStyle("Light Grid Accent 4")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
            s.CellFormat.BackgroundColor = new Color(229, 223, 236);

            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // Header and total rows share (204, 192, 217), a step darker than the base tint.
            format.CellFormat.BackgroundColor = new Color(204, 192, 217);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.Black;
            format.CellFormat.BackgroundColor = new Color(204, 192, 217);

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            // The edge columns use (95, 73, 122) with white text, and the banding tint is (191,
            // 177, 208).
            format.CellFormat.BackgroundColor = new Color(95, 73, 122);

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = new Color(95, 73, 122);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(191, 177, 208);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(191, 177, 208);

            return s;
        }

        #endregion

        #region h12_Illustration12

        /// <summary>
        /// LightGridAccent5
        /// </summary>
        static Style h12_Illustration12(DocumentCore doc)
        {
            // Accent 5 version of Light Grid. Body cells use (218, 238, 243).
            TableStyle s = new TableStyle("Light Grid Accent 5")
            {
                BaseStyle = (TableStyle)doc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0d, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1 },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };

            s.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5);
            s.CellFormat.BackgroundColor = new Color(218, 238, 243);

            TableStyleFormat format;

            format = new TableStyleFormat(TableStyleFormatType.FirstRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            // Header and total rows share (182, 221, 232).
            format.CellFormat.BackgroundColor = new Color(182, 221, 232);

            format = new TableStyleFormat(TableStyleFormatType.LastRow);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.Bold = true;
            format.CharacterFormat.FontColor = Color.Black;
            format.CellFormat.BackgroundColor = new Color(182, 221, 232);

            format = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            // The edge columns use (49, 132, 155) with white text, set identically for the first
            // and last column.
            format.CellFormat.BackgroundColor = new Color(49, 132, 155);

            format = new TableStyleFormat(TableStyleFormatType.LastColumn);
            s.ConditionalFormats.AddOrReplace(format);
            format.CharacterFormat.FontColor = Color.White;
            format.CellFormat.BackgroundColor = new Color(49, 132, 155);

            format = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(165, 213, 226);

            // Odd banded rows use the same tint (165, 213, 226) as odd banded columns above.
            format = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            s.ConditionalFormats.AddOrReplace(format);
            format.CellFormat.BackgroundColor = new Color(165, 213, 226);

            // Like the other builders, this returns a new, unregistered TableStyle on each call.
            return s;
        }

        #endregion
    }
}
