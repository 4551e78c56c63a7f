/*
 * Builds four table styles that share one layout and differ only in two color values: an accent
 * used for the outer frame and for every drawn rule, and a shade used for the odd bands. Each
 * method creates a TableStyle and sets its base to the document's TableNormal style. It then sets
 * table-wide character, paragraph and table formatting and attaches eight conditional formats in a
 * fixed order: first row, last row, first column, last column, odd banded columns, odd banded
 * rows, top-left cell and bottom-left cell. The only thing read from the document is that base
 * style, and each call returns a newly constructed style.
 */
using System;
using System.Linq;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// First variant. The value -4173747 is used five times: for the outer frame, the header
	/// underline and the single rules of the last row, first column and last column. The value
	/// -1059886 shades both odd bands. A null document throws NullReferenceException at the
	/// base-style lookup on the next statement but one.
	/// </summary>
	private static PrivovanSoft.Document.Style CreateBorderedTableStyleOne(PrivovanSoft.Document.DocumentCore document)
	{
		// All four methods pass the same argument to this lookup, so the name argument is the same
		// for every variant and only the color values further down differ.
		PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(StringTable.Z(-1806926035));
		// This is the only use of the document parameter. The explicit cast throws
		// InvalidCastException if the collection returns a Style that is not a TableStyle.
		style.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(PrivovanSoft.Document.StyleTemplateType.TableNormal);
		// None of the conditional formats below sets a font color, so black is the only text color
		// this style assigns.
		style.CharacterFormat.FontColor = PrivovanSoft.Document.Color.Black;
		// Zero space after, with a Multiple rule of 1.0, gives single line spacing inside cells. A
		// LineSpacing of 2.0 with the same rule would double every line instead.
		style.ParagraphFormat.SpaceAfter = 0.0;
		style.ParagraphFormat.LineSpacingRule = PrivovanSoft.Document.LineSpacingRule.Multiple;
		style.ParagraphFormat.LineSpacing = 1.0;
		// Band sizes of 1 make banding alternate after each single row and column. With 2, pairs
		// of rows or columns would share one band.
		style.TableFormat.RowBandSize = 1;
		style.TableFormat.ColumnBandSize = 1;
		style.TableFormat.IndentFromLeft = 0.0;
		// Outside covers the four outer edges with a single 1.0-wide accent line. No inside lines
		// are given at table level, so any inner rule comes from a conditional format.
		style.TableFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Outside, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-4173747), 1.0, 0.0);
		// Two sides get 5.4 of padding and two get 0.0. The constructor's argument order decides
		// which sides those are, so keep the order when editing.
		style.TableFormat.DefaultCellPadding = new PrivovanSoft.Document.Padding(5.4, 0.0, 5.4, 0.0);
		// Each conditional format is constructed with its type and handed to ConditionalFormats.Z
		// before any of its properties are set. All eight formats in all four methods follow this
		// order.
		PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		// Only the header row gets a size here (12.0). No other format in this style sets a size.
		firstRow.CharacterFormat.Size = 12.0;
		// The header is separated from the body by a 3.0-wide rule, three times the 1.0 width of
		// every other line this style draws.
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Bottom, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-4173747), 3.0, 0.0);
		// This Nil mask covers every side except Bottom. The two calls therefore touch disjoint
		// sides and the thick underline is not cleared. Adding Bottom to this mask would reach the
		// same side as the call above.
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// The header background is White, like the last row, both outer columns and the top-left
		// cell. Only the two odd-band formats get the -1059886 shade.
		firstRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		// The total row is marked by a 1.0 accent line on its Top only, mirroring the header's
		// thicker Bottom rule.
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-4173747), 1.0, 0.0);
		// Clears the other five sides. Top is missing from this mask, so the rule set just above
		// is left alone.
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		// The first column draws its divider on the Right, the side facing the body. The next mask
		// omits Right for the same reason the row masks omit their drawn side.
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Right, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-4173747), 1.0, 0.0);
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		// The last column mirrors the first. Its single line is on the Left, and Left is the one
		// side absent from the Nil mask that follows.
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-4173747), 1.0, 0.0);
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(bandedColumns);
		// Odd banded columns clear Left, Right and both inside lines but leave Top and Bottom
		// untouched.
		bandedColumns.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// This shade is the same value given to odd banded rows below, so row and column bands
		// look alike.
		bandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1059886);
		PrivovanSoft.Document.Tables.TableStyleFormat bandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(bandedRows);
		// Odd banded rows clear the opposite pair, Top and Bottom, plus both inside lines, and
		// leave Left and Right untouched. Each band type thus removes only the lines running along
		// its own direction.
		bandedRows.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		bandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1059886);
		PrivovanSoft.Document.Tables.TableStyleFormat topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.Z(topLeftCell);
		// Sets only a background, repeating the White already used by the first row and first
		// column. No borders are set for this corner.
		topLeftCell.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bottomLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.BottomLeftCell);
		style.ConditionalFormats.Z(bottomLeftCell);
		// Sets Nil on Top, the side the last-row format draws as a single accent line. No
		// background is set for this corner.
		bottomLeftCell.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// A new TableStyle is constructed on every call, so two calls never return the same
		// object.
		return style;
	}

	/// <summary>
	/// Second variant with the same layout as the first. Here -6571175 is the accent and -1642795
	/// is the band shade. A layout change made in one method has to be repeated in all four to keep
	/// them in step.
	/// </summary>
	private static PrivovanSoft.Document.Style CreateBorderedTableStyleTwo(PrivovanSoft.Document.DocumentCore document)
	{
		PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(StringTable.Z(-1806926035));
		// As in the first variant, the cast fails with InvalidCastException if TableNormal does
		// not come back as a TableStyle.
		style.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(PrivovanSoft.Document.StyleTemplateType.TableNormal);
		style.CharacterFormat.FontColor = PrivovanSoft.Document.Color.Black;
		style.ParagraphFormat.SpaceAfter = 0.0;
		style.ParagraphFormat.LineSpacingRule = PrivovanSoft.Document.LineSpacingRule.Multiple;
		style.ParagraphFormat.LineSpacing = 1.0;
		style.TableFormat.RowBandSize = 1;
		style.TableFormat.ColumnBandSize = 1;
		style.TableFormat.IndentFromLeft = 0.0;
		// The frame uses the accent -6571175 at width 1.0. This value recurs on the header
		// underline, the total-row rule and both column dividers.
		style.TableFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Outside, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-6571175), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new PrivovanSoft.Document.Padding(5.4, 0.0, 5.4, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		// The header size of 12.0 is the same in every variant, because font settings do not
		// depend on the colors.
		firstRow.CharacterFormat.Size = 12.0;
		// The header underline keeps the 3.0 width, in this variant's accent.
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Bottom, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-6571175), 3.0, 0.0);
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		// Total-row Top rule, at width 1.0 in this variant's accent.
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-6571175), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		// First-column Right divider in -6571175; the Nil call after it still leaves Right out.
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Right, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-6571175), 1.0, 0.0);
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		// Last-column Left divider, the fifth and final use of this variant's accent.
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-6571175), 1.0, 0.0);
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(bandedColumns);
		bandedColumns.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Odd banded columns are shaded with -1642795, the only value besides the accent that
		// differs from the first variant.
		bandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1642795);
		PrivovanSoft.Document.Tables.TableStyleFormat bandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(bandedRows);
		bandedRows.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Odd banded rows reuse -1642795, so both band types share one shade here too.
		bandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1642795);
		PrivovanSoft.Document.Tables.TableStyleFormat topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.Z(topLeftCell);
		// This corner sets no borders, exactly as in the first variant.
		topLeftCell.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bottomLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.BottomLeftCell);
		style.ConditionalFormats.Z(bottomLeftCell);
		// Clears the bottom-left Top side, the same side the last-row format draws.
		bottomLeftCell.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Returns the freshly built second variant.
		return style;
	}

	/// <summary>
	/// Third variant. The accent -8362846 appears in five border calls and the shade -2107160 in
	/// two background calls; everything else matches the first two methods.
	/// </summary>
	private static PrivovanSoft.Document.Style CreateBorderedTableStyleThree(PrivovanSoft.Document.DocumentCore document)
	{
		PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(StringTable.Z(-1806926035));
		style.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(PrivovanSoft.Document.StyleTemplateType.TableNormal);
		style.CharacterFormat.FontColor = PrivovanSoft.Document.Color.Black;
		style.ParagraphFormat.SpaceAfter = 0.0;
		style.ParagraphFormat.LineSpacingRule = PrivovanSoft.Document.LineSpacingRule.Multiple;
		style.ParagraphFormat.LineSpacing = 1.0;
		style.TableFormat.RowBandSize = 1;
		style.TableFormat.ColumnBandSize = 1;
		style.TableFormat.IndentFromLeft = 0.0;
		// The outer frame is drawn in -8362846 at width 1.0, with no inside lines at table level.
		style.TableFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Outside, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-8362846), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new PrivovanSoft.Document.Padding(5.4, 0.0, 5.4, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Size = 12.0;
		// 3.0-wide header underline in this variant's accent. The mask on the next line again
		// omits Bottom.
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Bottom, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-8362846), 3.0, 0.0);
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		// Total-row Top rule in -8362846; the following mask leaves Top out.
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-8362846), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		// First-column Right divider in this variant's accent.
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Right, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-8362846), 1.0, 0.0);
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		// Last-column Left divider, the last of the five accent uses in this method.
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-8362846), 1.0, 0.0);
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(bandedColumns);
		bandedColumns.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Band shade -2107160 for odd columns, after Left, Right and the inside lines are cleared.
		bandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2107160);
		PrivovanSoft.Document.Tables.TableStyleFormat bandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(bandedRows);
		bandedRows.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// The same shade for odd rows, after Top, Bottom and the inside lines are cleared.
		bandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2107160);
		PrivovanSoft.Document.Tables.TableStyleFormat topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.Z(topLeftCell);
		// The corner background is White again, and no borders are set on this corner.
		topLeftCell.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bottomLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.BottomLeftCell);
		style.ConditionalFormats.Z(bottomLeftCell);
		// The bottom-left corner only clears its Top side, with no background change.
		bottomLeftCell.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Returns the freshly built third variant.
		return style;
	}

	/// <summary>
	/// Fourth variant. The accent is -11817786 and the band shade is -2954511. The order of formats
	/// and every width, padding and band size are the same as in the other three.
	/// </summary>
	private static PrivovanSoft.Document.Style CreateBorderedTableStyleFour(PrivovanSoft.Document.DocumentCore document)
	{
		PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(StringTable.Z(-1806926035));
		style.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(PrivovanSoft.Document.StyleTemplateType.TableNormal);
		style.CharacterFormat.FontColor = PrivovanSoft.Document.Color.Black;
		style.ParagraphFormat.SpaceAfter = 0.0;
		style.ParagraphFormat.LineSpacingRule = PrivovanSoft.Document.LineSpacingRule.Multiple;
		style.ParagraphFormat.LineSpacing = 1.0;
		style.TableFormat.RowBandSize = 1;
		style.TableFormat.ColumnBandSize = 1;
		style.TableFormat.IndentFromLeft = 0.0;
		// The outer frame uses -11817786, the first of its five uses in this method.
		style.TableFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Outside, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-11817786), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new PrivovanSoft.Document.Padding(5.4, 0.0, 5.4, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Size = 12.0;
		// The header underline in -11817786 keeps the 3.0 width shared by all variants.
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Bottom, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-11817786), 3.0, 0.0);
		firstRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		// Total-row Top rule at 1.0 in this variant's accent.
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-11817786), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastRow.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		// First-column Right divider; the mask below clears Left, Top, Bottom and the inside
		// lines.
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Right, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-11817786), 1.0, 0.0);
		firstColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		firstColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		// Last-column Left divider; the mask below clears Top, Right, Bottom and the inside lines.
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left, PrivovanSoft.Document.BorderStyle.Single, new PrivovanSoft.Document.Color(-11817786), 1.0, 0.0);
		lastColumn.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		lastColumn.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(bandedColumns);
		bandedColumns.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Left | PrivovanSoft.Document.MultipleBorderTypes.Right | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Odd banded columns take the -2954511 shade.
		bandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2954511);
		PrivovanSoft.Document.Tables.TableStyleFormat bandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(bandedRows);
		bandedRows.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top | PrivovanSoft.Document.MultipleBorderTypes.Bottom | PrivovanSoft.Document.MultipleBorderTypes.InsideHorizontal | PrivovanSoft.Document.MultipleBorderTypes.InsideVertical, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Odd banded rows take the same -2954511 shade, keeping both bands alike as in the other
		// variants.
		bandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2954511);
		PrivovanSoft.Document.Tables.TableStyleFormat topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.Z(topLeftCell);
		// The top-left corner sets only a White background.
		topLeftCell.CellFormat.BackgroundColor = PrivovanSoft.Document.Color.White;
		PrivovanSoft.Document.Tables.TableStyleFormat bottomLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.BottomLeftCell);
		style.ConditionalFormats.Z(bottomLeftCell);
		// The bottom-left corner sets Top to Nil, matching the other three variants.
		bottomLeftCell.CellFormat.Borders.SetBorders(PrivovanSoft.Document.MultipleBorderTypes.Top, PrivovanSoft.Document.BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// Returns the freshly built fourth variant.
		return style;
	}
}
