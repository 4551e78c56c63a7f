/*
 * Builds six table styles that share one layout and differ only in the integer passed to each
 * Color constructor. Each builder uses the document only to fetch its TableNormal style as the
 * base. It then creates a TableStyle with tight paragraph spacing and one-row, one-column banding,
 * draws a single outside frame and attaches six conditional formats. Those formats give a filled
 * header row with white bold text, a bold last row under a double rule, bold first and last
 * columns, and outlines on odd-banded columns and rows. The builders keep no shared state, can run
 * in any order, and each call creates a new TableStyle.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal static partial class TableStyleFactory
    {
		/// <summary>
		/// Every color in this style comes from one integer, repeated six times below (frame,
		/// header fill, the two last-row border calls and both banded outlines). Changing the
		/// scheme means editing all six together. The document parameter serves only to look up the
		/// base style.
		/// </summary>
		private static Style BuildBlueTableStyle(DocumentCore document)
		{
			// The nested ParagraphFormat and TableFormat initializers set members on the objects
			// the new TableStyle already exposes instead of assigning new ones, so unlisted
			// properties keep their existing values. SpaceAfter 0 with multiple spacing at 1.0
			// gives single-spaced cell text with no gap after each paragraph. The name comes from
			// StringTable.Z with the same key every builder here passes.
			TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
			{
				BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
			// Only the Outside border group is set at table level, a single line of width 1.0.
			// Inside borders are left to the base style and to the conditional formats added
			// below.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1.0);
			// Only the first and third padding values are non-zero (5.4 each). The second and
			// fourth are 0, so cell content gets no extra inset on those two sides.
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// The header format is passed to ConditionalFormats.Z first, and its settings are made
			// afterwards through the same variable. White bold text is used because the background
			// set below fills these cells with the scheme color.
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			// SpaceBefore is zeroed here, although the table-wide paragraph format sets only
			// SpaceAfter. So the header and last row clear both gaps, while body rows keep
			// whatever SpaceBefore the base style gives.
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// The fill uses the same integer as the outer frame, so the header row reads as a
			// solid bar joined to the border.
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-11566659);
			// The last row repeats the header's bold text and zero spacing but gets no fill. It is
			// set apart by its borders instead.
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			// The top edge is a double rule of width 0.75, thinner than the 1.0 single lines.
			// Together with the next call, which joins Left, Right and Bottom into one flag value
			// with bitwise OR, all four edges of each last-row cell are given.
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11566659), 0.75);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1.0);
			// The first and last columns only turn bold. They get no fill or border of their own,
			// so apart from weight they look like the body.
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			// With ColumnBandSize 1 each band is one column wide, so this outline falls on every
			// other column. The row format below does the same for every other row, both as single
			// 1.0 lines in the scheme color.
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.Z(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1.0);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.Z(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11566659), 1.0);
			// Only the base style is looked up in document.Styles. The new style itself is
			// returned, not stored, by this method.
			return tableStyle;
		}

		/// <summary>
		/// Follows the first builder step for step, with -4173747 in place of the first builder's
		/// integer at all six color uses. The builders are kept line-for-line parallel, so a layout
		/// change made in one has to be copied to the other five.
		/// </summary>
		private static Style BuildRedTableStyle(DocumentCore document)
		{
			// Base style, spacing and banding match the first builder exactly. If TableNormal is
			// not already present, the GetOrAdd call is where it would enter the document's style
			// collection.
			TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
			{
				BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
			// The frame width here, 1.0, matches the banded outlines below, so the table edge and
			// the band edges show the same weight where they meet.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// The header fill uses the same integer as the frame, so header and outline stay the
			// same color when the scheme integer changes.
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-4173747);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			// The last row's double top rule and its single side and bottom lines are set in two
			// separate calls. Changing the color here means editing both.
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4173747), 0.75);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.Z(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.Z(tableStyleFormat6);
			// Odd banded rows get the same outline as odd banded columns. A cell in both an odd
			// row and an odd column receives the outline from both formats.
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4173747), 1.0);
			return tableStyle;
		}

		/// <summary>
		/// Same structure again, with -6571175 as the single color integer.
		/// </summary>
		private static Style BuildGreenTableStyle(DocumentCore document)
		{
			TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
			{
				BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
			// Each SetBorders call here passes style, color and width together. Changing only the
			// color still means editing this and the five later uses of the same integer.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1.0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// Header text stays white whatever integer is chosen, so the fill color has to
			// contrast with white for the header to stay readable.
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-6571175);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			// The 0.75 double line is the only width here other than 1.0.
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6571175), 0.75);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.Z(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1.0);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.Z(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6571175), 1.0);
			return tableStyle;
		}

		/// <summary>
		/// Same structure, with -8362846 as the single color integer.
		/// </summary>
		private static Style BuildPurpleTableStyle(DocumentCore document)
		{
			TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
			{
				BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0);
			// The padding is set on TableFormat.DefaultCellPadding, so it is the table's default
			// for its cells rather than a per-format setting.
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// As in every builder, the header fill is the only cell background set. Body, last row
			// and columns get color only through borders.
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-8362846);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			// The last row's top rule is double while its other edges are single, which sets it
			// apart from the body rows above.
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8362846), 0.75);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8362846), 1.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.Z(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.Z(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8362846), 1.0);
			return tableStyle;
		}

		/// <summary>
		/// Same structure, with -11817786 as the single color integer.
		/// </summary>
		private static Style BuildAquaTableStyle(DocumentCore document)
		{
			TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
			{
				BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0);
			// The same padding object values are used in all six builders, so cell insets do not
			// vary between schemes.
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// Fill for the header row, matching the frame integer passed at the start of this
			// builder.
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-11817786);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-11817786), 0.75);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11817786), 1.0);
			// The first-column and last-column formats set only Bold, identically in every
			// builder.
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.Z(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.Z(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-11817786), 1.0);
			return tableStyle;
		}

		/// <summary>
		/// Same structure, with -551354 as the single color integer.
		/// </summary>
		private static Style BuildOrangeTableStyle(DocumentCore document)
		{
			TableStyle tableStyle = new TableStyle(StringTable.Z(-1806926035))
			{
				BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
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
			// As in the other builders, only the Outside border group is set at table level.
			tableStyle.TableFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0);
			tableStyle.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// Header cells are filled with the scheme color while the header text stays white.
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-551354);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			tableStyle.ConditionalFormats.Z(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			// Double top rule of width 0.75 separates the last row from the body above it.
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-551354), 0.75);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-551354), 1.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			tableStyle.ConditionalFormats.Z(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			// Odd banded columns and rows each get a single 1.0 outline in the scheme color.
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			tableStyle.ConditionalFormats.Z(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			tableStyle.ConditionalFormats.Z(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-551354), 1.0);
			// Returns the finished style without adding it to document.Styles.
			return tableStyle;
		}
    }
}
