/*
 * Builds five table styles for a DocumentCore. Each one is a new TableStyle based on whatever the
 * document's Styles.GetOrAdd returns for TableNormal. Four methods share one layout: a text color,
 * a border color for the table's top and bottom edges and for the first and last rows, bold header
 * and total rows and columns, and one fill color for the odd row and column bands.
 * CreateMonochromeTableStyle uses black outside borders, a black header with white text and a
 * double rule above the last row. Each method sets the table-level settings first, then creates
 * each conditional format, passes it to ConditionalFormats.Z and only then sets its properties.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// The other three colored methods in this file repeat this body line for line with different
	/// Color arguments. A layout change made here has to be made in all four.
	/// </summary>
	private static Style CreateSlateTableStyle(DocumentCore document)
	{
		// The nested braces set properties on the objects the CharacterFormat, ParagraphFormat and
		// TableFormat getters return; they do not assign new objects. The cast throws
		// InvalidCastException if GetOrAdd returns a style that is not a TableStyle, and a null
		// result becomes a null BaseStyle.
		TableStyle style = new TableStyle(StringTable.Z(-1806926035)) {BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = new Color(-9006532)}, ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0}};
		// This border color appears again as the first and last rows' top and bottom cell borders,
		// so a recolor must change all three calls.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
		// The padding takes 5.4 in the first and third arguments and 0 in the second and fourth.
		// Every method in this file uses the same value.
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		// Each conditional format is handed to ConditionalFormats.Z before any of its properties
		// are set. This order is the same for every format in the file and should be kept when
		// formats are added.
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.ParagraphFormat.SpaceBefore = 0;
		firstRow.ParagraphFormat.SpaceAfter = 0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1;
		// Gives the header row its own top and bottom rules, in the same color and with the same
		// trailing 1, 0 arguments as the table's outer rules.
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
		// Sets the Nil style, Color.Empty and zero sizes explicitly on the header row's side and
		// inner edges. Only the top and bottom rules from the previous call remain drawn there.
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		// The total row repeats the header row's bold text, spacing and border pair exactly. The
		// two differ only in the TableStyleFormatType passed to the constructor.
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = 0;
		lastRow.ParagraphFormat.SpaceAfter = 0;
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		// Only bold text is set for the first and last columns. They get no borders, fill or
		// spacing of their own.
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		// With ColumnBandSize and RowBandSize both 1 from the initializer, these band formats are
		// the only ones here that set a BackgroundColor.
		TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddColumns);
		// Like the header row, the banded cells get Nil side and inner edges, so the shading shows
		// without vertical or inner grid lines.
		oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddColumns.CellFormat.BackgroundColor = new Color(-1642795);
		TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddRows);
		oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		// The row band uses the same fill value as the column band. A cell in both an odd row and
		// an odd column therefore gets the same color whichever format wins.
		oddRows.CellFormat.BackgroundColor = new Color(-1642795);
		return style;
	}

	/// <summary>
	/// This has the same structure as CreateSlateTableStyle. Its font color is -10532486, its
	/// border color -8362846 (used in three calls) and its band fill -2107160 (used in two).
	/// </summary>
	private static Style CreateTealTableStyle2(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035)) {BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = new Color(-10532486)}, ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0}};
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.ParagraphFormat.SpaceBefore = 0;
		firstRow.ParagraphFormat.SpaceAfter = 0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = 0;
		lastRow.ParagraphFormat.SpaceAfter = 0;
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddColumns);
		oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddColumns.CellFormat.BackgroundColor = new Color(-2107160);
		TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddRows);
		oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddRows.CellFormat.BackgroundColor = new Color(-2107160);
		return style;
	}

	/// <summary>
	/// This has the same structure as CreateSlateTableStyle. Its font color is -13532005, its
	/// border color -11817786 and its band fill -2954511, repeated in the same places.
	/// </summary>
	private static Style CreateVioletTableStyle(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035)) {BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = new Color(-13532005)}, ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0}};
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.ParagraphFormat.SpaceBefore = 0;
		firstRow.ParagraphFormat.SpaceAfter = 0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = 0;
		lastRow.ParagraphFormat.SpaceAfter = 0;
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddColumns);
		oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddColumns.CellFormat.BackgroundColor = new Color(-2954511);
		TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddRows);
		oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddRows.CellFormat.BackgroundColor = new Color(-2954511);
		return style;
	}

	/// <summary>
	/// This has the same structure as CreateSlateTableStyle. Its font color is -1872886, its border
	/// color -551354 and its band fill -138032, repeated in the same places.
	/// </summary>
	private static Style CreateCrimsonTableStyle(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035)) {BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = new Color(-1872886)}, ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0}};
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.ParagraphFormat.SpaceBefore = 0;
		firstRow.ParagraphFormat.SpaceAfter = 0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = 0;
		lastRow.ParagraphFormat.SpaceAfter = 0;
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddColumns);
		oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddColumns.CellFormat.BackgroundColor = new Color(-138032);
		TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddRows);
		oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
		oddRows.CellFormat.BackgroundColor = new Color(-138032);
		return style;
	}

	/// <summary>
	/// This departs from the other four methods. It sets no table-level FontColor, draws borders on
	/// all outside edges instead of only the top and bottom, and shades only the header.
	/// </summary>
	private static Style CreateMonochromeTableStyle(DocumentCore document)
	{
		TableStyle style = new TableStyle(StringTable.Z(-1806926035)) {BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal), ParagraphFormat = {SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0}};
		// MultipleBorderTypes.Outside is used here, while the colored methods combine Top and
		// Bottom. The banded formats below use the same Outside setting.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
		style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
		TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
		style.ConditionalFormats.Z(firstRow);
		firstRow.CharacterFormat.Bold = true;
		// White text is only readable because the next lines give this same row a black cell
		// background. Change the two settings together.
		firstRow.CharacterFormat.FontColor = Color.White;
		firstRow.ParagraphFormat.SpaceBefore = 0;
		firstRow.ParagraphFormat.SpaceAfter = 0;
		firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		firstRow.ParagraphFormat.LineSpacing = 1;
		// Unlike the colored methods, the header row gets no border call at all. Its edges come
		// only from whatever the table and band settings produce.
		firstRow.CellFormat.BackgroundColor = Color.Black;
		TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
		style.ConditionalFormats.Z(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.ParagraphFormat.SpaceBefore = 0;
		lastRow.ParagraphFormat.SpaceAfter = 0;
		lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
		lastRow.ParagraphFormat.LineSpacing = 1;
		// The only Double border in the file, with a 0.75 argument where every other call passes
		// 1. It separates the total row from the body above it.
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
		// The total row's other three sides are single black rules, which match the table's
		// Outside border.
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
		TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.Z(firstColumn);
		firstColumn.CharacterFormat.Bold = true;
		TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
		style.ConditionalFormats.Z(lastColumn);
		lastColumn.CharacterFormat.Bold = true;
		// The odd column band here only draws borders and sets no BackgroundColor, so banding in
		// this style shows as outlines, not shading.
		TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.Z(oddColumns);
		oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
		TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.Z(oddRows);
		// The odd row band repeats the column band's Outside border with the same arguments. Keep
		// the two in step if either changes.
		oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
		// The returned style stays typed as Style to match the other methods, so callers that need
		// TableStyle members must cast it back.
		return style;
	}
}
