/*
 * Converts the document model's formatting into WordprocessingML property elements (run,
 * paragraph, border, numbering-level and cell-margin markup) as part of a partial writer class
 * whose other members are defined elsewhere. BuildRunProperties and BuildParagraphProperties read
 * the format objects and append child elements only for values that are set, so inherited
 * formatting is left alone. BuildParagraphProperties also assigns list numbering ids by appending
 * to the shared listFormats list and recording style-bound list levels in listLevelStyles.
 * BuildNumberingLevel later reads listLevelStyles, so style paragraphs must pass through
 * BuildParagraphProperties before the numbering levels that should reference them are built. Font
 * names seen along the way are gathered in fontNames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal sealed partial class DocumentPartWriter : RtfWriterBase
{
	/// <summary>
	/// Every collection is created here, so the Build methods can append to listFormats,
	/// listLevelStyles and fontNames without null checks on the first call.
	/// </summary>
	public DocumentPartWriter()
	{
		this.listFormats = new List<ListFormat>();
		this.listLevelStyles = new Dictionary<PrivovanSoft.Document.ListLevelFormat, PrivovanSoft.Document.ParagraphStyle>();
		this.headers = new List<PrivovanSoft.Document.HeaderFooter>();
		this.footers = new List<PrivovanSoft.Document.HeaderFooter>();
		this.footnotes = new List<Note>();
		this.endnotes = new List<Note>();
		this.commentMarkers = new Dictionary<PrivovanSoft.Document.Comment, object[]>();
		// A private NumberFormatInfo with "." as decimal separator keeps numbers formatted with it
		// independent of the current thread culture, where a comma could otherwise appear.
		this.numberFormat = new NumberFormatInfo();
		this.numberFormat.NumberDecimalSeparator = ".";
		this.revisionAuthors = new Dictionary<RevisionGroup, string>();
		this.bookmarkCounter = 0;
		this.currentGroupId = 0;
		this.fontNames = new HashSet<string>();
		this.mainPart = null;
	}

	/// <summary>
	/// Emits one child element per border side that has a value, in the order of
	/// borders.SupportedBorderTypes; sides whose value is null produce nothing, so an unset border
	/// yields an empty parent that callers can test with HasElements.
	/// </summary>
	private void AddBorders(XElement parent, PrivovanSoft.Document.MultipleBorders borders)
	{
		foreach (PrivovanSoft.Document.SingleBorderType borderType in borders.SupportedBorderTypes)
		{
			SingleBorder? border = borders.Z(borderType);
			if (border != null)
			{
				XElement borderElement = null;
				switch (borderType)
				{
				case PrivovanSoft.Document.SingleBorderType.Left:
					borderElement = WordNamespaces.Z("left");
					break;
				case PrivovanSoft.Document.SingleBorderType.Top:
					borderElement = WordNamespaces.Z("top");
					break;
				case PrivovanSoft.Document.SingleBorderType.Right:
					borderElement = WordNamespaces.Z("right");
					break;
				case PrivovanSoft.Document.SingleBorderType.Bottom:
					borderElement = WordNamespaces.Z("bottom");
					break;
				case PrivovanSoft.Document.SingleBorderType.InsideHorizontal:
					// The same inside-horizontal side has two names: inside a paragraph border
					// container ("pBdr") it is written as "between", in any other container (table
					// or cell borders) as "insideH".
					if (parent.Name.LocalName == "pBdr")
					{
						borderElement = WordNamespaces.Z("between");
					}
					else
					{
						borderElement = WordNamespaces.Z("insideH");
					}
					break;
				case PrivovanSoft.Document.SingleBorderType.InsideVertical:
					borderElement = WordNamespaces.Z("insideV");
					break;
				case PrivovanSoft.Document.SingleBorderType.DiagonalDown:
					borderElement = WordNamespaces.Z("tl2br");
					break;
				case PrivovanSoft.Document.SingleBorderType.DiagonalUp:
					borderElement = WordNamespaces.Z("tr2bl");
					break;
				// Unrecognised border types skip the rest of the iteration, so borderElement is
				// never null when it reaches WriteElement and Add.
				default:
					continue;
				}
				ValueConverter.WriteElement<SingleBorder>(borderElement, WordNamespaces.gje, border.Value);
				parent.Add(borderElement);
			}
		}
	}

	/// <summary>
	/// An empty color writes nothing at all, not even the wrapper element, so callers can pass any
	/// color without checking.
	/// </summary>
	private void AddColor(XElement parent, Color color)
	{
		if (color.IsEmpty)
		{
			return;
		}
		XElement colorElement = WordNamespaces.Z("gs", WordNamespaces.x);
		parent.Add(colorElement);
		ValueConverter.WriteValue<Color?>(colorElement, WordNamespaces.x, new Color?(color));
		XElement alphaElement = WordNamespaces.Z("alpha", WordNamespaces.x);
		colorElement.Add(alphaElement);
		// Alpha is stored inverted and scaled to 100000: fully opaque A=255 gives 100000 - 100000
		// = 0, and A=128 gives 128/255*100000 = 50196.08, truncated to 50196, so the written value
		// is 49804.
		int num = 100000 - (int)(((double)color.A / 255.0) * 100000.0);
		ValueConverter.WriteValue<int>(alphaElement, WordNamespaces.x, num);
	}

	/// <summary>
	/// Names are lowercased before insertion, so "Arial" and "arial" count as one entry in the set.
	/// </summary>
	private void RememberStyleName(string name)
	{
		this.fontNames.Add(name.ToLowerInvariant());
	}

	/// <summary>
	/// Builds an "rPr" element from the resolved text style returned by characterFormat.Z(); each
	/// property is written only when its nullable value is set, and some also require a non-empty
	/// or non-default value. The result may have no children, which callers detect with HasElements
	/// before attaching it.
	/// </summary>
	private XElement BuildRunProperties(PrivovanSoft.Document.CharacterFormat characterFormat, Revision revision)
	{
		TextStyle textStyle = characterFormat.Z();
		XElement result = WordNamespaces.Z("rPr");
		if (characterFormat.Style != null)
		{
			ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "rStyle", characterFormat.Style.Name);
		}
		// The revision markup is written right after the style reference, before any formatting
		// child, when a revision is supplied.
		if (revision != null)
		{
			this.WriteRevision(result, revision);
		}
		// A highlight is written as a "highlight" element with value "none" carrying the actual
		// color in a "shd" attribute, rather than as a named highlight value.
		if (textStyle.HighlightColor != null && !textStyle.HighlightColor.Value.IsEmpty)
		{
			ValueConverter.WriteAttribute<Color?>(ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "highlight", "none"), WordNamespaces.gje, "shd", new Color?(textStyle.HighlightColor.Value));
		}
		if (textStyle.Italic != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "i", textStyle.Italic.Value);
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "iCs", textStyle.Italic.Value);
		}
		if (textStyle.BorderStyle != null)
		{
			ValueConverter.AddElement<SingleBorder>(result, WordNamespaces.gje, "bdr", textStyle.BorderStyle.Value);
		}
		if (textStyle.Bold != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, StringTable.Z(-1806847425), textStyle.Bold.Value);
		}
		if (textStyle.BackColor != null && !textStyle.BackColor.Value.IsEmpty)
		{
			// A fully opaque color is written as a plain value; any transparency needs the
			// textFill/solidFill wrapper, because only that form carries the alpha child produced
			// by AddColor.
			if (textStyle.BackColor.Value.A == byte.MaxValue)
			{
				ValueConverter.AddValueElement<Color?>(result, WordNamespaces.gje, "color", new Color?(textStyle.BackColor.Value));
			}
			else
			{
				XElement textFill = WordNamespaces.Z("textFill", WordNamespaces.x);
				result.Add(textFill);
				XElement content = WordNamespaces.Z("solidFill", WordNamespaces.x);
				textFill.Add(content);
				this.AddColor(content, textStyle.BackColor.Value);
			}
		}
		if (textStyle.Strikethrough != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "noProof", textStyle.Strikethrough.Value);
		}
		// The "rFonts" element is built up front but attached only if at least one attribute ends
		// up on it, so a style with no font settings adds no empty element.
		XElement fonts = WordNamespaces.Z("rFonts");
		if (!string.IsNullOrEmpty(textStyle.FontName))
		{
			ValueConverter.WriteAttribute<string>(fonts, WordNamespaces.gje, "ascii", textStyle.FontName);
			this.RememberStyleName(textStyle.FontName);
		}
		if (!string.IsNullOrEmpty(textStyle.AsciiFamily))
		{
			ValueConverter.WriteAttribute<string>(fonts, WordNamespaces.gje, StringTable.Z(-1806846561), textStyle.AsciiFamily);
			// Family names equal to FontName are not remembered again; the comparison is
			// case-sensitive, while the set itself lowercases, so a case-only difference is still
			// collapsed by the set.
			if (textStyle.FontName != textStyle.AsciiFamily)
			{
				this.RememberStyleName(textStyle.AsciiFamily);
			}
		}
		if (!string.IsNullOrEmpty(textStyle.EastAsiaFamily))
		{
			ValueConverter.WriteAttribute<string>(fonts, WordNamespaces.gje, "cs", textStyle.EastAsiaFamily);
			if (textStyle.FontName != textStyle.EastAsiaFamily)
			{
				this.RememberStyleName(textStyle.EastAsiaFamily);
			}
		}
		if (!string.IsNullOrEmpty(textStyle.HighAnsiFamily))
		{
			ValueConverter.WriteAttribute<string>(fonts, WordNamespaces.gje, "eastAsia", textStyle.HighAnsiFamily);
			if (textStyle.FontName != textStyle.HighAnsiFamily)
			{
				this.RememberStyleName(textStyle.HighAnsiFamily);
			}
		}
		// A position of zero is treated like an unset value and omitted.
		if (textStyle.Position != null && textStyle.Position.Value != 0)
		{
			ValueConverter.WriteAttribute<IndentKind?>(fonts, WordNamespaces.gje, "asciiTheme", textStyle.Position);
		}
		if (fonts.HasAttributes)
		{
			result.Add(fonts);
		}
		if (textStyle.AllCaps != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, StringTable.Z(-1806847463), textStyle.AllCaps.Value);
		}
		if (textStyle.BorderColor != null && !textStyle.BorderColor.Value.IsEmpty)
		{
			ValueConverter.AddValueElement<HighlightColor>(result, WordNamespaces.gje, "em", (HighlightColor)textStyle.BorderColor.Value);
		}
		if (textStyle.Hidden != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "specVanish", textStyle.Hidden.Value);
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "vanish", textStyle.Hidden.Value);
		}
		// Only positive values are written, doubled and truncated: 1.25 becomes (int)2.5 = 2; zero
		// or negative spacing produces no element.
		if (textStyle.Spacing != null && textStyle.Spacing.Value > 0.0)
		{
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "kern", (int)(textStyle.Spacing.Value * 2.0));
		}
		// The "lang" element is created only if at least one of the three language strings is
		// non-empty, and each attribute is added independently, so a lang element may carry any
		// subset of them.
		if (!string.IsNullOrEmpty(textStyle.Locale) || !string.IsNullOrEmpty(textStyle.ScriptName) || !string.IsNullOrEmpty(textStyle.ThemeName))
		{
			XElement lang = WordNamespaces.Z("lang");
			if (!string.IsNullOrEmpty(textStyle.Locale))
			{
				ValueConverter.WriteValue<string>(lang, WordNamespaces.gje, textStyle.Locale);
			}
			if (!string.IsNullOrEmpty(textStyle.ScriptName))
			{
				ValueConverter.WriteAttribute<string>(lang, WordNamespaces.gje, "eastAsia", textStyle.ScriptName);
			}
			if (!string.IsNullOrEmpty(textStyle.ThemeName))
			{
				ValueConverter.WriteAttribute<string>(lang, WordNamespaces.gje, "bidi", textStyle.ThemeName);
			}
			result.Add(lang);
		}
		if (textStyle.Shadow != null && textStyle.Shadow.GetValueOrDefault())
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, StringTable.Z(-1806749557), textStyle.Shadow.Value);
		}
		// A scaling of 0.0 is skipped like null; other values are doubled and truncated, e.g. 7.3
		// becomes 14.
		if (textStyle.Scaling != null && textStyle.Scaling.GetValueOrDefault() != 0.0)
		{
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, StringTable.Z(-1806750546), (int)(textStyle.Scaling.Value * 2.0));
		}
		if (textStyle.Outline != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "shadow", textStyle.Outline.Value);
		}
		// A weight equal to 100 is skipped as the default; any other value is written as its
		// string form, e.g. 90 becomes "90".
		if (textStyle.Weight != null && textStyle.Weight.GetValueOrDefault() != 100)
		{
			ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "w", textStyle.Weight.Value.ToString());
		}
		if (textStyle.Kerning != null)
		{
			// The value is doubled and truncated once and the same number goes to both "sz" and
			// "szCs": 10.5 becomes 21, 11.25 becomes 22.
			int value = (int)(textStyle.Kerning.Value * 2.0);
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "sz", value);
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "szCs", value);
		}
		if (textStyle.Emboss != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "strike", textStyle.Emboss.Value);
		}
		if (textStyle.Offset != null && textStyle.Offset.GetValueOrDefault() != 0.0)
		{
			// Points are converted to twips and truncated; at 20 twips per point, 1.5 pt becomes
			// 30. Zero is skipped.
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "spacing", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(textStyle.Offset.Value, PrivovanSoft.Document.LengthUnit.Twip));
		}
		if (textStyle.Engrave != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "webHidden", textStyle.Engrave.Value);
		}
		// Only one "vertAlign" element is ever written: if DoubleStrike is true the subscript
		// branch wins and Superscript is not looked at.
		if (textStyle.DoubleStrike != null && textStyle.DoubleStrike.Value)
		{
			ValueConverter.AddValueElement<UnderlineStyle>(result, WordNamespaces.gje, "vertAlign", UnderlineStyle.Subscript);
		}
		else if (textStyle.Superscript != null && textStyle.Superscript.Value)
		{
			ValueConverter.AddValueElement<UnderlineStyle>(result, WordNamespaces.gje, "vertAlign", UnderlineStyle.Superscript);
		}
		// The underline element is created when a non-None underline type is set or when any
		// underline color is set; an empty color with no underline type therefore still produces a
		// bare "u" element with neither value nor color.
		if ((textStyle.Underline != null && textStyle.Underline.GetValueOrDefault() != PrivovanSoft.Document.UnderlineType.None) || textStyle.UnderlineColor != null)
		{
			XElement underline = WordNamespaces.Z("u");
			if (textStyle.Underline != null)
			{
				ValueConverter.WriteValue<PrivovanSoft.Document.UnderlineType?>(underline, WordNamespaces.gje, new PrivovanSoft.Document.UnderlineType?(textStyle.Underline.Value));
			}
			if (textStyle.UnderlineColor != null && !textStyle.UnderlineColor.Value.IsEmpty)
			{
				ValueConverter.WriteAttribute<Color?>(underline, WordNamespaces.gje, "color", new Color?(textStyle.UnderlineColor.Value));
			}
			result.Add(underline);
		}
		return result;
	}

	/// <summary>
	/// Builds a "pPr" element. The run properties of the paragraph mark come first, then list
	/// numbering, style, frame, borders, tabs, alignment, shading, indentation, spacing and the
	/// remaining flags. listFormat may be null, in which case no numbering is written.
	/// </summary>
	private XElement BuildParagraphProperties(ParagraphFormat paragraphFormat, PrivovanSoft.Document.CharacterFormat characterFormat, ListFormat listFormat, Revision revision)
	{
		// The context object holds the list format being placed so its MatchesListLevel method can
		// serve as the predicate for FindLastIndex below.
		var listContext = new DocumentPartWriter.ListContext();
		listContext.referenceListFormat = listFormat;
		XElement result = WordNamespaces.Z("pPr");
		if (characterFormat != null)
		{
			// The nested run properties are attached only if they contain something, so an empty
			// "rPr" never appears inside "pPr".
			XElement runProperties = this.BuildRunProperties(characterFormat, revision);
			if (runProperties.HasElements)
			{
				result.Add(runProperties);
			}
		}
		if (listContext.referenceListFormat != null)
		{
			// The list format's owner decides the path: a paragraph gets a numbering reference (or
			// a cancelling one), a paragraph style registers a new numbering entry and links its
			// level to the style.
			if (((Format)listContext.referenceListFormat).Z() is Paragraph)
			{
				Paragraph paragraph = (Paragraph)((Format)listContext.referenceListFormat).Z();
				if (paragraph.ListFormat.IsList)
				{
					if (!paragraph.ListFormat.jgy())
					{
						XElement numPr = WordNamespaces.Z("numPr");
						result.Add(numPr);
						ValueConverter.AddValueElement<int>(numPr, WordNamespaces.gje, "ilvl", listContext.referenceListFormat.ListLevelNumber);
						int num = -1;
						if (!listContext.referenceListFormat.ListLevelFormat.Z().Z())
						{
							// Searches backwards for an earlier list format matching the same
							// level so paragraphs of one list share a numbering id; the search is
							// skipped when the level format's check is true, forcing a new entry.
							num = this.listFormats.FindLastIndex(new Predicate<ListFormat>(listContext.MatchesListLevel));
						}
						// numId is one-based: a new entry is appended and gets Count (the first
						// list gets 1), while a match at zero-based index 2 becomes numId 3. The
						// id therefore equals the position in listFormats plus one.
						if (num == -1)
						{
							this.listFormats.Add(listContext.referenceListFormat);
							num = this.listFormats.Count;
						}
						else
						{
							num++;
						}
						ValueConverter.AddValueElement<int>(numPr, WordNamespaces.gje, "numId", num);
					}
				}
				else if (paragraph.ParagraphFormat.Style != null && paragraph.ParagraphFormat.Style.ListFormat.IsList)
				{
					// The paragraph is not itself a list but its style is, so numId 0 is written,
					// which in WordprocessingML removes the numbering the paragraph would
					// otherwise inherit from its style.
					XElement numPr = WordNamespaces.Z("numPr");
					result.Add(numPr);
					ValueConverter.AddValueElement<int>(numPr, WordNamespaces.gje, "numId", 0);
				}
			}
			else if (((Format)listContext.referenceListFormat).Z() is ParagraphStyle)
			{
				ParagraphStyle paragraphStyle = (ParagraphStyle)((Format)listContext.referenceListFormat).Z();
				if (!paragraphStyle.ListFormat.jgy() && paragraphStyle.ListFormat.IsList)
				{
					XElement numPr = WordNamespaces.Z("numPr");
					result.Add(numPr);
					// Style lists are always appended, never matched against earlier entries, so
					// each such style gets its own numbering id.
					this.listFormats.Add(listContext.referenceListFormat);
					ValueConverter.AddValueElement<int>(numPr, WordNamespaces.gje, "ilvl", paragraphStyle.ListFormat.ListLevelNumber);
					ValueConverter.AddValueElement<int>(numPr, WordNamespaces.gje, "numId", this.listFormats.Count);
					// Records which style owns this list level; BuildNumberingLevel reads this map
					// to write "pStyle" inside an overriding level, which only works if this call
					// happened first.
					this.listLevelStyles[paragraphStyle.ListFormat.Style.ListLevelFormats[paragraphStyle.ListFormat.ListLevelNumber]] = paragraphStyle;
				}
				else if (paragraphStyle.ListFormat.u())
				{
					XElement numPr = WordNamespaces.Z("numPr");
					result.Add(numPr);
					ValueConverter.AddValueElement<int>(numPr, WordNamespaces.gje, "numId", 0);
				}
			}
		}
		if (paragraphFormat.Style != null)
		{
			ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "pStyle", paragraphFormat.Style.Name);
		}
		// Frame properties are written only when the format belongs to a Paragraph whose frame
		// format reports a frame; styles never get a "framePr".
		if (((Format)paragraphFormat).Z() is Paragraph && (((Format)paragraphFormat).Z() as Paragraph).FrameFormat.IsFrame)
		{
			TextFrameFormat frameFormat = (((Format)paragraphFormat).Z() as Paragraph).FrameFormat;
			XElement framePr = WordNamespaces.Z("framePr");
			result.Add(framePr);
			ValueConverter.WriteAttribute<DropCapPosition?>(framePr, WordNamespaces.gje, "dropCap", new DropCapPosition?(frameFormat.DropCapPosition));
			ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "lines", frameFormat.LinesToDrop);
			ValueConverter.WriteAttribute<HeightRule?>(framePr, WordNamespaces.gje, "hRule", new HeightRule?(frameFormat.HeightRule));
			ValueConverter.WriteAttribute<VerticalAnchorType?>(framePr, WordNamespaces.gje, "vAnchor", new VerticalAnchorType?((VerticalAnchorType)frameFormat.VerticalPosition.RelativeTo));
			ValueConverter.WriteAttribute<HorizontalAnchorType?>(framePr, WordNamespaces.gje, "hAnchor", new HorizontalAnchorType?((HorizontalAnchorType)frameFormat.HorizontalPosition.RelativeTo));
			// Each axis writes either an absolute offset in twips ("y"/"x") or an alignment
			// ("yAlign"/"xAlign"), never both.
			if (frameFormat.VerticalPosition.PositionType == PrivovanSoft.Document.VerticalPositionType.Value)
			{
				ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "y", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(frameFormat.VerticalPosition.Value, PrivovanSoft.Document.LengthUnit.Twip));
			}
			else
			{
				ValueConverter.WriteAttribute<PrivovanSoft.Document.VerticalPositionType?>(framePr, WordNamespaces.gje, "yAlign", new PrivovanSoft.Document.VerticalPositionType?(frameFormat.VerticalPosition.PositionType));
			}
			if (frameFormat.HorizontalPosition.PositionType == PrivovanSoft.Document.HorizontalPositionType.Value)
			{
				ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "x", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(frameFormat.HorizontalPosition.Value, PrivovanSoft.Document.LengthUnit.Twip));
			}
			else
			{
				ValueConverter.WriteAttribute<PrivovanSoft.Document.HorizontalPositionType?>(framePr, WordNamespaces.gje, "xAlign", new PrivovanSoft.Document.HorizontalPositionType?(frameFormat.HorizontalPosition.PositionType));
			}
			ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "w", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(frameFormat.Size.Width, PrivovanSoft.Document.LengthUnit.Twip));
			ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "h", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(frameFormat.Size.Height, PrivovanSoft.Document.LengthUnit.Twip));
			// Only one horizontal and one vertical gap can be expressed, so the larger of
			// left/right and of top/bottom is used: 6 pt left and 9 pt right give 9 pt, written as
			// 180 twips.
			ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "hSpace", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(Math.Max(frameFormat.DistanceFromText.Left, frameFormat.DistanceFromText.Right), PrivovanSoft.Document.LengthUnit.Twip));
			ValueConverter.WriteAttribute<int>(framePr, WordNamespaces.gje, "vSpace", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(Math.Max(frameFormat.DistanceFromText.Top, frameFormat.DistanceFromText.Bottom), PrivovanSoft.Document.LengthUnit.Twip));
		}
		ParagraphStyle2 pbformat = paragraphFormat.Z();
		// The border container is added only when the borders check passes and at least one side
		// was written by AddBorders.
		if (paragraphFormat.Borders.Z())
		{
			XElement bordersElement = WordNamespaces.Z("pBdr");
			this.AddBorders(bordersElement, paragraphFormat.Borders);
			if (bordersElement.HasElements)
			{
				result.Add(bordersElement);
			}
		}
		if (paragraphFormat.Tabs.jhl())
		{
			XElement tabs = WordNamespaces.Z("tabs");
			foreach (TabStop tabStop in paragraphFormat.Tabs.u())
			{
				XElement tab = WordNamespaces.Z("tab");
				ValueConverter.WriteElement<TabStop>(tab, WordNamespaces.gje, tabStop);
				tabs.Add(tab);
			}
			// The tabs element is attached only if the enumeration produced at least one tab.
			if (tabs.HasElements)
			{
				result.Add(tabs);
			}
		}
		if (pbformat.fbe != null)
		{
			ValueConverter.AddValueElement<PrivovanSoft.Document.HorizontalAlignment>(result, WordNamespaces.gje, "jc", pbformat.fbe.Value);
		}
		if (pbformat.u != null && !pbformat.u.Value.IsEmpty)
		{
			ValueConverter.WriteAttribute<Color?>(ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "highlight", "none"), WordNamespaces.gje, "shd", new Color?(pbformat.u.Value));
		}
		if (pbformat.C != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "keepLines", pbformat.C.Value);
		}
		if (pbformat.y != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "keepNext", pbformat.y.Value);
		}
		if (pbformat.E != null || pbformat.U != null || pbformat.k != null)
		{
			XElement indent = WordNamespaces.Z("ind");
			// A negative first-line value is written as a positive "hanging" amount: -18 pt
			// converts to -360 twips, which is negated to 360; zero or positive values go to
			// "firstLine".
			if (pbformat.E != null)
			{
				if (pbformat.E.Value < 0.0)
				{
					ValueConverter.WriteAttribute<int>(indent, WordNamespaces.gje, "hanging", -(int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.E.Value, PrivovanSoft.Document.LengthUnit.Twip));
				}
				else
				{
					ValueConverter.WriteAttribute<int>(indent, WordNamespaces.gje, "firstLine", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.E.Value, PrivovanSoft.Document.LengthUnit.Twip));
				}
			}
			if (pbformat.U != null)
			{
				ValueConverter.WriteAttribute<int>(indent, WordNamespaces.gje, "left", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.U.Value, PrivovanSoft.Document.LengthUnit.Twip));
			}
			if (pbformat.k != null)
			{
				ValueConverter.WriteAttribute<int>(indent, WordNamespaces.gje, "right", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.k.Value, PrivovanSoft.Document.LengthUnit.Twip));
			}
			result.Add(indent);
		}
		// The spacing element is created only when one of these three values is set; the two
		// auto-spacing flags are written only inside that element.
		if (pbformat.d != null || pbformat.O != null || pbformat.b != null)
		{
			XElement spacing = WordNamespaces.Z("spacing");
			if (pbformat.d != null)
			{
				ValueConverter.WriteAttribute<int>(spacing, WordNamespaces.gje, "before", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.d.Value, PrivovanSoft.Document.LengthUnit.Twip));
			}
			if (pbformat.x != null)
			{
				ValueConverter.WriteAttribute<bool>(spacing, WordNamespaces.gje, "beforeAutospacing", pbformat.x.Value);
			}
			if (pbformat.O != null)
			{
				ValueConverter.WriteAttribute<int>(spacing, WordNamespaces.gje, "after", (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.O.Value, PrivovanSoft.Document.LengthUnit.Twip));
			}
			if (pbformat.I != null)
			{
				ValueConverter.WriteAttribute<bool>(spacing, WordNamespaces.gje, "afterAutospacing", pbformat.I.Value);
			}
			if (pbformat.b != null)
			{
				int val = 0;
				// A missing line rule defaults to Multiple, and the line value depends on it:
				// multiples are scaled by 240, so 1.5 becomes 360, while other rules take points
				// converted to twips, so 12 pt becomes 240.
				LineSpacingRule valueOrDefault = pbformat.D.GetValueOrDefault(PrivovanSoft.Document.LineSpacingRule.Multiple);
				if (valueOrDefault == PrivovanSoft.Document.LineSpacingRule.Multiple)
				{
					val = PrivovanSoft.Document.LengthUnitConverter.RoundToInt(pbformat.b.Value * 240.0);
				}
				else
				{
					val = (int)PrivovanSoft.Document.LengthUnitConverter.FromPoints(pbformat.b.Value, PrivovanSoft.Document.LengthUnit.Twip);
				}
				ValueConverter.WriteAttribute<PrivovanSoft.Document.LineSpacingRule?>(spacing, WordNamespaces.gje, "lineRule", new PrivovanSoft.Document.LineSpacingRule?(valueOrDefault));
				ValueConverter.WriteAttribute<int>(spacing, WordNamespaces.gje, "line", val);
			}
			result.Add(spacing);
		}
		if (pbformat.t != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "suppressLineNumbers", pbformat.t.Value);
		}
		if (pbformat.M != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "suppressAutoHyphens", pbformat.M.Value);
		}
		// Values equal to StyleBase.None are skipped; any other enum value is written as its
		// integer minus one, e.g. an underlying value of 3 is written as 2.
		if (pbformat.e != null && pbformat.e.Value != StyleBase.None)
		{
			int val2 = (int)pbformat.e.Value - 1;
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "textAlignment", val2);
		}
		if (pbformat.m != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "suppressOverlap", pbformat.m.Value);
		}
		if (pbformat.p != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "bidi", pbformat.p.Value);
		}
		if (pbformat.v != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "mirrorIndents", pbformat.v.Value);
		}
		return result;
	}

	/// <summary>
	/// Builds one "lvl" element for a numbering definition. With isOverride set it also writes the
	/// start override and, if BuildParagraphProperties registered a style for this level, that
	/// style's name. The level's own paragraph and run formatting are appended last, each only when
	/// non-empty.
	/// </summary>
	private XElement BuildNumberingLevel(ListLevelFormat levelFormat, bool isOverride)
	{
		XElement result = WordNamespaces.Z("lvl");
		ListLevelProperties properties = levelFormat.Z();
		if (properties.U != null)
		{
			ValueConverter.AddValueElement<PrivovanSoft.Document.NumberStyle>(result, WordNamespaces.gje, "numFmt", properties.U.Value);
		}
		if (isOverride)
		{
			if (properties.D != null)
			{
				ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "startOverride", properties.D.Value);
			}
			ParagraphStyle paragraphStyle;
			if (this.listLevelStyles.TryGetValue(levelFormat, out paragraphStyle))
			{
				ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "pStyle", paragraphStyle.Name);
			}
		}
		string text = properties.C;
		if (!string.IsNullOrEmpty(text))
		{
			// One specific single-character level text is written as a "text" element with
			// attribute "o" set to true instead of as the literal value.
			if (text == "о")
			{
				ValueConverter.AddAttributeElement<bool>(result, WordNamespaces.gje, "text", "o", true);
			}
			else
			{
				ValueConverter.AddValueElement<string>(result, WordNamespaces.gje, "text", text);
			}
		}
		if (properties.b != null)
		{
			ValueConverter.AddValueElement<int>(result, WordNamespaces.gje, "start", properties.b.Value);
		}
		if (properties.u != null)
		{
			ValueConverter.AddValueElement<bool>(result, WordNamespaces.gje, "isLgl", properties.u.Value);
		}
		if (properties.M != null)
		{
			ValueConverter.AddValueElement<PrivovanSoft.Document.ListTrailingCharacter>(result, WordNamespaces.gje, "suff", properties.M.Value);
		}
		if (properties.brd != null)
		{
			ValueConverter.AddValueElement<PrivovanSoft.Document.HorizontalAlignment>(result, WordNamespaces.gje, "lvlJc", properties.brd.Value);
		}
		// Null character format, list format and revision are passed, so the level's "pPr"
		// contains no nested run properties and no numbering reference, and listFormats is not
		// changed by this call.
		XElement paragraphProperties = this.BuildParagraphProperties(levelFormat.ParagraphFormat, null, null, null);
		if (paragraphProperties.HasElements)
		{
			result.Add(paragraphProperties);
		}
		XElement runProperties = this.BuildRunProperties(levelFormat.CharacterFormat, null);
		if (runProperties.HasElements)
		{
			result.Add(runProperties);
		}
		return result;
	}

	/// <summary>
	/// Writes each cell margin that is set as a width in points, in the order left, top, right,
	/// bottom; unset sides are omitted so they keep their inherited value.
	/// </summary>
	private void AddCellMargins(XElement parent, Padding padding)
	{
		if (padding.Z() != null)
		{
			ValueConverter.AddElement<PrivovanSoft.Document.Tables.TableWidth>(parent, WordNamespaces.gje, "left", new PrivovanSoft.Document.Tables.TableWidth(padding.Left, PrivovanSoft.Document.Tables.TableWidthUnit.Point));
		}
		if (padding.C() != null)
		{
			ValueConverter.AddElement<PrivovanSoft.Document.Tables.TableWidth>(parent, WordNamespaces.gje, "top", new PrivovanSoft.Document.Tables.TableWidth(padding.Top, PrivovanSoft.Document.Tables.TableWidthUnit.Point));
		}
		if (padding.u() != null)
		{
			ValueConverter.AddElement<PrivovanSoft.Document.Tables.TableWidth>(parent, WordNamespaces.gje, "right", new PrivovanSoft.Document.Tables.TableWidth(padding.Right, PrivovanSoft.Document.Tables.TableWidthUnit.Point));
		}
		if (padding.y() != null)
		{
			ValueConverter.AddElement<PrivovanSoft.Document.Tables.TableWidth>(parent, WordNamespaces.gje, "bottom", new PrivovanSoft.Document.Tables.TableWidth(padding.Bottom, PrivovanSoft.Document.Tables.TableWidthUnit.Point));
		}
	}

	private Package package;

	private PackagePart mainPart;

	private PackagePart currentPart;

	private DocumentCore document;

	private DocxSaveOptions saveOptions;

	private NumberFormatInfo numberFormat;

	private int elementCounter;

	private Section currentSection;

	/// <summary>
	/// List formats in the order they were given numbering ids; an entry's zero-based index plus
	/// one is the numId written for it, so entries must not be removed or reordered once ids are
	/// issued.
	/// </summary>
	private List<ListFormat> listFormats;

	/// <summary>
	/// Links a list level to the paragraph style that registered it in BuildParagraphProperties;
	/// read by BuildNumberingLevel when writing overriding levels.
	/// </summary>
	private Dictionary<ListLevelFormat, ParagraphStyle> listLevelStyles;

	private List<PrivovanSoft.Document.HeaderFooter> headers;

	private List<PrivovanSoft.Document.HeaderFooter> footers;

	private List<Note> footnotes;

	private List<Note> endnotes;

	private Dictionary<PrivovanSoft.Document.Comment, object[]> commentMarkers;

	private int commentCounter;

	private int revisionCounter;

	private RevisionGroup currentRevisionGroup;

	private int bookmarkCounter;

	private int currentGroupId;

	private Dictionary<RevisionGroup, string> revisionAuthors;

	/// <summary>
	/// Lowercased names of every font referenced by run properties, filled by RememberStyleName as
	/// BuildRunProperties runs.
	/// </summary>
	private HashSet<string> fontNames;
}
