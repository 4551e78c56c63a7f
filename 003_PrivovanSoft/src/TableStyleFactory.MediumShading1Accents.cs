/*
 * Builds five table styles that share one layout and differ only in two colour values. An accent
 * value is used for the table borders, the header row's outline and fill, and the last row's
 * borders. A band value fills odd banded columns and odd banded rows. Each builder takes
 * TableNormal from the document as the base style, sets single-spaced paragraphs and one-wide
 * bands, then adds conditional formats for the header row, last row, first and last columns and
 * the row and column bands. The builders share no state, and each call constructs a new
 * TableStyle.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// Builds the first colour variant. The document is used only to fetch the TableNormal base
	/// style. The cast throws InvalidCastException if GetOrAdd returns a style that is not a
	/// TableStyle, and a null document fails with NullReferenceException when Styles is read.
	/// </summary>
	static Style CreateTableStyleVariant1(DocumentCore document)
	{
		// The nested ParagraphFormat and TableFormat initializers set members on the existing
		// objects rather than replacing them. The Multiple rule with LineSpacing 1 gives single
		// spacing. Band sizes of 1 make the banding alternate on every row and every column, so
		// the band sequence goes odd, even, odd, and so on.
		TableStyle style = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		// At table level, the four outer edges and the lines between rows are Single, width 1.0,
		// in the accent value. No vertical inside line is set here, so this style itself draws
		// nothing between columns.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		// The header row gets bold text, no space around its paragraphs, single spacing, and
		// accent-coloured borders and fill. Each format object is handed to ConditionalFormats
		// first and configured afterwards through the same local variable.
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		// White header text assumes a dark fill behind it; this format fills the header cells with
		// the accent colour, set after its borders below.
		firstRow.CharacterFormat.FontColor = PrivovanSoft.Document.Color.White;
		// The style's own paragraph format already sets SpaceAfter and single spacing; SpaceBefore
		// is set only at this level and again for the last row.
		firstRow.ParagraphFormat.SpaceBefore = 0.0;
		firstRow.ParagraphFormat.SpaceAfter = 0.0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1.0;
		// The header's outside edges use the same accent value as the fill set on the next line,
		// so the outline and the fill match.
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
		firstRow.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-8675123);
		// Inside lines within the header are Nil, with an empty colour and zero widths, instead of
		// the Single InsideHorizontal line set at table level. The same Nil call recurs in the
		// last row and both row-band formats.
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// The last row keeps the same text colour as the body but is bold, and its top edge is set
		// apart from the rows above by a double line.
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		// This is a chained assignment: SpaceAfter is set to 0.0, and that result is then assigned
		// to SpaceBefore.
		lastRow.ParagraphFormat.SpaceBefore = (lastRow.ParagraphFormat.SpaceAfter = 0.0);
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1.0;
		// Top is set in its own call so that it can be a Double line at 0.75 while left, right and
		// bottom take Single at 1.0 on the next line. One combined call would give all four edges
		// the same style and width.
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8675123), 0.75, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// The first and last columns change only the font weight; they add no fill and no border.
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		// Odd banded columns get only the band fill, with no border change.
		TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2891794);
		// Odd banded rows use the same band value as odd banded columns. Their inside lines are
		// set to Nil before the fill is set.
		TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddBandedRows);
		oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		oddBandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2891794);
		// Even banded rows set no fill, so only odd rows and odd columns carry the band value.
		// This format only sets the inside lines to Nil.
		TableStyleFormat evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
		style.ConditionalFormats.Z(evenBandedRows);
		evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		// The method does not add the new style to document.Styles; it only returns it.
		return style;
	}

	/// <summary>
	/// This is the second variant, identical step for step to the first, except that the accent
	/// value is -3179655 and the band value is -1059886.
	/// </summary>
	static Style CreateTableStyleVariant2(DocumentCore document)
	{
		// Every variant passes the same value to StringTable.Z for the style name.
		TableStyle style = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		// The accent value appears five times in each variant: the table borders, the header
		// outline, the header fill, the last row's top, and the last row's sides. All five must
		// change together to keep the borders and the fill matching.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CharacterFormat.FontColor = PrivovanSoft.Document.Color.White;
		firstRow.ParagraphFormat.SpaceBefore = 0.0;
		firstRow.ParagraphFormat.SpaceAfter = 0.0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1.0;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
		firstRow.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-3179655);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = (lastRow.ParagraphFormat.SpaceAfter = 0.0);
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1.0;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-3179655), 0.75, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddBandedColumns);
		// The band value appears twice in each variant, here and in the odd banded rows fill, and
		// both should change together.
		oddBandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1059886);
		TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddBandedRows);
		oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		oddBandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1059886);
		// As in the first variant, even rows keep the base background, and only their inside lines
		// change.
		TableStyleFormat evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
		style.ConditionalFormats.Z(evenBandedRows);
		evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// This is the third variant; only the accent value (-4993918) and the band value (-1642795)
	/// differ from the first.
	/// </summary>
	static Style CreateTableStyleVariant3(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CharacterFormat.FontColor = PrivovanSoft.Document.Color.White;
		firstRow.ParagraphFormat.SpaceBefore = 0.0;
		firstRow.ParagraphFormat.SpaceAfter = 0.0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1.0;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
		firstRow.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-4993918);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = (lastRow.ParagraphFormat.SpaceAfter = 0.0);
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1.0;
		// This is the same split as in the first variant: a Double top at 0.75, then Single left,
		// right and bottom at 1.0.
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4993918), 0.75, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddBandedColumns);
		// This is the band fill for odd columns; odd rows repeat the same value a few lines below.
		oddBandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1642795);
		TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddBandedRows);
		oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		oddBandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-1642795);
		TableStyleFormat evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
		style.ConditionalFormats.Z(evenBandedRows);
		evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// This is the fourth variant; only the accent value (-6321479) and the band value (-2107160)
	/// differ from the first.
	/// </summary>
	static Style CreateTableStyleVariant4(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		// The accent value set here is repeated in the header outline and fill and in the last-row
		// borders further down this method.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CharacterFormat.FontColor = PrivovanSoft.Document.Color.White;
		firstRow.ParagraphFormat.SpaceBefore = 0.0;
		firstRow.ParagraphFormat.SpaceAfter = 0.0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1.0;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
		firstRow.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-6321479);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = (lastRow.ParagraphFormat.SpaceAfter = 0.0);
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1.0;
		// The last row's top edge is the only Double border in the style, and it is also the only
		// one with width 0.75.
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6321479), 0.75, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2107160);
		TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddBandedRows);
		oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		oddBandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2107160);
		TableStyleFormat evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
		style.ConditionalFormats.Z(evenBandedRows);
		evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		return style;
	}

	/// <summary>
	/// This is the fifth variant; only the accent value (-8863532) and the band value (-2954511)
	/// differ from the first.
	/// </summary>
	static Style CreateTableStyleVariant5(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		// This variant's accent value is used for the table borders here and again for the header
		// outline, the header fill, and the last-row borders below.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CharacterFormat.FontColor = PrivovanSoft.Document.Color.White;
		firstRow.ParagraphFormat.SpaceBefore = 0.0;
		firstRow.ParagraphFormat.SpaceAfter = 0.0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1.0;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
		firstRow.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-8863532);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = (lastRow.ParagraphFormat.SpaceAfter = 0.0);
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1.0;
		// This is the same Double-top, Single-sides pattern as in every variant, in this variant's
		// accent value.
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8863532), 0.75, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2954511);
		TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddBandedRows);
		oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		oddBandedRows.CellFormat.BackgroundColor = new PrivovanSoft.Document.Color(-2954511);
		TableStyleFormat evenBandedRows = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
		style.ConditionalFormats.Z(evenBandedRows);
		// Even banded rows again only clear inside lines and add no fill.
		evenBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, PrivovanSoft.Document.Color.Empty, 0.0, 0.0);
		return style;
	}
}
