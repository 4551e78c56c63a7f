/*
 * Builds six table styles, named Colorful List Accent 1 through 6. Each builder uses the document
 * core only to fetch the TableNormal style through dc.Styles.GetOrAdd, which becomes the base
 * style. It then sets shared paragraph, character and table defaults, table-level borders and cell
 * padding. Last, it registers one TableStyleFormat for each conditional region: first and last
 * row, first and last column, and odd row and column bands; Accents 3 to 6 also register two
 * corner cells. Accents 1 and 2 follow one layout and Accents 3 to 6 another, and within a layout
 * only the color values differ. No builder adds the new style to dc.Styles; each returns it to its
 * caller.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// Builds Colorful List Accent 1: top and bottom table borders in one accent value, a bold
		/// last row with its own font color, bold first and last columns, and one shading value for
		/// odd row and column bands. With no access modifier the method is private to
		/// StyleTemplates. It allocates a new style on every call, so two calls return two distinct
		/// objects.
		/// </summary>
		static Style Table_ColorfulList_Accent1(DocumentCore dc)
		{
			// The nested braces without new set properties on the CharacterFormat, ParagraphFormat
			// and TableFormat instances the style already holds, rather than replacing them. The
			// cast throws InvalidCastException if GetOrAdd returns a style that is not a
			// TableStyle. Band sizes of 1 make each row and each column its own band, so odd-band
			// shading alternates one by one; a size of 2 would shade two, skip two. Multiple
			// spacing of 1 with SpaceAfter 0 keeps cell paragraphs single-spaced with no gap
			// after.
			TableStyle style = new TableStyle("Colorful List Accent 1")
			{
				BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat = {FontColor = Color.Black},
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
					IndentFromLeft = 0.0
				}
			} ;
			// Only Top and Bottom are given here, so the table's left, right and inside lines stay
			// unset. The value after the color, 1, matches every other single border in this
			// style.
			style.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-11817786),
				1,
				0.0);
			// The first and third Padding values are 5.4 and the second and fourth are 0, the same
			// in all six builders. Changing the default padding therefore means editing each
			// builder.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Each conditional format is created with its region type, passed to AddOrReplace, and
			// only then filled in. Each TableStyleFormatType is used once per builder, so no call
			// here replaces an earlier format.
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// The first row gets a single bottom rule in the accent value. The next call sets its
			// top to Nil; the two calls cover disjoint sides, so their order does not matter.
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-11817786),
				1,
				0.0);
			// Nil with Color.Empty and zeros records an explicit no-border value for the first
			// row's top, separate from the table-level top border set earlier.
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			// The last row combines bold text, a font color value that Accent 2 also uses, and top
			// and bottom rules in the accent value.
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-11817786),
				1,
				0.0);
			// The first column format only makes text bold and sets no borders, while the last
			// column below is bold and also draws top and bottom rules.
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-11817786),
				1,
				0.0);
			// Odd column bands and odd row bands share one background value, so a cell in both
			// gets the same shading whichever format takes precedence. With band size 1, the
			// first, third and fifth bands are shaded.
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.BackgroundColor = new Color(-2954511);
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(-2954511);
			// The declared return type is Style, so callers must cast to reach members declared on
			// TableStyle.
			return style;
		}

		/// <summary>
		/// Builds Accent 2 with the same layout as Accent 1; only the accent border value and the
		/// band shading value differ. A structural change to one of the two builders must be copied
		/// to the other.
		/// </summary>
		static Style Table_ColorfulList_Accent2(DocumentCore dc)
		{
			// Apart from the name string, the defaults in this initializer repeat Accent 1
			// exactly.
			TableStyle style = new TableStyle("Colorful List Accent 2")
			{
				BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat = {FontColor = Color.Black},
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
					IndentFromLeft = 0.0
				}
			} ;
			// The value -551354 recurs in every single border of this style: table top and bottom,
			// first-row bottom, last-row top and bottom, and last-column top and bottom.
			style.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-551354),
				1,
				0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// As in Accent 1, bottom and top are disjoint sides, so swapping these two calls
			// changes nothing.
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-551354),
				1,
				0.0);
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			// This font color is the same value as in Accent 1, not this style's accent value.
			// Changing the accent does not change the last-row text color.
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-551354),
				1,
				0.0);
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-551354),
				1,
				0.0);
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddColumns);
			// -138032 shades both odd columns and odd rows and differs from the border accent
			// value.
			oddColumns.CellFormat.BackgroundColor = new Color(-138032);
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.BackgroundColor = new Color(-138032);
			return style;
		}

		/// <summary>
		/// Builds Accent 3, the first of the layout shared by Accents 3 to 6. It has an Outside
		/// table border, a first row with size 12 text and a bottom rule taking 3, and white first
		/// and last rows and columns, each with one single inner rule. Its banded shading clears
		/// inner lines, and it adds two corner formats. It uses Color.Black where Accents 4 to 6
		/// pass a numeric accent value.
		/// </summary>
		static Style Table_ColorfulList_Accent3(DocumentCore dc)
		{
			TableStyle style = new TableStyle("Colorful List Accent 3")
			{
				BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat = {FontColor = Color.Black},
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
					IndentFromLeft = 0.0
				}
			} ;
			// Uses the Outside combination where Accents 1 and 2 list only Top and Bottom.
			style.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Outside,
				BorderStyle.Single,
				Color.Black,
				1,
				0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// No other format in this style sets a character size, so only the first row's text is
			// set to 12.
			firstRow.CharacterFormat.Size = 12;
			// The value after the color is 3 here, against 1 for every other single border in this
			// style.
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				Color.Black,
				3,
				0.0);
			// The other five sides, including both inside directions, are Nil, so bottom is the
			// only single side in this format. None of them overlaps the Bottom set just before,
			// so the two calls can run in either order.
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			// The first row, last row and first and last columns all get Color.White, giving the
			// edge regions a background value of their own beside the shaded odd bands.
			firstRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			// The last row mirrors the first: a single rule on top only, taking 1 rather than 3,
			// with every other side Nil and no character size.
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Single,
				Color.Black,
				1,
				0.0);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			// The first column has a single rule on its right and Nil on the other five sides. The
			// last column below mirrors it, with the single rule on its left.
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Right,
				BorderStyle.Single,
				Color.Black,
				1,
				0.0);
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left,
				BorderStyle.Single,
				Color.Black,
				1,
				0.0);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastColumn.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddColumns);
			// Odd column bands clear left, right and both inside directions but leave top and
			// bottom unset. Odd row bands clear top, bottom and both inside directions but leave
			// left and right unset. So neither band format touches the two sides at the ends of
			// its band.
			oddColumns.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			// -4144960 shades both odd column and odd row bands in this style.
			oddColumns.CellFormat.BackgroundColor = new Color(-4144960);
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddRows.CellFormat.BackgroundColor = new Color(-4144960);
			// The top-left cell lies in both the first row and the first column, which already set
			// white. This format repeats white for that corner only and sets no borders.
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;
			// The bottom-left cell lies in the last row, which draws a single top rule, and in the
			// first column, which sets Top to Nil. This corner format states Nil for that top side
			// directly. No top-right or bottom-right formats exist.
			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			style.ConditionalFormats.AddOrReplace(bottomLeftCell);
			bottomLeftCell.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			return style;
		}

		/// <summary>
		/// Builds Accent 4 with Accent 3's layout. It uses -11566659 in place of Color.Black for
		/// every single border and -2891794 for band shading; the Nil calls, values after the
		/// color, size 12 and white backgrounds match Accent 3.
		/// </summary>
		static Style Table_ColorfulList_Accent4(DocumentCore dc)
		{
			TableStyle style = new TableStyle("Colorful List Accent 4")
			{
				BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat = {FontColor = Color.Black},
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
					IndentFromLeft = 0.0
				}
			} ;
			// The accent value here must match the one used in the first-row, last-row and
			// edge-column rules below to keep all single borders alike.
			style.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Outside,
				BorderStyle.Single,
				new Color(-11566659),
				1,
				0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// Only the first row sets a size, as in Accent 3.
			firstRow.CharacterFormat.Size = 12;
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-11566659),
				3,
				0.0);
			// Five sides go to Nil, disjoint from the Bottom set just before.
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Single,
				new Color(-11566659),
				1,
				0.0);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Right,
				BorderStyle.Single,
				new Color(-11566659),
				1,
				0.0);
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left,
				BorderStyle.Single,
				new Color(-11566659),
				1,
				0.0);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastColumn.CellFormat.BackgroundColor = Color.White;
			// The odd column format clears the same four sides as in Accent 3 and leaves top and
			// bottom unset.
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddColumns.CellFormat.BackgroundColor = new Color(-2891794);
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddRows.CellFormat.BackgroundColor = new Color(-2891794);
			// The corner format repeats the white already set by the first row and first column.
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;
			// Resolves the bottom-left top side, which the last row sets single and the first
			// column sets Nil, to Nil.
			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			style.ConditionalFormats.AddOrReplace(bottomLeftCell);
			bottomLeftCell.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			return style;
		}

		/// <summary>
		/// Builds Accent 5 with Accent 3's layout. It uses -4173747 for every single border and
		/// -1059886 for band shading; all other settings match Accents 3, 4 and 6.
		/// </summary>
		static Style Table_ColorfulList_Accent5(DocumentCore dc)
		{
			TableStyle style = new TableStyle("Colorful List Accent 5")
			{
				BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat = {FontColor = Color.Black},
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
					IndentFromLeft = 0.0
				}
			} ;
			// The Outside border uses the same accent value as every single inner rule in this
			// builder.
			style.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Outside,
				BorderStyle.Single,
				new Color(-4173747),
				1,
				0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// Size 12 and the 3 on the next call mark the first row apart from the last row, which
			// keeps default size and takes 1.
			firstRow.CharacterFormat.Size = 12;
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-4173747),
				3,
				0.0);
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			// The last row's single rule is on top only, with Nil on the other sides in the next
			// call.
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Single,
				new Color(-4173747),
				1,
				0.0);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Right,
				BorderStyle.Single,
				new Color(-4173747),
				1,
				0.0);
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left,
				BorderStyle.Single,
				new Color(-4173747),
				1,
				0.0);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastColumn.CellFormat.BackgroundColor = Color.White;
			// Both band formats below use -1059886, so crossing bands show one shading value.
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddColumns.CellFormat.BackgroundColor = new Color(-1059886);
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddRows.CellFormat.BackgroundColor = new Color(-1059886);
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;
			// Same corner handling as Accents 3 and 4; only the bottom-left cell's top side is
			// set.
			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			style.ConditionalFormats.AddOrReplace(bottomLeftCell);
			bottomLeftCell.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			return style;
		}

		/// <summary>
		/// Builds Accent 6, the last of the Accent 3 layout. It uses -6571175 for every single
		/// border and -1642795 for band shading.
		/// </summary>
		static Style Table_ColorfulList_Accent6(DocumentCore dc)
		{
			TableStyle style = new TableStyle("Colorful List Accent 6")
			{
				BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				CharacterFormat = {FontColor = Color.Black},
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
					IndentFromLeft = 0.0
				}
			} ;
			// As in the other Outside-layout builders, this accent value recurs in the first-row,
			// last-row and edge-column rules.
			style.TableFormat.Borders.SetBorders(
				MultipleBorderTypes.Outside,
				BorderStyle.Single,
				new Color(-6571175),
				1,
				0.0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat firstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// Size 12 applies to first-row text only.
			firstRow.CharacterFormat.Size = 12;
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Bottom,
				BorderStyle.Single,
				new Color(-6571175),
				3,
				0.0);
			firstRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Single,
				new Color(-6571175),
				1,
				0.0);
			lastRow.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat firstColumn = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			// The first-column rule on the right mirrors the last-column rule on the left further
			// down.
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Right,
				BorderStyle.Single,
				new Color(-6571175),
				1,
				0.0);
			firstColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			firstColumn.CellFormat.BackgroundColor = Color.White;
			TableStyleFormat lastColumn = new TableStyleFormat(TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left,
				BorderStyle.Single,
				new Color(-6571175),
				1,
				0.0);
			lastColumn.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			lastColumn.CellFormat.BackgroundColor = Color.White;
			// Odd column and odd row bands each clear four sides and share one background value,
			// as in Accents 3 to 5.
			TableStyleFormat oddColumns = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddColumns);
			oddColumns.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddColumns.CellFormat.BackgroundColor = new Color(-1642795);
			TableStyleFormat oddRows = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddRows);
			oddRows.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			oddRows.CellFormat.BackgroundColor = new Color(-1642795);
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;
			// The bottom-left format sets only Nil for the top side, with no background; the
			// top-left format above sets only a white background.
			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			style.ConditionalFormats.AddOrReplace(bottomLeftCell);
			bottomLeftCell.CellFormat.Borders.SetBorders(
				MultipleBorderTypes.Top,
				BorderStyle.Nil,
				Color.Empty,
				0.0,
				0.0);
			// The finished style goes back to the caller without being added to dc.Styles.
			return style;
		}
	}
}
