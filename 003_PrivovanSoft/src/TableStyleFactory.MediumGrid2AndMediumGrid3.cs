/*
 * Builds four table styles for a document; each method creates a new TableStyle based on the
 * document's TableNormal style and returns it. Every method follows the same order: whole-table
 * character, paragraph and table settings first, then table borders, padding and cell background,
 * then one conditional format per table region. Each region's format is passed to
 * style.ConditionalFormats.Z before its font, borders and background are set. The first three
 * methods differ only in their color values. The fourth uses white borders with Color.Black edge
 * regions and white text, and defines no top-left cell format. The methods use no fields, so they
 * share no state.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
 /// <summary>
 /// Builds the first of the three same-shaped styles; CreateAlternateTableStyle and
 /// CreateWarmTableStyle3 repeat this exact sequence with other colors, so a structural change here
 /// usually has to be made in all three.
 /// </summary>
 private static Style CreateDefaultTableStyle2(DocumentCore document)
 {
  // The style name comes from StringTable.Z rather than a literal; the same key appears in all
  // four methods.
  TableStyle style = new TableStyle(StringTable.Z(-1806926035));

  // The explicit cast throws InvalidCastException if GetOrAdd returns a Style that is not a
  // TableStyle, so the TableNormal entry must be a table style.
  style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
  style.CharacterFormat.FontColor = Color.Black;
  // Zero space after plus a Multiple rule with LineSpacing 1 gives single-spaced cell paragraphs
  // with no gap between them.
  style.ParagraphFormat.SpaceAfter = 0;
  style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
  style.ParagraphFormat.LineSpacing = 1;
  // A band size of 1 makes each row band and column band one line wide, so the OddBandedRows and
  // OddBandedColumns formats below shade every other row or column rather than pairs.
  style.TableFormat.RowBandSize = 1;
  style.TableFormat.ColumnBandSize = 1;
  style.TableFormat.IndentFromLeft = 0;

  // All six sides are listed, so the table starts with a full single-line grid of width 1 in one
  // color; the region formats below then replace parts of this grid.
  style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 1, 0);
  style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
  // This background applies to every cell that no conditional format below overrides.
  style.CellFormat.BackgroundColor = new Color(-2107160);

  // Conditional formats.

  TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
  // The format is handed over before its properties are filled in; the assignments that follow
  // change the object held in firstRow.
  style.ConditionalFormats.Z(firstRow);
  firstRow.CharacterFormat.Bold = true;
  firstRow.CharacterFormat.FontColor = Color.Black;
  // The first row changes only the shade, bold text and font color; it sets no borders, so it
  // keeps the table-level grid.
  firstRow.CellFormat.BackgroundColor = new Color(-856074);

  TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
  style.ConditionalFormats.Z(lastRow);
  lastRow.CharacterFormat.Bold = true;
  lastRow.CharacterFormat.FontColor = Color.Black;
  // The last row gets a heavier top line of width 1.5 in Color.Black, separating it from the body
  // rows above.
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
  // This mask leaves out Top on purpose. Adding Top here would set it to Nil and erase the 1.5
  // line set just above, because the later call wins for any side both calls share.
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right, BorderStyle.Nil, Color.Empty, 0, 0);
  // The last row drops the table shading in favor of Color.White, matching the first column and
  // the top-left cell.
  lastRow.CellFormat.BackgroundColor = Color.White;

  TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
  style.ConditionalFormats.Z(firstColumn);
  firstColumn.CharacterFormat.Bold = true;
  firstColumn.CharacterFormat.FontColor = Color.Black;
  // All six sides are set to BorderStyle.Nil with Color.Empty and width 0, so the first column
  // carries none of the table-level grid color.
  firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
  firstColumn.CellFormat.BackgroundColor = Color.White;

  TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
  style.ConditionalFormats.Z(lastColumn);
  // Bold is set to false explicitly here, unlike the other edge regions, so the last column stays
  // non-bold even where it meets the bold first or last row.
  lastColumn.CharacterFormat.Bold = false;
  lastColumn.CharacterFormat.FontColor = Color.Black;
  lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
  // Only the last column gets its own shade; its borders match the first column's Nil settings.
  lastColumn.CellFormat.BackgroundColor = new Color(-1712148);

  TableStyleFormat bandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
  style.ConditionalFormats.Z(bandedColumns);
  // Banded columns change only the background, which here is the same value the banded rows use
  // below.
  bandedColumns.CellFormat.BackgroundColor = new Color(-4214320);

  TableStyleFormat bandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
  style.ConditionalFormats.Z(bandedRows);
  // Banded rows draw inside lines at width 0.75 in the table border color, thinner than the width
  // 1 table grid.
  bandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-8362846), 0.75, 0);
  bandedRows.CellFormat.BackgroundColor = new Color(-4214320);

  // TopLeftCell covers the single cell where the first row and first column meet; it is set to
  // Color.White here, while the first row has its own shade.
  TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
  style.ConditionalFormats.Z(topLeftCell);
  topLeftCell.CellFormat.BackgroundColor = Color.White;

  return style;
 }

 /// <summary>
 /// Same structure as CreateDefaultTableStyle2 step for step; only the color values for borders,
 /// shading and bands differ.
 /// </summary>
 private static Style CreateAlternateTableStyle(DocumentCore document)
 {
  TableStyle style = new TableStyle(StringTable.Z(-1806926035));

  style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
  style.CharacterFormat.FontColor = Color.Black;
  style.ParagraphFormat.SpaceAfter = 0;
  style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
  style.ParagraphFormat.LineSpacing = 1;
  style.TableFormat.RowBandSize = 1;
  style.TableFormat.ColumnBandSize = 1;
  style.TableFormat.IndentFromLeft = 0;

  // Border color for this variant; the same value is reused for the banded-row inside lines
  // further down, so both should change together.
  style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11817786), 1, 0);
  style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
  style.CellFormat.BackgroundColor = new Color(-2954511);

  // Conditional formats.

  TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
  style.ConditionalFormats.Z(firstRow);
  firstRow.CharacterFormat.Bold = true;
  firstRow.CharacterFormat.FontColor = Color.Black;
  firstRow.CellFormat.BackgroundColor = new Color(-1181959);

  TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
  style.ConditionalFormats.Z(lastRow);
  lastRow.CharacterFormat.Bold = true;
  lastRow.CharacterFormat.FontColor = Color.Black;
  // As in the first style, Top is set separately at width 1.5 before the Nil call, whose mask
  // excludes Top.
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right, BorderStyle.Nil, Color.Empty, 0, 0);
  lastRow.CellFormat.BackgroundColor = Color.White;

  TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
  style.ConditionalFormats.Z(firstColumn);
  firstColumn.CharacterFormat.Bold = true;
  firstColumn.CharacterFormat.FontColor = Color.Black;
  firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
  firstColumn.CellFormat.BackgroundColor = Color.White;

  TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
  style.ConditionalFormats.Z(lastColumn);
  // Bold is forced off for the last column, matching the other two same-shaped styles.
  lastColumn.CharacterFormat.Bold = false;
  lastColumn.CharacterFormat.FontColor = Color.Black;
  lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
  lastColumn.CellFormat.BackgroundColor = new Color(-2429197);

  TableStyleFormat bandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
  style.ConditionalFormats.Z(bandedColumns);
  bandedColumns.CellFormat.BackgroundColor = new Color(-5909022);

  TableStyleFormat bandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
  style.ConditionalFormats.Z(bandedRows);
  // Same color as the table border set above, at the thinner 0.75 width.
  bandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11817786), 0.75, 0);
  bandedRows.CellFormat.BackgroundColor = new Color(-5909022);

  TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
  style.ConditionalFormats.Z(topLeftCell);
  topLeftCell.CellFormat.BackgroundColor = Color.White;

  return style;
 }

 /// <summary>
 /// Third copy of the same sequence, again differing only in colors; the border color is reused for
 /// the banded-row inside lines.
 /// </summary>
 private static Style CreateWarmTableStyle3(DocumentCore document)
 {
  TableStyle style = new TableStyle(StringTable.Z(-1806926035));

  style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
  style.CharacterFormat.FontColor = Color.Black;
  style.ParagraphFormat.SpaceAfter = 0;
  style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
  style.ParagraphFormat.LineSpacing = 1;
  style.TableFormat.RowBandSize = 1;
  style.TableFormat.ColumnBandSize = 1;
  style.TableFormat.IndentFromLeft = 0;

  style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Single, new Color(-551354), 1, 0);
  style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
  style.CellFormat.BackgroundColor = new Color(-138032);

  // Conditional formats.

  TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
  style.ConditionalFormats.Z(firstRow);
  firstRow.CharacterFormat.Bold = true;
  firstRow.CharacterFormat.FontColor = Color.Black;
  firstRow.CellFormat.BackgroundColor = new Color(-68372);

  TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
  style.ConditionalFormats.Z(lastRow);
  lastRow.CharacterFormat.Bold = true;
  lastRow.CharacterFormat.FontColor = Color.Black;
  // Heavier top line for the last row; the Nil call that follows excludes Top so this setting
  // survives.
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right, BorderStyle.Nil, Color.Empty, 0, 0);
  lastRow.CellFormat.BackgroundColor = Color.White;

  TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
  style.ConditionalFormats.Z(firstColumn);
  firstColumn.CharacterFormat.Bold = true;
  firstColumn.CharacterFormat.FontColor = Color.Black;
  firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
  firstColumn.CellFormat.BackgroundColor = Color.White;

  TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
  style.ConditionalFormats.Z(lastColumn);
  lastColumn.CharacterFormat.Bold = false;
  lastColumn.CharacterFormat.FontColor = Color.Black;
  lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
  lastColumn.CellFormat.BackgroundColor = new Color(-136743);

  TableStyleFormat bandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
  style.ConditionalFormats.Z(bandedColumns);
  bandedColumns.CellFormat.BackgroundColor = new Color(-275806);

  TableStyleFormat bandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
  style.ConditionalFormats.Z(bandedRows);
  // Inside lines on banded rows reuse the table border color at width 0.75.
  bandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-551354), 0.75, 0);
  bandedRows.CellFormat.BackgroundColor = new Color(-275806);

  TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
  style.ConditionalFormats.Z(topLeftCell);
  topLeftCell.CellFormat.BackgroundColor = Color.White;

  return style;
 }

 /// <summary>
 /// Unlike the other three, this style sets no font color at table level and builds its borders
 /// from the Outside and Inside groups rather than listing each side.
 /// </summary>
 private static Style CreateInverseTableStyle(DocumentCore document)
 {
  TableStyle style = new TableStyle(StringTable.Z(-1806926035));

  style.BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
  style.ParagraphFormat.SpaceAfter = 0;
  style.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
  style.ParagraphFormat.LineSpacing = 1;
  style.TableFormat.RowBandSize = 1;
  style.TableFormat.ColumnBandSize = 1;
  style.TableFormat.IndentFromLeft = 0;

  // Outer edges use width 1 and inner lines width 0.75, both Color.White; the two calls name
  // separate side groups, so neither overwrites the other.
  style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
  style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0);
  style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);

  style.CellFormat.BackgroundColor = new Color(-4144960);

  // Conditional formats.

  TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
  style.ConditionalFormats.Z(firstRow);
  firstRow.CharacterFormat.Bold = true;
  // Italic is forced off for each edge region, so those regions are never italic whatever
  // character format the table picks up from elsewhere.
  firstRow.CharacterFormat.Italic = false;
  firstRow.CharacterFormat.FontColor = Color.White;
  // The first row's borders come from three calls over disjoint side sets. Outer sides and
  // vertical dividers get width 1, the bottom edge gets a heavier width 3 line below the header,
  // and horizontal inside lines are Nil.
  firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
  firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3, 0);
  firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

  // Color.Black cells with white text and white borders set the header apart from the body
  // shading.
  firstRow.CellFormat.BackgroundColor = Color.Black;

  TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
  style.ConditionalFormats.Z(lastRow);
  lastRow.CharacterFormat.Bold = true;
  lastRow.CharacterFormat.Italic = false;
  lastRow.CharacterFormat.FontColor = Color.White;
  // Mirror of the first row: the width 3 line moves to the top edge, above the last row, and the
  // bottom takes width 1.
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3, 0);
  lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

  lastRow.CellFormat.BackgroundColor = Color.Black;

  TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
  style.ConditionalFormats.Z(firstColumn);
  firstColumn.CharacterFormat.Bold = true;
  firstColumn.CharacterFormat.Italic = false;
  firstColumn.CharacterFormat.FontColor = Color.White;
  // The first column has a width 1 left edge and a width 3 right edge, then all inside lines set
  // to Nil. Because Inside is applied last, it would override any inside side named in the earlier
  // calls.
  firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1, 0);
  firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3, 0);
  firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

  firstColumn.CellFormat.BackgroundColor = Color.Black;

  TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
  style.ConditionalFormats.Z(lastColumn);
  lastColumn.CharacterFormat.Bold = true;
  lastColumn.CharacterFormat.Italic = false;
  lastColumn.CharacterFormat.FontColor = Color.White;
  // The last column keeps only a width 3 left edge against the body; every other side is set to
  // Nil in the next call.
  lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3, 0);
  lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical | MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0, 0);

  lastColumn.CellFormat.BackgroundColor = Color.Black;

  TableStyleFormat bandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
  style.ConditionalFormats.Z(bandedColumns);
  // Banded columns draw only their outer edges at width 1 and clear inside lines, so each band
  // reads as one block.
  bandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1, 0);
  bandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0, 0);

  // Both band formats use the same shade; where an odd row crosses an odd column the two formats
  // give the same background.
  bandedColumns.CellFormat.BackgroundColor = new Color(-8355712);

  TableStyleFormat bandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
  style.ConditionalFormats.Z(bandedRows);
  // Banded rows set all six sides to single white lines of width 1, so their inside lines are
  // thicker than the table's 0.75 default.
  bandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1, 0);

  bandedRows.CellFormat.BackgroundColor = new Color(-8355712);

  return style;
 }
}
