/*
 * Builds a set of table styles for a document, one factory method per variant, each creating a new
 * TableStyle on every call. The variants share one layout: black text, no space after paragraphs,
 * single line spacing, banding of one row and one column, zero indent, fixed cell padding and
 * single white inside horizontal borders. Each variant then adds six conditional formats: first
 * row, last row, first column, last column, odd banded columns and odd banded rows. The variants
 * differ only in the integer color values they pass to Color. CreateStyle is the public entry
 * point: it finds the factory delegate registered for a template type, runs it against the
 * document, and gives the result the name mapped to that type.
 */
using System;
using System.Linq;

using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region Grid - Colorful
        /// <summary>
        /// Neutral variant of the grid layout. It is the only variant that uses Color.Black, rather
        /// than an integer color value, as the background of the first and last columns. It takes
        /// the document only to resolve the TableNormal base style. The style it returns has not
        /// been added to document.Styles here; any registration is left to the caller.
        /// </summary>
        private static Style ColorfulGrid(DocumentCore document)
        {
            // The name given to the constructor does not last when the style is built through
            // CreateStyle, which replaces it with the name for the template type. The cast on the
            // base style throws InvalidCastException if Styles.GetOrAdd returns a style for
            // TableNormal that is not a TableStyle. Calling GetOrAdd also means that building this
            // style can add TableNormal to the document's style collection.
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            // Only the inside horizontal borders are set, as single white lines, with 0.5 and 0 as
            // the last two arguments. No other border type is set here, so outer edges and inside
            // vertical lines keep whatever the base style gives them.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // This background is the table-wide fill. The conditional formats below set their own
            // backgrounds for the first and last rows, the first and last columns, and the odd
            // bands, so this fill shows only in cells that none of those formats sets.
            style.CellFormat.BackgroundColor = new Color(-3355444);

            // Each conditional format is created with its type and added to ConditionalFormats
            // before its properties are set. Each type is added once per style in this method, so
            // no format here is added twice.
            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            // The header row is bold. It sets no font color of its own, unlike the last row below.
            firstRowStyle.CharacterFormat.Bold = true;
            firstRowStyle.CellFormat.BackgroundColor = new Color(-6710887);

            // The last row repeats Color.Black even though the table-wide character format already
            // sets black. This keeps it explicit in the conditional format itself. The first row
            // shares this background value.
            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-6710887);

            // The first and last columns both use white text on the same background. In this
            // variant that background is Color.Black rather than an integer color.
            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            firstColumnStyle.CellFormat.BackgroundColor = Color.Black;

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = Color.Black;

            // With ColumnBandSize set to 1 in the table format, banding switches every single
            // column. This format colors the odd bands only, so the even bands fall back to the
            // table-wide fill.
            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-8355712);

            // Row banding works the same way through RowBandSize = 1. Rows and columns share one
            // band color in every variant.
            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-8355712);

            // The same instance is returned to CreateStyle, which renames it before passing it on.
            return style;
        }

        /// <summary>
        /// Same construction as ColorfulGrid, step for step. It differs only in the integer color
        /// values. Its first and last columns also use an integer color instead of Color.Black.
        /// </summary>
        private static Style ColorfulGridAccent1(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            // Borders, padding and the paragraph settings match every other variant, so a layout
            // change has to be repeated in all seven methods to keep them consistent.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // Table-wide fill for this variant. The first and last rows share one background
            // value, the first and last columns share another, and the two odd band formats share
            // a third.
            style.CellFormat.BackgroundColor = new Color(-2365967);

            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            firstRowStyle.CharacterFormat.Bold = true;
            firstRowStyle.CellFormat.BackgroundColor = new Color(-4666140);

            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-4666140);

            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            // First and last columns use the same integer color, with white text.
            firstColumnStyle.CellFormat.BackgroundColor = new Color(-13213807);

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = new Color(-13213807);

            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            // Band color for odd columns. The same value is repeated for odd rows below.
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-5783586);

            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-5783586);

            return style;
        }

        /// <summary>
        /// Structurally identical to ColorfulGridAccent1. Only the seven background integers
        /// change: the table fill, the first and last rows, the first and last columns, and the odd
        /// bands.
        /// </summary>
        private static Style ColorfulGridAccent2(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // Table-wide fill for this variant.
            style.CellFormat.BackgroundColor = new Color(-861221);

            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            firstRowStyle.CharacterFormat.Bold = true;
            // The first and last rows share this background value.
            firstRowStyle.CellFormat.BackgroundColor = new Color(-1722185);

            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-1722185);

            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            // White text on this background for both edge columns.
            firstColumnStyle.CellFormat.BackgroundColor = new Color(-7064012);

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = new Color(-7064012);

            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            // This value is shared by odd banded columns and odd banded rows.
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-2119770);

            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-2119770);

            return style;
        }

        /// <summary>
        /// Same layout and conditional formats as the previous variants. Only the color integers
        /// differ.
        /// </summary>
        private static Style ColorfulGridAccent3(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // Table-wide fill for this variant.
            style.CellFormat.BackgroundColor = new Color(-1379875);

            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            firstRowStyle.CharacterFormat.Bold = true;
            // The first and last rows use this value, with bold text.
            firstRowStyle.CellFormat.BackgroundColor = new Color(-2694212);

            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-2694212);

            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            // The first and last columns share this background.
            firstColumnStyle.CellFormat.BackgroundColor = new Color(-9006532);

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = new Color(-9006532);

            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            // Odd band color. The same value is used for columns and rows.
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-3285588);

            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-3285588);

            return style;
        }

        /// <summary>
        /// Same construction again, with this variant's own set of color integers.
        /// </summary>
        private static Style ColorfulGridAccent4(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // Table-wide fill for this variant.
            style.CellFormat.BackgroundColor = new Color(-1712148);

            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            firstRowStyle.CharacterFormat.Bold = true;
            // The background for the first and last rows.
            firstRowStyle.CellFormat.BackgroundColor = new Color(-3358503);

            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-3358503);

            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            // The first and last columns share this background, with white text.
            firstColumnStyle.CellFormat.BackgroundColor = new Color(-10532486);

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = new Color(-10532486);

            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            // Odd band color for both directions.
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-4214320);

            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-4214320);

            return style;
        }

        /// <summary>
        /// Same construction, with this variant's own color integers.
        /// </summary>
        private static Style ColorfulGridAccent5(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // Table-wide fill for this variant.
            style.CellFormat.BackgroundColor = new Color(-2429197);

            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            firstRowStyle.CharacterFormat.Bold = true;
            // The first and last rows share this value.
            firstRowStyle.CellFormat.BackgroundColor = new Color(-4792856);

            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-4792856);

            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            // Background for both edge columns, with white text.
            firstColumnStyle.CellFormat.BackgroundColor = new Color(-13532005);

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = new Color(-13532005);

            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            // Odd band color. The odd rows below repeat it.
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-5909022);

            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-5909022);

            return style;
        }

        /// <summary>
        /// Last variant in this set, built exactly like the others.
        /// </summary>
        private static Style ColorfulGridAccent6(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),

                CharacterFormat = { FontColor = Color.Black },

                ParagraphFormat =
                {
                    SpaceAfter = 0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1.0
                },

                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0,
                    DefaultCellPadding = new Padding(5.4, 0, 5.4, 0)
                }
            };
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.White, 0.5, 0);
            // Table-wide fill for this variant.
            style.CellFormat.BackgroundColor = new Color(-136743);

            TableStyleFormat firstRowStyle = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRowStyle);
            firstRowStyle.CharacterFormat.Bold = true;
            // The first and last rows share this background.
            firstRowStyle.CellFormat.BackgroundColor = new Color(-273228);

            TableStyleFormat lastRowStyle = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRowStyle);
            lastRowStyle.CharacterFormat.Bold = true;
            lastRowStyle.CharacterFormat.FontColor = Color.Black;
            lastRowStyle.CellFormat.BackgroundColor = new Color(-273228);

            TableStyleFormat firstColumnStyle = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumnStyle);
            firstColumnStyle.CharacterFormat.FontColor = Color.White;
            // The first and last columns share this background, with white text.
            firstColumnStyle.CellFormat.BackgroundColor = new Color(-1872886);

            TableStyleFormat lastColumnStyle = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumnStyle);
            lastColumnStyle.CharacterFormat.FontColor = Color.White;
            lastColumnStyle.CellFormat.BackgroundColor = new Color(-1872886);

            TableStyleFormat oddColumnsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddColumnsStyle);
            // Odd band color, repeated for the odd rows below.
            oddColumnsStyle.CellFormat.BackgroundColor = new Color(-275806);

            TableStyleFormat oddRowsStyle = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddRowsStyle);
            oddRowsStyle.CellFormat.BackgroundColor = new Color(-275806);

            return style;
        }
        #endregion

        /// <summary>
        /// Dispatches on the template type, not on the document. The same type always runs the same
        /// factory, and each call returns a new Style object. The result is not added to
        /// document.Styles here, although the factory may add TableNormal while resolving its base
        /// style.
        /// </summary>
        public static Style CreateStyle(StyleTemplateType templateType, DocumentCore document)
        {
            Template createDelegate;
            
            // _templates maps each supported template type to a factory delegate. The delegate
            // takes the document and returns a Style, as the call below shows.
            if(_templates.TryGetValue(templateType, out createDelegate))
            {
                // The factory runs only after the lookup succeeds, so an unsupported type never
                // touches the document's styles.
                Style style = createDelegate(document);
                // The name comes from Names for the same key, replacing the name set by the
                // factory's constructor. Every type in _templates therefore also needs an entry in
                // Names.
                style.Name = Names[templateType];
                return style;
            }
            else
            {
                // A template type with no registered factory ends in NotImplementedException
                // rather than a null return, so callers get either a named style or an exception.
                throw new NotImplementedException();
            }
        }
    }
}
