/*
 * Builds table styles for a DocumentCore. Each private factory creates a new TableStyle and bases
 * it on the document's TableNormal style. It sets table-wide borders, cell padding and banding,
 * then attaches conditional formats for the first and last rows and columns and the banded rows
 * and columns; CreateMediumShading2 also adds the two top corner cells. The four accent factories
 * are identical except for two colour literals, one for borders and one for the band shade.
 * CreateMediumShading2 uses black and white, with heavier top and bottom rules instead of a grid.
 * The document is read only to obtain the base style, and the shown code never adds the returned
 * style to document.Styles.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// The first colour literal drives the table borders, the header fill and the header and
		/// footer borders. The second shades the odd bands. The result is a TableStyle returned as
		/// Style, so callers that need table-specific members must cast it back.
		/// </summary>
		private static Style CreateMediumShading1Accent3(DocumentCore document)
		{
			// Despite its name, documentCore holds the new TableStyle, not a DocumentCore. The
			// nested initializers ParagraphFormat = { ... } and TableFormat = { ... } assign
			// properties on the objects those properties already return rather than replacing
			// them, so anything else on them stays as constructed. The cast throws
			// InvalidCastException if GetOrAdd yields a non-table style for TableNormal.
			TableStyle documentCore = new TableStyle(t.afc(945896917))
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
				TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
			};
			// The table-level grid covers the four outer edges and the horizontal lines between
			// rows, single at width 1.0. InsideVertical is not in the flag set, so this call asks
			// for no line between columns.
			documentCore.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
			// The first and third Padding arguments are 5.4 and the second and fourth are 0.0; all
			// five factories in this file use these same values.
			documentCore.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			// Each conditional format is created, passed to AddOrReplace and then configured.
			// Every TableStyleFormatType appears only once per method, so no AddOrReplace call
			// here replaces a format this same method registered earlier.
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			// The header restates the style-level spacing (SpaceAfter 0, Multiple at 1.0) on its
			// own ParagraphFormat and adds SpaceBefore 0, which the style level does not set.
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// Outside and Inside go in separate calls. Outer header cell edges get the border
			// colour at 1.0, and inner edges are set to Nil with Color.Empty and zero width, the
			// pattern this file uses to clear a border. The same colour literal then fills the
			// header behind the white bold text.
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-4993918);
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The footer is bold but gets no fill or font colour. A 0.75 double rule on its top
			// separates it from the body, and its other three outer edges keep a single 1.0 line
			// in the border colour.
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			// The Top call and the Left|Right|Bottom call name different edges, and the third call
			// clears only the inside edges, so no edge is assigned twice in this block.
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-4993918), 0.75, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4993918), 1.0, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// The first and last column formats only make text bold; neither sets a fill, a font
			// colour or any border here.
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			// This shade literal is reused for odd banded rows below. No EvenBandedColumns format
			// is created in this method.
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat5);
			tableStyleFormat5.CellFormat.BackgroundColor = new Color(-1642795);
			// Odd banded rows clear inside borders and take the same shade as odd columns. The two
			// statements set different properties, so swapping them changes nothing.
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat6.CellFormat.BackgroundColor = new Color(-1642795);
			// Even banded rows only clear inside borders and set no fill, so among the row bands
			// only the odd ones are shaded by this method.
			TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat7);
			tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			return documentCore;
		}

		/// <summary>
		/// Has the same structure as CreateMediumShading1Accent3. Only the border colour and the band shade differ, and
		/// each is used consistently within this method.
		/// </summary>
		private static Style CreateMediumShading1Accent4(DocumentCore document)
		{
			// The base style, paragraph spacing, band sizes and padding match
			// CreateMediumShading1Accent3 value for value.
			TableStyle documentCore = new TableStyle(t.afc(945896917))
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
				TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
			};
			// -6321479 occurs five times in this method: table borders, header borders and fill,
			// and the footer's double top and single side and bottom rules. A change of accent
			// must update all five.
			documentCore.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
			documentCore.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-6321479);
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-6321479), 0.75, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6321479), 1.0, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat5);
			// -2107160 is the band shade, shared by odd banded columns here and odd banded rows
			// below.
			tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2107160);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2107160);
			TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat7);
			tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			return documentCore;
		}

		/// <summary>
		/// Has the same structure as CreateMediumShading1Accent3, with its own border colour and band shade.
		/// </summary>
		private static Style CreateMediumShading1Accent5(DocumentCore document)
		{
			// The initializer values match the other accent factories.
			TableStyle documentCore = new TableStyle(t.afc(945896917))
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
				TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
			};
			// -8863532 occurs five times: table borders, header borders and fill, and both footer
			// border calls. All of them must change together to keep the accent consistent.
			documentCore.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
			documentCore.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-8863532);
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-8863532), 0.75, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-8863532), 1.0, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat5);
			// -2954511 shades odd banded columns here and odd banded rows below.
			tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2954511);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2954511);
			TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat7);
			tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			return documentCore;
		}

		/// <summary>
		/// Has the same structure as CreateMediumShading1Accent3, with its own border colour and band shade.
		/// </summary>
		private static Style CreateMediumShading1Accent6(DocumentCore document)
		{
			// The initializer values match the other accent factories.
			TableStyle documentCore = new TableStyle(t.afc(945896917))
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				ParagraphFormat = { SpaceAfter = 0.0, LineSpacingRule = LineSpacingRule.Multiple, LineSpacing = 1.0 },
				TableFormat = { RowBandSize = 1, ColumnBandSize = 1, IndentFromLeft = 0.0 }
			};
			// -413580 occurs five times: table borders, header borders and fill, and both footer
			// border calls.
			documentCore.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
			documentCore.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Outside, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
			tableStyleFormat.CellFormat.BackgroundColor = new Color(-413580);
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.Bold = true;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, new Color(-413580), 0.75, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-413580), 1.0, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat5);
			// -138032 shades odd banded columns here and odd banded rows below.
			tableStyleFormat5.CellFormat.BackgroundColor = new Color(-138032);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat6);
			tableStyleFormat6.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat6.CellFormat.BackgroundColor = new Color(-138032);
			TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.EvenBandedRows);
			documentCore.ConditionalFormats.AddOrReplace(tableStyleFormat7);
			tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Inside, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			return documentCore;
		}

		/// <summary>
		/// Its layout differs from the accent factories. Only the top and bottom get 2.25 black
		/// rules, the header and first and last columns are black with white bold text, and the
		/// footer has a white fill. It registers eight conditional formats, including TopLeftCell
		/// and TopRightCell, against seven in the accent factories. It has no EvenBandedRows
		/// format.
		/// </summary>
		private static Style CreateMediumShading2(DocumentCore document)
		{
			// The base style, paragraph spacing, band sizes and, below, the padding match the
			// accent factories; only borders and conditional formats differ.
			TableStyle result = new TableStyle(t.afc(945896917))
			{
				BaseStyle = (TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal),
				ParagraphFormat = {
					SpaceAfter = 0.0,
					LineSpacingRule = LineSpacingRule.Multiple,
					LineSpacing = 1.0
				},
				TableFormat = {
					RowBandSize = 1,
					ColumnBandSize = 1,
					IndentFromLeft = 0.0
				}
			};
			// At table level only the top and bottom edges get a border, single black at 2.25. The
			// sides and both inside directions are not set here at all.
			result.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
			result.TableFormat.DefaultCellPadding = new Padding(5.4, 0.0, 5.4, 0.0);
			TableStyleFormat tableStyleFormat = new TableStyleFormat(TableStyleFormatType.FirstRow);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat);
			tableStyleFormat.CharacterFormat.Bold = true;
			tableStyleFormat.CharacterFormat.FontColor = Color.White;
			tableStyleFormat.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat.ParagraphFormat.LineSpacing = 1.0;
			// The header keeps the 2.25 top and bottom rules and clears both sides and both inside
			// directions. The two flag sets are disjoint, so the order of the calls does not
			// matter, and the black fill sits behind white bold text.
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
			tableStyleFormat.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat.CellFormat.BackgroundColor = Color.Black;
			// The footer sets a black font on a white fill and is not made bold, unlike the accent
			// footers. A 0.75 double rule on top and a 2.25 single rule on the bottom frame it,
			// and every other edge is cleared.
			TableStyleFormat tableStyleFormat2 = new TableStyleFormat(TableStyleFormatType.LastRow);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat2);
			tableStyleFormat2.CharacterFormat.FontColor = Color.Black;
			tableStyleFormat2.ParagraphFormat.SpaceBefore = 0.0;
			tableStyleFormat2.ParagraphFormat.SpaceAfter = 0.0;
			tableStyleFormat2.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			tableStyleFormat2.ParagraphFormat.LineSpacing = 1.0;
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top, BorderStyle.Double, Color.Black, 0.75, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
			tableStyleFormat2.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat2.CellFormat.BackgroundColor = Color.White;
			// The first column is bold white on black. Only its Bottom edge gets the 2.25 rule.
			// Top is cleared along with the sides and inside edges, so a first-column cell sets no
			// top rule of its own.
			TableStyleFormat tableStyleFormat3 = new TableStyleFormat(TableStyleFormatType.FirstColumn);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat3);
			tableStyleFormat3.CharacterFormat.Bold = true;
			tableStyleFormat3.CharacterFormat.FontColor = Color.White;
			tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
			tableStyleFormat3.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat3.CellFormat.BackgroundColor = Color.Black;
			// The last column matches the first column's text and fill. It clears sides and inside
			// edges but sets neither Top nor Bottom, leaving those two edges unspecified rather
			// than cleared.
			TableStyleFormat tableStyleFormat4 = new TableStyleFormat(TableStyleFormatType.LastColumn);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat4);
			tableStyleFormat4.CharacterFormat.Bold = true;
			tableStyleFormat4.CharacterFormat.FontColor = Color.White;
			tableStyleFormat4.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat4.CellFormat.BackgroundColor = Color.Black;
			// Odd banded columns clear side and inside borders and take the -2565928 shade. Odd
			// banded rows reuse that literal but change only the fill and leave borders untouched.
			TableStyleFormat tableStyleFormat5 = new TableStyleFormat(TableStyleFormatType.OddBandedColumns);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat5);
			tableStyleFormat5.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			tableStyleFormat5.CellFormat.BackgroundColor = new Color(-2565928);
			TableStyleFormat tableStyleFormat6 = new TableStyleFormat(TableStyleFormatType.OddBandedRows);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat6);
			tableStyleFormat6.CellFormat.BackgroundColor = new Color(-2565928);
			// Both corner formats repeat the header's border pattern: 2.25 single black top and
			// bottom, with every other edge cleared. TopRightCell sets no font colour or fill.
			TableStyleFormat tableStyleFormat7 = new TableStyleFormat(TableStyleFormatType.TopRightCell);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat7);
			tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
			tableStyleFormat7.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			// TopLeftCell differs from TopRightCell only by the white font colour. It sets no fill
			// of its own.
			TableStyleFormat tableStyleFormat8 = new TableStyleFormat(TableStyleFormatType.TopLeftCell);
			result.ConditionalFormats.AddOrReplace(tableStyleFormat8);
			tableStyleFormat8.CharacterFormat.FontColor = Color.White;
			tableStyleFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 2.25, 0.0);
			tableStyleFormat8.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty, 0.0, 0.0);
			return result;
		}
	}
}
