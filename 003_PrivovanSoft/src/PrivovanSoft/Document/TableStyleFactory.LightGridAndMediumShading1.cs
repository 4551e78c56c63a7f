/*
 * Builds four table styles for a DocumentCore, each derived from the document's TableNormal style,
 * with no space after paragraphs, multiple line spacing of 1.0, band sizes of one row and one
 * column, and a default cell padding. Each method first sets the table-wide borders. It then
 * creates conditional formats for the first and last row, the first and last column, odd banded
 * columns and odd and even banded rows, passing each to tableStyle.ConditionalFormats.Z before
 * setting its text, spacing, borders and fill. The first three methods share one layout and differ
 * only in their border colour and band fill colour. The methods keep no shared state, and each
 * call returns a new style typed as Style.
 */
using PrivovanSoft.Document.Tables;
namespace PrivovanSoft.Document;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// Produces a grid style with two colour values: one used for every border line, and one used
	/// only as cell fill on odd column bands and odd row bands. Even row bands repeat the grid
	/// borders without fill, and no even-column format is defined, so even columns get only what
	/// the table-wide settings give them. The document argument is used only to look up the
	/// TableNormal base style.
	/// </summary>
	private static Style CreateBandedTableStyle2(DocumentCore document)
	{
		// The base style comes from document.Styles.GetOrAdd and is cast explicitly, so a result
		// that is not a TableStyle throws InvalidCastException here, before anything else is
		// built. Band sizes of 1 make each row band one row high and each column band one column
		// wide.
		PrivovanSoft.Document.Tables.TableStyle tableStyle = new(StringTable.Z(-1806926035))
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
				IndentFromLeft = 0.0
			}
		};
		// All six edge groups (the four outer sides plus inside horizontal and vertical lines) get
		// a single line of width 1.0, which gives a full grid. The conditional formats below set
		// their own cell borders for particular rows and columns.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1.0);
		// Padding gets 5.4 in its first and third arguments and zero in the second and fourth, so
		// only two of the four sides are padded by default.
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		// The header format is passed to ConditionalFormats.Z first and configured afterwards;
		// every setting that follows is made on this same tableStyleFormat variable.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		// Header text is bold, and its paragraphs get zero space before and after with multiple
		// spacing of 1.0, matching the table's own paragraph settings.
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
		// The three border calls name disjoint sides, so their order does not matter. The bottom
		// edge alone is drawn at 2.25 instead of 1.0, which makes the line under the header
		// heavier than the rest of the grid. Nil with Color.Empty and width 0 sets no line between
		// rows inside the header.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1.0);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 2.25);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
		// The last row copies the header's bold text and paragraph spacing. Instead of a heavier
		// bottom line, it marks its top edge with a Double line of width 0.75.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8362846), 0.75);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1.0);
		// As in the header, the inside horizontal edge is set to Nil, so only the outer and
		// vertical edges of this row carry single lines.
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
		// The first column changes only the weight of its text; it sets no borders or fill of its
		// own.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		// The last column is bold and sets its Outside cell borders to the same single 1.0 line in
		// the grid colour.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0);
		// Odd column bands and odd row bands receive the same fill value, which differs from the
		// border colour. Both also repeat the grid's single 1.0 border on their cells.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2107160);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2107160);
		// Even row bands set borders but no fill. With a row band size of 1, filled and unfilled
		// rows therefore alternate one row at a time.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat7 = new(TableStyleFormatType.EvenBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat7);
		tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-8362846), 1.0);
		return tableStyle;
	}

	/// <summary>
	/// Follows CreateBandedTableStyle2 step for step: a full single-line grid, a 2.25 header bottom
	/// edge, a 0.75 double top edge on the last row, bold first and last columns, and fill on odd
	/// column and odd row bands. Only the two colour values differ, one for every border and one
	/// for the band fill. A layout change therefore has to be repeated in all three banded methods
	/// to keep them alike.
	/// </summary>
	private static Style CreateBandedTableStyleSecond(DocumentCore document)
	{
		PrivovanSoft.Document.Tables.TableStyle tableStyle = new(StringTable.Z(-1806926035))
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
				IndentFromLeft = 0.0
			}
		};
		// Every drawn border in this variant uses this single colour value, both table-wide and in
		// the conditional formats; only Nil edges use Color.Empty.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-11817786), 1.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-11817786), 1.0);
		// The header's bottom edge is the only border here wider than 1.0.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new(-11817786), 2.25);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new(-11817786), 0.75);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-11817786), 1.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new(-11817786), 1.0);
		// Odd column and odd row bands share one fill value here as well, and even rows get
		// borders but no fill.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new(-11817786), 1.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2954511);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-11817786), 1.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2954511);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat7 = new(TableStyleFormatType.EvenBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat7);
		tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-11817786), 1.0);
		return tableStyle;
	}

	/// <summary>
	/// Third variant of the same banded grid, again differing only in its border colour value and
	/// its odd-band fill value. Every conditional format and every width matches the two methods
	/// above: 1.0 grid lines, a 2.25 header bottom and a 0.75 double top on the last row.
	/// </summary>
	private static Style CreateBandedTableStyleThird(DocumentCore document)
	{
		PrivovanSoft.Document.Tables.TableStyle tableStyle = new(StringTable.Z(-1806926035))
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
				IndentFromLeft = 0.0
			}
		};
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1.0);
		// The heavier 2.25 line under the header is set after the 1.0 sides, but the two calls
		// name different sides, so neither replaces the other.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 2.25);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-551354), 0.75);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0);
		// As in the other banded variants, odd bands are filled and outlined, while even rows are
		// outlined only.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-138032);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-138032);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat7 = new(TableStyleFormatType.EvenBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat7);
		tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new(-551354), 1.0);
		return tableStyle;
	}

	/// <summary>
	/// Builds a style unlike the three banded grids. The table has outer lines and lines between
	/// rows but no vertical ones, and the header row is filled and drawn as a box with nothing
	/// inside it. Banding is expressed through fill and Nil inside edges rather than extra borders.
	/// The last column gets bold text but no borders of its own.
	/// </summary>
	private static Style CreateHeaderTableStyle(DocumentCore document)
	{
		PrivovanSoft.Document.Tables.TableStyle tableStyle = new(StringTable.Z(-1806926035))
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
				IndentFromLeft = 0.0
			}
		};
		// InsideVertical is left out of these flags, unlike in the banded grids, so the table-wide
		// borders draw no vertical lines between columns.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-12566464), 1.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat = new(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		// The first-row text is white, so that row is filled with the border colour to keep the
		// header readable.
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-12566464);
		tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
		// Header cells get only an Outside single line; Nil on the Inside flag group sets no lines
		// between header cells.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-12566464), 1.0);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat2 = new(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
		tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
		tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
		// The last row keeps the 0.75 double top line. Its single sides leave out InsideVertical,
		// and the Inside call then sets no inner lines at all.
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-12566464), 0.75);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new(-12566464), 1.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat3 = new(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		// The first and last columns only change text weight in this style, with no borders or
		// fill.
		tableStyleFormat3.CharacterFormat.Bold = true;
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat4 = new(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		// Odd column bands get only a fill, with no border call, unlike in the banded grids.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat5 = new(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-4144960);
		// Odd and even row bands both set Inside to Nil, so banded rows define no inner lines of
		// their own even though the table-wide borders include InsideHorizontal. Only odd rows add
		// the fill, which uses the same value as the odd column bands.
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat6 = new(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new(-4144960);
		PrivovanSoft.Document.Tables.TableStyleFormat tableStyleFormat7 = new(TableStyleFormatType.EvenBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat7);
		tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
		// The returned object is the TableStyle itself, typed as Style.
		return tableStyle;
	}
}
