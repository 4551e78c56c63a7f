/*
 * Builds ready-made table styles for a document in two families. The list styles have a solid
 * outside border in one color, a filled first row with white bold text, a double-ruled last row
 * and boxed odd bands. The shading styles use a colored text color, only top and bottom rules, and
 * a tinted fill on odd bands. Each factory creates a new TableStyle and resolves the document's
 * TableNormal style through document.Styles.GetOrAdd as its base. It then sets table-wide
 * paragraph, banding, indent, border and padding values, and adds one conditional format per table
 * region before setting that format's properties. The methods share no fields, and every call
 * returns a newly constructed style object.
 */
using System;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// Black list variant. Color.Black appears in six places: the outside border, the first-row
		/// fill, both last-row border calls and the two odd-band border calls. Changing the look
		/// consistently means editing all six together.
		/// </summary>
		private static Style CreateLightList(DocumentCore document)
		{
			// All six factories in this file pass StyleTemplateType.GridTable1Light here, whatever
			// the method name says. The returned styles therefore differ only in the formatting
			// set below, not in this constructor argument.
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			// The base style comes from the document's own style collection, so the document must
			// not be null. The cast throws InvalidCastException if the entry stored for
			// TableNormal is not a TableStyle.
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// Zero space after, with a Multiple line spacing of 1.0, gives single-spaced table
			// paragraphs with no gap below each one. These values are set on this style itself
			// rather than left to the base.
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			// A band size of 1 makes each band one row or column wide. In a five-row table, rows
			// 1, 3 and 5 fall in odd row bands and receive the OddBandedRows format added at the
			// end of the method.
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			// Zero indent keeps the table's left edge aligned with the surrounding text margin.
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// Only the outer edges get a border here: single style with a width argument of 1.
			// Inner grid lines come from the odd-band formats below, not from the table-wide
			// borders.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1, 0);
			// Padding is 5.40 on the first and third sides and zero on the other two, so cell text
			// is spaced from two opposite cell edges only.
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			// Although the variable is named wholeTable, it is built with
			// TableStyleFormatType.FirstRow, so everything set on it applies to the first row.
			// White bold text on a black fill keeps that row readable, and the font color only
			// works together with the dark background set a few lines down.
			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			// The format object is added to the collection first and configured afterwards through
			// the same reference.
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.CharacterFormat.FontColor = Color.White;
			// SpaceBefore and SpaceAfter are both zeroed for the row itself, in addition to the
			// table-wide SpaceAfter, so the first row's paragraphs carry no extra vertical gap
			// either side.
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			wholeTable.CellFormat.BackgroundColor = Color.Black;

			// The variable is named firstRow but carries TableStyleFormatType.LastRow, so its
			// settings shape the last row: bold text with no fill, a double rule on top and single
			// lines on the remaining sides.
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			// The top edge uses a Double border with width 0.75, thinner than the 1 used
			// elsewhere. This sets the last row apart from the rows above it.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, (Double)0.75, (Double)0.0);
			// The flags are combined with |, so one call sets left, right and bottom together to
			// single black lines of width 1.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, (Double)1, (Double)0.0);

			// The first and last columns only turn bold; they add no borders or fill, so those
			// cells keep whatever border the band formats give them.
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			// Odd column bands get a single border of width 1 on their outside edges, which draws
			// vertical lines around every other column. Even bands have no conditional format in
			// this style.
			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, (Double)1, (Double)0.0);

			// Odd row bands are boxed the same way. Combined with the column boxes, this forms the
			// list's grid lines without any inside borders on the table itself.
			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, (Double)1, (Double)0.0);

			// The concrete TableStyle is returned as its base type Style.
			return tl;
		}

		/// <summary>
		/// Same layout as the black list variant, with the literal -11566659 passed to new Color in
		/// all six places where that variant uses Color.Black. First-row text stays Color.White.
		/// </summary>
		private static Style CreateLightListAccent1(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// The color is built from a signed integer literal. The same literal recurs five more
			// times below, and all copies must agree or the border, header fill and rules will no
			// longer match.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1, 0);
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.CharacterFormat.FontColor = Color.White;
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			// Only the fill of the first row takes the accent value; its font color is still
			// white, as set two statements above.
			wholeTable.CellFormat.BackgroundColor = new Color(-11566659);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			// The last row's double top rule uses the same accent value and the same 0.75 width as
			// in the black variant.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11566659), (Double)0.75, (Double)0.0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			// The odd-band boxes use the accent value too, so the whole grid is drawn in one
			// color.
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), (Double)1, (Double)0.0);

			return tl;
		}

		/// <summary>
		/// Same construction as the other list variants, with -4173747 as the single color value
		/// repeated across the border, first-row fill, last-row rules and band boxes.
		/// </summary>
		private static Style CreateLightListAccent2(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// The outside border uses the -4173747 value with width 1, matching the band boxes set
			// at the end of the method.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1, 0);
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.CharacterFormat.FontColor = Color.White;
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			// The first-row fill uses the same value as the borders, so the header blends into the
			// outer frame.
			wholeTable.CellFormat.BackgroundColor = new Color(-4173747);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			// The double rule stays at width 0.75 here as in every list variant, and only its
			// color changes.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4173747), (Double)0.75, (Double)0.0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), (Double)1, (Double)0.0);

			return tl;
		}

		/// <summary>
		/// A further list variant whose only difference is the color value -6571175, used in the
		/// same six places as the other list factories.
		/// </summary>
		private static Style CreateLightListAccent3(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// Changing this literal alone would leave the header fill, last-row rules and band
			// boxes in the old color; they repeat it below.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1, 0);
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.CharacterFormat.FontColor = Color.White;
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			// The white bold text set just above depends on this fill for contrast.
			wholeTable.CellFormat.BackgroundColor = new Color(-6571175);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6571175), (Double)0.75, (Double)0.0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			// The odd column and odd row boxes use the same color and width 1 as the outer border,
			// so the grid lines look uniform.
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), (Double)1, (Double)0.0);

			return tl;
		}

		/// <summary>
		/// A further list variant with -8362846 as the single color value, repeated in the same six
		/// places.
		/// </summary>
		private static Style CreateLightListAccent4(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// Outside border with width 1 in this variant's color. The spacing argument after the
			// width is 0 here as in the other factories.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1, 0);
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.CharacterFormat.FontColor = Color.White;
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			// The header fill repeats the border color value.
			wholeTable.CellFormat.BackgroundColor = new Color(-8362846);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8362846), (Double)0.75, (Double)0.0);
			// Single lines on the last row's left, right and bottom close it off below the double
			// top rule.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), (Double)1, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), (Double)1, (Double)0.0);

			return tl;
		}

		/// <summary>
		/// Shading variant that works differently from the list styles. The text color is set once
		/// for the whole table, the frame has only top and bottom rules, the first and last rows
		/// have no fill, and odd bands get a pale fill instead of boxes. It uses three color
		/// values: one for text, one for rules and one for band fill.
		/// </summary>
		private static Style CreateLightShadingAccent5(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// The font color is set on the style itself rather than on a conditional format, so
			// all regions use it unless a format overrides it, and none below does.
			tl.CharacterFormat.FontColor = new Color(-13532005);
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// Only the top and bottom outer edges get a single rule of width 1. The table has no
			// left, right or inside borders.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1, 0);
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			// The wholeTable variable again holds the FirstRow format. Here it only makes text
			// bold and draws top and bottom rules, without any fill or font color.
			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			wholeTable.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), (Double)1, (Double)0.0);
			// The first row's other sides and inner lines are set explicitly to BorderStyle.Nil
			// with Color.Empty and width 0 rather than left unset. This gives a header framed only
			// above and below.
			wholeTable.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);

			// The LastRow format, held in the firstRow variable, repeats the header's treatment:
			// bold text, single rules above and below, and Nil on every other side. Unlike the
			// list styles, it uses no double rule.
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), (Double)1, (Double)0.0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);

			// The first and last columns are bold only, so emphasis comes from weight alone.
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			// Odd column bands get Nil on their sides and inner lines plus a background fill.
			// Alternating columns are shaded rather than ruled.
			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);
			oddColumn.CellFormat.BackgroundColor = new Color(-2954511);

			// Odd row bands use the same fill value as odd columns. A cell lying in both an odd
			// row and an odd column gets the same color whichever format takes effect.
			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);
			oddRow.CellFormat.BackgroundColor = new Color(-2954511);

			// The returned style carries the text color, two outer rules and the five conditional
			// formats configured above.
			return tl;
		}

		/// <summary>
		/// Same structure as the previous shading variant, with three different color values:
		/// -1872886 for text, -551354 for rules and -138032 for band fill.
		/// </summary>
		private static Style CreateLightShadingAccent6(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle tl = new PrivovanSoft.Document.Tables.TableStyle(StyleTemplateType.GridTable1Light);
			tl.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// The text color applies table-wide, and no conditional format in this method changes
			// it.
			tl.CharacterFormat.FontColor = new Color(-1872886);
			tl.ParagraphFormat.SpaceAfter = (Double)0.0;
			tl.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tl.ParagraphFormat.LineSpacing = 1.0;
			tl.TableFormat.RowBandSize = 1;
			tl.TableFormat.ColumnBandSize = 1;
			tl.TableFormat.IndentFromLeft = (Double)0.0;

			// Top and bottom rules use -551354. The first and last rows repeat the same value, so
			// all horizontal rules share one color.
			tl.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1, 0);
			tl.TableFormat.DefaultCellPadding = new Padding(5.40, 0, 5.40, 0);

			PrivovanSoft.Document.Tables.TableStyleFormat wholeTable = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstRow);
			tl.ConditionalFormats.AddOrReplace(wholeTable);
			wholeTable.CharacterFormat.Bold = true;
			wholeTable.ParagraphFormat.SpaceBefore = (Double)0.0;
			wholeTable.ParagraphFormat.SpaceAfter = (Double)0.0;
			wholeTable.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			wholeTable.ParagraphFormat.LineSpacing = 1.0;
			wholeTable.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), (Double)1, (Double)0.0);
			// As in the previous variant, the header's side and inner borders are set to Nil
			// explicitly, so any borders TableNormal may define for those sides do not show in the
			// first row.
			wholeTable.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastRow);
			tl.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = (Double)0.0;
			firstRow.ParagraphFormat.SpaceAfter = (Double)0.0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1.0;
			// The last row mirrors the first row's borders exactly, which frames the table body
			// between matching rules.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), (Double)1, (Double)0.0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);

			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.FirstColumn);
			tl.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.LastColumn);
			tl.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;

			PrivovanSoft.Document.Tables.TableStyleFormat oddColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tl.ConditionalFormats.AddOrReplace(oddColumn);
			oddColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);
			// The odd-column fill -138032 is repeated for odd rows below. Both must change
			// together for the bands to stay uniform.
			oddColumn.CellFormat.BackgroundColor = new Color(-138032);

			PrivovanSoft.Document.Tables.TableStyleFormat oddRow = new PrivovanSoft.Document.Tables.TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tl.ConditionalFormats.AddOrReplace(oddRow);
			oddRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, (Double)0, (Double)0.0);
			// The odd-row fill is the same value; even rows and columns keep no fill.
			oddRow.CellFormat.BackgroundColor = new Color(-138032);

			return tl;
		}
	}
}
