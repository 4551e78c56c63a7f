/*
 * Builds the predefined styles for a document, with one private factory per StyleTemplateType,
 * each returning a new CharacterStyle, ParagraphStyle or TableStyle. Most factories first fetch a
 * base style from the same document through document.Styles.GetOrAdd, so building a derived
 * template can in turn ask for its root. Character styles rest on DefaultParagraphFont, most
 * paragraph styles on Normal, and table styles on TableNormal. The three roots, NoSpacing and
 * ListParagraph set no base. Every result carries the same name, "NewStyle", so the name alone
 * cannot tell the templates apart.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	internal static partial class StyleTemplates
	{
		/// <summary>
		/// Static map from template type to Template, shared by every caller of this static partial
		/// class.
		/// </summary>
		private static Dictionary<StyleTemplateType, Template> _templates;

		/// <summary>
		/// Public static and assignable, so any code can read or replace the whole map of template
		/// types to strings; it is not touched by the factories here.
		/// </summary>
		public static Dictionary<StyleTemplateType, string> Names;

		/// <summary>
		/// Root of the character-style chain: an empty CharacterStyle with no base and no
		/// formatting. Every other character template sets its BaseStyle to what GetOrAdd returns
		/// for this type.
		/// </summary>
		private static Style DefaultParagraphFont(DocumentCore document)
		{
			Style style = new CharacterStyle("NewStyle");
			return style;
		}

		/// <summary>
		/// Italic text in a set font color, on the DefaultParagraphFont base. Of the emphasis
		/// templates, only this one and IntenseEmphasis set a color, and the two use different
		/// values.
		/// </summary>
		private static Style SubtleEmphasis(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			// The direct cast throws InvalidCastException if GetOrAdd returns a style that is not
			// a CharacterStyle; the base comes from this document's own collection, so the result
			// depends on the document passed in.
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.Italic = true;
			characterStyl.CharacterFormat.FontColor = new Color(-8355712);
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Italic only, with no color or weight, on the DefaultParagraphFont base.
		/// </summary>
		private static Style Emphasis(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.Italic = true;
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Combines Strong and Emphasis, bold plus italic, and adds a font color. The value
		/// -11566659 is also used by Heading2 to Heading4, Subtitle, IntenseQuote and the Accent1
		/// table borders.
		/// </summary>
		private static Style IntenseEmphasis(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.Bold = true;
			characterStyl.CharacterFormat.Italic = true;
			characterStyl.CharacterFormat.FontColor = new Color(-11566659);
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Bold only, on the DefaultParagraphFont base; BookTitle and IntenseReference build on the
		/// same bold setting.
		/// </summary>
		private static Style Strong(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.Bold = true;
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Small caps, single underline and a font color. IntenseReference uses the same color,
		/// -4173747, and the same underline, and differs by adding bold and letter spacing.
		/// </summary>
		private static Style SubtleReference(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.SmallCaps = true;
			characterStyl.CharacterFormat.FontColor = new Color(-4173747);
			characterStyl.CharacterFormat.UnderlineStyle = UnderlineType.Single;
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Same as SubtleReference plus Bold and a Spacing of 0.25; BookTitle uses the same spacing
		/// value but no color or underline.
		/// </summary>
		private static Style IntenseReference(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.Bold = true;
			characterStyl.CharacterFormat.SmallCaps = true;
			characterStyl.CharacterFormat.FontColor = new Color(-4173747);
			characterStyl.CharacterFormat.Spacing = 0.25;
			characterStyl.CharacterFormat.UnderlineStyle = UnderlineType.Single;
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Bold small caps with 0.25 spacing, on the DefaultParagraphFont base and with no color
		/// set.
		/// </summary>
		private static Style BookTitle(DocumentCore document)
		{
			CharacterStyle characterStyl = new CharacterStyle("NewStyle");
			characterStyl.BaseStyle = (CharacterStyle)document.Styles.GetOrAdd(StyleTemplateType.DefaultParagraphFont);
			characterStyl.CharacterFormat.Bold = true;
			characterStyl.CharacterFormat.SmallCaps = true;
			characterStyl.CharacterFormat.Spacing = 0.25;
			Style style = characterStyl;
			return style;
		}

		/// <summary>
		/// Root of the paragraph-style chain: an empty ParagraphStyle with no base. Headings,
		/// Title, Subtitle, Quote and IntenseQuote all ask GetOrAdd for this type as their base.
		/// </summary>
		private static Style Normal(DocumentCore document)
		{
			Style style = new ParagraphStyle("NewStyle");
			return style;
		}

		/// <summary>
		/// Top heading level. All nine heading factories share KeepWithNext, KeepLinesTogether,
		/// SpaceAfter 0 and an OutlineLevel that matches their number, and they differ in bold,
		/// italic, color, size and SpaceBefore. Only this level has SpaceBefore 24; the other eight
		/// use 10.
		/// </summary>
		private static Style Heading1(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			// Unlike the direct casts in the character and table factories, "as" yields null
			// instead of throwing when the returned style is not a ParagraphStyle, which leaves
			// BaseStyle null.
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Bold = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-13213807);
			paragraphStyle.CharacterFormat.Size = 14;
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 24;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level1;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Bold, Size 13 and the color -11566659; the size sits one step below Heading1's 14.
		/// </summary>
		private static Style Heading2(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Bold = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
			paragraphStyle.CharacterFormat.Size = 13;
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level2;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Bold in the same color as Heading2, but Size is not set here, so this style itself
		/// carries no size, unlike Heading1, Heading2, Heading8 and Heading9.
		/// </summary>
		private static Style Heading3(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Bold = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level3;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Same as Heading3 with Italic added and OutlineLevel.Level4.
		/// </summary>
		private static Style Heading4(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Bold = true;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level4;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Drops bold and switches to the color -14401696, which Heading6 shares; no size is set.
		/// </summary>
		private static Style Heading5(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.FontColor = new Color(-14401696);
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level5;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Italic in the same color as Heading5, with OutlineLevel.Level6.
		/// </summary>
		private static Style Heading6(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-14401696);
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level6;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Italic in the color -12566464, which Heading8 and Heading9 also use.
		/// </summary>
		private static Style Heading7(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-12566464);
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level7;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Not italic or bold, with Size 10; Heading9 repeats these settings and adds Italic.
		/// </summary>
		private static Style Heading8(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.FontColor = new Color(-12566464);
			paragraphStyle.CharacterFormat.Size = 10;
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level8;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Italic, Size 10 and OutlineLevel.Level9, the last of the heading levels built here.
		/// </summary>
		private static Style Heading9(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-12566464);
			paragraphStyle.CharacterFormat.Size = 10;
			paragraphStyle.ParagraphFormat.KeepWithNext = true;
			paragraphStyle.ParagraphFormat.KeepLinesTogether = true;
			paragraphStyle.ParagraphFormat.SpaceBefore = 10;
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.OutlineLevel = OutlineLevel.Level9;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Large paragraph on the Normal base: Size 26, letter Spacing 0.25 and Kerning 14, with a
		/// single bottom border and SpaceAfter 15. Unlike the headings, it sets no OutlineLevel and
		/// no keep flags.
		/// </summary>
		private static Style Title(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.FontColor = new Color(-15255971);
			paragraphStyle.CharacterFormat.Spacing = 0.25;
			paragraphStyle.CharacterFormat.Kerning = 14;
			paragraphStyle.CharacterFormat.Size = 26;
			// Only the Bottom flag is passed, so this is the only border set on the paragraph; it
			// uses the same color value as Heading2, with width 1, while IntenseQuote passes 0.5
			// in that place.
			paragraphStyle.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 4);
			paragraphStyle.ParagraphFormat.SpaceAfter = 15;
			// The rule and LineSpacing are set as a pair: with LineSpacingRule.Multiple, a
			// LineSpacing of 1 is read as a factor of one line. NoSpacing and the table styles use
			// the same pair.
			paragraphStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			paragraphStyle.ParagraphFormat.LineSpacing = 1;
			paragraphStyle.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Italic, Size 12 and letter Spacing 0.75, the widest spacing value in this class, with no
		/// paragraph spacing changes.
		/// </summary>
		private static Style Subtitle(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
			paragraphStyle.CharacterFormat.Spacing = 0.75;
			paragraphStyle.CharacterFormat.Size = 12;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// No BaseStyle is set, so this style does not take anything from Normal; SpaceAfter 0
		/// together with single multiple line spacing is its only formatting.
		/// </summary>
		private static Style NoSpacing(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.ParagraphFormat.SpaceAfter = 0;
			paragraphStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			paragraphStyle.ParagraphFormat.LineSpacing = 1;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Italic text with the color set explicitly to Color.Black rather than left unset.
		/// </summary>
		private static Style Quote(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = Color.Black;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// Bold italic in the Heading2 color, set off by a thin bottom border and extra space: 20
		/// before and 14 after.
		/// </summary>
		private static Style IntenseQuote(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.BaseStyle = document.Styles.GetOrAdd(StyleTemplateType.Normal) as ParagraphStyle;
			paragraphStyle.CharacterFormat.Bold = true;
			paragraphStyle.CharacterFormat.Italic = true;
			paragraphStyle.CharacterFormat.FontColor = new Color(-11566659);
			// The width argument here is 0.5, half of Title's 1, while the last argument, 4, is
			// the same in both.
			paragraphStyle.ParagraphFormat.Borders.SetBorders(MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 0.5, 4);
			paragraphStyle.ParagraphFormat.SpaceBefore = 20;
			paragraphStyle.ParagraphFormat.SpaceAfter = 14;
			// Left and right indentation are equal, so the paragraph is narrowed by the same
			// amount, 46.8, on each side.
			paragraphStyle.ParagraphFormat.LeftIndentation = 46.8;
			paragraphStyle.ParagraphFormat.RightIndentation = 46.8;
			Style style = paragraphStyle;
			return style;
		}

		/// <summary>
		/// No base style; a left indentation of 36 and no extra space between consecutive
		/// paragraphs of this same style.
		/// </summary>
		private static Style ListParagraph(DocumentCore document)
		{
			ParagraphStyle paragraphStyle = new ParagraphStyle("NewStyle");
			paragraphStyle.ParagraphFormat.LeftIndentation = 36;
			paragraphStyle.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = true;
			Style style = paragraphStyle;
			return style;
		}
		/// <summary>
		/// Root of the table-style chain: a TableStyle with no base, no borders and no indent from
		/// the left. Every other table template here sets its BaseStyle from GetOrAdd for this
		/// type.
		/// </summary>
		private static Style TableNormal(DocumentCore document)
		{
			var s = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			s.TableFormat.IndentFromLeft = 0;
			// Two of the four Padding values are 5.4 and two are 0; every table template in this
			// class passes these same four values.
			s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			Style style = s;
			return style;
		}

		/// <summary>
		/// Plain grid on the TableNormal base: every outer and inner border is single black with
		/// width 0.5, and paragraphs inside use no space after and single line spacing.
		/// </summary>
		private static Style TableGrid(DocumentCore document)
		{
			var s = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			// The direct cast throws InvalidCastException if GetOrAdd returns something that is
			// not a TableStyle.
			s.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			s.ParagraphFormat.SpaceAfter = 0;
			s.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			s.ParagraphFormat.LineSpacing = 1;
			// IndentFromLeft and DefaultCellPadding repeat TableNormal's values on the derived
			// style, so the style holds these numbers itself instead of relying only on its base.
			s.TableFormat.IndentFromLeft = 0;
			// The six flags are OR-ed into one mask, so a single call sets the outer and inner
			// borders alike; the final argument is 0 here, while Title and IntenseQuote pass 4 in
			// that place.
			s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Top | MultipleBorderTypes.Right | MultipleBorderTypes.Bottom | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Single, Color.Black, 0.5, 0);
			s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			return s;
		}

		/// <summary>
		/// Shaded table in black. The three accent variants below repeat this factory line for line
		/// and change only three things: the text color, the color of the top and bottom borders,
		/// and the band background.
		/// </summary>
		private static Style LightShading(DocumentCore document)
		{
			var s = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			s.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			s.CharacterFormat.FontColor = Color.Black;
			s.ParagraphFormat.SpaceAfter = 0;
			s.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			s.ParagraphFormat.LineSpacing = 1;
			// With a band size of 1, each band is a single row or column, so the odd bands
			// alternate with the even ones: bands 1, 3 and 5 get the OddBanded background, while
			// 2, 4 and 6 keep none.
			s.TableFormat.RowBandSize = 1;
			s.TableFormat.ColumnBandSize = 1;
			s.TableFormat.IndentFromLeft = 0;
			s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			// Each TableStyleFormat is created for one region type and passed to
			// ConditionalFormats.AddOrReplace before its properties are set. Using AddOrReplace
			// means a repeated region type gives one entry per type rather than a second one.
			var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			s.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = 0;
			firstRow.ParagraphFormat.SpaceAfter = 0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			// This second call clears the side and inner borders for the region by setting
			// BorderStyle.Nil with Color.Empty, leaving only the top and bottom lines set just
			// above; the width arguments are omitted.
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			s.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.ParagraphFormat.SpaceBefore = 0;
			lastRow.ParagraphFormat.SpaceAfter = 0;
			lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			lastRow.ParagraphFormat.LineSpacing = 1;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, Color.Black, 1, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			// The first and last columns only turn bold, with no border or background change.
			var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			s.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			s.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			// The column and row bands get the same background, -4144960 here, and both clear
			// their side and inner borders.
			var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			s.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-4144960);
			var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			s.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-4144960);
			return s;
		}

		/// <summary>
		/// Same structure as LightShading. The text color is the Heading1 color, the borders use
		/// -11566659, and the bands use -2891794.
		/// </summary>
		private static Style LightShadingAccent1(DocumentCore document)
		{
			var s = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			s.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// Text color for the whole table; the conditional formats below set no color of their
			// own, so only this value applies to text here.
			s.CharacterFormat.FontColor = new Color(-13213807);
			s.ParagraphFormat.SpaceAfter = 0;
			s.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			s.ParagraphFormat.LineSpacing = 1;
			s.TableFormat.RowBandSize = 1;
			s.TableFormat.ColumnBandSize = 1;
			s.TableFormat.IndentFromLeft = 0;
			s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			s.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = 0;
			firstRow.ParagraphFormat.SpaceAfter = 0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			s.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.ParagraphFormat.SpaceBefore = 0;
			lastRow.ParagraphFormat.SpaceAfter = 0;
			lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			lastRow.ParagraphFormat.LineSpacing = 1;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-11566659), 1, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			s.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			s.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			s.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-2891794);
			var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			s.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-2891794);
			return s;
		}
		/// <summary>
		/// Same structure as LightShading, with text color -7064012, borders in -4173747 (the
		/// SubtleReference color) and bands in -1059886.
		/// </summary>
		private static Style LightShadingAccent2(DocumentCore document)
		{
			var s = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			s.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// The text color differs from the border color passed to SetBorders below, as in every
			// accent variant.
			s.CharacterFormat.FontColor = new Color(-7064012);
			s.ParagraphFormat.SpaceAfter = 0;
			s.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			s.ParagraphFormat.LineSpacing = 1;
			s.TableFormat.RowBandSize = 1;
			s.TableFormat.ColumnBandSize = 1;
			s.TableFormat.IndentFromLeft = 0;
			s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			s.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = 0;
			firstRow.ParagraphFormat.SpaceAfter = 0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			s.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.ParagraphFormat.SpaceBefore = 0;
			lastRow.ParagraphFormat.SpaceAfter = 0;
			lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			lastRow.ParagraphFormat.LineSpacing = 1;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-4173747), 1, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			s.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			s.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			s.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-1059886);
			var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			s.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-1059886);
			return s;
		}
		/// <summary>
		/// Same structure as LightShading, with text color -9006532, borders in -6571175 and bands
		/// in -1642795; it is the last template built here.
		/// </summary>
		private static Style LightShadingAccent3(DocumentCore document)
		{
			var s = new PrivovanSoft.Document.Tables.TableStyle("NewStyle");
			s.BaseStyle = (PrivovanSoft.Document.Tables.TableStyle)document.Styles.GetOrAdd(StyleTemplateType.TableNormal);
			// Only these three color values distinguish this factory from the other LightShading
			// variants; the flags, spacing and padding are the same.
			s.CharacterFormat.FontColor = new Color(-9006532);
			s.ParagraphFormat.SpaceAfter = 0;
			s.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			s.ParagraphFormat.LineSpacing = 1;
			s.TableFormat.RowBandSize = 1;
			s.TableFormat.ColumnBandSize = 1;
			s.TableFormat.IndentFromLeft = 0;
			s.TableFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			s.TableFormat.DefaultCellPadding = new Padding(5.4, 0, 5.4, 0);
			var firstRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow);
			s.ConditionalFormats.AddOrReplace(firstRow);
			firstRow.CharacterFormat.Bold = true;
			firstRow.ParagraphFormat.SpaceBefore = 0;
			firstRow.ParagraphFormat.SpaceAfter = 0;
			firstRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			firstRow.ParagraphFormat.LineSpacing = 1;
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			firstRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var lastRow = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastRow);
			s.ConditionalFormats.AddOrReplace(lastRow);
			lastRow.CharacterFormat.Bold = true;
			lastRow.ParagraphFormat.SpaceBefore = 0;
			lastRow.ParagraphFormat.SpaceAfter = 0;
			lastRow.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
			lastRow.ParagraphFormat.LineSpacing = 1;
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Top | MultipleBorderTypes.Bottom, BorderStyle.Single, new Color(-6571175), 1, 0);
			lastRow.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			var firstColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstColumn);
			s.ConditionalFormats.AddOrReplace(firstColumn);
			firstColumn.CharacterFormat.Bold = true;
			var lastColumn = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.LastColumn);
			s.ConditionalFormats.AddOrReplace(lastColumn);
			lastColumn.CharacterFormat.Bold = true;
			var oddBandedColumns = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedColumns);
			s.ConditionalFormats.AddOrReplace(oddBandedColumns);
			oddBandedColumns.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedColumns.CellFormat.BackgroundColor = new Color(-1642795);
			var oddBandedRows = new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.OddBandedRows);
			s.ConditionalFormats.AddOrReplace(oddBandedRows);
			oddBandedRows.CellFormat.Borders.SetBorders(MultipleBorderTypes.Left | MultipleBorderTypes.Right | MultipleBorderTypes.InsideHorizontal | MultipleBorderTypes.InsideVertical, BorderStyle.Nil, Color.Empty);
			oddBandedRows.CellFormat.BackgroundColor = new Color(-1642795);
			return s;
		}
	}
}
