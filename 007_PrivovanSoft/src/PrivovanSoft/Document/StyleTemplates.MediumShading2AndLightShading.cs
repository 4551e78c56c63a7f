/*
 * Builds seven predefined table styles: two in a medium shading family with heavy top and bottom
 * lines and filled header row and side columns, and five in a light shading family with thin lines
 * and filled odd bands. Each factory uses its DocumentCore only to fetch the TableNormal style as
 * a base, then creates a new TableStyle and sets its paragraph, table, border and padding
 * defaults. It then attaches one conditional format per table region through
 * ConditionalFormats.AddOrReplace. Each region format is created, passed to AddOrReplace and only
 * then given its properties. The factories keep no state of their own beyond what document.Styles
 * holds, and none calls another, so they can run in any order.
 */
using System;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// Builds the medium shading style whose first row, first column and last column share one
		/// fill value and whose odd row and column bands share another. The document argument is
		/// read once, to look up TableNormal as the base. The object returned is a TableStyle typed
		/// as Style. CreateMediumShading2Accent6 differs from this method only in that first fill
		/// value.
		/// </summary>
		private static Style CreateMediumShading2Accent5(DocumentCore document)
		{
			// The constructor argument is the same expression in all seven factories here.
			// BaseStyle is cast from whatever GetOrAdd returns, so a non-table style registered
			// under TableNormal would throw InvalidCastException here, before any other setting is
			// made. ParagraphFormat = { ... } and TableFormat = { ... } are nested initializers
			// without new. C# therefore assigns members on the objects the getters already return,
			// and a null getter result would throw NullReferenceException.
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			// Only the table's top and bottom edges are set at table level, as single lines of
			// width 2.25. Left, right and inside edges get no setting here.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			// Two of the four padding values are 5.4 and two are 0. All seven styles in this file
			// use this same padding.
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			// Each region follows one pattern: construct a TableStyleFormat for one region type,
			// pass it to AddOrReplace, then set its properties. No region type appears twice in
			// one method, so nothing is replaced within a single call.
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// The header row gets bold white text. The paragraph lines repeat the style-level
			// SpaceAfter 0 and LineSpacing 1 with the Multiple rule, and add SpaceBefore 0, which
			// the style level does not set.
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.ParagraphFormat.SpaceBefore = 0;
			firstRow.ParagraphFormat.SpaceAfter = 0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1;
			// The two SetBorders calls cover disjoint sides, so their order does not change the
			// result. Top and bottom get the same 2.25 single line as the table edges, and the
			// other four sides are marked Nil with empty color and zero width.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// Header fill for this variant. The same value is repeated for firstColumn and
			// lastColumn below, so changing the accent means editing all three.
			firstRow.CellFormat.BackgroundColor = new Color(-11817786);
			// The last row sets black text and the same paragraph spacing as the header row, but
			// does not set Bold.
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.ParagraphFormat.SpaceBefore = 0;
			lastRow.ParagraphFormat.SpaceAfter = 0;
			lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			lastRow.ParagraphFormat.LineSpacing = 1;
			// The last row draws a double line of width 0.75 on its top and a 2.25 single line on
			// its bottom. The bottom line matches the table edge, and the two calls touch
			// different sides.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// The last row takes an explicit white fill, unlike the filled header row.
			lastRow.CellFormat.BackgroundColor = Color.White;
			// The first column is bold and white like the header row, but with different border
			// sides.
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.FontColor = Color.White;
			// Here Top sits in the Nil list and only Bottom is drawn. In the first row both Top
			// and Bottom are drawn.
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstColumn.CellFormat.BackgroundColor = new Color(-11817786);
			// The last column shares the header's text settings and fill.
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CharacterFormat.FontColor = Color.White;
			// The last column sets only the Nil sides and draws no Top or Bottom line, whereas
			// firstColumn draws its bottom edge.
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastColumn.CellFormat.BackgroundColor = new Color(-11817786);
			// Odd column bands clear their left, right and inside edges with Nil and take the band
			// fill. The odd row bands below set only the fill and no borders.
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// Band fill, shared by both odd row and odd column bands. Because it is one value, a
			// cell lying in both kinds of band gets the same color from either format.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);
			// The top-right corner sets only borders and no character format. The top-left corner
			// below also sets a white font color. Neither corner sets Bold.
			PrivovanSoft.Document.Tables.TableStyleFormat topRightCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
			style.ConditionalFormats.AddOrReplace(topRightCell);
			topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CharacterFormat.FontColor = Color.White;
			// The corner borders repeat the header row's pattern: a 2.25 single line top and
			// bottom, with the other sides Nil.
			topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			return style;
		}

		/// <summary>
		/// Builds the same medium shading style as CreateMediumShading2Accent5, step for step. The
		/// one difference is the fill used for the first row, first column and last column.
		/// Borders, widths, padding, the odd-band fill and every text setting are identical, so a
		/// change to one of these two methods usually belongs in both.
		/// </summary>
		private static Style CreateMediumShading2Accent6(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.White;
			firstRow.ParagraphFormat.SpaceBefore = 0;
			firstRow.ParagraphFormat.SpaceAfter = 0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// Header fill for this variant, repeated at firstColumn and lastColumn below.
			firstRow.CellFormat.BackgroundColor = new Color(-551354);
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.ParagraphFormat.SpaceBefore = 0;
			lastRow.ParagraphFormat.SpaceAfter = 0;
			lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			lastRow.ParagraphFormat.LineSpacing = 1;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			firstColumn.CharacterFormat.FontColor = Color.White;
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			firstColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstColumn.CellFormat.BackgroundColor = new Color(-551354);
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CharacterFormat.FontColor = Color.White;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastColumn.CellFormat.BackgroundColor = new Color(-551354);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// The band fill is the same value as in the Accent5 variant, and both odd rows and odd
			// columns use it.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-2565928);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-2565928);
			PrivovanSoft.Document.Tables.TableStyleFormat topRightCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopRightCell);
			style.ConditionalFormats.AddOrReplace(topRightCell);
			topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			topRightCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat topLeftCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			style.ConditionalFormats.AddOrReplace(topLeftCell);
			topLeftCell.CharacterFormat.FontColor = Color.White;
			topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0);
			topLeftCell.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			return style;
		}

		/// <summary>
		/// Builds the light shading style. Thin black single lines of width 1 run along the table's
		/// top and bottom and under the header row. The last row and both side columns are bold,
		/// and odd row and column bands are filled. Only the band formats set a fill; no other
		/// region here does. Unlike the medium shading factories, this style also sets black text
		/// at style level, so the light variants share that default.
		/// </summary>
		private static Style CreateLightShading(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				CharacterFormat = 
				{
					FontColor = Color.Black
				}
				, 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			// The width is 1 here, against 2.25 in the medium shading styles. The five light
			// factories differ from each other only in this border color and in the band fill.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			// The header row draws a line under itself and clears its top edge with Nil. It sets
			// no character format, so this region neither bolds nor recolors header text.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			// This last-row font color is the same value in all five light styles, whatever their
			// border color.
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			// The last row draws both a top and a bottom line in the border color, so a line
			// separates it from the rows above.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			// The first column sets only Bold, with no border or fill. The last column below also
			// draws top and bottom lines.
			firstColumn.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Rows and columns use one band fill value. With band sizes of 1 set above, odd bands
			// alternate with unfilled ones one row or column at a time.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-4144960);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-4144960);
			return style;
		}

		/// <summary>
		/// Builds a light shading variant. It repeats CreateLightShading, but the lines on the
		/// table edges, under the header row, and on the last row and last column use one accent
		/// color value instead of black. The band fill also uses a different value. Style-level
		/// black text and the last-row font color stay the same as in CreateLightShading.
		/// </summary>
		private static Style CreateLightShadingAccent1(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				CharacterFormat = 
				{
					FontColor = Color.Black
				}
				, 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			// This border color value appears at four places in the method: table edges, header
			// underline, last row and last column. Keep them together when changing the accent.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Band fill for this variant, used by both odd rows and odd columns.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-2891794);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-2891794);
			return style;
		}

		/// <summary>
		/// Builds another light shading variant with the same structure as
		/// CreateLightShadingAccent1. Only the border color value and the band fill value differ,
		/// and each value is repeated in the same places.
		/// </summary>
		private static Style CreateLightShadingAccent2(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				CharacterFormat = 
				{
					FontColor = Color.Black
				}
				, 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			// Border color for this variant, repeated on the header underline, the last row and
			// the last column below.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Band fill for this variant, used by both odd row and odd column bands.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-1059886);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-1059886);
			return style;
		}

		/// <summary>
		/// Builds another light shading variant, identical in structure to the other light
		/// factories. Only the border color and band fill values differ.
		/// </summary>
		private static Style CreateLightShadingAccent3(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				CharacterFormat = 
				{
					FontColor = Color.Black
				}
				, 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			// Border color for this variant, reused at three more places in this method.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Band fill for this variant, shared by odd rows and odd columns.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-1642795);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-1642795);
			return style;
		}

		/// <summary>
		/// Builds the last light shading variant in this file, with the same steps as the other
		/// light factories. Only its border color and band fill values differ.
		/// </summary>
		private static Style CreateLightShadingAccent4(DocumentCore document)
		{
			PrivovanSoft.Document.Tables.TableStyle style = new PrivovanSoft.Document.Tables.TableStyle(t.ani(-1437721685))
			{
				BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)(document.Styles.GetOrAdd(StyleTemplateType.TableNormal)), 
				CharacterFormat = 
				{
					FontColor = Color.Black
				}
				, 
				ParagraphFormat = 
				{
					SpaceAfter = 0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1
				}
				, 
				TableFormat = 
				{
					RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0
				}
			}
			;
			// Border color for this variant, reused on the header underline, last row and last
			// column.
			style.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
			style.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			style.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			style.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = new Color(-14726787);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			style.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			PrivovanSoft.Document.Tables.TableStyleFormat lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			style.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			lastColumn.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1, 0);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			style.ConditionalFormats.AddOrReplace(oddBandedColumns);
			// Band fill for this variant, shared by odd rows and odd columns.
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-2107160);
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			style.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-2107160);
			return style;
		}
	}
}
