/*
 * Builds four table styles. Each is a fresh TableStyle with the same StringTable.Z argument, the
 * document's TableNormal style as its base, one-row and one-column banding, and six conditional
 * formats: first row, last row, first column, last column, odd column bands and odd row bands. The
 * first three methods run identical steps, with white borders and bold white text in the edge
 * formats, and differ only in three Color values: the base cell fill, the fill shared by the four
 * edge formats and the fill shared by both band formats. The fourth uses black fill throughout,
 * sets white text once at style level, and gets its 2.25 separators only from its edge formats.
 * The methods share no state, use the document only to fetch the base style, and return the table
 * style typed as Style.
 */
using System;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// A new style is built on every call and nothing is cached, so two calls give two separate
	/// objects. The result is typed as Style, so a caller that needs TableFormat or
	/// ConditionalFormats must cast it back to TableStyle. CreateAlternateBandedTableStyle and
	/// CreateOutlinedTableStyle repeat every step here, so a border or text change made in one must
	/// be copied to the others to keep them alike.
	/// </summary>
	static Style CreateBandedTableStyle(DocumentCore document)
	{
	// All four methods pass the same value to StringTable.Z for the constructor argument. The
	// explicit cast throws InvalidCastException if GetOrAdd returns a style that is not a
	// TableStyle, while a null result passes the cast and becomes the base. The nested
	// ParagraphFormat and TableFormat initializers have no new, so they assign members on the
	// objects those properties already hold instead of replacing them.
	TableStyle style = new TableStyle(StringTable.Z(-1806926035))
	{
		BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
	// Style-level borders are 1.0 white on the outer edges and 0.75 white between cells; the
	// conditional formats below set edge values of their own, ranging from 1.0 and 3.0 single
	// lines to Nil.
	style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
	style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0.0);
	// Of the four padding values only the first and third are nonzero, at 5.4 each; all four
	// methods use this same padding.
	style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
	// Style-wide cell fill, one of the three Color values that set this method apart from the next
	// two.
	style.CellFormat.BackgroundColor = new Color(-2107160);
	// Each format object is handed to style.ConditionalFormats.Z as soon as it is created, and its
	// settings are made afterwards through the same reference; every format in all four methods
	// follows this order.
	TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
	style.ConditionalFormats.Z(firstRow);
	firstRow.CharacterFormat.Bold = true;
	// Italic is set to false explicitly rather than left unset, here and in the other three edge
	// formats of this method.
	firstRow.CharacterFormat.Italic = false;
	firstRow.CharacterFormat.FontColor = Color.White;
	// Left, top and right edges and the lines between cells get 1.0 white, while the bottom edge
	// gets 3.0, three times that value; horizontal inside lines are Nil.
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	// This fill is repeated separately in the last row, first column and last column formats, so
	// changing it here leaves those three on the old value.
	firstRow.CellFormat.BackgroundColor = new Color(-8362846);
	TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
	style.ConditionalFormats.Z(lastRow);
	lastRow.CharacterFormat.Bold = true;
	lastRow.CharacterFormat.Italic = false;
	lastRow.CharacterFormat.FontColor = Color.White;
	// The last row mirrors the first: it has the same text settings and fill, with the 3.0 edge on
	// its top instead of its bottom.
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastRow.CellFormat.BackgroundColor = new Color(-8362846);
	TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
	style.ConditionalFormats.Z(firstColumn);
	firstColumn.CharacterFormat.Bold = true;
	firstColumn.CharacterFormat.Italic = false;
	firstColumn.CharacterFormat.FontColor = Color.White;
	// First column: 1.0 on its left edge, 3.0 on its right edge, and Nil for every inside line.
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	firstColumn.CellFormat.BackgroundColor = new Color(-8362846);
	TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
	style.ConditionalFormats.Z(lastColumn);
	lastColumn.CharacterFormat.Bold = true;
	lastColumn.CharacterFormat.Italic = false;
	lastColumn.CharacterFormat.FontColor = Color.White;
	// The last column is not a mirror of the first. It puts the 3.0 edge on its left but sets its
	// top, right, bottom and inside edges to Nil, whereas the first column keeps a 1.0 single line
	// on its left.
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0, 0.0);
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastColumn.CellFormat.BackgroundColor = new Color(-8362846);
	// With RowBandSize and ColumnBandSize of 1, each band spans one row or one column, so the
	// odd-band formats apply to every other column and row rather than to groups.
	TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
	style.ConditionalFormats.Z(oddColumns);
	// Odd column bands get a 1.0 white outline and no inside lines.
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	oddColumns.CellFormat.BackgroundColor = new Color(-4214320);
	TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
	style.ConditionalFormats.Z(oddRows);
	// Odd row bands set all six edges to 1.0 white single, unlike the column bands, which drop
	// their inside lines.
	oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	// Both band formats share this fill, so a cell in an odd row and an odd column gets the same
	// fill from either one.
	oddRows.CellFormat.BackgroundColor = new Color(-4214320);
	// This method never passes the new style to document.Styles; its only use of the document is
	// fetching the base style.
	return style;
	}

	/// <summary>
	/// Same steps and values as CreateBandedTableStyle except for three Color values: the base cell
	/// fill, the edge-format fill and the band fill.
	/// </summary>
	static Style CreateAlternateBandedTableStyle(DocumentCore document)
	{
	TableStyle style = new TableStyle(StringTable.Z(-1806926035))
	{
		BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
	style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
	style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0.0);
	style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
	// Base cell fill, the first of the three values that set this style apart.
	style.CellFormat.BackgroundColor = new Color(-2954511);
	TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
	style.ConditionalFormats.Z(firstRow);
	firstRow.CharacterFormat.Bold = true;
	firstRow.CharacterFormat.Italic = false;
	firstRow.CharacterFormat.FontColor = Color.White;
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	// Edge-format fill, repeated below for the last row, first column and last column.
	firstRow.CellFormat.BackgroundColor = new Color(-11817786);
	TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
	style.ConditionalFormats.Z(lastRow);
	lastRow.CharacterFormat.Bold = true;
	lastRow.CharacterFormat.Italic = false;
	lastRow.CharacterFormat.FontColor = Color.White;
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastRow.CellFormat.BackgroundColor = new Color(-11817786);
	TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
	style.ConditionalFormats.Z(firstColumn);
	firstColumn.CharacterFormat.Bold = true;
	firstColumn.CharacterFormat.Italic = false;
	firstColumn.CharacterFormat.FontColor = Color.White;
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	firstColumn.CellFormat.BackgroundColor = new Color(-11817786);
	TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
	style.ConditionalFormats.Z(lastColumn);
	lastColumn.CharacterFormat.Bold = true;
	lastColumn.CharacterFormat.Italic = false;
	lastColumn.CharacterFormat.FontColor = Color.White;
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0, 0.0);
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastColumn.CellFormat.BackgroundColor = new Color(-11817786);
	TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
	style.ConditionalFormats.Z(oddColumns);
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	// Band fill, repeated for the odd row format.
	oddColumns.CellFormat.BackgroundColor = new Color(-5909022);
	TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
	style.ConditionalFormats.Z(oddRows);
	oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	oddRows.CellFormat.BackgroundColor = new Color(-5909022);
	return style;
	}

	/// <summary>
	/// A third copy of the CreateBandedTableStyle layout; only the base fill, the edge-format fill
	/// and the band fill differ.
	/// </summary>
	static Style CreateOutlinedTableStyle(DocumentCore document)
	{
	TableStyle style = new TableStyle(StringTable.Z(-1806926035))
	{
		BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
	style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
	style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0.0);
	style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
	style.CellFormat.BackgroundColor = new Color(-138032);
	TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
	style.ConditionalFormats.Z(firstRow);
	firstRow.CharacterFormat.Bold = true;
	firstRow.CharacterFormat.Italic = false;
	firstRow.CharacterFormat.FontColor = Color.White;
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	// Edge-format fill, used by all four edge formats here.
	firstRow.CellFormat.BackgroundColor = new Color(-551354);
	TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
	style.ConditionalFormats.Z(lastRow);
	lastRow.CharacterFormat.Bold = true;
	lastRow.CharacterFormat.Italic = false;
	lastRow.CharacterFormat.FontColor = Color.White;
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastRow.CellFormat.BackgroundColor = new Color(-551354);
	TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
	style.ConditionalFormats.Z(firstColumn);
	firstColumn.CharacterFormat.Bold = true;
	firstColumn.CharacterFormat.Italic = false;
	firstColumn.CharacterFormat.FontColor = Color.White;
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	firstColumn.CellFormat.BackgroundColor = new Color(-551354);
	TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
	style.ConditionalFormats.Z(lastColumn);
	lastColumn.CharacterFormat.Bold = true;
	lastColumn.CharacterFormat.Italic = false;
	lastColumn.CharacterFormat.FontColor = Color.White;
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0, 0.0);
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastColumn.CellFormat.BackgroundColor = new Color(-551354);
	TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
	style.ConditionalFormats.Z(oddColumns);
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	// Band fill, shared by the odd column and odd row formats.
	oddColumns.CellFormat.BackgroundColor = new Color(-275806);
	TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
	style.ConditionalFormats.Z(oddRows);
	oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
	oddRows.CellFormat.BackgroundColor = new Color(-275806);
	return style;
	}

	/// <summary>
	/// Unlike the other three methods, this one makes no style-level border call. Each of its four
	/// edge formats has a single 2.25 white edge with Nil on the rest. White text is set once on
	/// the style, none of the conditional formats sets a font color, and only the first row sets
	/// bold.
	/// </summary>
	static Style CreateBlackHeaderTableStyle(DocumentCore document)
	{
	// DefaultCellPadding and the black cell fill are set inside the initializer here, where the
	// other methods set them after construction; the padding values match theirs.
	TableStyle style = new TableStyle(StringTable.Z(-1806926035))
	{
		BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
		CharacterFormat = 
		{
			FontColor = Color.White
		},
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
			IndentFromLeft = 0.0,
			DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0)
		},
		CellFormat = 
		{
			BackgroundColor = Color.Black
		}
	};
	TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
	style.ConditionalFormats.Z(firstRow);
	firstRow.CharacterFormat.Bold = true;
	// First row: bold text, a 2.25 white bottom edge, and Nil on its other five edges.
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 2.25, 0.0);
	firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	// Every conditional format here repeats Color.Black, the same value as the base fill.
	firstRow.CellFormat.BackgroundColor = Color.Black;
	TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
	style.ConditionalFormats.Z(lastRow);
	// The last row has its 2.25 line on the top edge and, unlike the first row, no bold setting.
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 2.25, 0.0);
	lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastRow.CellFormat.BackgroundColor = Color.Black;
	TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
	style.ConditionalFormats.Z(firstColumn);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 2.25, 0.0);
	firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	firstColumn.CellFormat.BackgroundColor = Color.Black;
	TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
	style.ConditionalFormats.Z(lastColumn);
	// The last column takes its 2.25 line on the left edge, so here the two edge columns mirror
	// each other, which differs from the other three methods.
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 2.25, 0.0);
	lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	lastColumn.CellFormat.BackgroundColor = Color.Black;
	TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
	style.ConditionalFormats.Z(oddColumns);
	// Both band formats set only Nil on all six edges and a black fill, so band cells carry
	// explicit Nil edges but no change of fill or text from the base.
	oddColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	oddColumns.CellFormat.BackgroundColor = Color.Black;
	TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
	style.ConditionalFormats.Z(oddRows);
	oddRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
	oddRows.CellFormat.BackgroundColor = Color.Black;
	return style;
	}
}
