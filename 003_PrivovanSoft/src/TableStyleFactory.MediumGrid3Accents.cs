/*
 * Builds three table styles with identical layout that differ only in three color values each: the
 * default cell shading, one shading shared by the header row, total row, first column and last
 * column, and one shared by the odd bands. Each call makes a new TableStyle based on the
 * document's table-normal style. It sets table-wide borders, padding and shading, then attaches
 * six conditional formats that override those defaults for particular regions of a table. The
 * DocumentCore is used only to look up the base style, and the returned style is not added to
 * dc.Styles here.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static partial class TableStyleFactory
{
	/// <summary>
	/// Returns the base Style type, so a caller needing TableStyle members must cast the result
	/// back. Nothing is cached: two calls produce two independent style objects.
	/// </summary>
	private static Style CreateBlueTableStyle3(DocumentCore dc)
	{
		// The name comes from StringTable.Z with the same argument in all three methods. The
		// nested ParagraphFormat and TableFormat initializers have no new, so they set properties
		// on the existing objects rather than replacing them. The BaseStyle cast throws
		// InvalidCastException if the lookup returns a style that is not a TableStyle. Band sizes
		// of 1 make the banded formats alternate every single row and column.
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		// Outer edges get a 1.0 white single line and inner grid lines a thinner 0.75 one.
		// Conditional formats below replace these within their regions, for example the header row
		// clears its inner horizontal lines.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0.0);
		// Only the first and third padding arguments are nonzero, both 5.4, so cells are padded
		// equally on those two sides and not at all on the other two.
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		// Shading for any cell no conditional format overrides. The header row, total row, edge
		// columns and odd bands all set their own background.
		tableStyle.CellFormat.BackgroundColor = new Color(-2891794);
		// Header row format. Italic is set to false explicitly so that an italic setting from the
		// base style cannot show through.
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Add(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.Italic = false;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		// The header's outer edges and column dividers are 1.0 wide. The next call widens the
		// bottom edge to 3.0, three times as thick, to mark the boundary with the body.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0, 0.0);
		// Nil with Color.Empty and width 0.0 removes horizontal lines inside this region instead
		// of inheriting the table-wide 0.75 lines.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// This strong shading value is repeated in the header, total row, first column and last
		// column formats. Changing the accent means editing all four.
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-11566659);
		// Total row mirrors the header: the 3.0 line moves from the bottom edge to the top, and
		// the left, right, bottom and column dividers stay 1.0.
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Add(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.Italic = false;
		tableStyleFormat2.CharacterFormat.FontColor = Color.White;
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = new Color(-11566659);
		// First column: 1.0 on the left, a 3.0 line on the right separating it from the body, and
		// Inside set to Nil so no grid lines run through it.
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Add(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		tableStyleFormat3.CharacterFormat.Italic = false;
		tableStyleFormat3.CharacterFormat.FontColor = Color.White;
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat3.CellFormat.BackgroundColor = new Color(-11566659);
		// Last column keeps only a 3.0 left line. Top, right, bottom and both inside directions
		// are set to Nil, so unlike the first column it draws no outer edge of its own.
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Add(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		tableStyleFormat4.CharacterFormat.Italic = false;
		tableStyleFormat4.CharacterFormat.FontColor = Color.White;
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat4.CellFormat.BackgroundColor = new Color(-11566659);
		// Odd banded columns change no text formatting, only shading, with a 1.0 white outline and
		// no inner lines. With ColumnBandSize 1, the first, third and fifth columns of the banded
		// area take this format, and the even ones keep the table-wide shading.
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Add(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Same lighter value as the odd banded rows, so row and column bands look alike.
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-5783586);
		// Odd banded rows list all six border parts explicitly at 1.0 white single, so every edge
		// of each banded cell is drawn, including the inner ones the column bands clear.
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Add(tableStyleFormat6);
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-5783586);
		return tableStyle;
	}

	/// <summary>
	/// Step for step the same construction as CreateBlueTableStyle3. Only the color values differ:
	/// -1059886 for default cells, -4173747 for the header, total row and edge columns, and
	/// -2119770 for the odd bands. A layout change made in one method has to be repeated in the
	/// other two to keep the three styles alike.
	/// </summary>
	private static Style CreateRoseTableStyle2(DocumentCore dc)
	{
		// Same name lookup, base style, paragraph spacing and band sizes as the other two methods.
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		// Default shading for cells no conditional format overrides in this variant.
		tableStyle.CellFormat.BackgroundColor = new Color(-1059886);
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Add(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.Italic = false;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Accent shading, repeated in the total row, first column and last column formats below.
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-4173747);
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Add(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.Italic = false;
		tableStyleFormat2.CharacterFormat.FontColor = Color.White;
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = new Color(-4173747);
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Add(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		tableStyleFormat3.CharacterFormat.Italic = false;
		tableStyleFormat3.CharacterFormat.FontColor = Color.White;
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat3.CellFormat.BackgroundColor = new Color(-4173747);
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Add(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		tableStyleFormat4.CharacterFormat.Italic = false;
		tableStyleFormat4.CharacterFormat.FontColor = Color.White;
		// As in the other variants, the last column gets only a 3.0 left line and clears every
		// other edge.
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat4.CellFormat.BackgroundColor = new Color(-4173747);
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Add(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Band shading, shared with the odd banded rows format that follows.
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2119770);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Add(tableStyleFormat6);
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2119770);
		return tableStyle;
	}

	/// <summary>
	/// Third variant with the same structure as the other two. Its colors are -1642795 for default
	/// cells, -6571175 for the header, total row and edge columns, and -3285588 for the odd bands.
	/// </summary>
	private static Style CreateGreenTableStyle(DocumentCore dc)
	{
		// Same initializer as the other variants. The nested initializers set properties on the
		// existing format objects, and the cast requires the table-normal lookup to return a
		// TableStyle.
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		// Default shading for cells that match no conditional format.
		tableStyle.CellFormat.BackgroundColor = new Color(-1642795);
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Add(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.Italic = false;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		// The 3.0 bottom line separates the header from the body, as in the other variants.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Accent shading, repeated in the three formats after this one.
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-6571175);
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Add(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.Italic = false;
		tableStyleFormat2.CharacterFormat.FontColor = Color.White;
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = new Color(-6571175);
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Add(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		tableStyleFormat3.CharacterFormat.Italic = false;
		tableStyleFormat3.CharacterFormat.FontColor = Color.White;
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0, 0.0);
		// The 3.0 right edge separates the first column from the body, and the next call clears
		// its inner lines.
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat3.CellFormat.BackgroundColor = new Color(-6571175);
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Add(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		tableStyleFormat4.CharacterFormat.Italic = false;
		tableStyleFormat4.CharacterFormat.FontColor = Color.White;
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0, 0.0);
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat4.CellFormat.BackgroundColor = new Color(-6571175);
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Add(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Band shading, also used by the odd banded rows format below.
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-3285588);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Add(tableStyleFormat6);
		// Every edge of each odd banded row cell is drawn in 1.0 white, matching the other two
		// variants.
		tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0, 0.0);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-3285588);
		return tableStyle;
	}
}
