/*
 * Six private factory methods each build and return a new table style for the given document, and
 * all six follow the same steps in the same order. Each one takes the document's TableNormal style
 * as its base, sets table-wide paragraph, character, grid and cell defaults, then registers seven
 * conditional formats: first row, last row, first column, last column, odd banded columns, odd
 * banded rows and the top-left cell. The methods differ only in the integer values passed to the
 * Color constructor. The document is used only to fetch the base style, and the finished style is
 * handed back to the caller without being attached to the document here.
 */
using System;
using System.Linq;

namespace PrivovanSoft.Document
{
    partial class StyleTemplates
    {
		/// <summary>
		/// Returns a standard predefined <see cref="PrivovanSoft.Document.Tables.TableStyle">table style</see>.
		/// </summary>
		private static Style MediumGrid2Accent1(DocumentCore document)
		{
			// Every method in this file gives its style the same name, "NewStyle", so the name
			// does not tell which of the six variants was built. Only the method that ran does.
			PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			// The base style comes from GetOrAdd on the document's style collection, and the
			// settings below sit on top of it. The explicit cast throws InvalidCastException if
			// the returned entry is a Style of some other kind.
			tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// These character and paragraph values are table-wide defaults. The first-row,
			// last-row, first-column and last-column formats below set the font color again on
			// their own formats.
			tableStyle.CharacterFormat.FontColor = Color.Black;
			// Zero space after each paragraph and a line-spacing multiple of 1 keep the cell text
			// at single spacing with no extra gap under each paragraph inside a cell.
			tableStyle.ParagraphFormat.SpaceAfter = 0;
			tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyle.ParagraphFormat.LineSpacing = 1;
			// Band sizes of 1 make each row band and each column band a single row or column wide,
			// so the odd-band formats registered below fall on every other row and every other
			// column.
			tableStyle.TableFormat.RowBandSize = 1;
			tableStyle.TableFormat.ColumnBandSize = 1;
			// The zero left indent keeps the table's left edge at its container's left edge
			// instead of inheriting some other indent.
			tableStyle.TableFormat.IndentFromLeft = 0;
			// One call sets a single-line grid on all four outer edges and on both inside
			// directions, with width 1. The same color value is reused below for the banded-row
			// inside borders. The final argument is 0 in every SetBorders call in this file.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11566659), 1, 0);
			// Two of the four padding sides get 5.4 and the other two get zero, so cells have
			// horizontal breathing room only on the sides that take the nonzero values.
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			// This background is the body default. The conditional formats below give their own
			// backgrounds to the header, footer, edge columns, bands and top-left cell, so this
			// value shows only where none of them sets one.
			tableStyle.CellFormat.BackgroundColor = new Color(-2891794);

			// Each conditional format follows the same three steps: construct it with its type,
			// register it through AddOrReplace, then fill in its properties. Each of the seven
			// types is registered exactly once in this method.
			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.AddOrReplace(firstRow);
			// The header row is bold with a fixed black font, and its background is a separate
			// value from the body and band backgrounds.
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			firstRow.CellFormat.BackgroundColor = new Color(-1182984);

			// The last-row format draws a heavier rule above the final row and removes the grid
			// everywhere else within that row.
			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			// A width of 1.5 makes this black top rule wider than the grid lines of width 1 set
			// for the table.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			// This call covers the five sides the previous call left out, setting them to Nil with
			// Color.Empty and width 0. Because the two calls name disjoint sides, swapping their
			// order would give the same set of borders.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// A white background sets the last row apart from the colored body cells.
			lastRow.CellFormat.BackgroundColor = Color.White;

			// The first column is bold with a black font. With all six border sides set to Nil and
			// a white background, it looks like the last row but without the top rule.
			PrivovanSoft.Document.Tables.TableStyleFormat firstCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CharacterFormat.Bold = true;
			firstCol.CharacterFormat.FontColor = Color.Black;
			// All six border flags are cleared here, including both inside directions, so no grid
			// lines are drawn by this format within the first column.
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			// The last column keeps the black font but clears its borders the same way as the
			// first column.
			PrivovanSoft.Document.Tables.TableStyleFormat lastCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.AddOrReplace(lastCol);
			// Bold is set to false here, while the other three edge formats set it to true.
			// Last-column text therefore gets no bold from this format.
			lastCol.CharacterFormat.Bold = false;
			lastCol.CharacterFormat.FontColor = Color.Black;
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// The last column has its own background value, which differs from the body, header
			// and band values in this method.
			lastCol.CellFormat.BackgroundColor = new Color(-2365967);

			// The odd-banded-column format sets only a background. It changes no character format
			// and no borders.
			PrivovanSoft.Document.Tables.TableStyleFormat oddBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.AddOrReplace(oddBandCol);
			oddBandCol.CellFormat.BackgroundColor = new Color(-5783586);

			// Despite its variable name, this format is created with type OddBandedRows, so it
			// targets odd row bands. Go by the type argument, not the variable name.
			PrivovanSoft.Document.Tables.TableStyleFormat evenBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.AddOrReplace(evenBandCol);
			// The inside borders reuse the grid color value from the table format but with width
			// 0.75, narrower than the grid's 1. This call passes MultipleBorderTypes.Inside
			// instead of listing the two inside flags the way the other calls do.
			evenBandCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11566659), 0.75, 0);
			// The banded-row background uses the same value as the odd-banded-column background
			// above, so both kinds of band share one fill.
			evenBandCol.CellFormat.BackgroundColor = new Color(-5783586);

			// The top-left cell format only forces a white background and sets nothing else.
			PrivovanSoft.Document.Tables.TableStyleFormat firstCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			tableStyle.ConditionalFormats.AddOrReplace(firstCell);
			firstCell.CellFormat.BackgroundColor = Color.White;

			// The return type is declared as Style, so a caller that needs TableStyle members has
			// to cast the result.
			return tableStyle;
		}

		/// <summary>
		/// Returns a standard predefined <see cref="PrivovanSoft.Document.Tables.TableStyle">table style</see>.
		/// </summary>
		private static Style MediumGrid2Accent2(DocumentCore document)
		{
			// This method repeats MediumGrid2Accent1 step for step and changes only the Color
			// arguments. Any structural change made to one of the six methods has to be copied to
			// the other five to keep them matching.
			PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tableStyle.CharacterFormat.FontColor = Color.Black;
			tableStyle.ParagraphFormat.SpaceAfter = 0;
			tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyle.ParagraphFormat.LineSpacing = 1;
			tableStyle.TableFormat.RowBandSize = 1;
			tableStyle.TableFormat.ColumnBandSize = 1;
			tableStyle.TableFormat.IndentFromLeft = 0;
			// In this variant the grid color value is shared with the banded-row inside borders
			// further down, as in every method in this file.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-4173747), 1, 0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			// This body background is the fallback for cells that none of the seven conditional
			// formats below colors.
			tableStyle.CellFormat.BackgroundColor = new Color(-1059886);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			firstRow.CellFormat.BackgroundColor = new Color(-463379);

			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			// The black 1.5-wide top rule over the last row stays black in every variant. It is
			// not tied to this method's color values.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat firstCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CharacterFormat.Bold = true;
			firstCol.CharacterFormat.FontColor = Color.Black;
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat lastCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.AddOrReplace(lastCol);
			// As in the other variants, only the last column sets Bold to false.
			lastCol.CharacterFormat.Bold = false;
			lastCol.CharacterFormat.FontColor = Color.Black;
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastCol.CellFormat.BackgroundColor = new Color(-861221);

			PrivovanSoft.Document.Tables.TableStyleFormat oddBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.AddOrReplace(oddBandCol);
			// The odd-banded-column fill here equals the banded-row fill below, a pairing that
			// holds in every variant.
			oddBandCol.CellFormat.BackgroundColor = new Color(-2119770);

			// This format targets OddBandedRows, whatever its variable name suggests.
			PrivovanSoft.Document.Tables.TableStyleFormat evenBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.AddOrReplace(evenBandCol);
			evenBandCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-4173747), 0.75, 0);
			evenBandCol.CellFormat.BackgroundColor = new Color(-2119770);

			PrivovanSoft.Document.Tables.TableStyleFormat firstCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			tableStyle.ConditionalFormats.AddOrReplace(firstCell);
			firstCell.CellFormat.BackgroundColor = Color.White;

			return tableStyle;
		}

		/// <summary>
		/// Returns a standard predefined <see cref="PrivovanSoft.Document.Tables.TableStyle">table style</see>.
		/// </summary>
		private static Style MediumGrid2Accent3(DocumentCore document)
		{
			// This method builds the third variant with the same sequence of steps as the two
			// before it. Only the grid, body, header, last-column and band color values change.
			PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tableStyle.CharacterFormat.FontColor = Color.Black;
			tableStyle.ParagraphFormat.SpaceAfter = 0;
			tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyle.ParagraphFormat.LineSpacing = 1;
			tableStyle.TableFormat.RowBandSize = 1;
			tableStyle.TableFormat.ColumnBandSize = 1;
			tableStyle.TableFormat.IndentFromLeft = 0;
			// The grid color set here is used again for the banded-row inside borders.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-6571175), 1, 0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			tableStyle.CellFormat.BackgroundColor = new Color(-1642795);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			// This header background belongs to this variant only. Bold and the black font match
			// the other methods.
			firstRow.CellFormat.BackgroundColor = new Color(-657170);

			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			// The Nil call removes every last-row border except the top rule set on the previous
			// line.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat firstCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CharacterFormat.Bold = true;
			firstCol.CharacterFormat.FontColor = Color.Black;
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat lastCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.AddOrReplace(lastCol);
			lastCol.CharacterFormat.Bold = false;
			lastCol.CharacterFormat.FontColor = Color.Black;
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// This variant's last-column fill differs from its body and band fills.
			lastCol.CellFormat.BackgroundColor = new Color(-1379875);

			PrivovanSoft.Document.Tables.TableStyleFormat oddBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.AddOrReplace(oddBandCol);
			oddBandCol.CellFormat.BackgroundColor = new Color(-3285588);

			// This format is of type OddBandedRows. Its inside borders and fill pair with the grid
			// and the column bands of this method.
			PrivovanSoft.Document.Tables.TableStyleFormat evenBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.AddOrReplace(evenBandCol);
			evenBandCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-6571175), 0.75, 0);
			evenBandCol.CellFormat.BackgroundColor = new Color(-3285588);

			PrivovanSoft.Document.Tables.TableStyleFormat firstCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			tableStyle.ConditionalFormats.AddOrReplace(firstCell);
			firstCell.CellFormat.BackgroundColor = Color.White;

			return tableStyle;
		}

		/// <summary>
		/// Returns a standard predefined <see cref="PrivovanSoft.Document.Tables.TableStyle">table style</see>.
		/// </summary>
		private static Style MediumGrid2Accent4(DocumentCore document)
		{
			// This method builds the fourth variant in exactly the same order, so a change to the
			// steps of any one method belongs in all six.
			PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tableStyle.CharacterFormat.FontColor = Color.Black;
			tableStyle.ParagraphFormat.SpaceAfter = 0;
			tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyle.ParagraphFormat.LineSpacing = 1;
			tableStyle.TableFormat.RowBandSize = 1;
			tableStyle.TableFormat.ColumnBandSize = 1;
			tableStyle.TableFormat.IndentFromLeft = 0;
			// The grid and the banded-row inside borders again share one color value within this
			// method.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-8362846), 1, 0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			tableStyle.CellFormat.BackgroundColor = new Color(-2107160);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			// The header fill is this variant's own value. The bold black header text is common to
			// all six methods.
			firstRow.CellFormat.BackgroundColor = new Color(-856074);

			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			// As elsewhere, the five non-top sides of the last row are set to Nil with width 0.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat firstCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CharacterFormat.Bold = true;
			firstCol.CharacterFormat.FontColor = Color.Black;
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat lastCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.AddOrReplace(lastCol);
			lastCol.CharacterFormat.Bold = false;
			lastCol.CharacterFormat.FontColor = Color.Black;
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// The last column keeps bold off and gets this variant's own background.
			lastCol.CellFormat.BackgroundColor = new Color(-1712148);

			PrivovanSoft.Document.Tables.TableStyleFormat oddBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.AddOrReplace(oddBandCol);
			oddBandCol.CellFormat.BackgroundColor = new Color(-4214320);

			// This format applies to odd row bands because of the type argument passed here.
			PrivovanSoft.Document.Tables.TableStyleFormat evenBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.AddOrReplace(evenBandCol);
			evenBandCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-8362846), 0.75, 0);
			evenBandCol.CellFormat.BackgroundColor = new Color(-4214320);

			PrivovanSoft.Document.Tables.TableStyleFormat firstCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			tableStyle.ConditionalFormats.AddOrReplace(firstCell);
			firstCell.CellFormat.BackgroundColor = Color.White;

			return tableStyle;
		}

		/// <summary>
		/// Returns a standard predefined <see cref="PrivovanSoft.Document.Tables.TableStyle">table style</see>.
		/// </summary>
		private static Style MediumGrid2Accent5(DocumentCore document)
		{
			// This method builds the fifth variant with the same construction as the others. Only
			// the integer color arguments distinguish it.
			PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tableStyle.CharacterFormat.FontColor = Color.Black;
			tableStyle.ParagraphFormat.SpaceAfter = 0;
			tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyle.ParagraphFormat.LineSpacing = 1;
			tableStyle.TableFormat.RowBandSize = 1;
			tableStyle.TableFormat.ColumnBandSize = 1;
			tableStyle.TableFormat.IndentFromLeft = 0;
			// This grid color is reused at width 0.75 for the banded-row inside borders below.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-11817786), 1, 0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			// This body fill shows wherever none of the conditional formats sets a background.
			tableStyle.CellFormat.BackgroundColor = new Color(-2954511);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			firstRow.CellFormat.BackgroundColor = new Color(-1181959);

			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			// This call leaves only the top rule set on the previous line as a visible border in
			// the last row.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat firstCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CharacterFormat.Bold = true;
			firstCol.CharacterFormat.FontColor = Color.Black;
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat lastCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.AddOrReplace(lastCol);
			lastCol.CharacterFormat.Bold = false;
			lastCol.CharacterFormat.FontColor = Color.Black;
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastCol.CellFormat.BackgroundColor = new Color(-2429197);

			PrivovanSoft.Document.Tables.TableStyleFormat oddBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.AddOrReplace(oddBandCol);
			// The column-band fill matches the row-band fill set a few steps later.
			oddBandCol.CellFormat.BackgroundColor = new Color(-5909022);

			PrivovanSoft.Document.Tables.TableStyleFormat evenBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.AddOrReplace(evenBandCol);
			// Inside borders for the odd row bands use the grid's color value at the narrower 0.75
			// width.
			evenBandCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-11817786), 0.75, 0);
			evenBandCol.CellFormat.BackgroundColor = new Color(-5909022);

			PrivovanSoft.Document.Tables.TableStyleFormat firstCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			tableStyle.ConditionalFormats.AddOrReplace(firstCell);
			firstCell.CellFormat.BackgroundColor = Color.White;

			return tableStyle;
		}

		/// <summary>
		/// Returns a standard predefined <see cref="PrivovanSoft.Document.Tables.TableStyle">table style</see>.
		/// </summary>
		private static Style MediumGrid2Accent6(DocumentCore document)
		{
			// This method builds the sixth and final variant, which mirrors the other five method
			// bodies line for line apart from its color values.
			PrivovanSoft.Document.Tables.TableStyle tableStyle = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			tableStyle.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			tableStyle.CharacterFormat.FontColor = Color.Black;
			tableStyle.ParagraphFormat.SpaceAfter = 0;
			tableStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyle.ParagraphFormat.LineSpacing = 1;
			tableStyle.TableFormat.RowBandSize = 1;
			tableStyle.TableFormat.ColumnBandSize = 1;
			tableStyle.TableFormat.IndentFromLeft = 0;
			// The grid color here is the same value passed later for the banded-row inside
			// borders, as in the other methods.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, new Color(-551354), 1, 0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			tableStyle.CellFormat.BackgroundColor = new Color(-138032);

			PrivovanSoft.Document.Tables.TableStyleFormat firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.CharacterFormat.FontColor = Color.Black;
			// This header fill is specific to this variant, while the bold black header text is
			// shared with the other five.
			firstRow.CellFormat.BackgroundColor = new Color(-68372);

			PrivovanSoft.Document.Tables.TableStyleFormat lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.CharacterFormat.FontColor = Color.Black;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0);
			// Nil borders with Color.Empty and width 0 clear the remaining last-row sides, leaving
			// only the black top rule.
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			lastRow.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat firstCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.AddOrReplace(firstCol);
			firstCol.CharacterFormat.Bold = true;
			firstCol.CharacterFormat.FontColor = Color.Black;
			firstCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			firstCol.CellFormat.BackgroundColor = Color.White;

			PrivovanSoft.Document.Tables.TableStyleFormat lastCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.AddOrReplace(lastCol);
			lastCol.CharacterFormat.Bold = false;
			lastCol.CharacterFormat.FontColor = Color.Black;
			lastCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0, 0);
			// The last column again has Bold off and a fill of its own.
			lastCol.CellFormat.BackgroundColor = new Color(-136743);

			PrivovanSoft.Document.Tables.TableStyleFormat oddBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.AddOrReplace(oddBandCol);
			oddBandCol.CellFormat.BackgroundColor = new Color(-275806);

			// The odd-row-band format pairs its inside borders with the grid color and its fill
			// with the column bands.
			PrivovanSoft.Document.Tables.TableStyleFormat evenBandCol = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.AddOrReplace(evenBandCol);
			evenBandCol.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, new Color(-551354), 0.75, 0);
			evenBandCol.CellFormat.BackgroundColor = new Color(-275806);

			PrivovanSoft.Document.Tables.TableStyleFormat firstCell = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.TopLeftCell);
			tableStyle.ConditionalFormats.AddOrReplace(firstCell);
			// The top-left cell is forced to white here, as in every variant.
			firstCell.CellFormat.BackgroundColor = Color.White;

			// The caller receives the unattached style typed as Style and can cast it to
			// TableStyle if it needs the table-specific members.
			return tableStyle;
		}

	}
}
