/*
 * Builds five table styles, one per factory method, each taking the DocumentCore whose style
 * collection supplies the TableNormal base style. Every method creates a TableStyle with a fixed
 * name and sets defaults for text colour, paragraph spacing, band sizes, indent and cell padding.
 * It then creates conditional formats for the header and total rows, the edge columns and the odd
 * bands, and in four of the methods the two top corner cells. Each conditional format is added to
 * ConditionalFormats first and filled in afterwards through the same variable. Apart from the
 * GetOrAdd call for the base style, the methods leave dc untouched and hand the new style back to
 * the caller.
 */
namespace PrivovanSoft.Document;

internal static partial class StyleTemplates
{
	/// <summary>
	/// Shades the whole body through the table-wide CellFormat background and uses white text. It
	/// sets no table-level borders, so every line comes from white single borders on the
	/// conditional formats. Unlike the other four methods it defines no corner-cell formats, and
	/// its total row is not bold.
	/// </summary>
	private static Style CreateUserStyle1(DocumentCore dc)
	{
		// The cast throws InvalidCastException if GetOrAdd returns a style of another kind for
		// TableNormal, so that base must stay a table style. Padding is 5.4 in the first and third
		// arguments and zero in the second and fourth. Line spacing is a multiple of 1.0 with no
		// space after. All five methods in this class repeat these paragraph and table values.
		var style = new PrivovanSoft.Document.Tables.TableStyle("Grid Table 4 - Accent 2")
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = { FontColor = Color.White },
			ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
			TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0) },
			CellFormat = { BackgroundColor = new Color(-551354) },
		};

		// The format is placed in ConditionalFormats before any of its properties are set. The
		// values assigned afterwards reach the style through this same firstRow variable.
		// AddOrReplace, as its name says, replaces an existing format of the same type, so a
		// second FirstRow format would take this one's place.
		var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.AddOrReplace(firstRow);
		firstRow.CharacterFormat.Bold = true;
		// These two SetBorders calls work as a pair. The first draws a single white line of width
		// 2.25 on the bottom edge. The second sets every other edge, including the inside ones, to
		// Nil with Color.Empty, so only that one line remains around the black header fill. The
		// last row and both edge columns below repeat the pair with the drawn edge moved.
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstRow.CellFormat.BackgroundColor = Color.Black;
		// The total row mirrors the header but draws its white 2.25 line on the top edge, facing
		// the body. It clears the other five edge kinds and uses its own fill value.
		var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.AddOrReplace(lastRow);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25);
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		lastRow.CellFormat.BackgroundColor = new Color(-6863098);

		// Both edge columns draw their line on the side facing the body: right for the first
		// column, left for the last. They share one background value with the two banded formats
		// below, so changing that colour means changing all four assignments.
		var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.AddOrReplace(firstColumn);
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25);
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstColumn.CellFormat.BackgroundColor = new Color(-1872886);
		var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.AddOrReplace(lastColumn);
		lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25);
		lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		lastColumn.CellFormat.BackgroundColor = new Color(-1872886);

		// The banded columns and rows clear all six border kinds to Nil, which leaves the body
		// without grid lines. Only their fill sets odd bands apart from the table-wide CellFormat
		// background set in the initializer.
		var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.AddOrReplace(oddBandedColumns);
		oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		oddBandedColumns.CellFormat.BackgroundColor = new Color(-1872886);
		var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.AddOrReplace(oddBandedRows);
		oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		oddBandedRows.CellFormat.BackgroundColor = new Color(-1872886);

		return style;
	}

	/// <summary>
	/// Has the same structure as the three Grid Table 2 methods below. Text is black by default,
	/// and the table itself carries the outer and inside borders rather than each cell. Where those
	/// methods pass their own colour values for the outer edges and the total row and edge columns,
	/// this one uses Color.Black.
	/// </summary>
	private static Style CreateUserStyle10(DocumentCore dc)
	{
		var style = new PrivovanSoft.Document.Tables.TableStyle("Grid Table 1 Light - Accent 2")
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = { FontColor = Color.Black },
			ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
			TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0) },
		};
		// The top outer edge is 3.0 wide, six times the 0.5 used for the left, right and bottom
		// edges (3.0 / 0.5 = 6). The inside lines are white at 0.5.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3.0);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 0.5);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);
		// Table-wide cell fill. The header, total row, edge columns and odd bands each assign
		// their own BackgroundColor below.
		style.CellFormat.BackgroundColor = new Color(-1644826);
		var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.AddOrReplace(firstRow);
		firstRow.CharacterFormat.Bold = true;
		// The header's bottom border repeats the colour value and 3.0 width of the table's top
		// edge, so the header sits between two lines of equal weight. Its remaining edges are
		// cleared to Nil and its fill is white.
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3.0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstRow.CellFormat.BackgroundColor = Color.White;
		// The total row is bold with white text on a black fill and adds only a 0.75 white line on
		// its top edge. Unlike the header, it sets nothing for its other edges.
		var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.AddOrReplace(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.CharacterFormat.FontColor = Color.White;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
		lastRow.CellFormat.BackgroundColor = Color.Black;

		// The first column has white text and draws its InsideHorizontal lines in the same colour
		// as its own fill, with all other edges cleared. The last column clears all six edge kinds
		// and uses the same white-on-black scheme.
		var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.AddOrReplace(firstColumn);
		firstColumn.CharacterFormat.FontColor = Color.White;
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, Color.Black, 0.5);
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstColumn.CellFormat.BackgroundColor = Color.Black;
		var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.AddOrReplace(lastColumn);
		lastColumn.CharacterFormat.FontColor = Color.White;
		lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		lastColumn.CellFormat.BackgroundColor = Color.Black;

		// Odd bands change only the fill and set no borders. Columns and rows receive two
		// different fill values.
		var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.AddOrReplace(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new Color(-6710887);
		var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.AddOrReplace(oddBandedRows);
		oddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);

		// Both top corner formats set black text, the style's default, where FirstColumn and
		// LastColumn set white. They change only the text colour; fill and borders for those cells
		// come from the other formats.
		var topRightCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
		style.ConditionalFormats.AddOrReplace(topRightCell);
		topRightCell.CharacterFormat.FontColor = Color.Black;
		var topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.AddOrReplace(topLeftCell);
		topLeftCell.CharacterFormat.FontColor = Color.Black;

		return style;
	}

	/// <summary>
	/// Follows the same steps as CreateUserStyle10 with different colour values. The left, right
	/// and bottom outer edges get their own colour here instead of black.
	/// </summary>
	private static Style CreateUserStyle11(DocumentCore dc)
	{
		var style = new PrivovanSoft.Document.Tables.TableStyle("Grid Table 2 - Accent 4")
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = { FontColor = Color.Black },
			ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
			TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0) },
		};
		// The top edge and the header's bottom border share this colour value and the 3.0 width.
		// The same value appears in CreateUserStyle10 and CreateUserStyle13, so editing it here
		// does not change those styles.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3.0);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 0.5);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);
		style.CellFormat.BackgroundColor = new Color(-1182984);
		var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.AddOrReplace(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3.0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstRow.CellFormat.BackgroundColor = Color.White;
		var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.AddOrReplace(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.CharacterFormat.FontColor = Color.White;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
		// The value used for this total-row fill is reused for the first column's inside line and
		// fill and for the last column's fill. All five occurrences must stay in step.
		lastRow.CellFormat.BackgroundColor = new Color(-13874060);

		var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.AddOrReplace(firstColumn);
		firstColumn.CharacterFormat.FontColor = Color.White;
		// The line colour matches the first column's fill set two lines down, so the row lines
		// inside that column blend into its background. Changing either value alone would make
		// them visible.
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-13874060), 0.5);
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstColumn.CellFormat.BackgroundColor = new Color(-13874060);
		var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.AddOrReplace(lastColumn);
		lastColumn.CharacterFormat.FontColor = Color.White;
		lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		lastColumn.CellFormat.BackgroundColor = new Color(-13874060);

		// As in the other Grid Table 2 methods, odd columns and odd rows get two distinct fills
		// and keep the table-level borders.
		var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.AddOrReplace(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new Color(-4666140);
		var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.AddOrReplace(oddBandedRows);
		oddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);

		// As in CreateUserStyle10, the two top corner formats set the text of those cells back to
		// black.
		var topRightCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
		style.ConditionalFormats.AddOrReplace(topRightCell);
		topRightCell.CharacterFormat.FontColor = Color.Black;
		var topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.AddOrReplace(topLeftCell);
		topLeftCell.CharacterFormat.FontColor = Color.Black;

		return style;
	}

	/// <summary>
	/// Same steps as CreateUserStyle10 and CreateUserStyle11 with another set of fills. Here one
	/// colour value serves the top edge, the left, right and bottom edges and the header's bottom
	/// border, which differ only in width: 3.0 on top and under the header, 0.5 elsewhere.
	/// </summary>
	private static Style CreateUserStyle13(DocumentCore dc)
	{
		var style = new PrivovanSoft.Document.Tables.TableStyle("Grid Table 2 - Accent 5")
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = { FontColor = Color.Black },
			ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
			TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0) },
		};
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 3.0);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 0.5);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);
		style.CellFormat.BackgroundColor = new Color(-463379);
		var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.AddOrReplace(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3.0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstRow.CellFormat.BackgroundColor = Color.White;
		// The total row is bold with white text and a 0.75 white top line. Its fill value is
		// passed again for the first column's inside line and fill and for the last column's fill.
		var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.AddOrReplace(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.CharacterFormat.FontColor = Color.White;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
		lastRow.CellFormat.BackgroundColor = new Color(-8967126);

		var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.AddOrReplace(firstColumn);
		firstColumn.CharacterFormat.FontColor = Color.White;
		// Matching the line colour to the column fill keeps the first column's inside horizontal
		// lines unseen against its background.
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8967126), 0.5);
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstColumn.CellFormat.BackgroundColor = new Color(-8967126);
		var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.AddOrReplace(lastColumn);
		lastColumn.CharacterFormat.FontColor = Color.White;
		lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		lastColumn.CellFormat.BackgroundColor = new Color(-8967126);

		// Odd bands get two separate fill values and no borders of their own.
		var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.AddOrReplace(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new Color(-1722185);
		var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.AddOrReplace(oddBandedRows);
		oddBandedRows.CellFormat.BackgroundColor = new Color(-2119770);

		// The corner formats again only reset the text colour to black for the two top corner
		// cells.
		var topRightCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
		style.ConditionalFormats.AddOrReplace(topRightCell);
		topRightCell.CharacterFormat.FontColor = Color.Black;
		var topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.AddOrReplace(topLeftCell);
		topLeftCell.CharacterFormat.FontColor = Color.Black;

		return style;
	}

	/// <summary>
	/// Same steps as the other Grid Table 2 methods. As in CreateUserStyle11, the top edge and
	/// header underline share one value, and the left, right and bottom edges use another.
	/// </summary>
	private static Style CreateUserStyle15(DocumentCore dc)
	{
		var style = new PrivovanSoft.Document.Tables.TableStyle("Grid Table 2 - Accent 6")
		{
			BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = { FontColor = Color.Black },
			ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
			TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0, DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0) },
		};
		// This top-edge value is unique to this method and is reused only for the header's bottom
		// border two formats below.
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 3.0);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 0.5);
		style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5);
		style.CellFormat.BackgroundColor = new Color(-657170);
		var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
		style.ConditionalFormats.AddOrReplace(firstRow);
		firstRow.CharacterFormat.Bold = true;
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 3.0);
		firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Top | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstRow.CellFormat.BackgroundColor = Color.White;
		var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
		style.ConditionalFormats.AddOrReplace(lastRow);
		lastRow.CharacterFormat.Bold = true;
		lastRow.CharacterFormat.FontColor = Color.White;
		lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75);
		// This fill is repeated for the first column's inside line and fill and for the last
		// column's fill, so all four must be changed together.
		lastRow.CellFormat.BackgroundColor = new Color(-10586832);

		var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
		style.ConditionalFormats.AddOrReplace(firstColumn);
		firstColumn.CharacterFormat.FontColor = Color.White;
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-10586832), 0.5);
		firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		firstColumn.CellFormat.BackgroundColor = new Color(-10586832);
		var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
		style.ConditionalFormats.AddOrReplace(lastColumn);
		lastColumn.CharacterFormat.FontColor = Color.White;
		lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
		lastColumn.CellFormat.BackgroundColor = new Color(-10586832);

		// Odd columns and odd rows again receive distinct fills; borders stay as the table-level
		// settings define them.
		var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
		style.ConditionalFormats.AddOrReplace(oddBandedColumns);
		oddBandedColumns.CellFormat.BackgroundColor = new Color(-2694212);
		var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
		style.ConditionalFormats.AddOrReplace(oddBandedRows);
		oddBandedRows.CellFormat.BackgroundColor = new Color(-3285588);

		// As in the three methods above, both top corner cells are set back to black text.
		var topRightCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
		style.ConditionalFormats.AddOrReplace(topRightCell);
		topRightCell.CharacterFormat.FontColor = Color.Black;
		var topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
		style.ConditionalFormats.AddOrReplace(topLeftCell);
		topLeftCell.CharacterFormat.FontColor = Color.Black;

		// The style is returned unattached; this method does not add it to dc.Styles.
		return style;
	}
}
