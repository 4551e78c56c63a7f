/*
 * Builds table styles for a document, one factory per accent variant, each returning a new
 * TableStyle that derives from the document's TableNormal style. Every factory follows the same
 * sequence: set table-wide character, paragraph and table formatting, draw a single outside
 * border, then attach eight conditional formats for the header row, total row, first and last
 * columns, odd bands and two corner cells. The five factories are identical in structure and
 * differ only in two color values: one for every ruled line and one for the banded fill. Each call
 * constructs a fresh style and formats, and only the referenced base style is shared between
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Tables;
using Instances = System.Collections.Generic.Dictionary<System.Enum,
    System.Func<PrivovanSoft.Document.DocumentCore, PrivovanSoft.Document.Style>>;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        #region Medium

        /// <summary>
        /// Uses its first color value for the frame, the header's bottom rule, the total row's top
        /// rule and both edge-column rules, and its second value to fill odd row and column bands.
        /// The document is used only to look up the base style, so it must be non-null. The
        /// signature matches the Func&lt;DocumentCore, Style&gt; value type of the Instances alias.
        /// </summary>
        static Style MediumList2Accent2(DocumentCore document)
        {
            // The base style is fetched with GetOrAdd and cast to TableStyle, so a TableNormal
            // entry of any other Style type makes the cast throw InvalidCastException.
            // Initializers of the form CharacterFormat = { ... } set properties on the objects the
            // new style already holds rather than assigning new ones. SpaceAfter 0 with Multiple
            // spacing of 1.0 means no gap after each paragraph in a cell, and band sizes of 1 make
            // the banding change on every row and every column.
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 },
            };
            // Outside covers only the frame of the table; inside lines are not set by this call,
            // so they come from the base style or from the conditional formats below.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            // The first and third padding values are 5.4 and the second and fourth are 0; each
            // factory repeats this literal, so a change to cell padding has to be made in all
            // five.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Each conditional format is added to the style before its properties are set. This
            // only works if AddOrReplace keeps the same instance that is passed in, so that later
            // edits to firstRow still reach the style. The same holds for every format
            // below.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // Only the header row changes font size; the other formats leave Size alone, so all
            // other rows keep the size inherited from the base style.
            firstRow.CharacterFormat.Size = 12.0;
            // Weight 3.0 against the 1.0 of the frame makes the rule under the header three times
            // heavier, and it reuses the frame's color value so both lines match.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3.0, 0);
            // Nil marks these edges as explicitly having no border instead of leaving them unset.
            // The flags here share nothing with Bottom in the call above, so neither call
            // overwrites the other and their order could be swapped.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            // White is the fill shared by the header, the total row, both edge columns and the
            // top-left cell, while only the odd bands use the second color value.
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            // The total row gets a single rule on its Top edge at weight 1.0, lighter than the
            // header's 3.0, so the total is set off from the body more quietly than the header is.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            // As with the header, the Nil edges are exactly the ones not ruled in the previous
            // call, so the two calls together cover every edge flag used here.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // The first column's single rule sits on its Right edge, the side facing the body of
            // the table.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            // Mirror of the first column: the rule is on the Left edge, so both edge-column rules
            // face inward toward the body.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-4173747), 1.0, 0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Column bands clear Left, Right and both inside lines but leave Top and Bottom unset;
            // the row bands below do the reverse by clearing Top and Bottom and leaving Left and
            // Right unset.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            // The band fill is the second color value, and the row bands below use the same
            // literal, so the two must be edited together.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-1059886);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            // With RowBandSize 1 the bands alternate one row at a time; only odd bands get a
            // format here, and even bands have none, so they keep the base styling.
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-1059886);

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            // The top-left corner sets only a white fill and touches no border, so its edges come
            // from the other formats and the table border.
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            // The bottom-left corner clears only its Top edge, the same edge the total row rules
            // with a single line; it sets no fill of its own.
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0);

            // The declared return type is Style but the object is a TableStyle, so a caller that
            // needs TableFormat or ConditionalFormats must cast it back.
            return style;
        }

        /// <summary>
        /// Same layout as MediumList2Accent2, with -6571175 as the line color value and -1642795 as
        /// the band fill.
        /// </summary>
        static Style MediumList2Accent3(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 },
            };
            // The line color value appears in five places in each factory: the frame here and the
            // rules for header, total row, first column and last column, so changing it means
            // editing all five literals.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1.0, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            // Each conditional format is created with its type, attached, then given properties,
            // the order the comment in MediumList2Accent2 relies on.
            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Size = 12.0;
            // The header rule again uses weight 3.0 and the same line color as the frame.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 3.0, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-6571175), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-6571175), 1.0, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-6571175), 1.0, 0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            // Odd column bands and odd row bands share the fill value -1642795 in this variant.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-1642795);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-1642795);

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            // As in every variant, the top-left corner is white regardless of the accent values.
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0);

            // A new TableStyle named NewStyle is returned on each call; every factory uses that
            // same literal name.
            return style;
        }

        /// <summary>
        /// Same layout again, with -8362846 as the line color value and -2107160 as the band fill.
        /// </summary>
        static Style MediumList2Accent4(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 },
            };
            // Frame uses the line color value at weight 1.0, like every variant.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // Header text is size 12 here as in the other variants; the size is not tied to the
            // accent.
            firstRow.CharacterFormat.Size = 12.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 3.0, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-8362846), 1.0, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            // Last-column rule on the Left edge, matching the first column's Right-edge rule at
            // weight 1.0.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-8362846), 1.0, 0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            // Band fill value -2107160 is repeated for the row bands below.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2107160);

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            // Clearing the Top edge here is the only border change on the bottom-left corner in
            // this variant too.
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0);

            return style;
        }

        /// <summary>
        /// Same layout, with -11817786 as the line color value and -2954511 as the band fill.
        /// </summary>
        static Style MediumList2Accent5(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 },
            };
            // The frame and the four rules below all use -11817786 in this variant.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Size = 12.0;
            // Header bottom rule at weight 3.0; every other rule in the style is 1.0.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 3.0, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-11817786), 1.0, 0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            // Band fill -2954511 for odd columns, repeated for odd rows.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2954511);

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            // Bottom-left corner again clears only its Top edge and leaves the fill unset.
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0);

            return style;
        }

        /// <summary>
        /// Same layout, with -551354 as the line color value and -138032 as the band fill.
        /// </summary>
        static Style MediumList2Accent6(DocumentCore document)
        {
            TableStyle style = new TableStyle("NewStyle")
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                CharacterFormat = { FontColor = Color.Black },
                ParagraphFormat = { SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
                TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 },
            };
            // The frame and the header, total-row and edge-column rules all use -551354 here.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

            TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Size = 12.0;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 3.0, 0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-551354), 1.0, 0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastRow.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // First-column rule on the Right edge at weight 1.0, the other edges of that column
            // set to Nil.
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-551354), 1.0, 0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-551354), 1.0, 0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            // Band fill -138032 for odd columns; the row bands below use the same literal.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-138032);

            TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(topLeftCell);
            // White top-left fill, unchanged across all five variants.
            topLeftCell.CellFormat.BackgroundColor = Color.White;

            TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(bottomLeftCell);
            bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0);

            // Returns the newly built style; nothing in this factory stores it, so the caller
            // decides where it is kept.
            return style;
        }

        #endregion
    }
}
