/*
 * Builds six ready-made table styles for a DocumentCore: two banded variants and four grid
 * variants, each returned as a Style. Every method runs the same sequence. It creates a TableStyle
 * whose base is the document's TableNormal style and fills in shared character, paragraph and
 * table defaults. It then sets the table-level borders and cell padding. Finally it registers one
 * TableStyleFormat per table region through ConditionalFormats.AddOrReplace and sets that region's
 * bold, size, borders and background. The methods share no state; their only outside effect is the
 * GetOrAdd lookup on document.Styles.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document;

internal static partial class StyleTemplates
{
	/// <summary>
	/// Banded variant with only a top and bottom line at table level, a rule under the header row,
	/// and a boxed bold last row. The first and last columns are bold, and odd row and odd column
	/// bands share one tint. The line color -11817786 is repeated in every border call rather than
	/// held in a variable, so changing it means editing each occurrence.
	/// </summary>
	private static Style CreateBandedStyleTeal(DocumentCore document)
	{
		// The constructor gets t.ani(-1437721685), the same call with the same argument used in
		// all six methods. BaseStyle is cast to TableStyle, so this throws InvalidCastException if
		// GetOrAdd returns another Style type for TableNormal. The nested initializers written
		// without new, such as CharacterFormat = { ... }, set properties on objects the new
		// TableStyle already exposes rather than replacing them, so those objects must be non-null
		// right after construction. With LineSpacingRule.Multiple, a LineSpacing of 1.0 gives
		// single spacing, and 2.0 would double it.
		TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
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
				IndentFromLeft = 0.0
			}
		};
		// The MultipleBorderTypes flags are combined with | so one call covers several edges. Here
		// only the top and bottom edges get a single line, and left, right and inside edges are
		// left unset by this style. A width of 1.0 and a trailing 0.0 appear on most line-drawing
		// calls in this file.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
		// The arguments alternate 5.4 and 0.0, so two opposite sides get padding and the other two
		// get none; the values are identical in all six styles.
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		// The header-row format draws a line in the border color under the header cells.
		TableStyleFormat item = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.AddOrReplace(item);
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
		// Border style Nil with Color.Empty and zero width gives the header cells an explicit
		// empty top edge, in place of the single top line the table itself declares.
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// The last row is bold, takes font color -14726787 (the same value in both banded styles)
		// and is enclosed between a top and a bottom line in the border color.
		TableStyleFormat item2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.AddOrReplace(item2);
		item2.CharacterFormat.Bold = true;
		item2.CharacterFormat.FontColor = new Color(-14726787);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
		// The first column only becomes bold; it gets no borders or background of its own.
		TableStyleFormat item3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item3);
		item3.CharacterFormat.Bold = true;
		// Unlike the first column, the last column also gets top and bottom lines, matching the
		// last-row treatment.
		TableStyleFormat item4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item4);
		item4.CharacterFormat.Bold = true;
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1.0, 0.0);
		// Odd column bands and odd row bands use the same background -2954511. With both band
		// sizes set to 1 in the initializer, every other column and every other row is an odd
		// band. A cell in both kinds of band gets the same tint whichever format wins.
		TableStyleFormat item5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.AddOrReplace(item5);
		item5.CellFormat.BackgroundColor = new Color(-2954511);
		TableStyleFormat item6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.AddOrReplace(item6);
		item6.CellFormat.BackgroundColor = new Color(-2954511);
		return tableStyle;
	}

	/// <summary>
	/// Same structure as CreateBandedStyleTeal, setting for setting. Only the line color (-551354)
	/// and the band tint (-138032) differ, while the last-row font color stays -14726787. A change
	/// to a shared setting has to be made in both methods to keep them alike.
	/// </summary>
	private static Style CreateBandedStyleOrange(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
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
				IndentFromLeft = 0.0
			}
		};
		// Table-level top and bottom lines use -551354, which every later border call in this
		// method repeats.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat item = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.AddOrReplace(item);
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
		// Clears the header cells' top edge so the table's top line is not restated for them, as
		// in the teal variant.
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		TableStyleFormat item2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.AddOrReplace(item2);
		item2.CharacterFormat.Bold = true;
		// The last-row font color is the same value the teal variant uses, not derived from this
		// method's line color.
		item2.CharacterFormat.FontColor = new Color(-14726787);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
		TableStyleFormat item3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item3);
		item3.CharacterFormat.Bold = true;
		TableStyleFormat item4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item4);
		item4.CharacterFormat.Bold = true;
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1.0, 0.0);
		TableStyleFormat item5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.AddOrReplace(item5);
		// Odd column and row bands share -138032, so cells where both bands meet show one uniform
		// tint.
		item5.CellFormat.BackgroundColor = new Color(-138032);
		TableStyleFormat item6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.AddOrReplace(item6);
		item6.CellFormat.BackgroundColor = new Color(-138032);
		return tableStyle;
	}

	/// <summary>
	/// Grid variant with a single outer frame in Color.Black and a size-12 header row set off by a
	/// thicker rule. Thin lines separate the last row and the first and last columns, odd bands
	/// carry a tint, and the edge regions get white backgrounds. The three grid methods that follow
	/// repeat this layout with a numeric color in place of Color.Black.
	/// </summary>
	private static Style CreateGridStyleBlack(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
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
				IndentFromLeft = 0.0
			}
		};
		// Outside covers the four outer edges with one flag. No inside lines are set at table
		// level, so any interior separators come from the conditional formats below.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, Color.Black, 1.0, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat item = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.AddOrReplace(item);
		// The header text size is 12.0. Its bottom rule is 3.0 wide against 1.0 for every other
		// line in this method, making it three times as thick.
		item.CharacterFormat.Size = 12.0;
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 3.0, 0.0);
		// All five other header edges are set to Nil in one call, so the only line on a header
		// cell is the thick bottom rule.
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// White background on the header, the same white given to the last row, the first and last
		// columns and the top-left corner.
		item.CellFormat.BackgroundColor = Color.White;
		// The last row keeps only a thin top line and sets its remaining outer and inside edges to
		// Nil.
		TableStyleFormat item2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.AddOrReplace(item2);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, Color.Black, 1.0, 0.0);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item2.CellFormat.BackgroundColor = Color.White;
		// The first column draws only its right edge. Its left edge lies on the table's outer
		// frame and is still given Nil here alongside the top, bottom and inside edges.
		TableStyleFormat item3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item3);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, Color.Black, 1.0, 0.0);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item3.CellFormat.BackgroundColor = Color.White;
		// Mirror of the first-column format: only the left edge is drawn, and the right, top,
		// bottom and inside edges are Nil.
		TableStyleFormat item4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item4);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, Color.Black, 1.0, 0.0);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item4.CellFormat.BackgroundColor = Color.White;
		// Odd column bands clear Left, Right and inside edges but leave Top and Bottom untouched.
		// Odd row bands below do the opposite, clearing Top, Bottom and inside edges and leaving
		// Left and Right.
		TableStyleFormat item5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.AddOrReplace(item5);
		item5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Both band kinds use -4144960, so where an odd row crosses an odd column the tint is the
		// same either way.
		item5.CellFormat.BackgroundColor = new Color(-4144960);
		TableStyleFormat item6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.AddOrReplace(item6);
		item6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item6.CellFormat.BackgroundColor = new Color(-4144960);
		// The top-left cell lies in both the header row and the first column, and both already set
		// white; this entry states white for the corner cell itself.
		TableStyleFormat item7 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item7);
		item7.CellFormat.BackgroundColor = Color.White;
		// The bottom-left cell also lies in the last row, whose format draws a top line. This
		// entry sets that one edge to Nil for the corner cell.
		TableStyleFormat item8 = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item8);
		item8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		return tableStyle;
	}

	/// <summary>
	/// Same layout as CreateGridStyleBlack, with -11566659 replacing Color.Black in every line,
	/// including the 3.0 header rule, and -2891794 as the band tint.
	/// </summary>
	private static Style CreateGridStyleBlue(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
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
				IndentFromLeft = 0.0
			}
		};
		// The outer frame color is repeated in every drawn line below.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat item = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.AddOrReplace(item);
		item.CharacterFormat.Size = 12.0;
		// The thick header rule uses the same color as the frame, only wider.
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 3.0, 0.0);
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.AddOrReplace(item2);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item3);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item3.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item4);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-11566659), 1.0, 0.0);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item4.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.AddOrReplace(item5);
		item5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Column and row bands again share one tint value.
		item5.CellFormat.BackgroundColor = new Color(-2891794);
		TableStyleFormat item6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.AddOrReplace(item6);
		item6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item6.CellFormat.BackgroundColor = new Color(-2891794);
		TableStyleFormat item7 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item7);
		item7.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item8 = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item8);
		// As in the black variant, the bottom-left corner's top edge is set to Nil.
		item8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		return tableStyle;
	}

	/// <summary>
	/// Same layout as CreateGridStyleBlack, with -4173747 for every drawn line and -1059886 as the
	/// band tint.
	/// </summary>
	private static Style CreateGridStyleRed(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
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
				IndentFromLeft = 0.0
			}
		};
		// The outer frame color is repeated in the header rule and the four separator lines below.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat item = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.AddOrReplace(item);
		item.CharacterFormat.Size = 12.0;
		// Header rule at width 3.0, three times the 1.0 used for the other separators.
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 3.0, 0.0);
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.AddOrReplace(item2);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item3);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item3.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item4);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-4173747), 1.0, 0.0);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item4.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.AddOrReplace(item5);
		item5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Odd column bands use -1059886, the same value as odd row bands.
		item5.CellFormat.BackgroundColor = new Color(-1059886);
		TableStyleFormat item6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.AddOrReplace(item6);
		item6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item6.CellFormat.BackgroundColor = new Color(-1059886);
		TableStyleFormat item7 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item7);
		item7.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item8 = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item8);
		// Sets the bottom-left corner's top edge to Nil, as in the other grid variants.
		item8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		return tableStyle;
	}

	/// <summary>
	/// Same layout as CreateGridStyleBlack, with -6571175 for every drawn line and -1642795 as the
	/// band tint.
	/// </summary>
	private static Style CreateGridStyleGreen(DocumentCore document)
	{
		TableStyle tableStyle = new TableStyle(t.ani(-1437721685))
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
				IndentFromLeft = 0.0
			}
		};
		// The outer frame color is reused by every separator and the header rule in this method.
		tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
		tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
		TableStyleFormat item = new TableStyleFormat(TableStyleFormatType.FirstRow);
		tableStyle.ConditionalFormats.AddOrReplace(item);
		item.CharacterFormat.Size = 12.0;
		// Thick 3.0 header rule in the frame color; the other five header edges are cleared on the
		// next call.
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 3.0, 0.0);
		item.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item2 = new TableStyleFormat(TableStyleFormatType.LastRow);
		tableStyle.ConditionalFormats.AddOrReplace(item2);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
		item2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item2.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item3);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Right, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
		item3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item3.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
		tableStyle.ConditionalFormats.AddOrReplace(item4);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left, BorderStyle.Single, new Color(-6571175), 1.0, 0.0);
		item4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item4.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
		tableStyle.ConditionalFormats.AddOrReplace(item5);
		item5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		// Odd column bands take -1642795, the same value given to odd row bands.
		item5.CellFormat.BackgroundColor = new Color(-1642795);
		TableStyleFormat item6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
		tableStyle.ConditionalFormats.AddOrReplace(item6);
		item6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		item6.CellFormat.BackgroundColor = new Color(-1642795);
		TableStyleFormat item7 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item7);
		item7.CellFormat.BackgroundColor = Color.White;
		TableStyleFormat item8 = new TableStyleFormat(TableStyleFormatType.BottomLeftCell);
		tableStyle.ConditionalFormats.AddOrReplace(item8);
		// Sets the bottom-left corner's top edge to Nil, matching the other grid methods.
		item8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
		return tableStyle;
	}
}
