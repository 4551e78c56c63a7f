/*
 * Reads the section, note, numbering and character-style parts of a Word-processing XML document
 * into the document model. ReadSectionProperties walks a section element's children and fills the
 * section's page setup, note settings and header/footer collection, using ReadTextColumns,
 * ReadHeaderFooter and ReadNoteSettings along the way. ReadNumbering goes through the numbering
 * part in document order, building list styles and then the list formats that override them. Both
 * stages read from and write to shared dictionaries (listStyles, listFormats, styles,
 * headerFooters), so anything looked up there must already have been loaded. Most lengths are
 * stored as the integer attribute divided by 20.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;

internal sealed partial class DocxReader : DocumentLoaderBase
{
	/// <summary>
	/// Reads character properties into an existing format, discarding the revision that
	/// ReadCharacterProperties reports through its out parameter.
	/// </summary>
	private void ReadCharacterFormat(XElement element, CharacterFormat format)
	{
		PrivovanSoft.Document.Revision revision;
		this.ReadCharacterProperties(element, format, out revision);
	}

	/// <summary>
	/// Builds a column collection from a columns element, either as evenly spaced columns or as one
	/// entry per child column element.
	/// </summary>
	private TextColumnCollection ReadTextColumns(XElement element)
	{
		bool equalWidth = ValueConverter.ReadAttribute<bool>(element, WordNamespaces.gje, StringTable.Z(-1806846490));
		PrivovanSoft.Document.TextColumnCollection columns;
		int index;
		IEnumerable<XElement> columnElements = XmlHelper.Z(element, XName.Get(StringTable.Z(-1806731063), WordNamespaces.gje.NamespaceName));
		int count = columnElements.Count<XElement>();
		// The even layout is used when its flag is set or when there are no per-column children,
		// so an element with neither still produces a collection.
		if (equalWidth || count == 0)
		{
			// The count comes from an attribute and falls back to 1 when the read yields null.
			columns = new PrivovanSoft.Document.TextColumnCollection(ValueConverter.ReadAttribute<int?>(element, WordNamespaces.gje, StringTable.Z(-1806854693)).GetValueOrDefault(1));
			columns.EvenlySpaced = true;
			// The spacing attribute is divided by 20; for example, 720 becomes 36.
			columns.SpaceBetween = ValueConverter.ReadAttribute<int>(element, WordNamespaces.gje, StringTable.Z(-1806755987)) / 20.0;
		}
		else
		{
			// Otherwise the collection is sized to the number of child elements, and each child
			// fills the slot at its position in document order.
			columns = new PrivovanSoft.Document.TextColumnCollection(count);
			columns.EvenlySpaced = false;
			index = 0;
			foreach (XElement columnElement in columnElements)
			{
				// The index is advanced only after SpaceAfter is set, so Width and SpaceAfter land
				// on the same column.
				columns[index].Width = ValueConverter.ReadAttribute<int>(columnElement, WordNamespaces.gje, StringTable.Z(-1806853657)) / 20.0;
				columns[index++].SpaceAfter = ValueConverter.ReadAttribute<int>(columnElement, WordNamespaces.gje, StringTable.Z(-1806755987)) / 20.0;
			}
		}
		// The line-between flag is read in both layouts.
		columns.LineBetween = ValueConverter.ReadAttribute<bool>(element, WordNamespaces.gje, StringTable.Z(-1806846507));
		return columns;
	}

	/// <summary>
	/// Turns a header or footer reference into a copy of a previously loaded HeaderFooter,
	/// returning null when it cannot be resolved.
	/// </summary>
	private HeaderFooter ReadHeaderFooter(XElement element, bool isHeader)
	{
		HeaderFooterSlot slot = ValueConverter.ReadAttribute<HeaderFooterSlot>(element, WordNamespaces.gje, StringTable.Z(-1806740098));
		// Footers use enum values three past the matching header slot; for example, a slot read as
		// 1 gives type 1 for a header and type 4 for a footer.
		PrivovanSoft.Document.HeaderFooterType type = (HeaderFooterType)(isHeader ? (int)slot : (int)slot + 3);
		string relationshipId = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gjg, StringTable.Z(-1806739637));
		// A missing relationship id, or an id not in headerFooters, makes the reference be ignored
		// rather than fail.
		if (string.IsNullOrEmpty(relationshipId) || !this.headerFooters.ContainsKey(relationshipId))
		{
			return null;
		}
		// The stored instance is cloned with the computed type rather than shared, so the same
		// part can be used under several types.
		return this.headerFooters[relationshipId].Clone(type);
	}

	/// <summary>
	/// Fills the section's page setup, note settings and header/footer collection from the section
	/// properties element, dispatching on each child's local name.
	/// </summary>
	private void ReadSectionProperties(XElement element, AltNodeResult section)
	{
		PrivovanSoft.Document.PageSetup pageSetup = section.Z();
		string name;
		HeaderFooterCollection collection = section.jzv();
		// Children are handled in document order, and unrecognised names are skipped.
		foreach (XElement child in element.Elements())
		{
			name = child.Name.LocalName;
			int? value;
			if (name == StringTable.Z(-1806740098))
			{
				PrivovanSoft.Document.SectionStart? sectionStart = ValueConverter.ReadValueAttribute<PrivovanSoft.Document.SectionStart?>(child, WordNamespaces.gje);
				// A section-start value that is missing or cannot be read falls back to NewPage.
				pageSetup.SectionStart = ((sectionStart != null) ? sectionStart.GetValueOrDefault() : PrivovanSoft.Document.SectionStart.NewPage);
			}
			else if (name == StringTable.Z(-1806846517))
			{
				value = ValueConverter.ReadAttribute<int?>(child, WordNamespaces.gje, StringTable.Z(-1806855244));
				// Page height defaults to 16838 when the read yields null, which gives 841.9 after
				// dividing by 20.
				pageSetup.PageHeight = (double)(value ?? 16838) / 20.0;
				pageSetup.Z(ValueConverter.ReadAttribute<PrivovanSoft.Document.Orientation>(child, WordNamespaces.gje, StringTable.Z(-1806846751)));
				value = ValueConverter.ReadAttribute<int?>(child, WordNamespaces.gje, StringTable.Z(-1806853657));
				// Page width defaults to 11906, which gives 595.3 after dividing by 20.
				pageSetup.PageWidth = (double)(value ?? 11906) / 20.0;
			}
			else if (name == StringTable.Z(-1806739582))
			{
				pageSetup.TextColumns = this.ReadTextColumns(child);
			}
			else if (name == StringTable.Z(-1806846528))
			{
				value = ValueConverter.ReadAttribute<int?>(child, WordNamespaces.gje, StringTable.Z(-1806846722));
				// A missing increment defaults to 1, whereas the distance, restart setting and
				// starting number take whatever the plain reads return.
				pageSetup.LineNumberIncrement = value.GetValueOrDefault(1);
				pageSetup.LineNumberDistanceFromText = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806846736)) / 20.0;
				pageSetup.LineNumberRestartSetting = ValueConverter.ReadAttribute<PrivovanSoft.Document.LineNumberRestartSetting>(child, WordNamespaces.gje, StringTable.Z(-1806857909));
				pageSetup.LineStartingNumber = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806761955));
			}
			else if (name == StringTable.Z(-1806846672))
			{
				this.ReadMultipleBorders(child, pageSetup.Borders);
			}
			else if (name == StringTable.Z(-1806846688))
			{
				// The starting page number is assigned only when present, so an earlier value on
				// the page setup is kept otherwise.
				int? startingNumber = ValueConverter.ReadAttribute<int?>(child, WordNamespaces.gje, StringTable.Z(-1806761955));
				if (startingNumber != null)
				{
					pageSetup.PageStartingNumber = new int?(startingNumber.GetValueOrDefault());
				}
				// A missing page number style becomes NumberStyle.None.
				pageSetup.PageNumberStyle = ValueConverter.ReadAttribute<PrivovanSoft.Document.NumberStyle?>(child, WordNamespaces.gje, StringTable.Z(-1806846777)).GetValueOrDefault(PrivovanSoft.Document.NumberStyle.None);
			}
			else if (name == StringTable.Z(-1806846704))
			{
				this.ReadNoteSettings(child, section.u());
			}
			else if (name == StringTable.Z(-1806846618))
			{
				HeaderFooter header = this.ReadHeaderFooter(child, true);
				// A type that is already in the collection keeps its first entry, and later
				// duplicates are dropped.
				if (header != null && collection[header.HeaderFooterType] == null)
				{
					collection.Add(header);
				}
			}
			else if (name == StringTable.Z(-1806846640))
			{
				HeaderFooter footer = this.ReadHeaderFooter(child, false);
				if (footer != null && collection[footer.HeaderFooterType] == null)
				{
					collection.Add(footer);
				}
			}
			else if (name == StringTable.Z(-1806846790))
			{
				PrivovanSoft.Document.NoteSettings footnoteSettings = section.jzw();
				value = ValueConverter.ReadValueAttribute<int?>(child, WordNamespaces.gje);
				// This writes to the same settings object, from section.jzw(), that
				// ReadNoteSettings receives for another child below; a missing value gives 0.
				footnoteSettings.ColumnCount = value.GetValueOrDefault();
			}
			else if (name == StringTable.Z(-1806844201))
			{
				pageSetup.PageColor.SetSolid(this.ReadShadedColor(child));
			}
			else if (name == StringTable.Z(-1806846720))
			{
				pageSetup.PageMargins.Bottom = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806759388)) / 20.0;
				pageSetup.PageMargins.Footer = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806729764)) / 20.0;
				pageSetup.PageMargins.Gutter = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806846764)) / 20.0;
				pageSetup.PageMargins.Header = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806729777)) / 20.0;
				pageSetup.PageMargins.Left = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806756622)) / 20.0;
				pageSetup.PageMargins.Right = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806756633)) / 20.0;
				pageSetup.PageMargins.Top = (double)ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806755062)) / 20.0;
			}
			else if (name == StringTable.Z(-1806846604))
			{
				// The element's presence alone turns on the title page; its attributes are not
				// read.
				pageSetup.TitlePage = true;
			}
			else if (name == StringTable.Z(-1806846812))
			{
				this.ReadNoteSettings(child, section.jzw());
			}
			else if (name == StringTable.Z(-1806846829))
			{
				PrivovanSoft.Document.NoteSettings endnoteSettings = section.u();
				value = ValueConverter.ReadValueAttribute<int?>(child, WordNamespaces.gje);
				endnoteSettings.ColumnCount = value.GetValueOrDefault();
			}
		}
	}

	/// <summary>
	/// Applies the child settings of a footnote or endnote settings element, rejecting values that
	/// do not fit the note type.
	/// </summary>
	private void ReadNoteSettings(XElement element, NoteSettings settings)
	{
		foreach (XElement child in element.Elements())
		{
			string name = child.Name.LocalName;
			if (name == StringTable.Z(-1806856290))
			{
				// Footnotes accept only BelowText or BottomOfPage, and endnotes accept only
				// EndOfDocument or EndOfSection; any other value is skipped, leaving the previous
				// setting in place.
				if (settings.Z() == NoteType.Footnote)
				{
					NoteLocation location = ValueConverter.ReadValueAttribute<NoteLocation?>(child, WordNamespaces.gje).GetValueOrDefault(NoteLocation.BottomOfPage);
					if (location != NoteLocation.BelowText && location != NoteLocation.BottomOfPage)
					{
						continue;
					}
					settings.NoteLocation = location;
				}
				else
				{
					NoteLocation location = ValueConverter.ReadValueAttribute<NoteLocation?>(child, WordNamespaces.gje).GetValueOrDefault(NoteLocation.EndOfDocument);
					if (location != NoteLocation.EndOfDocument && location != NoteLocation.EndOfSection)
					{
						continue;
					}
					settings.NoteLocation = location;
				}
			}
			else if (name == StringTable.Z(-1806846915))
			{
				// Only the six styles listed here are applied; any other value makes the loop
				// continue without changing the setting.
				NumberStyle numberStyle = ValueConverter.ReadValueAttribute<NumberStyle>(child, WordNamespaces.gje);
				switch (numberStyle)
				{
				case NumberStyle.Decimal:
				case NumberStyle.LowerLetter:
				case NumberStyle.UpperLetter:
				case NumberStyle.LowerRoman:
				case NumberStyle.UpperRoman:
				case NumberStyle.Chicago:
					break;
				default:
					continue;
				}
				settings.NumberStyle = numberStyle;
			}
			else if (name == StringTable.Z(-1806846928))
			{
				// A missing start value defaults to 1.
				settings.StartAt = ValueConverter.ReadValueAttribute<int?>(child, WordNamespaces.gje).GetValueOrDefault(1);
			}
			else if (name == StringTable.Z(-1806846943))
			{
				NoteNumbering numbering = ValueConverter.ReadValueAttribute<NoteNumbering?>(child, WordNamespaces.gje).GetValueOrDefault(NoteNumbering.Continuous);
				// RestartEachPage is refused for endnotes, and every other combination is applied,
				// with Continuous used when the value is missing.
				if (settings.Z() != NoteType.Endnote || numbering != NoteNumbering.RestartEachPage)
				{
					settings.NoteNumbering = numbering;
				}
			}
		}
	}

	/// <summary>
	/// Picks a font name for a story type by looking up one of three culture fields in a
	/// dictionary, falling back to a field-held default when the culture is null or has no entry.
	/// </summary>
	private string ResolveFontName(StoryType storyType)
	{
		string fontName;
		// Non-theme types are looked up in fontNamesByCulture, while theme types use
		// cultureDisplayNameByCulture.
		switch (storyType)
		{
		case StoryType.Ascii:
		case StoryType.HighAnsi:
			if (this.culture3 != null && this.fontNamesByCulture.TryGetValue(this.culture3, out fontName))
			{
				return fontName;
			}
			return this.defaultAsciiFont;
		case StoryType.EastAsia:
			if (this.culture2 != null && this.fontNamesByCulture.TryGetValue(this.culture2, out fontName))
			{
				return fontName;
			}
			return this.defaultEastAsiaFont;
		case StoryType.ComplexScript:
			if (this.culture != null && this.fontNamesByCulture.TryGetValue(this.culture, out fontName))
			{
				return fontName;
			}
			return this.cachedText;
		case StoryType.AsciiTheme:
		case StoryType.HighAnsiTheme:
			if (this.culture3 != null && this.cultureDisplayNameByCulture.TryGetValue(this.culture3, out fontName))
			{
				return fontName;
			}
			return this.defaultAsciiThemeFont;
		case StoryType.EastAsiaTheme:
			if (this.culture2 != null && this.cultureDisplayNameByCulture.TryGetValue(this.culture2, out fontName))
			{
				return fontName;
			}
			return this.sourceName;
		// Any story type not listed above, including a complex-script theme type, ends up here.
		default:
			if (this.culture != null && this.cultureDisplayNameByCulture.TryGetValue(this.culture, out fontName))
			{
				return fontName;
			}
			return this.defaultComplexThemeFont;
		}
	}

	/// <summary>
	/// Reads one list level into the given format and reports, through the out parameter, the
	/// paragraph style that the level names, if any.
	/// </summary>
	private void ReadListLevel(XElement element, ListLevelFormat level, out ParagraphStyle paragraphStyle)
	{
		// Stays null unless a referenced style exists and is a paragraph style; if several
		// references appear, the last valid one wins.
		paragraphStyle = null;
		foreach (XElement child in element.Elements())
		{
			string name = child.Name.LocalName;
			if (name == StringTable.Z(-1806761955))
			{
				level.StartAt = ValueConverter.ReadValueAttribute<int>(child, WordNamespaces.gje);
			}
			else if (name == StringTable.Z(-1806846960))
			{
				level.IsLegal = ValueConverter.ReadValueAttribute<bool>(child, WordNamespaces.gje);
			}
			else if (name == StringTable.Z(-1806846972))
			{
				level.Alignment = ValueConverter.ReadValueAttribute<HorizontalAlignment>(child, WordNamespaces.gje);
			}
			else if (name == StringTable.Z(-1806846915))
			{
				level.NumberStyle = ValueConverter.ReadValueAttribute<NumberStyle>(child, WordNamespaces.gje);
			}
			else if (name == StringTable.Z(-1806847989))
			{
				string styleName = ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje);
				// Names that are empty, unknown or not a paragraph style are ignored.
				if (!string.IsNullOrEmpty(styleName) && this.styles.ContainsKey(styleName))
				{
					PrivovanSoft.Document.Style style = this.styles[styleName];
					if (style.StyleType == StyleType.Paragraph)
					{
						paragraphStyle = (ParagraphStyle)style;
					}
				}
			}
			else if (name == StringTable.Z(-1806858709))
			{
				this.ReadParagraphFormat(child, level.ParagraphFormat);
			}
			else if (name == StringTable.Z(-1806858719))
			{
				this.ReadCharacterFormat(child, level.CharacterFormat);
			}
			else if (name == StringTable.Z(-1806846856))
			{
				string text = ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje);
				// A non-empty text value is used as is; otherwise a set flag attribute selects a
				// fixed format string from the table, and if neither applies the existing format
				// is kept.
				if (!string.IsNullOrEmpty(text))
				{
					level.NumberFormat = text;
				}
				else if (ValueConverter.ReadAttribute<bool>(child, WordNamespaces.gje, StringTable.Z(-1806729468)))
				{
					level.NumberFormat = StringTable.Z(-1806846898);
				}
			}
			else if (name == StringTable.Z(-1806846870))
			{
				level.RestartAfterLevel = ValueConverter.ReadValueAttribute<int>(child, WordNamespaces.gje);
			}
			else if (name == StringTable.Z(-1806846887))
			{
				level.TrailingCharacter = ValueConverter.ReadValueAttribute<ListTrailingCharacter>(child, WordNamespaces.gje);
			}
		}
	}

	/// <summary>
	/// Creates a list format for a concrete list id, pointing at an already loaded list style, and
	/// applies any per-level overrides to it.
	/// </summary>
	private void ReadListOverride(XElement element)
	{
		int levelNumber;
		string abstractId;
		PrivovanSoft.Document.ListFormat listFormat;
		string listId = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806847300));
		if (string.IsNullOrEmpty(listId))
		{
			return;
		}
		XElement abstractIdElement = XmlHelper.jhz(element, XName.Get(StringTable.Z(-1806846907), WordNamespaces.gje.NamespaceName));
		if (abstractIdElement == null)
		{
			return;
		}
		abstractId = ValueConverter.ReadValueAttribute<string>(abstractIdElement, WordNamespaces.gje);
		// The referenced list style must already be in listStyles, so an override that comes
		// before its definition in the part is dropped.
		if (string.IsNullOrEmpty(abstractId) || !this.listStyles.ContainsKey(abstractId))
		{
			return;
		}
		PrivovanSoft.Document.ListStyle style = this.listStyles[abstractId];
		listFormat = new PrivovanSoft.Document.ListFormat();
		listFormat.Style = style;
		// A repeated list id replaces the earlier entry.
		this.listFormats[listId] = listFormat;
		foreach (XElement overrideElement in XmlHelper.Z(element, XName.Get(StringTable.Z(-1806846031), WordNamespaces.gje.NamespaceName)))
		{
			levelNumber = ValueConverter.ReadAttribute<int>(overrideElement, WordNamespaces.gje, StringTable.Z(-1806847312));
			// Only levels 0 through 8 are accepted; others are skipped.
			if (levelNumber < 0 || levelNumber > 8)
			{
				continue;
			}
			ListLevelFormat levelFormat = listFormat.Z()[levelNumber];
			XElement levelElement = XmlHelper.jhz(overrideElement, XName.Get(StringTable.Z(-1806846049), WordNamespaces.gje.NamespaceName));
			if (levelElement != null)
			{
				ParagraphStyle paragraphStyle;
				this.ReadListLevel(levelElement, levelFormat, out paragraphStyle);
				if (paragraphStyle != null)
				{
					PrivovanSoft.Document.ListFormat paragraphListFormat = listFormat.jgz();
					paragraphListFormat.ListLevelNumber = levelNumber;
					paragraphStyle.ListFormat = paragraphListFormat;
				}
			}
			// The start override is applied after the level element, so it wins over a start value
			// read from that level.
			XElement startElement = XmlHelper.jhz(overrideElement, XName.Get(StringTable.Z(-1806846059), WordNamespaces.gje.NamespaceName));
			if (startElement != null)
			{
				levelFormat.StartAt = ValueConverter.ReadValueAttribute<int>(startElement, WordNamespaces.gje);
			}
		}
	}

	/// <summary>
	/// Reads a list style definition, registers it under its id, records or follows style links,
	/// and reads levels 0 through 8 into it.
	/// </summary>
	private void ReadListStyle(XElement element, Dictionary<string, string> styleLinks)
	{
		PrivovanSoft.Document.ListStyle style;
		string link;
		string id = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806846907));
		if (string.IsNullOrEmpty(id))
		{
			return;
		}
		string styleName;
		XElement nameElement = XmlHelper.jhz(element, XName.Get(StringTable.Z(-1806740058), WordNamespaces.gje.NamespaceName));
		if (nameElement != null)
		{
			styleName = ValueConverter.ReadValueAttribute<string>(nameElement, WordNamespaces.gje);
		}
		else
		{
			// Without a name element, the name is a fixed prefix followed by the id.
			styleName = StringTable.Z(-1806846079) + id;
		}
		style = new PrivovanSoft.Document.ListStyle(styleName);
		style.Z(this.document);
		// The style is registered before links are handled, so the link below can replace this
		// entry.
		this.listStyles[id] = style;
		XElement styleLinkElement = XmlHelper.jhz(element, XName.Get(StringTable.Z(-1806845967), WordNamespaces.gje.NamespaceName));
		if (styleLinkElement != null)
		{
			link = ValueConverter.ReadValueAttribute<string>(styleLinkElement, WordNamespaces.gje);
			if (!string.IsNullOrEmpty(link) && !styleLinks.ContainsKey(link))
			{
				styleLinks.Add(link, id);
			}
		}
		// A numbering-style link resolves only to a definition whose style link was recorded
		// earlier, because styleLinks is filled in document order.
		XElement numberingStyleLinkElement = XmlHelper.jhz(element, XName.Get(StringTable.Z(-1806845983), WordNamespaces.gje.NamespaceName));
		if (numberingStyleLinkElement != null)
		{
			link = ValueConverter.ReadValueAttribute<string>(numberingStyleLinkElement, WordNamespaces.gje);
			if (styleLinks.ContainsKey(link))
			{
				this.listStyles[id] = this.listStyles[styleLinks[link]];
			}
		}
		// The levels are read into the newly created style even when the map entry now points to a
		// linked one.
		foreach (XElement levelElement in XmlHelper.Z(element, XName.Get(StringTable.Z(-1806846049), WordNamespaces.gje.NamespaceName)))
		{
			int levelNumber = ValueConverter.ReadAttribute<int>(levelElement, WordNamespaces.gje, StringTable.Z(-1806847312));
			if (levelNumber >= 0 && levelNumber <= 8)
			{
				ParagraphStyle paragraphStyle;
				this.ReadListLevel(levelElement, style.ListLevelFormats[levelNumber], out paragraphStyle);
				if (paragraphStyle != null)
				{
					// The style is added to the document's styles only when a level names a
					// paragraph style, and at most once.
					if (!this.document.Styles.Contains(style))
					{
						style.Z(null);
						this.document.Styles.Z(style, true);
					}
					PrivovanSoft.Document.ListFormat listFormat = new PrivovanSoft.Document.ListFormat();
					listFormat.Style = style;
					listFormat.ListLevelNumber = levelNumber;
					paragraphStyle.ListFormat = listFormat;
				}
			}
		}
	}

	/// <summary>
	/// Dispatches each root child of the numbering part to ReadListStyle or ReadListOverride,
	/// sharing one styleLinks map across the whole pass.
	/// </summary>
	private void ReadNumbering(XDocument numbering)
	{
		Dictionary<string, string> styleLinks = new Dictionary<string, string>();
		// Document order matters: overrides and links can only use definitions read before them.
		foreach (XElement xelement in numbering.Root.Elements())
		{
			string localName = xelement.Name.LocalName;
			if (localName == StringTable.Z(-1806846002))
			{
				this.ReadListStyle(xelement, styleLinks);
			}
			else if (localName == StringTable.Z(-1806854693))
			{
				this.ReadListOverride(xelement);
			}
		}
	}

	/// <summary>
	/// Lazily creates and caches a nine-level decimal list style under the first free numeric key.
	/// </summary>
	private PrivovanSoft.Document.ListStyle GetDefaultListStyle()
	{
		if (this.listStyle != null)
		{
			return this.listStyle;
		}
		// This searches for the first integer key not in use; with keys "0" and "1" taken, text
		// becomes "2" and num ends at 3 because of the post-increment.
		int num = 0;
		string text;
		for (;;)
		{
			text = string.Format("{0}", num++);
			if (!this.listStyles.ContainsKey(text))
			{
				break;
			}
		}
		// The name is built from num, which is one past the key; in the example above the key is
		// "2" and the name ends in "3".
		this.listStyle = new PrivovanSoft.Document.ListStyle(StringTable.Z(-1806846079) + num);
		this.listStyle.Z(this.document);
		this.listStyles[text] = this.listStyle;
		int[] numberFormatKeys = new int[]
		{
			-1806846148, -1806846158, -1806846168, -1806846178, -1806846188,
			-1806846198, -1806846208, -1806846090, -1806846100
		};
		for (int level = 0; level < numberFormatKeys.Length; level++)
		{
			ListLevelFormat levelFormat = this.listStyle.ListLevelFormats[level];
			// Each level gets a hanging indent of 36 per level: level 0 sits at 36, and level 2
			// sits at 108 with a special indentation of -108 and a list tab at 108.
			double indentation = 36.0 * (level + 1);
			levelFormat.NumberStyle = NumberStyle.Decimal;
			levelFormat.Alignment = HorizontalAlignment.Left;
			levelFormat.TrailingCharacter = ListTrailingCharacter.Tab;
			levelFormat.StartAt = 1;
			levelFormat.NumberFormat = StringTable.Z(numberFormatKeys[level]);
			levelFormat.ParagraphFormat.SpecialIndentation = -indentation;
			levelFormat.ParagraphFormat.LeftIndentation = indentation;
			levelFormat.ParagraphFormat.Tabs.Add(new PrivovanSoft.Document.TabStop(indentation, TabStopAlignment.List));
		}
		return this.listStyle;
	}

	/// <summary>
	/// Reads a character style with its name, base style name and character format, and adds it to
	/// the document's styles.
	/// </summary>
	private PrivovanSoft.Document.CharacterStyle ReadCharacterStyle(XElement element, out string basedOn)
	{
		// The placeholder name uses the current style count and is replaced if a name element is
		// present.
		PrivovanSoft.Document.CharacterStyle style = new PrivovanSoft.Document.CharacterStyle(StringTable.Z(-1806846110) + this.document.Styles.Count.ToString());
		basedOn = null;
		foreach (XElement xelement in element.Elements())
		{
			string localName = xelement.Name.LocalName;
			if (localName == StringTable.Z(-1806740058))
			{
				style.Name = ValueConverter.ReadValueAttribute<string>(xelement, WordNamespaces.gje);
			}
			else if (localName == StringTable.Z(-1806846122))
			{
				basedOn = ValueConverter.ReadValueAttribute<string>(xelement, WordNamespaces.gje);
			}
			else if (localName == StringTable.Z(-1806858719))
			{
				this.ReadCharacterFormat(xelement, style.CharacterFormat);
			}
		}
		// basedOn is only returned, not resolved here, so the caller must link the base style once
		// all styles exist.
		this.document.Styles.Z(style, true);
		return style;
	}
}
