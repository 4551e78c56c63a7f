/*
 * Builds predefined table styles for a document. Each private static factory takes the
 * DocumentCore, creates a new TableStyle based on the document's TableNormal style, and sets
 * whole-table character, paragraph, border and padding defaults. It then attaches conditional
 * formats for the first and last rows, the first and last columns and the odd bands, and in the
 * shading variants two corner cells as well. The three shading methods draw an outside frame plus
 * single separating rules, keep the edge regions white and shade odd bands; the four grid methods
 * draw every border, shade all cells, bold the edge rows and columns and shade odd bands with a
 * second value. Variants within a group differ only in the colour values they pass, and nothing is
 * cached: every call constructs a new style.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
    {
        /// <summary>
        /// Shading style with an outer frame only. The colour value -8362846 is used for the frame
        /// and for the four separating rules below, five times in all, so changing it means editing
        /// all five together. The band shade -2107160 is written separately for rows and for
        /// columns.
        /// </summary>
        private static Style MediumShading1Accent4(DocumentCore document)
        {
            // GetOrAdd is called on the passed document, so the base style comes from that
            // document's own collection. The explicit cast throws InvalidCastException if that
            // entry is not a TableStyle. The constructor is given the TableGrid template type
            // while BaseStyle is TableNormal.
            var style = new TableStyle(StyleTemplateType.TableGrid)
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
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // Outside sets a single 1.0 line on the table's outer edges only. No inside horizontal
            // or vertical lines are set at table level here, so every rule inside the table comes
            // from the conditional formats below.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0);
            // Two sides get 5.4 and two get zero, so cells have padding along one axis only; which
            // axis depends on the parameter order of Padding.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            // Header row: font size 12 and a bottom rule of 3.0, three times the 1.0 frame width,
            // in the same colour value. Every other side is set to Nil and the background to
            // white.
            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Size = 12;
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 3.0);
            // These sides get an explicit Nil with Color.Empty rather than being left unset. That
            // can differ from leaving them unset when table-level and conditional borders are
            // combined.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty);
            firstRow.CellFormat.BackgroundColor = Color.White;

            // The total row mirrors the header: a 1.0 rule on its top edge instead of a 3.0 rule
            // on the bottom, Nil on the other sides and a white fill. Unlike the header it sets no
            // font size.
            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 1.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty);
            lastRow.CellFormat.BackgroundColor = Color.White;

            // The first and last column formats are mirror images. Each draws one 1.0 rule on the
            // side facing the table body (Right here, Left for the last column) and sets the outer
            // side, Top, Bottom and both inside kinds to Nil.
            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-8362846), 1.0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                       BorderStyle.Nil, Color.Empty);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-8362846), 1.0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                       BorderStyle.Nil, Color.Empty);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            // Odd column bands set Left, Right and both inside kinds to Nil but leave Top and
            // Bottom unset. No even-band format exists, so only odd bands receive a shade.
            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                            BorderStyle.Nil, Color.Empty);
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2107160);

            // Row bands are the transpose: Top, Bottom and the inside kinds become Nil while Left
            // and Right stay unset. The shade equals the column band's value, so where an odd row
            // meets an odd column the cell colour is the same whichever format wins.
            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                        BorderStyle.Nil, Color.Empty);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2107160);

            // The top-left corner sets only a white background and touches no borders.
            var nwCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(nwCell);
            nwCell.CellFormat.BackgroundColor = Color.White;

            // The bottom-left corner sets nothing but a Nil top border. Unlike the top-left corner
            // it sets no background.
            var swCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(swCell);
            swCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty);

            // The new style is returned without being added to document.Styles here; only the base
            // style went through GetOrAdd.
            return style;
        }

        /// <summary>
        /// Same structure as MediumShading1Accent4, with -11817786 for every border rule and
        /// -2954511 for both band shades. A structural change in one shading variant is not carried
        /// to the others unless each is edited.
        /// </summary>
        private static Style MediumShading1Accent5(DocumentCore document)
        {
            // Nested initializers such as CharacterFormat = { FontColor = ... } assign into
            // objects the new TableStyle already exposes rather than replacing them. Those
            // properties must therefore be non-null right after construction, or this statement
            // throws NullReferenceException.
            var style = new TableStyle(StyleTemplateType.TableGrid)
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
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // The frame and the four separating rules below all use this exact value.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // Only the header sets a font size; no other format in this style changes it.
            firstRow.CharacterFormat.Size = 12;
            // 3.0 against the 1.0 frame makes the rule under the header the heaviest line in the
            // table.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 3.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty);
            // White is set on the first row, last row and both edge columns alike, so every edge
            // region gets the same white fill in each shading variant.
            firstRow.CellFormat.BackgroundColor = Color.White;

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            // The total row's top rule stays at 1.0, the same width as the frame, not the header's
            // 3.0.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11817786), 1.0);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty);
            lastRow.CellFormat.BackgroundColor = Color.White;

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-11817786), 1.0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                       BorderStyle.Nil, Color.Empty);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-11817786), 1.0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                       BorderStyle.Nil, Color.Empty);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Top and Bottom are absent from this mask, so a band column's top and bottom edges
            // are not set by this format.
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                            BorderStyle.Nil, Color.Empty);
            // Same value as the row band shade set a few statements below.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2954511);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                         BorderStyle.Nil, Color.Empty);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2954511);

            // Only a background is set for this corner.
            var nwCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(nwCell);
            nwCell.CellFormat.BackgroundColor = Color.White;

            var swCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(swCell);
            // Only the top border is set to Nil for this corner; its other sides and its fill are
            // not set by this format.
            swCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty);

            // Returned unregistered, like the other factories in this file.
            return style;
        }

        /// <summary>
        /// Same structure as the other shading variants, with -551354 for border rules and -138032
        /// for both band shades.
        /// </summary>
        private static Style MediumShading1Accent6(DocumentCore document)
        {
            // The paragraph and table-format settings in this initializer are identical in all
            // seven methods. SpaceAfter 0 with a Multiple rule of 1 gives single-spaced cell
            // paragraphs with no gap after them. A band size of 1 makes each band one row or
            // column wide, so the OddBanded formats shade every other row and every other column.
            var style = new TableStyle(StyleTemplateType.TableGrid)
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
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // Frame colour; four later calls repeat this value.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Size = 12;
            // Header bottom rule at 3.0, three times the frame width.
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 3.0);
            firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty);
            firstRow.CellFormat.BackgroundColor = Color.White;

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-551354), 1.0);
            // Nil on the total row's Left, Right, Bottom and inside kinds leaves the single top
            // rule as its only border.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                    BorderStyle.Nil, Color.Empty);
            lastRow.CellFormat.BackgroundColor = Color.White;

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-551354), 1.0);
            firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                       BorderStyle.Nil, Color.Empty);
            firstColumn.CellFormat.BackgroundColor = Color.White;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            // The last column's rule faces inward on its Left side; its Right edge is among the
            // Nil sides set next.
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-551354), 1.0);
            lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                       BorderStyle.Nil, Color.Empty);
            lastColumn.CellFormat.BackgroundColor = Color.White;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                            BorderStyle.Nil, Color.Empty);
            // Column band shade; the row band below uses the same value.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-138032);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                         BorderStyle.Nil, Color.Empty);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-138032);

            var nwCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
            style.ConditionalFormats.AddOrReplace(nwCell);
            nwCell.CellFormat.BackgroundColor = Color.White;

            var swCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
            style.ConditionalFormats.AddOrReplace(swCell);
            // The bottom-left corner's top border is set to Nil; this corner format sets nothing
            // else.
            swCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty);

            // The style is returned; the caller decides what to do with it.
            return style;
        }

        /// <summary>
        /// Grid style. Unlike the shading styles it sets no font colour. It draws all six border
        /// kinds at table level in -12566464, fills every cell with -4144960 and gives odd bands
        /// -8355712. Edge rows and columns are marked by bold text, not by rules or white fill.
        /// </summary>
        private static Style MediumGrid1(DocumentCore document)
        {
            var style = new TableStyle(StyleTemplateType.TableGrid)
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // Left, Top, Right, Bottom plus both inside kinds covers every border kind used here.
            // Unlike Outside in the shading styles, this gives every cell grid lines from the
            // table level.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Single, new Color(-12566464), 1.0);
            // Same padding as every other style in this file.
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            // A cell-level default on the style itself, not a conditional format. The odd-band
            // formats below set a second value, giving two alternating shades.
            style.CellFormat.BackgroundColor = new Color(-4144960);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // Bold is the only change for the first row; it sets no border or background.
            firstRow.CharacterFormat.Bold = true;

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // The total row is the only format here that sets a border: a single top rule of 2.25
            // in the grid's colour, 2.25 times the 1.0 grid width.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-12566464), 2.25);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            // First and last columns, like the first row, change only boldness.
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Both band formats set only a background and no borders, so band cells take their
            // borders from the table level.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-8355712);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);

            // Nothing is registered here beyond the base style fetched through GetOrAdd.
            return style;
        }

        /// <summary>
        /// Same structure as MediumGrid1, with -8675123 for the grid and the total-row rule,
        /// -2891794 as the cell fill and -5783586 for odd bands.
        /// </summary>
        private static Style MediumGrid1Accent1(DocumentCore document)
        {
            var style = new TableStyle(StyleTemplateType.TableGrid)
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // The grid colour is repeated once more, on the total row's 2.25 top rule.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Single, new Color(-8675123), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            // The base cell fill; only odd bands change it.
            style.CellFormat.BackgroundColor = new Color(-2891794);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            // The bold edge rows and columns carry no border or fill of their own in any grid
            // variant.
            firstRow.CharacterFormat.Bold = true;

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // 2.25 against the 1.0 grid lines marks the total row off from the body.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8675123), 2.25);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Column and row bands share this value, so crossing odd bands show one shade.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-5783586);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);

            // A fresh style instance is returned on each call.
            return style;
        }

        /// <summary>
        /// Same structure as MediumGrid1, with -3179655 for the grid and the total-row rule,
        /// -1059886 as the cell fill and -2119770 for odd bands.
        /// </summary>
        private static Style MediumGrid1Accent2(DocumentCore document)
        {
            var style = new TableStyle(StyleTemplateType.TableGrid)
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // All six border kinds at 1.0 in the grid colour; only the total row's top edge
            // differs in width.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Single, new Color(-3179655), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            // Cell fill applied to every cell of the style before the conditional formats are
            // considered.
            style.CellFormat.BackgroundColor = new Color(-1059886);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // Same colour value as the grid above; only the width, 2.25, differs.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-3179655), 2.25);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Odd column bands; the row band below repeats the value.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-2119770);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-2119770);

            // Returned without being added to the document's style collection.
            return style;
        }

        /// <summary>
        /// Same structure as MediumGrid1, with -4993918 for the grid and the total-row rule,
        /// -1642795 as the cell fill and -3285588 for odd bands.
        /// </summary>
        private static Style MediumGrid1Accent3(DocumentCore document)
        {
            var style = new TableStyle(StyleTemplateType.TableGrid)
            {
                BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
                ParagraphFormat =
                {
                    SpaceAfter = 0.0,
                    LineSpacingRule = LineSpacingRule.Multiple,
                    LineSpacing = 1
                },
                TableFormat =
                {
                    RowBandSize = 1,
                    ColumnBandSize = 1,
                    IndentFromLeft = 0.0
                }
            };
            // Grid lines in the accent colour value, used again for the total row's rule.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
                                                  BorderStyle.Single, new Color(-4993918), 1.0);
            style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

            // Base fill; odd bands change it to -3285588.
            style.CellFormat.BackgroundColor = new Color(-1642795);

            var firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
            style.ConditionalFormats.AddOrReplace(firstRow);
            firstRow.CharacterFormat.Bold = true;

            var lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
            style.ConditionalFormats.AddOrReplace(lastRow);
            lastRow.CharacterFormat.Bold = true;
            // The only border set by a conditional format in this style.
            lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4993918), 2.25);

            var firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
            style.ConditionalFormats.AddOrReplace(firstColumn);
            firstColumn.CharacterFormat.Bold = true;

            var lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
            style.ConditionalFormats.AddOrReplace(lastColumn);
            lastColumn.CharacterFormat.Bold = true;

            var oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
            style.ConditionalFormats.AddOrReplace(oddBandedColumns);
            // Both band directions use the same shade, as in the other grid variants.
            oddBandedColumns.CellFormat.BackgroundColor = new Color(-3285588);

            var oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
            style.ConditionalFormats.AddOrReplace(oddBandedRows);
            oddBandedRows.CellFormat.BackgroundColor = new Color(-3285588);

            // End of the last factory; like the others it leaves registering the returned style to
            // its caller.
            return style;
        }
    }
}
