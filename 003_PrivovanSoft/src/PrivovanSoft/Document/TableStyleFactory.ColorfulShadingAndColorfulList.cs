/*
 * Builds six table styles as static factory methods of the partial TableStyleFactory, and each
 * uses the document only to look up its TableNormal style as the base. Every method creates a new
 * TableStyle with black text, no space after paragraphs, line spacing of 1.0 under the Multiple
 * rule, row and column band size 1 and the same cell padding. Each then attaches conditional
 * formats for the first and last rows, the first and last columns, and odd row and column bands.
 * CreateBorderedTableStyle2 alone sets table-level borders and adds top-corner formats. The other
 * five share one layout and differ only in their colors.
 */
using System;
using PrivovanSoft.Document.Tables;
namespace PrivovanSoft.Document;
internal static partial class TableStyleFactory
{
	/// <summary>
	/// Returns the built TableStyle typed as Style. Unlike the other five methods, it draws borders
	/// at table level and gives the first row a white background instead of a colored one.
	/// </summary>
	private static Style CreateBorderedTableStyle2(DocumentCore document)
	{
		// All six methods pass the same argument to StringTable.Z for the style's name. The cast
		// on BaseStyle throws InvalidCastException if GetOrAdd returns a style that is not a
		// TableStyle.
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = 
			{
				FontColor = Color.Black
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
			}
		};
		// The table's top edge is drawn at width 3.0, six times the 0.5 used for the other outer
		// sides on the next line, and in the same color as the first row's bottom border.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11817786), 3.0, 0.0);
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 0.5, 0.0);
		// Inside lines are thin and white, so on the colored cell backgrounds they read as gaps
		// between cells rather than dark rules.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Single, Color.White, 0.5, 0.0);
		// This background is set after the initializer, unlike in the other five methods, but it
		// has the same effect. It is the color for cells that no conditional format recolors, such
		// as even banded rows and columns.
		tableStyle.CellFormat.BackgroundColor = new Color(-68372);
		// Each conditional format is created for one table region and passed to
		// ConditionalFormats.Z, and then its character and cell settings are filled in.
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		// The header's bottom rule repeats the 3.0-wide table top border, so the header ends up
		// framed top and bottom by heavy lines.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 3.0, 0.0);
		// Nil is set explicitly on every other side of the header cells, so only the bottom rule
		// is defined for this row.
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// The header gets a white background, while the first and last columns use white text. The
		// top corners are handled separately at the end of this method.
		tableStyleFormat.CellFormat.BackgroundColor = Color.White;
		// The total row inverts the header: bold white text on the darker color that the first and
		// last columns also use.
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.FontColor = Color.White;
		// The total row's top edge is a white 0.75 line, thicker than the 0.5 inside lines.
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.White, 0.75, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = new Color(-4827640);
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.FontColor = Color.White;
		// The horizontal lines inside the first column use the same color as that column's
		// background, set below, so they disappear into it. All other sides of the column are set
		// to Nil.
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-4827640), 0.5, 0.0);
		tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat3.CellFormat.BackgroundColor = new Color(-4827640);
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.FontColor = Color.White;
		// The last column sets every side to Nil, including inside horizontals, so unlike the
		// first column it defines no lines of its own.
		tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat4.CellFormat.BackgroundColor = new Color(-4827640);
		// Only odd bands get formats. With band size 1, every other column and row takes these
		// colors, and the rest keep the table-level background.
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-273228);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-275806);
		// The top corner cells lie in both the first row, which has a white background, and the
		// first or last column, which has white text. These two entries set black text for exactly
		// those corner cells.
		TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.TopRightCell);
		tableStyle.ConditionalFormats.Z(tableStyleFormat7);
		tableStyleFormat7.CharacterFormat.FontColor = Color.Black;
		TableStyleFormat tableStyleFormat8 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
		tableStyle.ConditionalFormats.Z(tableStyleFormat8);
		tableStyleFormat8.CharacterFormat.FontColor = Color.Black;
		return tableStyle;
	}

	/// <summary>
	/// Follows the shared layout of the last five methods: no table-level borders, a colored header
	/// with white bold text, a total row in the header color on white, bold first and last columns,
	/// and odd bands.
	/// </summary>
	private static Style CreateGrayTableStyle3(DocumentCore document)
	{
		// In this method and the four after it, the base cell background is set inside the
		// initializer. It shows in even banded rows and columns and in any cell no conditional
		// format recolors.
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = 
			{
				FontColor = Color.Black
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
				BackgroundColor = new Color(-1644826)
			}
		};
		// The header is bold white text on a solid color, separated from the body by a white 1.5
		// bottom border.
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
		// Gray, Warm and Gold all use -6407624 for the header background. Silver and Rose each use
		// their own value.
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-6407624);
		// The total row mirrors the header: the header's background color becomes its font color,
		// on a white background.
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.FontColor = new Color(-6407624);
		// A black 1.5 top border divides the total row from the body. It is the only black line
		// this layout sets.
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
		// The first and last columns only turn bold and keep the cell colors of whatever row or
		// band they fall in.
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		// Odd banded columns set every side to Nil and get their own background. Odd banded rows
		// only change the background and leave borders alone.
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-4144960);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-3355444);
		return tableStyle;
	}

	/// <summary>
	/// Same structure as CreateGrayTableStyle and the same header color. Only the base and band
	/// backgrounds differ, so a change to the layout must be repeated in each sibling method.
	/// </summary>
	private static Style CreateWarmTableStyle(DocumentCore document)
	{
		// The name comes from the same StringTable.Z argument as every other style here, so this
		// is not what tells the six styles apart.
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = 
			{
				FontColor = Color.Black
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
				BackgroundColor = new Color(-1182984)
			}
		};
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
		// This value must stay equal to the total row's font color set below, because the total
		// row reuses the header color as its text.
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-6407624);
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.FontColor = new Color(-6407624);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// This is the odd-column band color. The odd-row color on the next format differs from it,
		// so a cell where an odd row and an odd column cross could show either, depending on how
		// formats are combined.
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2891794);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2365967);
		return tableStyle;
	}

	/// <summary>
	/// Gold variant of the shared layout. It differs from Warm only in the base background and the
	/// two band colors.
	/// </summary>
	private static Style CreateGoldTableStyle(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = 
			{
				FontColor = Color.Black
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
				BackgroundColor = new Color(-463379)
			}
		};
		// The header format is set up exactly as in Gray and Warm, including the -6407624
		// background.
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-6407624);
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		tableStyleFormat2.CharacterFormat.FontColor = new Color(-6407624);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		// As in the sibling methods, only odd banded columns clear their borders. Odd banded rows
		// keep whatever lines apply otherwise.
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1059886);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-861221);
		return tableStyle;
	}

	/// <summary>
	/// Silver variant with its own header color, -10072446. It is used both for the header
	/// background and for the total row's text.
	/// </summary>
	private static Style CreateSilverTableStyle(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = 
			{
				FontColor = Color.Black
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
				BackgroundColor = new Color(-657170)
			}
		};
		// The header setup matches the other shared-layout methods except for its background
		// color.
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-10072446);
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		// This font color must match the header background above for the total row to mirror the
		// header as it does in the sibling styles.
		tableStyleFormat2.CharacterFormat.FontColor = new Color(-10072446);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		// Odd columns clear all six border kinds, including the inside lines, before taking their
		// band background.
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1642795);
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1379875);
		return tableStyle;
	}

	/// <summary>
	/// Rose variant of the shared layout. Its header and total row both use -8479680 in place of
	/// the header color used by the other shared-layout methods.
	/// </summary>
	private static Style CreateRoseTableStyle(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
		{
			BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
			CharacterFormat = 
			{
				FontColor = Color.Black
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
				BackgroundColor = new Color(-856074)
			}
		};
		// The first row gets bold white text over the header color, with a white 1.5 bottom
		// border, as in the other shared-layout methods.
		TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat);
		tableStyleFormat.CharacterFormat.Bold = true;
		tableStyleFormat.CharacterFormat.FontColor = Color.White;
		tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.White, 1.5, 0.0);
		tableStyleFormat.CellFormat.BackgroundColor = new Color(-8479680);
		TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.Z(tableStyleFormat2);
		tableStyleFormat2.CharacterFormat.Bold = true;
		// The total row's text reuses the header background color, keeping the two rows paired.
		tableStyleFormat2.CharacterFormat.FontColor = new Color(-8479680);
		tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.5, 0.0);
		tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat3);
		tableStyleFormat3.CharacterFormat.Bold = true;
		TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.Z(tableStyleFormat4);
		tableStyleFormat4.CharacterFormat.Bold = true;
		// The band formats follow the same order and settings as in the siblings; only the
		// background values change.
		TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.Z(tableStyleFormat5);
		tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2107160);
		// Odd banded rows set only a background, so they keep the black total-row rule and white
		// header rule defined by the row formats.
		TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.Z(tableStyleFormat6);
		tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1712148);
		return tableStyle;
	}
}
