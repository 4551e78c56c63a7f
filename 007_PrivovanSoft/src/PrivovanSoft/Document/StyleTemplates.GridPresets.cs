/*
 * Builds five preset grid table styles. Three of them (CreateMediumGrid2Accent4,
 * CreateMediumGrid2Accent5 and CreateMediumGrid2Accent6) share one layout, and two
 * (CreateMediumGrid3 and CreateMediumGrid3Accent1) share a second layout. Each factory method
 * fetches the document's TableNormal style as a base and constructs a TableStyle from
 * t.ani(-1437721685), the same value in all five. It then sets table-wide borders, cell padding,
 * fill and paragraph spacing, and registers one conditional format per table region through
 * ConditionalFormats.AddOrReplace. The methods share no state besides the document argument. Each
 * call creates a new style object and returns it without storing it.
 */
using PrivovanSoft.Document.Tables;


namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// Builds a grid style with thin coloured borders on all lines and a tinted body fill.
		/// Header and total rows are bold on their own fills, and odd rows and odd columns are
		/// shaded with one shared colour. Its five sibling methods copy this construction step by
		/// step, so a change to the layout here has to be repeated in the other two Grid2 methods
		/// to keep them alike.
		/// </summary>
		private static Style CreateMediumGrid2Accent4(DocumentCore document)
		{
			// The base comes from document.Styles by template type and is cast to TableStyle, so a
			// non-table style there throws InvalidCastException. The initializer sets band sizes
			// of 1, which makes the odd-banded formats below alternate every single row and
			// column. It also forces zero space after paragraphs and single multiple line spacing,
			// whatever the base specifies.
			TableStyle style = new TableStyle(t.ani(-1437721685)){BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = Color.Black}, ParagraphFormat = {SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0}};
            // The outside, inside-horizontal and inside-vertical lines all get the same colour at
            // width 1.0. The odd-row format below reuses this colour for its thinner inside rules.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1.0);
			// Two sides get 5.4 and two get zero, so cell content is padded on one axis only. All
			// five presets use this same padding.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Body fill for cells that no conditional format below overrides. A cell in an even
			// row and an even column keeps this colour, because both banded formats use a
			// different shared fill.
			style.CellFormat.BackgroundColor = new Color(-2107160);
			
			// The header row keeps the table-level borders because no border is set on it. Only
			// its text weight, text colour and fill change.
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			firstRow.CellFormat.BackgroundColor = new Color(-856074);
			
			// The total row replaces the grid lines around it with a single heavier rule above it.
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			// Width 1.5 against the table's 1.0 makes the rule above the total row the heaviest
			// line in this style.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5); 
			// Nil borders with zero width switch off the sides the total row would otherwise
			// inherit from the table. This leaves only the top rule set just above.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			
			// The first column drops every border and sits on a white fill with bold text, so it
			// reads as a label column outside the grid.
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.FontColor = Color.Black;
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			
			// The last column also drops all borders, but it keeps its own fill.
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			
			// The last column's text is set to non-bold, unlike the first row, last row and first
			// column in this method.
			lastColumn.CharacterFormat.Bold = false;
			lastColumn.CharacterFormat.FontColor = Color.Black;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			lastColumn.CellFormat.BackgroundColor = new Color(-1712148);
			
			// Band size 1 gives one shaded column in two. This format has no border settings, so
			// those columns keep the table-level lines.
			TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-4214320);

			
			// Odd rows use the same fill as odd columns, so a cell in an odd row or an odd column
			// shows the same shade. Only cells in neither band keep the table body fill.
			TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			// Width 0.75 against 1.0 at table level makes the inside lines of odd rows slightly
			// thinner than the rest of the grid, in the same colour.
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-8362846), 0.75);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-4214320);
			
			// The top-left corner cell gets a white fill; this format sets no text or border
			// properties.
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			
			topLeftCell.CellFormat.BackgroundColor = Color.White;
			
			return style;
		}

		/// <summary>
		/// Same construction as CreateMediumGrid2Accent4, with its own table border, body, header,
		/// last-column and band colours. Every region, width and nil-border setting matches that
		/// method, so a layout change belongs in all three.
		/// </summary>
		private static Style CreateMediumGrid2Accent5(DocumentCore document)
		{
			TableStyle style = new TableStyle(t.ani(-1437721685)){BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = Color.Black}, ParagraphFormat = {SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0}};
            // Same layout as CreateMediumGrid2Accent4; only the colour values differ. The border value is repeated for
            // the odd-row inside rules further down.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Body fill for cells outside every band and edge format.
			style.CellFormat.BackgroundColor = new Color(-2954511);
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			// The header row fill is the only header setting that differs from
			// CreateMediumGrid2Accent4.
			firstRow.CellFormat.BackgroundColor = new Color(-1181959);
			
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.FontColor = Color.Black;
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			
			lastColumn.CharacterFormat.Bold = false;
			lastColumn.CharacterFormat.FontColor = Color.Black;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			// As in CreateMediumGrid2Accent4, the last column is borderless with non-bold text and
			// its own fill.
			lastColumn.CellFormat.BackgroundColor = new Color(-2429197);
			
			TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// This band colour is the same value passed to the odd-row fill below. Changing one
			// without the other gives rows and columns different shades.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-5909022); 
			
			TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			// Same 0.75 width as the other Grid2 presets, in this method's border colour.
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11817786), 0.75); 
			oddBandedRows.CellFormat.BackgroundColor = new Color(-5909022);
			
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			// White top-left corner, as in the other two Grid2 presets.
			topLeftCell.CellFormat.BackgroundColor = Color.White;

			
			return style;
		}

		/// <summary>
		/// Same construction as CreateMediumGrid2Accent4 and CreateMediumGrid2Accent5, with its own
		/// set of colours for borders, body, header, last column and bands.
		/// </summary>
		private static Style CreateMediumGrid2Accent6(DocumentCore document)
		{
			TableStyle style = new TableStyle(t.ani(-1437721685)){BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal), CharacterFormat = {FontColor = Color.Black}, ParagraphFormat = {SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0}};
            // Same layout as CreateMediumGrid2Accent4; only the colour values differ. This border value is reused for
            // the odd-row inside rules.
            style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Body fill for cells that no band or edge format covers.
			style.CellFormat.BackgroundColor = new Color(-138032);
			
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			// Header fill. Text stays black and bold, as in the other Grid2 presets.
			firstRow.CellFormat.BackgroundColor = new Color(-68372);

			
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5); 
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.FontColor = Color.Black;
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			
			lastColumn.CharacterFormat.Bold = false;
			lastColumn.CharacterFormat.FontColor = Color.Black;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			// The last-column fill is the only last-column value that changes between the three
			// Grid2 methods.
			lastColumn.CellFormat.BackgroundColor = new Color(-136743);
			
			TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Shared band colour, repeated for the odd-row fill below.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-275806);
			
			TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			// The inside rules of odd rows reuse the table border colour at the thinner 0.75
			// width.
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-551354), 0.75); 
			oddBandedRows.CellFormat.BackgroundColor = new Color(-275806);
			
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			
			topLeftCell.CellFormat.BackgroundColor = Color.White;

			return style;
		}

		/// <summary>
		/// Builds a grid with white lines on grey fills. Header, total row and both edge columns
		/// use black fills with white bold text. Thick 3.0 white rules divide these edge regions
		/// from the body. CreateMediumGrid3Accent1 repeats this construction step by step, so
		/// layout changes belong in both.
		/// </summary>
		private static Style CreateMediumGrid3(DocumentCore document)
		{
			// Unlike CreateMediumGrid2Accent4, CreateMediumGrid2Accent5 and CreateMediumGrid2Accent6, this preset sets no base font colour. Text outside the
			// header, total and edge formats keeps whatever TableNormal or the document gives it.
			TableStyle style = new TableStyle(t.ani(-1437721685)){BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal), ParagraphFormat = {SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0}};
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0);
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Body fill for cells in even rows and even columns; both odd bands replace it.
			style.CellFormat.BackgroundColor = new Color(-4144960);
			
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			
			firstRow.CharacterFormat.Bold = true;
			// Italic is cleared explicitly for this region instead of being left to inheritance.
			// The same holds in the other three edge formats.
			firstRow.CharacterFormat.Italic = false;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0); 
			// A 3.0 rule under the header, against 1.0 on its other edges, separates the header
			// from the body.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0); 
			// No horizontal lines inside the header region, so a multi-row header reads as one
			// block.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
			firstRow.CellFormat.BackgroundColor = Color.Black;
			
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.Italic = false;
			lastRow.CharacterFormat.FontColor = Color.White;
			// The total row mirrors the header: 1.0 on the left, right and bottom, and vertical
			// dividers between its cells.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0); 
			// The heavy 3.0 rule goes on top here, the side facing the body.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0); 
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.Black;
			
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.Italic = false;
			firstColumn.CharacterFormat.FontColor = Color.White;
			// The first column has a 1.0 left edge and a 3.0 right edge, so the thick rule faces
			// the body.
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0); 
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0); 
			// Inside lines are cleared in both directions, so the column has no rules between its
			// cells.
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
			firstColumn.CellFormat.BackgroundColor = Color.Black;
			
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CharacterFormat.Italic = false;
			lastColumn.CharacterFormat.FontColor = Color.White;
			// The last column mirrors the first: its 3.0 rule is on the left, the side facing the
			// body.
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0); 
			// All other sides of the last column are set to nil. This includes its outer right
			// edge, unlike the first column, which keeps a 1.0 outer edge.
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			lastColumn.CellFormat.BackgroundColor = Color.Black;
			
			TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Each odd column gets a 1.0 white outline and no inside lines, so it shows as one
			// framed stripe.
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
			// The odd bands use a fill darker than the body. Odd rows use the same value.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-8355712); 
			
			TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			// Odd rows get 1.0 white lines on every side and inside. This is thicker than the
			// table's 0.75 inside lines.
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0); 
			oddBandedRows.CellFormat.BackgroundColor = new Color(-8355712);

			// This layout defines no top-left cell format, unlike the Grid2 presets.
			return style;
		}

		/// <summary>
		/// Same regions, white borders, widths and text settings as CreateMediumGrid3. Only the
		/// body, edge and band fill values change.
		/// </summary>
		private static Style CreateMediumGrid3Accent1(DocumentCore document)
		{
			// This preset has the same structure as CreateMediumGrid3. Only the fill colours differ, and one
			// value is shared by the header, total and edge columns.
			TableStyle style = new TableStyle(t.ani(-1437721685)){BaseStyle = (TableStyle) document.Styles.GetOrAdd(StyleTemplateType.TableNormal), ParagraphFormat = {SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0}, TableFormat = {RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0}};
			// Same white outside and inside widths, 1.0 and 0.75, as CreateMediumGrid3.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0);
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.75);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Body fill used where neither odd band applies.
			style.CellFormat.BackgroundColor = new Color(-2891794);
			
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.Italic = false;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0); 
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 3.0); 
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
			// The edge fill replaces the black used in CreateMediumGrid3. The text stays white and
			// bold on it.
			firstRow.CellFormat.BackgroundColor = new Color(-11566659);
			
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.Italic = false;
			lastRow.CharacterFormat.FontColor = Color.White;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0); 
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 3.0); 
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Nil, Color.Empty, 0.0);
			lastRow.CellFormat.BackgroundColor = new Color(-11566659);
			
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.Italic = false;
			firstColumn.CharacterFormat.FontColor = Color.White;
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 1.0); 
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.White, 3.0); 
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
			firstColumn.CellFormat.BackgroundColor = new Color(-11566659);
			
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CharacterFormat.Italic = false;
			lastColumn.CharacterFormat.FontColor = Color.White;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.White, 3.0); 
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0);
			lastColumn.CellFormat.BackgroundColor = new Color(-11566659);
			
			TableStyleFormat oddBandedColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.White, 1.0);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0);
			// Band fill, repeated for odd rows below, so both bands share one shade.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-5783586);
			
			TableStyleFormat oddBandedRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			// Odd rows have white 1.0 lines on every side, as in CreateMediumGrid3.
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.White, 1.0); 
			oddBandedRows.CellFormat.BackgroundColor = new Color(-5783586);

			// As in CreateMediumGrid3, no top-left cell format is registered before the style is
			// returned.
			return style;
		}
	}
}
