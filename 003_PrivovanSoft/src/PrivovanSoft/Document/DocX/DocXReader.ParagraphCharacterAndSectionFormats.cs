/*
 * Turns WordprocessingML property elements into the reader's format objects: paragraph properties
 * (pPr), run properties (rPr), section properties (sectPr), column layouts and footnote/endnote
 * settings. XParagraphFormat walks a pPr element, sends any nested rPr to XCharacterFormat and any
 * nested sectPr to XSectionProperties, which calls XTextColumns, ParseHeaderFooterReference and
 * XNoteSettings. Lengths given in twentieths of a point are divided by 20 and half-point sizes by
 * 2. Styles, numbering, header/footer parts and theme fonts are looked up in the reader's _styles,
 * _numbering and _headersFooters dictionaries and theme font fields, and an id missing from them
 * is skipped.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Tables;

#endregion

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
		#region XParagraphFormat
        
        /// <summary>
        /// Reads the children of pPr in document order and writes the values it finds into pf, so a
        /// later child of the same name overwrites an earlier one. The run format, list format and
        /// section properties go back through out parameters. The frame settings go into textFrame,
        /// and only when the caller passes one.
        /// </summary>
        private void XParagraphFormat(XElement pPr, ParagraphFormat pf, out CharacterFormat characterFormat, 
									  out ListFormat listFormat, out SectionProperties sectionProperties, 
									  TextFrameFormat textFrame, SectionProperties defaultSectionProperties)
		{
			// The out parameters stay null unless pPr holds an rPr, a usable numPr or a sectPr, so
			// callers must check each one for null.
			characterFormat = null;
			listFormat = null;
			sectionProperties = null;

			foreach (XElement element in pPr.Elements())
			{
				switch (element.Name.LocalName)
				{ 
					case "sectPr":
						// Starts from a clone of defaultSectionProperties when one is given, so
						// the sectPr children only override the settings they name; otherwise it
						// starts from a new SectionProperties for _document.
						sectionProperties = defaultSectionProperties != null ? defaultSectionProperties.Clone()
							: new SectionProperties(_document);
						XSectionProperties(element, sectionProperties);
						break;

					case "rPr":
						// Each rPr gets a new CharacterFormat; a second rPr in the same pPr would
						// replace the first one.
						characterFormat = new CharacterFormat();
						XCharacterFormat(element, characterFormat);
						break;

					case "framePr":
						// Without a TextFrameFormat from the caller, the frame settings are
						// skipped entirely.
						if (textFrame == null)
							break;

						// When attributes are missing these defaults apply: no drop cap, one line
						// dropped and automatic height.
						textFrame.DropCapPosition = DocXProperty.GetAttr<DropCapPosition?>(element, xmlns.w, "dropCap").GetValueOrDefault(DropCapPosition.None);
						textFrame.LinesToDrop = DocXProperty.GetAttr<int?>(element, xmlns.w, "lines").GetValueOrDefault(1);
						textFrame.HeightRule = DocXProperty.GetAttr<HeightRule?>(element, xmlns.w, "hRule").GetValueOrDefault(HeightRule.Auto);

						// Both anchors default to the page; the casts convert by underlying value
						// between the schema enums and the model enums.
						VerticalPositionAnchor verticalPositionAnchor = (VerticalPositionAnchor)DocXProperty.GetAttr<ST_VAnchor?>(element, xmlns.w, "vAnchor").GetValueOrDefault(ST_VAnchor.Page);
						HorizontalPositionAnchor horizontalPositionAnchor = (HorizontalPositionAnchor)DocXProperty.GetAttr<ST_HAnchor?>(element, xmlns.w, "hAnchor").GetValueOrDefault(ST_HAnchor.Page);

						// A named alignment (yAlign/xAlign) takes precedence over a numeric
						// offset; otherwise the offset is read in twentieths of a point, for
						// example y="1440" becomes 72 pt.
						VerticalPositionType? verticalPositionType = DocXProperty.GetAttr<VerticalPositionType?>(element, xmlns.w, "yAlign");
						VerticalPosition verticalPosition;
						if (verticalPositionType.HasValue)
							verticalPosition = new VerticalPosition(verticalPositionType.Value, verticalPositionAnchor);
						else
						{
							double distanceFromTop = DocXProperty.GetAttr<int>(element, xmlns.w, "y") / 20.0;
							verticalPosition = new VerticalPosition(distanceFromTop, LengthUnit.Point, verticalPositionAnchor);
						}

						HorizontalPositionType? horizontalPositionType = DocXProperty.GetAttr<HorizontalPositionType?>(element, xmlns.w, "xAlign");
						HorizontalPosition horizontalPosition;
						if (horizontalPositionType.HasValue)
							horizontalPosition = new HorizontalPosition(horizontalPositionType.Value, horizontalPositionAnchor);
						else
						{
							double distanceFromLeft = DocXProperty.GetAttr<int>(element, xmlns.w, "x") / 20.0;
							horizontalPosition = new HorizontalPosition(distanceFromLeft, LengthUnit.Point, horizontalPositionAnchor);
						}

						// A missing size or spacing attribute becomes 0 pt; for example w="2880"
						// gives a width of 144 pt.
						double height = DocXProperty.GetAttr<int?>(element, xmlns.w, "h").GetValueOrDefault(0) / 20.0;
						double width = DocXProperty.GetAttr<int?>(element, xmlns.w, "w").GetValueOrDefault(0) / 20.0;
						double hSpace = DocXProperty.GetAttr<int?>(element, xmlns.w, "hSpace").GetValueOrDefault(0) / 20.0;
						double vSpace = DocXProperty.GetAttr<int?>(element, xmlns.w, "vSpace").GetValueOrDefault(0) / 20.0;

						textFrame.HorizontalPosition = horizontalPosition;
						textFrame.VerticalPosition = verticalPosition;
						textFrame.Size = new PrivovanSoft.Document.Drawing.Size(width, height);
						textFrame.DistanceFromText = new Padding(hSpace, vSpace, LengthUnit.Point);
						break;

					case "numPr":
						// Numbering is ignored while the format is being resolved for a list level
						// or a table style.
						if (pf.Resolving is ListLevelFormat || pf.Resolving is TableStyleFormat)
							break;

						XElement element2 = element.Element(XName.Get("numId", xmlns.w.NamespaceName));
						if (element2 == null)
							break;

						string numId = DocXProperty.GetValAttr<string>(element2, xmlns.w);
						if (string.IsNullOrEmpty(numId))
							break;

						// For a paragraph style, or a numId not found in _numbering, the result is
						// a bare ListFormat at level 0 with no style, and ilvl is not read.
						if (pf.Resolving is ParagraphStyle || !_numbering.TryGetValue(numId, out listFormat))
						{
							listFormat = new ListFormat();
							listFormat.ListLevelNumber = 0;
							listFormat.Style = null;
						}
						else
						{
							// When the numbering entry already has a Resolving owner, the
							// paragraph works on a clone, and the direct data of that clone's
							// level loses its StartAt value.
							if (listFormat.Resolving != null)
							{
								listFormat = listFormat.Clone();
								ListLevelFormat listLevelFormat = listFormat.ListLevelFormat;
								if (listLevelFormat != null)
								{
									ListLevelFormatData data = listLevelFormat.GetDirectData().Clone();
									data.StartAt = null;
									listLevelFormat.SetDirectData(data);
								}
							}

							// The first paragraph that uses a list style registers it with the
							// document, after clearing its Resolving link.
							if (!_document.Styles.Contains(listFormat.Style))
							{
								listFormat.Style.Resolving = null;
								_document.Styles.AddInternal(listFormat.Style, true);
							}

							// With no ilvl child, or an ilvl outside 0..8, the level keeps
							// whatever value the list format already had.
							XElement element3 = element.Element(XName.Get("ilvl", xmlns.w.NamespaceName));
							if (element3 == null)
								break;

							int ilvl = DocXProperty.GetValAttr<int>(element3, xmlns.w);
							if (ilvl < 0 || ilvl > 8)
								break;

							listFormat.ListLevelNumber = ilvl;
						}
						break;

					case "jc":
						pf.Alignment = DocXProperty.GetValAttr<HorizontalAlignment>(element, xmlns.w);
						break;

					case "shd":
						pf.BackgroundColor = ParseShading(element);
						break;
					
					case "pBdr":
						XBorders(element, pf.Borders);
						break;
					
					case "keepLines":
						// Toggle properties follow one pattern: a bare element with no val means
						// on, and an explicit val sets the value as given.
						pf.KeepLinesTogether = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "keepNext":
						pf.KeepWithNext = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "ind":
						// A hanging indent takes precedence over firstLine and is stored as a
						// negative special indentation. For example, hanging="360" gives -18 pt
						// and firstLine="720" gives 36 pt.
						int? hanging = DocXProperty.GetAttr<int?>(element, xmlns.w, "hanging");
						if (hanging.HasValue)
							pf.SpecialIndentation = -hanging.GetValueOrDefault(0) / 20.0;
						else
						{
							int? firstLine = DocXProperty.GetAttr<int?>(element, xmlns.w, "firstLine");
							if (firstLine.HasValue)
								pf.SpecialIndentation = firstLine.GetValueOrDefault(0) / 20.0;
						}

						// "left" and "right" take precedence; "start" and "end" are read only when
						// those are absent.
						int? left = DocXProperty.GetAttr<int?>(element, xmlns.w, "left");
						if (left.HasValue)
							pf.LeftIndentation = left.GetValueOrDefault(0) / 20.0;
						else
						{
							int? start = DocXProperty.GetAttr<int?>(element, xmlns.w, "start");
							if (start.HasValue)
								pf.LeftIndentation = start.GetValueOrDefault(0) / 20.0;
						}

						int? right = DocXProperty.GetAttr<int?>(element, xmlns.w, "right");
						if (right.HasValue)
							pf.RightIndentation = right.GetValueOrDefault(0) / 20.0;
						else
						{
							int? end = DocXProperty.GetAttr<int?>(element, xmlns.w, "end");
							if (end.HasValue)
								pf.RightIndentation = end.GetValueOrDefault(0) / 20.0;
						}
						break;

					case "spacing":
						// Only attributes that are present overwrite pf, so spacing inherited from
						// a style survives a partial element.
						int? before = DocXProperty.GetAttr<int?>(element, xmlns.w, "before");
						if (before.HasValue)
							pf.SpaceBefore = before.GetValueOrDefault(0) / 20.0;

						bool? beforeAutospacing = DocXProperty.GetAttr<bool?>(element, xmlns.w, "beforeAutospacing");
						if (beforeAutospacing.HasValue)
							pf.BeforeAutospacing = beforeAutospacing.GetValueOrDefault(false);

						int? after = DocXProperty.GetAttr<int?>(element, xmlns.w, "after");
						if (after.HasValue)
							pf.SpaceAfter = after.GetValueOrDefault(0) / 20.0;

						bool? afterAutospacing = DocXProperty.GetAttr<bool?>(element, xmlns.w, "afterAutospacing");
						if (afterAutospacing.HasValue)
							pf.AfterAutospacing = afterAutospacing.GetValueOrDefault(false);

						// The line value counts only when "line" is present. With lineRule
						// Multiple, which is also the default, it is in 240ths of a line: 360
						// gives 1.5. With any other rule it is in twentieths of a point: 360 gives
						// 18 pt.
						LineSpacingRule? lineSpacingRule = DocXProperty.GetAttr<LineSpacingRule?>(element, xmlns.w, "lineRule");
						int? line = DocXProperty.GetAttr<int?>(element, xmlns.w, "line");
						if (line.HasValue)
						{
							LineSpacingRule lineRule = lineSpacingRule.GetValueOrDefault(LineSpacingRule.Multiple);
							pf.LineSpacingRule = lineRule;
							if (lineRule == LineSpacingRule.Multiple)
								pf.LineSpacing = line.GetValueOrDefault(0) / 240.0;
							else
								pf.LineSpacing = line.GetValueOrDefault(0) / 20.0;
						}
						break;
					
					case "mirrorIndents":
						pf.MirrorIndents = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "contextualSpacing":
						pf.NoSpaceBetweenParagraphsOfSameStyle = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "outlineLvl":
						// An outlineLvl of 9, or a missing val, leaves OutlineLevel untouched. Any
						// other value is shifted up by one before the cast, so val 0 becomes
						// (OutlineLevel)1.
						int level = DocXProperty.GetValAttr<int?>(element, xmlns.w).GetValueOrDefault(9);
						if (level != 9)
							pf.OutlineLevel = (OutlineLevel)(level + 1);
						break;

					case "pageBreakBefore":
						pf.PageBreakBefore = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "bidi":
						pf.RightToLeft = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "pStyle":
						// An unknown style id, or a style that is not a paragraph style, is
						// ignored.
						string styleId = DocXProperty.GetValAttr<string>(element, xmlns.w);
						if (string.IsNullOrEmpty(styleId) || !_styles.ContainsKey(styleId))
							break;

						Style style = _styles[styleId];
						if (style.StyleType != StyleType.Paragraph)
							break;

						ParagraphStyle paragraphStyle = (style as ParagraphStyle);
						pf.Style = paragraphStyle;
						break;
					
					case "tabs":
						XTabs(element, pf.Tabs);
						break;
					
					case "widowControl":
						pf.WidowControl = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
				}
			}
        }
        
        #endregion

        #region XCharacterFormat

        /// <summary>
        /// Reads the children of rPr into f. The local fontColor records a color taken from w14
        /// textFill. Once it is set, any later "color" element is skipped, and a textFill after a
        /// "color" element overwrites it, so textFill wins whatever the order.
        /// </summary>
        private void XCharacterFormat(XElement rPr, CharacterFormat f)
		{
			Color fontColor = Color.Empty;
			foreach (XElement element in rPr.Elements())
			{
				int scaling;
				SubSuperScript? subSuperScript;
				switch (element.Name.LocalName)
				{ 
					// Deletion marks inside run properties carry no formatting and are ignored.
					case "del":
						break;
					
					case "shd":
						f.BackgroundColor = ParseShading(element);
						break;
					
					case "b":
						f.Bold = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "bdr":
						f.Border = XSingleBorder(element);
						break;
					
					case "caps":
						f.AllCaps = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "color":
						if (!fontColor.IsEmpty)
							break;

						// A theme color takes precedence over the val attribute; when both are
						// missing, FontColor is set to Color.Empty.
						Color? color = GetThemeColor(element);
						if (!color.HasValue)
							color = DocXProperty.GetValAttr<Color?>(element, xmlns.w).GetValueOrDefault(Color.Empty);

						f.FontColor = color.Value;
						break;
					
					case "dstrike":
						f.DoubleStrikethrough = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "rFonts":
						// For each of the four script slots, a theme attribute takes precedence
						// and is resolved through GetThemeFont; otherwise the explicit font name
						// is used, which may be null.
						ST_Theme? asciiTheme = DocXProperty.GetAttr<ST_Theme?>(element, xmlns.w, "asciiTheme");
						if (asciiTheme.HasValue)
							f.FontASCII = GetThemeFont(asciiTheme.GetValueOrDefault());
						else
							f.FontASCII = DocXProperty.GetAttr<string>(element, xmlns.w, "ascii");

						ST_Theme? hAnsiTheme = DocXProperty.GetAttr<ST_Theme?>(element, xmlns.w, "hAnsiTheme");
						if (hAnsiTheme.HasValue)
							f.FontHighANSI = GetThemeFont(hAnsiTheme.GetValueOrDefault());
						else
							f.FontHighANSI = DocXProperty.GetAttr<string>(element, xmlns.w, "hAnsi");

						ST_Theme? csTheme = DocXProperty.GetAttr<ST_Theme?>(element, xmlns.w, "cstheme");
						if (csTheme.HasValue)
							f.FontComplexScript = GetThemeFont(csTheme.GetValueOrDefault());
						else
							f.FontComplexScript = DocXProperty.GetAttr<string>(element, xmlns.w, "cs");

						ST_Theme? eastAsiaTheme = DocXProperty.GetAttr<ST_Theme?>(element, xmlns.w, "eastAsiaTheme");
						if (eastAsiaTheme.HasValue)
							f.FontEastAsian = GetThemeFont(eastAsiaTheme.GetValueOrDefault());
						else
							f.FontEastAsian = DocXProperty.GetAttr<string>(element, xmlns.w, "eastAsia");

						// FontHint is only changed when the hint attribute is present.
						FontHint? fontHint = DocXProperty.GetAttr<FontHint?>(element, xmlns.w, "hint");
						if (!fontHint.HasValue)
							break;

						f.FontHint = fontHint.Value;
						break;
					
					case "vanish":
						f.Hidden = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "highlight":
						f.HighlightColor = (Color)DocXProperty.GetValAttr<HighlightColor>(element, xmlns.w);
						break;
					
					case "i":
						f.Italic = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "kern":
						// Kerning, position and size are stored in half-points, so sz="24" becomes
						// 12 pt.
						f.Kerning = DocXProperty.GetValAttr<int>(element, xmlns.w) / 2.0;
						break;
					
					case "lang":
						string lang = DocXProperty.GetValAttr<string>(element, xmlns.w);
						if (string.IsNullOrEmpty(lang))
							break;

						// A culture name that CultureInfo rejects is ignored, and Language keeps
						// its previous value.
						try
						{
							f.Language = new CultureInfo(lang);
						}

						catch
						{ }
						break;
					
					case "outline":
						f.Outline = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "textFill":
						// Only the first w14 solidFill is used, and only its first child element
						// is parsed as the color.
						XElement solidFill = element.Elements(XName.Get("solidFill", xmlns.w14.NamespaceName)).FirstOrDefault();
						if (solidFill == null)
							break;

						fontColor = ParseColor(solidFill.Elements().FirstOrDefault(), xmlns.w14, true);
						if (fontColor.IsEmpty)
							break;

						f.FontColor = fontColor;
						break;
					
					case "position":
						f.Position = DocXProperty.GetValAttr<int>(element, xmlns.w) / 2.0;
						break;
					
					case "rtl":
						f.RightToLeft = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "w":
						ST_TextScale? w = DocXProperty.GetValAttr<ST_TextScale?>(element, xmlns.w);
						// A missing val means 100 percent; a scale outside 1..600 is ignored and
						// Scaling keeps its value.
						scaling = (int)(w.GetValueOrDefault((ST_TextScale)100));
						if (scaling < 1 || scaling > 600)
							break;

						f.Scaling = scaling;
						break;
					
					case "sz":
						f.Size = DocXProperty.GetValAttr<int>(element, xmlns.w) / 2.0;
						break;
					
					case "smallCaps":
						f.SmallCaps = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "spacing":
						// Character spacing is in twentieths of a point, so val="40" becomes 2 pt.
						f.Spacing = DocXProperty.GetValAttr<int>(element, xmlns.w) / 20.0;
						break;
					
					case "strike":
						f.Strikethrough = DocXProperty.GetValAttr<bool?>(element, xmlns.w).GetValueOrDefault(true);
						break;
					
					case "rStyle":
						string styleId = DocXProperty.GetValAttr<string>(element, xmlns.w);
						if (string.IsNullOrEmpty(styleId) || !_styles.ContainsKey(styleId))
							break;

						Style style = _styles[styleId];
						if (style.StyleType != StyleType.Character)
							break;

						f.Style = style as CharacterStyle;
						break;
					
					case "vertAlign":
						subSuperScript = DocXProperty.GetValAttr<SubSuperScript?>(element, xmlns.w);
						if (!subSuperScript.HasValue)
							break;

						if (subSuperScript.GetValueOrDefault() == SubSuperScript.Subscript)
							f.Subscript = true;
						else
							f.Superscript = true;
						break;
					
					case "u":
						// Underline style and underline color are read independently; the color
						// comes from the theme attributes first and then from the "color"
						// attribute.
						UnderlineType? underlineType = DocXProperty.GetValAttr<UnderlineType?>(element, xmlns.w);
						if (underlineType.HasValue)
							f.UnderlineStyle = underlineType.Value;

						Color? underlineColor = GetThemeColor(element);
						if (!underlineColor.HasValue)
							underlineColor = DocXProperty.GetAttr<Color?>(element, xmlns.w, "color");

						if (underlineColor.HasValue)
							f.UnderlineColor = underlineColor.Value;
						break;
				}
			}
        }

        #endregion

		#region XSectionProperties

        /// <summary>
        /// Builds the column layout for a section. When equalWidth is set, or there are no col
        /// children, it creates "num" evenly spaced columns (default 1) separated by "space".
        /// Otherwise it creates one column per col element with that element's own width and
        /// trailing space; for example, two col elements with w="4320" give two 216 pt columns.
        /// </summary>
        private TextColumnCollection XTextColumns(XElement e)
		{
			bool equalWidth = DocXProperty.GetAttr<bool>(e, xmlns.w, "equalWidth");
			TextColumnCollection columns;
			var cols = e.Elements(XName.Get("col", xmlns.w.NamespaceName));
			int count = cols.Count();
			if (equalWidth || count == 0)
			{
				columns = new TextColumnCollection(DocXProperty.GetAttr<int?>(e, xmlns.w, "num").GetValueOrDefault(1));
				columns.EvenlySpaced = true;
				columns.SpaceBetween = DocXProperty.GetAttr<int>(e, xmlns.w, "space") / 20.0;
			}
			else
			{
				columns = new TextColumnCollection(count);
				columns.EvenlySpaced = false;
				int i = 0;
				foreach (XElement element in cols)
				{
					columns[i].Width = DocXProperty.GetAttr<int>(element, xmlns.w, "w") / 20.0;
					columns[i++].SpaceAfter = DocXProperty.GetAttr<int>(element, xmlns.w, "space") / 20.0;
				}
			}

			columns.LineBetween = DocXProperty.GetAttr<bool>(e, xmlns.w, "sep");
			return columns;
        }

		/// <summary>
		/// Footer kinds sit three values after the header kinds in HeaderFooterType, so the same
		/// ST_HdrFtr value is shifted by 3 for a footer. The method returns null when the
		/// relationship id is missing or unknown; otherwise it returns a clone of the parsed part
		/// tagged with the computed type.
		/// </summary>
		private HeaderFooter ParseHeaderFooterReference(XElement node, bool isHeader)
		{
			ST_HdrFtr attr = DocXProperty.GetAttr<ST_HdrFtr>(node, xmlns.w, "type");
			HeaderFooterType headerFooterType = (HeaderFooterType)(isHeader ? attr : (attr + 3));
			string id = DocXProperty.GetAttr<string>(node, xmlns.r, "id");
			if (string.IsNullOrEmpty(id) || !_headersFooters.ContainsKey(id))
				return null;

			return _headersFooters[id].Clone(headerFooterType);
		}

		/// <summary>
		/// Writes into the existing PageSetup and HeadersFooters of sectionProperties, so only the
		/// sectPr children that are present change the values those objects already hold.
		/// </summary>
		private void XSectionProperties(XElement sectPr, SectionProperties sectionProperties)
		{
			PageSetup pageSetup = sectionProperties.PageSetup;
			HeaderFooterCollection headersFooters = sectionProperties.HeadersFooters;
			foreach (XElement element in sectPr.Elements())
			{
				switch (element.Name.LocalName)
				{ 
					case "type":
						pageSetup.SectionStart = DocXProperty.GetValAttr<SectionStart?>(element, xmlns.w).GetValueOrDefault(SectionStart.NewPage);
						break;
					
					case "lnNumType":
						pageSetup.LineNumberIncrement = DocXProperty.GetAttr<int?>(element, xmlns.w, "countBy").GetValueOrDefault(1);
						pageSetup.LineNumberDistanceFromText = DocXProperty.GetAttr<int>(element, xmlns.w, "distance") / 20.0;
						pageSetup.LineNumberRestartSetting = DocXProperty.GetAttr<LineNumberRestartSetting>(element, xmlns.w, "restart");
						pageSetup.LineStartingNumber = DocXProperty.GetAttr<int>(element, xmlns.w, "start");
						break;
					
					case "pgSz":
						// When attributes are missing, the height defaults to 16838 twentieths,
						// which is 841.9 pt, and the width to 11906 twentieths, which is 595.3 pt.
						pageSetup.PageHeight = DocXProperty.GetAttr<int?>(element, xmlns.w, "h").GetValueOrDefault(16838) / 20.0;
						pageSetup.SetOrientation(DocXProperty.GetAttr<Orientation>(element, xmlns.w, "orient"));
						pageSetup.PageWidth = DocXProperty.GetAttr<int?>(element, xmlns.w, "w").GetValueOrDefault(11906) / 20.0;
						break;
					
					case "pgMar":
						// All margins are converted from twentieths of a point; for example
						// left="1440" gives a 72 pt margin.
						pageSetup.PageMargins.Bottom = DocXProperty.GetAttr<int>(element, xmlns.w, "bottom") / 20.0;
						pageSetup.PageMargins.Footer = DocXProperty.GetAttr<int>(element, xmlns.w, "footer") / 20.0;
						pageSetup.PageMargins.Gutter = DocXProperty.GetAttr<int>(element, xmlns.w, "gutter") / 20.0;
						pageSetup.PageMargins.Header = DocXProperty.GetAttr<int>(element, xmlns.w, "header") / 20.0;
						pageSetup.PageMargins.Left = DocXProperty.GetAttr<int>(element, xmlns.w, "left") / 20.0;
						pageSetup.PageMargins.Right = DocXProperty.GetAttr<int>(element, xmlns.w, "right") / 20.0;
						pageSetup.PageMargins.Top = DocXProperty.GetAttr<int>(element, xmlns.w, "top") / 20.0;
						break;
					
					case "pgBorders":
						XBorders(element, pageSetup.Borders);
						break;

					case "pgNumType":
						int? start = DocXProperty.GetAttr<int?>(element, xmlns.w, "start");
						// The page numbering start is set only when "start" is present, while a
						// missing "fmt" resets the style to None.
						if (start.HasValue)
							pageSetup.PageStartingNumber = start.GetValueOrDefault(0);

						pageSetup.PageNumberStyle = DocXProperty.GetAttr<NumberStyle?>(element, xmlns.w, "fmt").GetValueOrDefault(NumberStyle.None);
						break;
					
					case "cols":
						pageSetup.TextColumns = XTextColumns(element);
						break;
					
					case "titlePg":
						// The presence of titlePg alone turns on the title page; its val attribute
						// is not read.
						pageSetup.TitlePage = true;
						break;
					
					case "headerReference":
						HeaderFooter header = ParseHeaderFooterReference(element, true);
						// Only the first reference of each header type is kept; later references
						// of the same type are dropped.
						if (header == null || headersFooters[header.HeaderFooterType] != null)
							break;

						headersFooters.Add(header);
						break;
					
					case "footerReference":
						HeaderFooter footer = ParseHeaderFooterReference(element, false);
						if (footer == null || headersFooters[footer.HeaderFooterType] != null)
							break;

						headersFooters.Add(footer);
						break;

					case "footnotePr":
						XNoteSettings(element, sectionProperties.FootnoteSettings);
						break;

					case "footnoteColumns":
						// A missing val sets the note column count to 0.
						sectionProperties.FootnoteSettings.ColumnCount = DocXProperty.GetValAttr<int?>(element, xmlns.w).GetValueOrDefault(0);
						break;
					
					case "endnotePr":
						XNoteSettings(element, sectionProperties.EndnoteSettings);
						break;
					
					case "endnoteColumns":
						sectionProperties.EndnoteSettings.ColumnCount = DocXProperty.GetValAttr<int?>(element, xmlns.w).GetValueOrDefault(0);
						break;
				}
			}
        }

		/// <summary>
		/// Applies the children of footnotePr or endnotePr to noteSettings and filters values by
		/// note type. Footnotes accept only BelowText and BottomOfPage positions, and endnotes
		/// accept only EndOfDocument and EndOfSection. A rejected position skips to the next child
		/// through continue and leaves the setting as it was.
		/// </summary>
		private void XNoteSettings(XElement notePr, NoteSettings noteSettings)
		{
			foreach (XElement element in notePr.Elements())
			{
				switch (element.Name.LocalName)
				{ 
					case "pos":
						NoteLocation noteLocation;
						if (noteSettings.NoteType == NoteType.Footnote)
						{
							noteLocation = DocXProperty.GetValAttr<NoteLocation?>(element, xmlns.w).GetValueOrDefault(NoteLocation.BottomOfPage);
							if (noteLocation != NoteLocation.BelowText && noteLocation != NoteLocation.BottomOfPage)
								continue;

							noteSettings.NoteLocation = noteLocation;
						}
						else
						{
							noteLocation = DocXProperty.GetValAttr<NoteLocation?>(element, xmlns.w).GetValueOrDefault(NoteLocation.EndOfDocument);
							if (noteLocation != NoteLocation.EndOfDocument && noteLocation != NoteLocation.EndOfSection)
								continue;

							noteSettings.NoteLocation = noteLocation;
						}
						break;

					case "numFmt":
						// Only the six listed number styles are accepted; any other format leaves
						// NumberStyle unchanged.
						NumberStyle numFmt = DocXProperty.GetValAttr<NumberStyle>(element, xmlns.w);
						switch (numFmt)
						{
							case NumberStyle.Decimal:
							case NumberStyle.LowerLetter:
							case NumberStyle.UpperLetter:
							case NumberStyle.LowerRoman:
							case NumberStyle.UpperRoman:
							case NumberStyle.Chicago:
								noteSettings.NumberStyle = numFmt;
								break;
						}
						break;
					
					case "numStart":
						// A missing val sets numbering to start at 1.
						noteSettings.StartAt = DocXProperty.GetValAttr<int?>(element, xmlns.w).GetValueOrDefault(1);
						break;
					
					case "numRestart":
						// Endnotes never take RestartEachPage, so that value leaves their
						// numbering setting as it was.
						NoteNumbering noteNumbering = DocXProperty.GetValAttr<NoteNumbering?>(element, xmlns.w).GetValueOrDefault(NoteNumbering.Continuous);
						if (noteSettings.NoteType != NoteType.Endnote || noteNumbering != NoteNumbering.RestartEachPage)
							noteSettings.NoteNumbering = noteNumbering;
						break;
				}
			}
        }

        #endregion
		
        #region GetThemeFont

        /// <summary>
        /// Maps a theme font slot to a font name. It first looks in the major or minor per-script
        /// table, using the theme language recorded for Latin, bidi or East Asian text. When that
        /// language is null or has no entry, it falls back to the default font stored for that
        /// script. Ascii and HAnsi share the Latin lookup, and the default branch covers
        /// MinorEastAsia and any other value.
        /// </summary>
        private string GetThemeFont(ST_Theme fontTheme)
        {
			string fontName;
			switch (fontTheme)
			{
				case ST_Theme.MajorAscii:
				case ST_Theme.MajorHAnsi:
					if (_themeFontLangLatin != null && _themeFontsMajor.TryGetValue(_themeFontLangLatin, out fontName))
						return fontName;

					return _themeFontMajorLatin;

				case ST_Theme.MajorBidi:
					if (_themeFontLangBiDi != null && _themeFontsMajor.TryGetValue(_themeFontLangBiDi, out fontName))
						return fontName;

					return _themeFontMajorBiDi;

				case ST_Theme.MajorEastAsia:
					if (_themeFontLangEastAsia != null && _themeFontsMajor.TryGetValue(_themeFontLangEastAsia, out fontName))
						return fontName;

					return _themeFontMajorEastAsia;

				case ST_Theme.MinorAscii:
				case ST_Theme.MinorHAnsi:
					if (_themeFontLangLatin != null && _themeFontsMinor.TryGetValue(_themeFontLangLatin, out fontName))
						return fontName;

					return _themeFontMinorLatin;

				case ST_Theme.MinorBidi:
					if (_themeFontLangBiDi != null && _themeFontsMinor.TryGetValue(_themeFontLangBiDi, out fontName))
						return fontName;

					return _themeFontMinorBiDi;

				default:
					if (_themeFontLangEastAsia != null && _themeFontsMinor.TryGetValue(_themeFontLangEastAsia, out fontName))
						return fontName;

					return _themeFontMinorEastAsia;
			}
		}

		#endregion
	}
}
