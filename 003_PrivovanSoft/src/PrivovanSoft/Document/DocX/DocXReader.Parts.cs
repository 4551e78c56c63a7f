using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
	/// <summary>
	/// The part readers LoadParts calls: document properties, settings, theme, styles, notes and
	/// the body. Each works on the XML of one package part.
	/// </summary>
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Clears what a previous load left, so one reader can load several documents.
		/// </summary>
		private void Reset()
		{
			_currentPart = null;
			_hasPreservedInlines = false;
			_bookmarks.Clear();
			_lastBookmarkName = null;
			_removedRelationships.Clear();
			_headersFooters.Clear();
			_styles.Clear();
			_abstractNumbering.Clear();
			_numbering.Clear();
			_footnotes.Clear();
			_endnotes.Clear();
			_themeLineStyleList.Clear();
			_themeFillStyleList.Clear();
			_themeBackgroundFillStyleList.Clear();
			_themeColorMappings.Clear();
			_themeFontsMajor.Clear();
			_themeFontsMinor.Clear();
			_themeFontMajorLatin = _themeFontMajorBiDi = _themeFontMajorEastAsia = null;
			_themeFontMinorLatin = _themeFontMinorBiDi = _themeFontMinorEastAsia = null;
			_themeFontLangLatin = _themeFontLangBiDi = _themeFontLangEastAsia = null;
			_vmlShapeTemplates.Clear();
			_bcStack.Clear();
		}

		/// <summary>
		/// Relationship ids met while parsing (images, links, embedded content) are looked up in
		/// this part.
		/// </summary>
		private void ActivatePackagePart(PackagePart part)
		{
			_currentPart = part;
		}

		#region Document properties

		// Elements of docProps/core.xml and docProps/app.xml, by local name, and the property each fills.
		private static readonly Dictionary<string, BuiltInDocumentProperty> CoreProperties = new Dictionary<string, BuiltInDocumentProperty>
		{
			{ "title", BuiltInDocumentProperty.Title },
			{ "subject", BuiltInDocumentProperty.Subject },
			{ "creator", BuiltInDocumentProperty.Author },
			{ "keywords", BuiltInDocumentProperty.Keywords },
			{ "description", BuiltInDocumentProperty.Comments },
			{ "lastModifiedBy", BuiltInDocumentProperty.LastSavedBy },
			{ "created", BuiltInDocumentProperty.DateContentCreated },
			{ "modified", BuiltInDocumentProperty.DateLastSaved },
			{ "category", BuiltInDocumentProperty.Category },
			{ "contentStatus", BuiltInDocumentProperty.Status }
		};

		private static readonly Dictionary<string, BuiltInDocumentProperty> AppProperties = new Dictionary<string, BuiltInDocumentProperty>
		{
			{ "Manager", BuiltInDocumentProperty.Manager },
			{ "Company", BuiltInDocumentProperty.Company },
			{ "HyperlinkBase", BuiltInDocumentProperty.HyperlinkBase },
			{ "Pages", BuiltInDocumentProperty.Pages },
			{ "Words", BuiltInDocumentProperty.Words },
			{ "Characters", BuiltInDocumentProperty.Characters },
			{ "CharactersWithSpaces", BuiltInDocumentProperty.CharactersWithSpaces },
			{ "Lines", BuiltInDocumentProperty.Lines },
			{ "Paragraphs", BuiltInDocumentProperty.Paragraphs }
		};

		private void ParseCoreProperties(XDocument doc)
		{
			ParseBuiltInProperties(doc, CoreProperties);
		}

		private void ParseAppProperties(XDocument doc)
		{
			ParseBuiltInProperties(doc, AppProperties);
		}

		/// <summary>
		/// Fills the built-in property each named element stands for; empty elements are skipped.
		/// </summary>
		private void ParseBuiltInProperties(XDocument doc, Dictionary<string, BuiltInDocumentProperty> names)
		{
			if (doc.Root == null)
				return;

			BuiltInDocumentPropertiesDictionary builtIn = _document.Properties.BuiltIn;
			foreach (XElement e in doc.Root.Elements())
			{
				BuiltInDocumentProperty property;
				if (!string.IsNullOrEmpty(e.Value) && names.TryGetValue(e.Name.LocalName, out property))
					builtIn[property] = e.Value;
			}
		}

		/// <summary>
		/// Integer, real, text, date and boolean values are kept with their type; other kinds are
		/// skipped.
		/// </summary>
		private void ParseCustomProperties(XDocument doc)
		{
			if (doc.Root == null)
				return;

			foreach (XElement property in doc.Root.Elements())
			{
				string name = DocXProperty.GetAttr<string>(property, "name");
				XElement value = property.Elements().FirstOrDefault();
				if (string.IsNullOrEmpty(name) || value == null)
					continue;

				object result = null;
				switch (value.Name.LocalName)
				{
					case "i4":
					case "int":
						int i;
						if (int.TryParse(value.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
							result = i;
						break;
					case "r8":
						double d;
						if (double.TryParse(value.Value, NumberStyles.Float, _nfi, out d))
							result = d;
						break;
					case "lpwstr":
					case "lpstr":
					case "bstr":
						result = value.Value;
						break;
					case "filetime":
						DateTime dt;
						if (DateTime.TryParse(value.Value, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out dt))
							result = dt;
						break;
					case "bool":
						result = value.Value == "1" || value.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
						break;
				}

				if (result != null)
					_document.Properties.Custom[name] = result;
			}
		}

		#endregion

		#region Settings

		private void ParseSettings(XDocument doc)
		{
			if (doc.Root == null)
				return;

			DocumentSettings settings = _document.Settings;
			foreach (XElement e in doc.Root.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "defaultTabStop":
						int? tab = DocXProperty.GetValAttr<int?>(e, xmlns.w);
						if (tab.HasValue && tab.Value > 0)
							settings.DefaultTabStop = LengthUnitConverter.Convert(tab.Value, LengthUnit.Twip, LengthUnit.Point);
						break;
					case "evenAndOddHeaders":
						settings.HasFacingPages = DocXProperty.GetValAttr<bool?>(e, xmlns.w).GetValueOrDefault(true);
						break;
					case "mirrorMargins":
						settings.MirrorMargins = DocXProperty.GetValAttr<bool?>(e, xmlns.w).GetValueOrDefault(true);
						break;
					case "footnotePr":
						XNoteSettings(e, settings.Footnote);
						break;
					case "endnotePr":
						XNoteSettings(e, settings.Endnote);
						break;
					case "docVars":
						foreach (XElement docVar in e.Elements())
						{
							string name = DocXProperty.GetAttr<string>(docVar, xmlns.w, "name");
							string value = DocXProperty.GetValAttr<string>(docVar, xmlns.w);
							if (!string.IsNullOrEmpty(name) && value != null)
								settings.Variables[name] = value;
						}
						break;
					case "themeFontLang":
						// The languages pick the theme fonts for scripts that have their own entry.
						_themeFontLangLatin = GetCulture(DocXProperty.GetValAttr<string>(e, xmlns.w));
						_themeFontLangEastAsia = GetCulture(DocXProperty.GetAttr<string>(e, xmlns.w, "eastAsia"));
						_themeFontLangBiDi = GetCulture(DocXProperty.GetAttr<string>(e, xmlns.w, "bidi"));
						break;
				}
			}
		}

		private static CultureInfo GetCulture(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			try
			{
				return CultureInfo.GetCultureInfo(name);
			}
			catch (CultureNotFoundException)
			{
				return null;
			}
		}

		#endregion

		#region Theme

		private void ParseTheme(XDocument doc)
		{
			XElement themeElements = doc.Root == null ? null : doc.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "themeElements");
			if (themeElements == null)
				return;

			foreach (XElement e in themeElements.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "clrScheme":
						foreach (XElement color in e.Elements())
						{
							ST_ThemeColor? key = DocXProperty.StringAsT<ST_ThemeColor?>(color.Name.LocalName);
							XElement value = color.Elements().FirstOrDefault();
							if (key.HasValue && key.Value != ST_ThemeColor.None && value != null)
								_themeColorMappings[key.Value] = ParseColor(value, xmlns.empty);
						}
						break;
					case "fontScheme":
						foreach (XElement fonts in e.Elements())
						{
							if (fonts.Name.LocalName == "majorFont")
								ParseThemeFonts(fonts, true);
							else if (fonts.Name.LocalName == "minorFont")
								ParseThemeFonts(fonts, false);
						}
						break;
					case "fmtScheme":
						foreach (XElement list in e.Elements())
						{
							switch (list.Name.LocalName)
							{
								case "fillStyleLst":
									foreach (XElement fill in list.Elements())
										_themeFillStyleList.Add(ParseDMLFillProperties(fill, new Brush()));
									break;
								case "bgFillStyleLst":
									foreach (XElement fill in list.Elements())
										_themeBackgroundFillStyleList.Add(ParseDMLFillProperties(fill, new Brush()));
									break;
								case "lnStyleLst":
									foreach (XElement line in list.Elements())
									{
										Pen pen = new Pen();
										ParseDMLPen(line, pen);
										_themeLineStyleList.Add(pen);
									}
									break;
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// latin, ea and cs give the fonts for Latin, East Asian and complex scripts; script fonts
		/// are kept under the culture whose script they name.
		/// </summary>
		private void ParseThemeFonts(XElement fonts, bool major)
		{
			Dictionary<CultureInfo, string> scriptFonts = major ? _themeFontsMajor : _themeFontsMinor;
			foreach (XElement font in fonts.Elements())
			{
				string typeface = DocXProperty.GetAttr<string>(font, "typeface");
				switch (font.Name.LocalName)
				{
					case "latin":
						if (major) _themeFontMajorLatin = typeface; else _themeFontMinorLatin = typeface;
						break;
					case "ea":
						if (major) _themeFontMajorEastAsia = typeface; else _themeFontMinorEastAsia = typeface;
						break;
					case "cs":
						if (major) _themeFontMajorBiDi = typeface; else _themeFontMinorBiDi = typeface;
						break;
					case "font":
						string script = DocXProperty.GetAttr<string>(font, "script");
						if (string.IsNullOrEmpty(script) || string.IsNullOrEmpty(typeface))
							break;
						foreach (CultureInfo culture in new[] { _themeFontLangLatin, _themeFontLangEastAsia, _themeFontLangBiDi })
						{
							if (culture != null && UsesScript(culture, script) && !scriptFonts.ContainsKey(culture))
								scriptFonts[culture] = typeface;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Compares the four-letter script code with the culture's script subtag, or with the
		/// scripts its language is normally written in.
		/// </summary>
		private static bool UsesScript(CultureInfo culture, string script)
		{
			string name = culture.Name;
			if (name.IndexOf(script, StringComparison.OrdinalIgnoreCase) >= 0)
				return true;
			switch (script)
			{
				case "Jpan": return culture.TwoLetterISOLanguageName == "ja";
				case "Hang": return culture.TwoLetterISOLanguageName == "ko";
				case "Hans": return name == "zh-CN" || name == "zh-SG";
				case "Hant": return name == "zh-TW" || name == "zh-HK" || name == "zh-MO";
				case "Arab": return culture.TwoLetterISOLanguageName == "ar" || culture.TwoLetterISOLanguageName == "fa" || culture.TwoLetterISOLanguageName == "ur";
				case "Hebr": return culture.TwoLetterISOLanguageName == "he";
				case "Thai": return culture.TwoLetterISOLanguageName == "th";
				case "Cyrl": return culture.TwoLetterISOLanguageName == "ru" || culture.TwoLetterISOLanguageName == "uk" || culture.TwoLetterISOLanguageName == "bg";
				case "Grek": return culture.TwoLetterISOLanguageName == "el";
				default: return false;
			}
		}

		#endregion

		#region Styles

		/// <summary>
		/// docDefaults set the document's default formats; each style is read by its type and
		/// kept under its id. Base styles are linked afterwards, because a style may name one that
		/// comes later in the part.
		/// </summary>
		private void ParseStyles(XDocument doc)
		{
			if (doc.Root == null)
				return;

			var basedOnLinks = new List<KeyValuePair<Style, string>>();
			foreach (XElement e in doc.Root.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "docDefaults":
						foreach (XElement def in e.Elements())
						{
							XElement props = def.Elements().FirstOrDefault();
							if (props == null)
								continue;
							if (def.Name.LocalName == "rPrDefault" && props.Name.LocalName == "rPr")
								XCharacterFormat(props, _document.DefaultCharacterFormat);
							else if (def.Name.LocalName == "pPrDefault" && props.Name.LocalName == "pPr")
								XParagraphFormat(props, _document.DefaultParagraphFormat);
						}
						break;
					case "style":
						string styleId = DocXProperty.GetAttr<string>(e, xmlns.w, "styleId");
						if (string.IsNullOrEmpty(styleId) || _styles.ContainsKey(styleId))
							break;

						Style style;
						string baseOn;
						switch (DocXProperty.GetAttr<string>(e, xmlns.w, "type"))
						{
							case "character":
								style = XCharacterStyle(e, out baseOn);
								break;
							case "paragraph":
								style = XParagraphStyle(e, out baseOn);
								break;
							case "table":
								style = XTableStyle(e, out baseOn);
								break;
							default:
								// Numbering styles are read with the numbering part.
								continue;
						}

						_styles[styleId] = style;
						if (!string.IsNullOrEmpty(baseOn))
							basedOnLinks.Add(new KeyValuePair<Style, string>(style, baseOn));
						if (DocXProperty.GetAttr<bool>(e, xmlns.w, "default"))
							style.IsDefault = true;
						break;
				}
			}

			foreach (var link in basedOnLinks)
			{
				Style baseStyle;
				if (_styles.TryGetValue(link.Value, out baseStyle) && baseStyle.StyleType == link.Key.StyleType && baseStyle != link.Key)
					link.Key.BaseStyle = baseStyle;
			}
		}

		/// <summary>
		/// Style ids in XML kept for re-saving are replaced with the names of the styles loaded
		/// for them, which the writer uses as ids.
		/// </summary>
		private void UpdateStyleRefs(XElement root)
		{
			foreach (XElement e in root.DescendantsAndSelf())
			{
				string localName = e.Name.LocalName;
				if (localName != "pStyle" && localName != "rStyle" && localName != "tblStyle")
					continue;

				XAttribute val = e.Attribute(xmlns.w + "val");
				Style style;
				if (val != null && _styles.TryGetValue(val.Value, out style))
					val.Value = style.Name;
			}
		}

		#endregion

		#region Notes and body

		/// <summary>
		/// Separator notes (those with a type) are skipped; every other note is read into its own
		/// blocks and kept under its id for the references in the body.
		/// </summary>
		private void ParseNotes(XDocument doc, Dictionary<string, Note> notes, NoteType noteType)
		{
			if (doc.Root == null)
				return;

			foreach (XElement e in doc.Root.Elements())
			{
				if (e.Name.LocalName != "footnote" && e.Name.LocalName != "endnote")
					continue;
				string id = DocXProperty.GetAttr<string>(e, xmlns.w, "id");
				string type = DocXProperty.GetAttr<string>(e, xmlns.w, "type");
				if (string.IsNullOrEmpty(id) || (!string.IsNullOrEmpty(type) && type != "normal"))
					continue;

				Note note = new Note(_document, noteType);
				_bcStack.Clear();
				_bcStack.Push(note.Blocks);
				ParseBlocks(new BlockLevelIterator(this, e));
				notes[id] = note;
			}
			_bcStack.Clear();
		}

		/// <summary>
		/// The body starts the first section; section breaks inside it start the next ones, and
		/// the body's own sectPr sets up the last section.
		/// </summary>
		private void ParseDocument(XDocument doc)
		{
			XElement body = doc.Root == null ? null : doc.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "body");
			if (body == null)
				return;

			_bcStack.Clear();
			_bcStack.Push(NewSection().Blocks);
			BlockLevelIterator iter = new BlockLevelIterator(this, body);
			ParseBlocks(iter);

			Section section = _document.Sections.Count > 0 ? _document.Sections[_document.Sections.Count - 1] : null;
			SectionProperties properties = iter.SectionProperties;
			if (section != null && properties != null)
			{
				section.PageSetup = properties.PageSetup.Clone();
				section.FootnoteSettings = properties.FootnoteSettings.Clone();
				section.EndnoteSettings = properties.EndnoteSettings.Clone();
				foreach (HeaderFooter hf in properties.HeadersFooters)
					section.HeadersFooters.Add(hf.Clone(true));
			}
			// Kinds of header and footer a section does not define come from the one before it.
			if (section != null && section.PreviousSibling != null)
			{
				foreach (HeaderFooter hf in ((Section)section.PreviousSibling).HeadersFooters)
				{
					if (section.HeadersFooters[hf.HeaderFooterType] == null)
						section.HeadersFooters.Add(hf.Clone(true));
				}
			}
			_bcStack.Clear();
		}

		#endregion
	}
}
