/*
 * Builds ready-made table styles for two grid designs and returns each one as a Style, with one
 * private builder per variant. Every builder follows the same sequence. It creates a TableStyle
 * and links its base style to the document's TableNormal style through dc.Styles.GetOrAdd. It then
 * sets whole-table paragraph, character, border and padding values, and finally registers one
 * conditional format per table region and fills it in. The three GridTable2 builders differ from
 * each other only in their color constants, and so do the four GridTable3 builders; the two
 * designs differ in which regions get borders, bold text and fills.
 */
using System;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class StyleTemplates
	{
		#region GridTable2
		/// <summary>
		/// Builds a new style object on every call; the only call that touches dc is the GetOrAdd
		/// lookup of TableNormal. Each line color in this variant comes from one accent constant,
		/// and the band fill comes from a second.
		/// </summary>
		private static Style GetGridTable2_Accent4(DocumentCore dc)
		{
			// Every builder in this file passes the same value to t.afc, so the variants differ
			// only in the formatting set below, not in this constructor argument.
			TableStyle st = new TableStyle(t.afc(945896917));
			// Any property this method leaves unset falls back to the TableNormal base style. The
			// explicit cast throws InvalidCastException if the lookup returns a non-table style.
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// SpaceAfter 0 combined with Multiple spacing at 1.0 gives single-spaced cell
			// paragraphs with no extra gap below them.
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.CharacterFormat.FontColor = Color.Black;
			// Band sizes of 1 make rows, and separately columns, alternate one by one between the
			// odd-band format and the table default instead of in groups.
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// Only the outer frame gets a single 1.0-wide line at table level; this design adds no
			// inner grid lines here.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			// Two padding sides are 5.4 and the other two are zero; every builder in this file
			// uses this same padding.
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

			// Each format type is added once per builder, so AddOrReplace never meets an entry of
			// the same type from this method. The properties are filled in after the add call, the
			// same order used in every block below.
			TableStyleFormat footerfirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(footerfirstRow);
			// Only the first row gets a size change (12.0); all other regions keep the character
			// size of the base style.
			footerfirstRow.CharacterFormat.Size = 12.0;
			// The first-row bottom line is 3.0 wide against 1.0 for the outer frame, so it is
			// three times heavier than every other line in this style.
			footerfirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 3.0, 0.0);
			// The other sides and inner lines of first-row cells are set to Nil with Color.Empty
			// and zero width. Bottom is left out of this flag set so the heavy line set just above
			// is not overwritten.
			footerfirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top |MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The white fill on this row, the last row, both edge columns and the top-left cell
			// gives those regions a fill value of their own alongside the band shading.
			footerfirstRow.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(lastRow);
			// The last row mirrors the first row from the opposite edge: a 1.0 top line, every
			// other edge Nil, and no size change.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(firstCol);
			// The first column keeps only a right-hand accent line. Left is among the Nil sides,
			// so these cells also set the frame's left edge to Nil.
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(lastCol);
			// The last column mirrors the first column: a left line is kept and the right edge,
			// among the others, is set to Nil.
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-8362846), 1.0, 0.0);
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			lastCol.CellFormat.BackgroundColor = Color.White;

			// The column band clears its vertical edges and inner lines but leaves Top and Bottom
			// alone; the row band below does the reverse. Both use the same fill value.
			TableStyleFormat oddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(oddBandedC);
			oddBandedC.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			oddBandedC.CellFormat.BackgroundColor = new Color(-2107160);

			// Leaving Left and Right out of this set keeps the frame's sides on rows that fall in
			// the odd band.
			TableStyleFormat oddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(oddBandedR);
			oddBandedR.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal |MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			oddBandedR.CellFormat.BackgroundColor = new Color(-2107160);

			// The top-left cell only gets a fill; it takes no border change of its own.
			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			st.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;

			// The bottom-left cell lies in both the last row, which draws a top line, and the
			// first column. This format sets only that cell's top edge to Nil.
			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			st.ConditionalFormats.AddOrReplace(bottomLeftCell);
			bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

			// The TableStyle is returned through its Style base type.
			return st;
		}

		/// <summary>
		/// Same construction as the Accent4 builder, line for line; only the accent line color and
		/// the band fill value differ.
		/// </summary>
		private static Style GetGridTable2_Accent5(DocumentCore dc)
		{
			TableStyle st = new TableStyle(t.afc(945896917));
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.CharacterFormat.FontColor = Color.Black;
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// The accent value is used as a line color five times: frame (1.0), first-row bottom
			// (3.0), last-row top (1.0), first-column right (1.0) and last-column left (1.0). A
			// color change has to touch all five to keep the variant consistent.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

			TableStyleFormat footerfirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(footerfirstRow);
			footerfirstRow.CharacterFormat.Size = 12.0;
			// The first-row rule stays at 3.0 in every GridTable2 variant; only its color follows
			// the accent.
			footerfirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 3.0, 0.0);
			footerfirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			footerfirstRow.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(lastCol);
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			lastCol.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat oddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(oddBandedC);
			oddBandedC.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The band fill appears twice, here and in the row band below, and the two values
			// match so column and row shading look the same.
			oddBandedC.CellFormat.BackgroundColor = new Color(-2954511);

			TableStyleFormat oddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(oddBandedR);
			oddBandedR.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			oddBandedR.CellFormat.BackgroundColor = new Color(-2954511);

			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			st.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			st.ConditionalFormats.AddOrReplace(bottomLeftCell);
			// The bottom-left exception is carried over unchanged from the Accent4 builder.
			bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);

			return st;
		}

		/// <summary>
		/// Third GridTable2 variant, built the same way as Accent4 and Accent5 with its own pair of
		/// color values. The region directives only group the construction steps.
		/// </summary>
		private static Style GetGridTable2_Accent6(DocumentCore dc)
		{
			#region TableStyle
			TableStyle st = new TableStyle(t.afc(945896917));
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.CharacterFormat.FontColor = Color.Black;
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// The frame color here is reused by the first-row, last-row and edge-column lines
			// further down.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);

			TableStyleFormat footerfirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(footerfirstRow);
			footerfirstRow.CharacterFormat.Size = 12.0;
			footerfirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 3.0, 0.0);
			footerfirstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			footerfirstRow.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat lastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat firstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat lastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(lastCol);
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			lastCol.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat oddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(oddBandedC);
			oddBandedC.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// This fill matches the one set for odd row bands two blocks below.
			oddBandedC.CellFormat.BackgroundColor = new Color(-138032);

			TableStyleFormat oddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(oddBandedR);
			oddBandedR.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			oddBandedR.CellFormat.BackgroundColor = new Color(-138032);

			TableStyleFormat topLeftCell = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			st.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CellFormat.BackgroundColor = Color.White;

			TableStyleFormat bottomLeftCell = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
			st.ConditionalFormats.AddOrReplace(bottomLeftCell);
			// The same corner exception as in the other two variants; removing it would let the
			// bottom-left cell keep whatever top edge the last-row format gives it.
			bottomLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			#endregion
			return st;
		}
		#endregion

		#region GridTable3
		/// <summary>
		/// Unlike GridTable2, this design draws every outer and inner line at table level, gives
		/// every cell a default fill and uses most conditional formats for bold text. It sets no
		/// font color and no character size, so both come from the base style.
		/// </summary>
		private static Style GetGridTable3(DocumentCore dc)
		{
			#region TableStyle
			TableStyle st = new TableStyle(t.afc(945896917));
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// All six flags are set together, giving a full 1.0 grid in one color. The conditional
			// formats below only change the last-row top edge.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-12566464), 1.0, 0.0);
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// The fill is set on the style-level CellFormat, so it is the default for every cell.
			// The two band formats assign their own fill value.
			st.CellFormat.BackgroundColor = new Color(-4144960);

			TableStyleFormat headerFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(headerFirstRow);
			// The first row only turns bold; it keeps the full grid and the default fill.
			headerFirstRow.CharacterFormat.Bold = true;

			TableStyleFormat headerLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(headerLastRow);
			headerLastRow.CharacterFormat.Bold = true;
			// The last row is bold, and its top line is 2.25 wide against 1.0 for the rest of the
			// grid. This is the only border override in the GridTable3 builders.
			headerLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-12566464), 2.25, 0.0);

			TableStyleFormat headerFirstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(headerFirstCol);
			// Both edge columns only turn bold; neither sets a fill or border.
			headerFirstCol.CharacterFormat.Bold = true;

			TableStyleFormat headerLastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(headerLastCol);
			headerLastCol.CharacterFormat.Bold = true;

			TableStyleFormat headerOddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(headerOddBandedC);
			// Odd column and row bands share one fill value, distinct from the default cell fill
			// set on the style.
			headerOddBandedC.CellFormat.BackgroundColor = new Color(-8355712);

			TableStyleFormat headerOddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(headerOddBandedR);
			headerOddBandedR.CellFormat.BackgroundColor = new Color(-8355712);
			#endregion
			// No corner-cell formats are added in this design, unlike GridTable2.
			return st;
		}

		/// <summary>
		/// Same structure as GetGridTable3, with three accent values: the grid line color (also
		/// used for the heavier last-row line), the default cell fill and the band fill.
		/// </summary>
		private static Style GetGridTable3_Accent1(DocumentCore dc)
		{
			#region TableStyle
			TableStyle st = new TableStyle(t.afc(945896917));
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// The grid color here has to match the last-row top line further down, which repeats
			// the same constant.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8675123), 1.0, 0.0);
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Default fill for all cells; the band formats below use a different value.
			st.CellFormat.BackgroundColor = new Color(-2891794);

			TableStyleFormat headerFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(headerFirstRow);
			headerFirstRow.CharacterFormat.Bold = true;

			TableStyleFormat headerLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(headerLastRow);
			headerLastRow.CharacterFormat.Bold = true;
			// The width stays 2.25 in every GridTable3 variant; only the color changes.
			headerLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-8675123), 2.25, 0.0);

			TableStyleFormat headerFirstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(headerFirstCol);
			headerFirstCol.CharacterFormat.Bold = true;

			TableStyleFormat headerLastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(headerLastCol);
			headerLastCol.CharacterFormat.Bold = true;

			TableStyleFormat headerOddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(headerOddBandedC);
			// The same constant is used for the row band below.
			headerOddBandedC.CellFormat.BackgroundColor = new Color(-5783586);

			TableStyleFormat headerOddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(headerOddBandedR);
			headerOddBandedR.CellFormat.BackgroundColor = new Color(-5783586);
			#endregion
			return st;
		}

		/// <summary>
		/// Another GridTable3 variant; only the three color constants differ from
		/// GetGridTable3_Accent1.
		/// </summary>
		private static Style GetGridTable3_Accent2(DocumentCore dc)
		{
			#region TableStyle
			TableStyle st = new TableStyle(t.afc(945896917));
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// Grid line color for this variant, repeated in the last-row top line.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-3179655), 1.0, 0.0);
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Default fill for all cells in this variant.
			st.CellFormat.BackgroundColor = new Color(-1059886);

			TableStyleFormat headerFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(headerFirstRow);
			headerFirstRow.CharacterFormat.Bold = true;

			TableStyleFormat headerLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(headerLastRow);
			headerLastRow.CharacterFormat.Bold = true;
			// Uses the same color as the table grid, at the heavier 2.25 width.
			headerLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-3179655), 2.25, 0.0);

			TableStyleFormat headerFirstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(headerFirstCol);
			headerFirstCol.CharacterFormat.Bold = true;

			TableStyleFormat headerLastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(headerLastCol);
			headerLastCol.CharacterFormat.Bold = true;

			TableStyleFormat headerOddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(headerOddBandedC);
			// Column band fill; the row band below uses the same value.
			headerOddBandedC.CellFormat.BackgroundColor = new Color(-2119770);

			TableStyleFormat headerOddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(headerOddBandedR);
			headerOddBandedR.CellFormat.BackgroundColor = new Color(-2119770);
			#endregion
			return st;
		}

		/// <summary>
		/// The last GridTable3 variant; as with the others, only the grid color, default fill and
		/// band fill differ.
		/// </summary>
		private static Style GetGridTable3_Accent3(DocumentCore dc)
		{
			#region TableStyle
			TableStyle st = new TableStyle(t.afc(945896917));
			st.BaseStyle = (TableStyle)dc.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			st.ParagraphFormat.SpaceAfter = 0.0;
			st.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			st.ParagraphFormat.LineSpacing = 1.0;
			st.TableFormat.RowBandSize = 1;
			st.TableFormat.ColumnBandSize = 1;
			st.TableFormat.IndentFromLeft = 0.0;
			// Grid line color, reused by the last-row top line.
			st.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
			st.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			st.CellFormat.BackgroundColor = new Color(-1642795);

			TableStyleFormat headerFirstRow = new TableStyleFormat(TableStyleFormatType.FirstRow);
			st.ConditionalFormats.AddOrReplace(headerFirstRow);
			headerFirstRow.CharacterFormat.Bold = true;

			TableStyleFormat headerLastRow = new TableStyleFormat(TableStyleFormatType.LastRow);
			st.ConditionalFormats.AddOrReplace(headerLastRow);
			headerLastRow.CharacterFormat.Bold = true;
			// Heavier 2.25 rule above the last row, in the grid color.
			headerLastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4993918), 2.25, 0.0);

			TableStyleFormat headerFirstCol = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			st.ConditionalFormats.AddOrReplace(headerFirstCol);
			headerFirstCol.CharacterFormat.Bold = true;

			TableStyleFormat headerLastCol = new TableStyleFormat(TableStyleFormatType.LastColumn);
			st.ConditionalFormats.AddOrReplace(headerLastCol);
			headerLastCol.CharacterFormat.Bold = true;

			TableStyleFormat headerOddBandedC = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			st.ConditionalFormats.AddOrReplace(headerOddBandedC);
			// Band fill shared by odd columns and odd rows.
			headerOddBandedC.CellFormat.BackgroundColor = new Color(-3285588);

			TableStyleFormat headerOddBandedR = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			st.ConditionalFormats.AddOrReplace(headerOddBandedR);
			headerOddBandedR.CellFormat.BackgroundColor = new Color(-3285588);
			#endregion
			// Returned through the Style base type, like every other builder in this file.
			return st;
		}
		#endregion
	}
}
