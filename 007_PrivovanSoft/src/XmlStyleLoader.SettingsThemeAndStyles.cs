/*
 * Reads the XML parts of a package into the `document` model. Covered here are settings, the
 * theme, styles, tables, numbering containers, the main body, worksheet-like parts and embedded
 * font data. All the readers share loader state: `culture` and `colorMap`, the `bulletStyles` and
 * `attachments` registries, `deletedRelationIds`, and the `r` object. Before every `ReadChildren`
 * call the body readers clear `r` and push the collection that should receive the parsed children.
 * `LinkTableRelations` needs the dictionary returned by `ReadTables`. The color remap in
 * `ReadDocumentSettings` reads `colorMap` as it stands, so theme colors have to be loaded first
 * for the remap to carry them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase {
	/// <summary>
	/// Walks the direct children of the settings root and dispatches on each child's local name,
	/// compared with strings from `EmbeddedStrings`. Children whose names match no branch are
	/// ignored, and a missing root leaves every setting untouched.
	/// </summary>
	private void ReadDocumentSettings(XDocument settingsDocument)
	{
		if (settingsDocument.Root == null)
		{
			return;
		}
		foreach (XElement item in settingsDocument.Root.Elements())
		{
			string localName = item.Name.LocalName;
			if (localName == null)
			{
				continue;
			}
			// One element can carry up to three culture names: the default attribute and two named
			// attributes. They are parsed independently, so an invalid or empty name leaves only
			// its own culture field unchanged.
			if (localName == EmbeddedStrings.GetString(-1351922098))
			{
				string text2 = XmlAttributeConverter.ReadDefaultAttribute<string>(item, XmlNamespaces.DefaultNamespace);
				if (!string.IsNullOrEmpty(text2))
				{
					try
					{
						// `new CultureInfo` throws on an unknown culture name; the empty catch
						// keeps the previous value and lets the loop continue.
						culture = new CultureInfo(text2);
					}
					catch
					{
					}
				}
				string text3 = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918800));
				if (!string.IsNullOrEmpty(text3))
				{
					try
					{
						fallbackCulture = new CultureInfo(text3);
					}
					catch
					{
					}
				}
				string text4 = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351914486));
				if (string.IsNullOrEmpty(text4))
				{
					// This `continue` only skips the last culture assignment; it is the end of
					// this branch anyway.
					continue;
				}
				try
				{
					defaultCulture = new CultureInfo(text4);
				}
				catch
				{
				}
			}
			else if (localName == EmbeddedStrings.GetString(-1351922054))
			{
				document.GetNumbering().U(true);
			}
			else if (localName == EmbeddedStrings.GetString(-1351922074))
			{
				document.GetNumbering().b(true);
			}
			else if (localName == EmbeddedStrings.GetString(-1351922029))
			{
				// The value is stored in twips and converted to points before being handed to the
				// numbering object. At 20 twips per point, 720 becomes 36.
				document.GetNumbering().Z(UnitConverter2.ConvertUnits(XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace), UnitKind.Twip, UnitKind.Point));
			}
			else if (localName == EmbeddedStrings.GetString(-1351924670))
			{
				StrokeStyle2 endnoteFlags = document.GetNumbering().kpx();
				// A missing or unparsable attribute yields null, which becomes level 0.
				int? num = XmlAttributeConverter.ReadDefaultAttribute<int?>(item, XmlNamespaces.DefaultNamespace);
				endnoteFlags.Level(num.GetValueOrDefault(0));
			}
			else if (localName == EmbeddedStrings.GetString(-1351921952))
			{
				// Reads a flag and a set of hash fields into the style sheet's `PasswordHash`. The
				// same attribute names are read again later into the font table's hash, so both
				// blocks must stay in step if an attribute name changes.
				document.GetStyleSheet().Z(XmlAttributeConverter.ReadAttribute<bool>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923576)));
				PasswordHash styleHash = document.GetStyleSheet().hdc;
				styleHash.scheme = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923690));
				styleHash.prefix = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923650));
				styleHash.marker = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923676));
				styleHash.version = XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923635));
				styleHash.iterationCount = XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923595));
				styleHash.hash = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923554));
				styleHash.salt = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923563));
			}
			else if (localName == EmbeddedStrings.GetString(-1351924693))
			{
				StrokeStyle2 footnoteFlags = document.GetNumbering().kqc();
				int? num2 = XmlAttributeConverter.ReadDefaultAttribute<int?>(item, XmlNamespaces.DefaultNamespace);
				footnoteFlags.Level(num2.GetValueOrDefault(0));
			}
			else if (localName == EmbeddedStrings.GetString(-1351922137))
			{
				// Builds a new map before assigning it, so every lookup on the right side sees the
				// old `colorMap`. Each month key takes the color stored under the month named by
				// its attribute, or its own color when the attribute is absent. For example, if
				// the January attribute names March, the new January holds the old March color.
				// The result holds exactly these twelve keys.
				colorMap = new Dictionary<CalendarMonth, Color>
				{
					[CalendarMonth.January] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916764)) ?? CalendarMonth.January],
					[CalendarMonth.February] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916714)) ?? CalendarMonth.February],
					[CalendarMonth.March] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916728)) ?? CalendarMonth.March],
					[CalendarMonth.April] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916678)) ?? CalendarMonth.April],
					[CalendarMonth.May] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916692)) ?? CalendarMonth.May],
					[CalendarMonth.June] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916642)) ?? CalendarMonth.June],
					[CalendarMonth.September] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917032)) ?? CalendarMonth.September],
					[CalendarMonth.October] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917042)) ?? CalendarMonth.October],
					[CalendarMonth.November] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916986)) ?? CalendarMonth.November],
					[CalendarMonth.December] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916959)) ?? CalendarMonth.December],
					[CalendarMonth.July] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923396)) ?? CalendarMonth.July],
					[CalendarMonth.August] = colorMap[XmlAttributeConverter.ReadAttribute<CalendarMonth?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923403)) ?? CalendarMonth.August]
				};
			}
			else if (localName == EmbeddedStrings.GetString(-1352020508))
			{
				// Zoom text such as "120%" has the trailing percent sign trimmed before parsing,
				// giving 120.
				string zoom = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923414));
				if (!string.IsNullOrEmpty(zoom))
				{
					zoom = zoom.TrimEnd('%');
					int result = 100;
					int.TryParse(zoom, out result);
					document.GetNumbering().Z(result);
				}
				// This runs whether or not a zoom percentage was present; a missing kind attribute
				// falls back to `DqKind.None`.
				document.GetNumbering().Z(XmlAttributeConverter.ReadDefaultAttribute<DqKind?>(item, XmlNamespaces.DefaultNamespace) ?? DqKind.None);
			}
			else if (localName == EmbeddedStrings.GetString(-1351921988))
			{
				// A missing attribute is treated as `F8Kind.None` rather than skipped, so the
				// numbering value is reset in that case.
				F8Kind? num3 = XmlAttributeConverter.ReadDefaultAttribute<F8Kind?>(item, XmlNamespaces.DefaultNamespace);
				document.GetNumbering().Z(num3.GetValueOrDefault(F8Kind.None));
			}
			else if (localName == EmbeddedStrings.GetString(-1351921954))
			{
				document.GetNumbering().Z(true);
			}
			else if (localName == EmbeddedStrings.GetString(-1351921978))
			{
				// Inspects only the direct children and matches four names. The fourth name
				// applies its integer value only when its named attribute equals a specific
				// string; any other child is skipped.
				foreach (XElement item3 in item.Elements())
				{
					string text5 = item3.Name.LocalName;
					if (!(text5 == EmbeddedStrings.GetString(-1351923364)))
					{
						if (!(text5 == EmbeddedStrings.GetString(-1351923337)))
						{
							if (!(text5 == EmbeddedStrings.GetString(-1351923314)))
							{
								if (!(text5 == EmbeddedStrings.GetString(-1351923280)))
								{
									continue;
								}
								if (XmlAttributeConverter.ReadAttribute<string>(item3, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810)) == EmbeddedStrings.GetString(-1351923236))
								{
									document.GetNumbering().u(XmlAttributeConverter.ReadDefaultAttribute<int>(item3, XmlNamespaces.DefaultNamespace));
								}
							}
							else
							{
								document.GetNumbering().y(true);
							}
						}
						else
						{
							document.GetNumbering().C(false);
						}
					}
					else
					{
						document.GetNumbering().u(false);
					}
				}
			}
			else if (localName == EmbeddedStrings.GetString(-1351921925))
			{
				// Reads the font table's hidden flag, mode and flagged state, then fills its
				// `PasswordHash` from the same attribute names used for the style sheet hash.
				SelectionState2 selection = document.GetFontTable();
				PasswordHash hash = selection.TextBuffer;
				selection.SetHidden(XmlAttributeConverter.ReadAttribute<bool>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923260)));
				// An absent or unrecognised mode attribute becomes `IwKind.None`.
				selection.SetMode(XmlAttributeConverter.ReadAttribute<IwKind?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923214)) ?? IwKind.None);
				selection.SetFlagged(XmlAttributeConverter.ReadAttribute<bool>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923223)));
				hash.scheme = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923690));
				hash.prefix = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923650));
				hash.marker = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923676));
				hash.version = XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923635));
				hash.iterationCount = XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923595));
				hash.hash = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923554));
				hash.salt = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923563));
			}
			else if (localName == EmbeddedStrings.GetString(-1351924651))
			{
				// The two flag blocks go to different numbering objects, obtained from `kqc()` and
				// `kpx()`. These are the same objects whose levels are set by the earlier
				// branches.
				ReadFlags(item, document.GetNumbering().kqc());
			}
			else if (localName == EmbeddedStrings.GetString(-1351924287))
			{
				ReadFlags(item, document.GetNumbering().kpx());
			}
			else if (localName == EmbeddedStrings.GetString(-1351923446))
			{
				// Copies name/value pairs into the numbering dictionary returned by `kpz()`.
				// Entries with a blank name are skipped, and a repeated name overwrites the
				// earlier value.
				foreach (XElement item4 in XmlElementExtensions.ElementsByLocalName(item, XmlNamespaces.DefaultNamespace.GetName(EmbeddedStrings.GetString(-1351923530))))
				{
					string text6 = XmlAttributeConverter.ReadAttribute<string>(item4, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810));
					if (!string.IsNullOrWhiteSpace(text6))
					{
						document.GetNumbering().kpz()[text6] = XmlAttributeConverter.ReadDefaultAttribute<string>(item4, XmlNamespaces.DefaultNamespace);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each child's local name is parsed as a `CalendarMonth`, and names that do not parse are
	/// skipped. The color is read from the child's first element, which is null when the child has
	/// none. A repeated month overwrites its earlier color.
	/// </summary>
	private void ReadThemeColors(XElement colorsElement)
	{
		foreach (XElement item in colorsElement.Elements())
		{
			CalendarMonth month = XmlAttributeConverter.ParseValue<CalendarMonth?>(item.Name.LocalName) ?? CalendarMonth.None;
			if (month != CalendarMonth.None)
			{
				XElement xElement = item.Elements().FirstOrDefault();
				colorMap[month] = ParseColorValue(xElement, XmlNamespaces.EmptyNamespace, false);
			}
		}
	}

	/// <summary>
	/// The `primary` flag picks which of two field sets receives the text. Three element names map
	/// to `currentName`/`altLabelDefault`, `keyName`/`altLabelOther` and `baseName`/`pendingText`.
	/// An attribute that is missing still assigns its null result to the field.
	/// </summary>
	private void ReadHeaderFooterText(XElement element, bool primary)
	{
		foreach (XElement item in element.Elements())
		{
			// The attribute is read before the name test, so it is also read for children that
			// match no branch.
			string text = XmlAttributeConverter.ReadAttributeByName<string>(item, EmbeddedStrings.GetString(-1351923541));
			string localName = item.Name.LocalName;
			if (localName == EmbeddedStrings.GetString(-1351923494))
			{
				if (primary)
				{
					currentName = text;
				}
				else
				{
					altLabelDefault = text;
				}
			}
			else if (localName == EmbeddedStrings.GetString(-1351923506))
			{
				if (primary)
				{
					keyName = text;
				}
				else
				{
					altLabelOther = text;
				}
			}
			else if (localName == EmbeddedStrings.GetString(-1352010664))
			{
				if (primary)
				{
					baseName = text;
				}
				else
				{
					pendingText = text;
				}
			}
		}
	}

	/// <summary>
	/// Locates one container element in the drawing namespace under the theme root, then dispatches
	/// on its children. A missing root or container returns with nothing loaded.
	/// </summary>
	private void ReadDefinedNames(XDocument themeDocument)
	{
		if (themeDocument.Root == null)
		{
			return;
		}
		XElement xElement = XmlElementExtensions.FirstElementByLocalName(themeDocument.Root, XName.Get(EmbeddedStrings.GetString(-1351923513), XmlNamespaces.DrawNamespace.NamespaceName));
		if (xElement == null)
		{
			return;
		}
		foreach (XElement item in xElement.Elements())
		{
			string localName = item.Name.LocalName;
			if (localName == EmbeddedStrings.GetString(-1351923469))
			{
				// Colors are written straight into `colorMap`, where the settings remap reads them
				// later.
				ReadThemeColors(item);
				continue;
			}
			if (localName == EmbeddedStrings.GetString(-1351923485))
			{
				// Three optional lists are read from this child in order. The first list of shapes
				// goes to `definedNames`, text-property entries go to `charts`, and the second
				// list of shapes goes to `pendingItems`. Any list can be absent on its own.
				XElement shapesElement = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351922944), XmlNamespaces.DrawNamespace.NamespaceName));
				if (shapesElement != null)
				{
					foreach (XElement item2 in shapesElement.Elements())
					{
						// A fresh `ChainBuilder` is passed for every shape, so no state carries
						// over from one shape to the next.
						ChainBuilder shape = ReadShape(item2, new ChainBuilder());
						definedNames.Add(shape);
					}
				}
				XElement xElement2 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351922897), XmlNamespaces.DrawNamespace.NamespaceName));
				if (xElement2 != null)
				{
					foreach (XElement item3 in XmlElementExtensions.ElementsByLocalName(xElement2, XName.Get(EmbeddedStrings.GetString(-1351920675), XmlNamespaces.DrawNamespace.NamespaceName)))
					{
						DocumentSettings settings = new DocumentSettings();
						ReadTextProperties(item3, settings);
						charts.Add(settings);
					}
				}
				XElement xElement3 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351922852), XmlNamespaces.DrawNamespace.NamespaceName));
				// Only the third list is optional via `continue`; the earlier lists have already
				// been handled by this point.
				if (xElement3 == null)
				{
					continue;
				}
				foreach (XElement item4 in xElement3.Elements())
				{
					ChainBuilder shape2 = ReadShape(item4, new ChainBuilder());
					pendingItems.Add(shape2);
				}
			}
			else
			{
				if (!(localName == EmbeddedStrings.GetString(-1351922925)))
				{
					continue;
				}
				// The first child found fills the primary name fields and the second fills the
				// alternate ones. Either child may be missing.
				XElement xElement4 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351922871), XmlNamespaces.DrawNamespace.NamespaceName));
				if (xElement4 != null)
				{
					ReadHeaderFooterText(xElement4, true);
				}
				XElement xElement5 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351922823), XmlNamespaces.DrawNamespace.NamespaceName));
				if (xElement5 != null)
				{
					ReadHeaderFooterText(xElement5, false);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the document's character format and paragraph format with new objects before
	/// reading into them. The matching defaults therefore reset even when the inner properties
	/// element is absent.
	/// </summary>
	private void ReadPrintSettings(XElement defaultsElement)
	{
		foreach (XElement item in defaultsElement.Elements())
		{
			string localName = item.Name.LocalName;
			if (localName == EmbeddedStrings.GetString(-1351922839))
			{
				document.SetCharacterFormat(new CacheSettings());
				XElement xElement = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351921369), XmlNamespaces.DefaultNamespace.NamespaceName));
				if (xElement != null)
				{
					ReadBlockContent(xElement, document.GetCharacterFormat());
				}
				continue;
			}
			if (!(localName == EmbeddedStrings.GetString(-1351922794)))
			{
				continue;
			}
			document.SetParagraphFormat(new ObjectStyle());
			XElement xElement2 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351921359), XmlNamespaces.DefaultNamespace.NamespaceName));
			if (xElement2 != null)
			{
				ReadTargetChildren(xElement2, document.GetParagraphFormat());
			}
		}
	}

	/// <summary>
	/// Works in two passes. The first pass registers every style by id in `bulletStyles` and
	/// records each style that names a parent. The second pass links parents only after all styles
	/// exist, so a style may refer to a parent that appears later in the file.
	/// </summary>
	private void ReadSheetBindings(XDocument stylesDocument)
	{
		List<object[]> list = new List<object[]>();
		foreach (XElement item in stylesDocument.Root.Elements())
		{
			string localName = item.Name.LocalName;
			if (!(localName == EmbeddedStrings.GetString(-1351922809)))
			{
				if (localName == EmbeddedStrings.GetString(-1352025733))
				{
					string styleId = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922784));
					// An empty id is skipped, and when an id repeats the first occurrence wins,
					// because a registered id is not replaced.
					if (string.IsNullOrEmpty(styleId) || bulletStyles.ContainsKey(styleId))
					{
						continue;
					}
					AcKind? kind = XmlAttributeConverter.ReadAttribute<AcKind?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658));
					if (!kind.HasValue)
					{
						continue;
					}
					// A missing default attribute counts as false.
					bool isDefault = XmlAttributeConverter.ReadAttribute<bool?>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352015490)) ?? false;
					string basedOn = null;
					Binding outer;
					switch (kind.Value)
					{
					case AcKind.Text:
						outer = ReadTextBlock(item, out basedOn);
						break;
					case AcKind.Paragraph:
						outer = ReadParagraph(item, out basedOn);
						break;
					case AcKind.Span:
						outer = ReadSpan(item, out basedOn);
						break;
					default:
						// Kinds other than the three handled ones skip the element entirely, so
						// the style is never registered.
						continue;
					}
					bulletStyles.Add(styleId, outer);
					if (!string.IsNullOrEmpty(basedOn))
					{
						// The pair holds the style object and the parent id, and is resolved in
						// the second pass below.
						list.Add(new object[2] { outer, basedOn });
					}
					if (isDefault)
					{
						outer.Z(true);
					}
				}
				continue;
			}
			// Elements matching the first name carry document-wide defaults rather than a style.
			ReadPrintSettings(item);
		}
		foreach (object[] item2 in list)
		{
			Binding binding = (Binding)item2[0];
			string key = (string)item2[1];
			// A parent is linked only when it was registered and both styles give equal `L8FgZ()`
			// results. An unknown parent id is ignored.
			if (bulletStyles.TryGetValue(key, out var value) && binding.L8FgZ() == value.L8FgZ())
			{
				binding.kle(value);
			}
		}
	}

	/// <summary>
	/// Reads the part's top-level elements that `ElementPredicate` accepts for `mode`, and skips
	/// those without an id. Two special kinds are read into numbering collections chosen by `mode`
	/// and cleared first. Any other kind creates a new container stored in `groups` under its id,
	/// replacing an earlier container with the same id.
	/// </summary>
	private void ReadSheetGroup(XDocument partDocument, Dictionary<string, ContainerElement2> groups, LoadMode mode)
	{
		ElementPredicate predicate = new ElementPredicate();
		predicate.Kind = mode;
		foreach (XElement item in partDocument.Root.Elements().Where(predicate.IsMatch))
		{
			string text = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
			if (string.IsNullOrWhiteSpace(text))
			{
				continue;
			}
			string kind = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658));
			if (kind == EmbeddedStrings.GetString(-1351925229))
			{
				r.Clear();
				if (predicate.Kind == LoadMode.Primary)
				{
					r.Push(document.GetNumbering().kpy());
				}
				else
				{
					r.Push(document.GetNumbering().kqd());
				}
				// Clearing the pushed collection drops content from any earlier read, so only the
				// latest element of that kind survives.
				r.Peek().Clear();
				BlockScanner scanner = new BlockScanner(this, item);
				ReadChildren(scanner);
				continue;
			}
			if (kind == EmbeddedStrings.GetString(-1351922408))
			{
				r.Clear();
				if (predicate.Kind == LoadMode.Primary)
				{
					r.Push(document.GetNumbering().kqb());
				}
				else
				{
					r.Push(document.GetNumbering().kqe());
				}
				r.Peek().Clear();
				BlockScanner scanner2 = new BlockScanner(this, item);
				ReadChildren(scanner2);
				continue;
			}
			ContainerElement2 group = new ContainerElement2(document, predicate.Kind, Array.Empty<ElementNode2>());
			groups[text] = group;
			r.Clear();
			r.Push(group.GetChildren());
			BlockScanner scanner3 = new BlockScanner(this, item);
			ReadChildren(scanner3);
		}
	}

	/// <summary>
	/// Builds a `ScopeNode` for every break element whose id is non-empty and not already in
	/// `attachments`, so ids seen in an earlier call are skipped. Each new scope is registered in
	/// `attachments` and in the document styles. The returned dictionary maps a second,
	/// secondary-namespace id to the scope, and only `LinkTableRelations` consumes it.
	/// </summary>
	private Dictionary<string, ScopeNode> ReadTables(XDocument partDocument)
	{
		Dictionary<string, ScopeNode> dictionary = new Dictionary<string, ScopeNode>();
		foreach (XElement item in partDocument.Root.Elements().Where(ElementPredicates.Instance.IsBreakElement))
		{
			string text = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579));
			if (string.IsNullOrEmpty(text) || attachments.ContainsKey(text))
			{
				continue;
			}
			ScopeNode scope = new ScopeNode(document);
			scope.SetName(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)));
			scope.SetLabel(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922734)));
			// The timestamp is parsed with the invariant culture and adjusted to UTC. When parsing
			// fails the timestamp is left unset instead of failing the scope.
			if (DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var result))
			{
				scope.SetTimestamp(result);
			}
			r.Clear();
			r.Push(scope.GetChildren());
			BlockScanner scanner = new BlockScanner(this, item);
			ReadChildren(scanner);
			XElement xElement = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1352035087), XmlNamespaces.DefaultNamespace.NamespaceName));
			if (xElement != null)
			{
				string text2 = XmlAttributeConverter.ReadAttribute<string>(xElement, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1351922747));
				if (!string.IsNullOrEmpty(text2))
				{
					// Only scopes that have the child element and a non-empty id appear in the
					// returned map; scopes without it cannot be linked later.
					dictionary[text2] = scope;
				}
			}
			attachments[text] = scope;
			document.GetStyles().Add(scope);
		}
		return dictionary;
	}

	/// <summary>
	/// Uses the dictionary from `ReadTables` to connect scopes. A parent is set only when the
	/// parent id is present and known, and the boolean attribute is applied to every matched scope,
	/// missing attributes read as false.
	/// </summary>
	private void LinkTableRelations(XDocument partDocument, Dictionary<string, ScopeNode> scopes)
	{
		foreach (XElement item in partDocument.Root.Elements().Where(ElementPredicates.Instance.IsDeletedElement))
		{
			string key = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351922747));
			if (!scopes.TryGetValue(key, out var value))
			{
				continue;
			}
			string text = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351922698));
			if (!string.IsNullOrEmpty(text) && scopes.TryGetValue(text, out var value2))
			{
				value.SetParent(value2);
			}
			value.Ancestors(XmlAttributeConverter.ReadAttribute<bool>(item, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351922715)));
		}
	}

	/// <summary>
	/// Keeps the part stream open for the whole method, because the same stream is rewritten at the
	/// end. The body element is read into a newly added section. Settings found by the scanner are
	/// then copied onto the last `RootGroup`, and a background fill or color is applied to the
	/// first.
	/// </summary>
	private void ApplyWorkbookProperties()
	{
		using Stream stream = documentPart.GetStream();
		XDocument xDocument = XDocument.Load(stream);
		XElement xElement = XmlElementExtensions.FirstElementByLocalName(xDocument.Root, XName.Get(EmbeddedStrings.GetString(-1352030672), XmlNamespaces.DefaultNamespace.NamespaceName));
		if (xElement == null)
		{
			return;
		}
		SetCurrentPart(documentPart);
		r.Clear();
		r.Push(AddNewSection().Items());
		BlockScanner scanner = new BlockScanner(this, xElement);
		ReadChildren(scanner);
		if (scanner.GetHeaderPart() != null)
		{
			// The last group is used because `AddNewSection` has just appended the section being
			// read.
			RootGroup wc = document.Context2().Last();
			wc.Z(scanner.GetHeaderPart().Z().jnp());
			wc.u(scanner.GetHeaderPart().opy().oqe());
			wc.Z(scanner.GetHeaderPart().u().oqe());
			foreach (ItemGroup2 item in scanner.GetHeaderPart().opx())
			{
				wc.Groups().Add(item.Ancestors(true));
			}
			// Groups from the `kuw()` group are copied only for modes the current group lacks, so
			// groups read from this part take precedence.
			if (wc.kuw() != null)
			{
				foreach (ItemGroup2 item2 in (wc.kuw() as RootGroup).Groups())
				{
					if (wc.Groups()[item2.Mode()] == null)
					{
						wc.Groups().Add(item2.Ancestors(true));
					}
				}
			}
		}
		XElement xElement2 = XmlElementExtensions.FirstElementByLocalName(xDocument.Root, XName.Get(EmbeddedStrings.GetString(-1352019526), XmlNamespaces.DefaultNamespace.NamespaceName));
		// The background is applied only when at least one group exists. A nested fill element
		// takes priority over a plain color, and a color for which `mao()` is true is not applied.
		if (xElement2 != null && document.Context2().Count > 0)
		{
			RootGroup wc2 = document.Context2().First();
			XElement xElement3 = XmlElementExtensions.FirstElementByLocalName(xElement2, XName.Get(EmbeddedStrings.GetString(-1352019526), XmlNamespaces.ImageNamespace.NamespaceName));
			if (xElement3 != null)
			{
				XElement xElement4 = XmlElementExtensions.FirstElementByLocalName(xElement3, XName.Get(EmbeddedStrings.GetString(-1352012591), XmlNamespaces.ImageNamespace.NamespaceName));
				if (xElement4 != null)
				{
					ReadFillBrush(xElement4, wc2.FillStyleValue().jng());
				}
			}
			else
			{
				Color color = ParseColorWithFallback(xElement2);
				if (!color.mao())
				{
					wc2.FillStyleValue().jng().Z(color);
				}
			}
		}
		// When `options.IsVisible()` is false the part is left untouched. Otherwise the listed
		// relationships are removed and the part is rewritten with an empty root.
		if (!options.IsVisible() || xDocument.Root == null)
		{
			return;
		}
		foreach (string item3 in deletedRelationIds.Where(HasRootRelationship))
		{
			documentPart.DeleteRelationship(item3);
		}
		xDocument.Root.RemoveNodes();
		// Truncating before `Save` keeps leftover bytes of the longer original XML from trailing
		// the new content.
		stream.SetLength(0L);
		xDocument.Save(stream);
		stream.Flush();
	}

	/// <summary>
	/// Follows the same pattern as `ApplyWorkbookProperties` for a list of entries. Each entry with
	/// a content element gets an `ElementDescriptor` that is filled from an optional properties
	/// element, stored in the header/footer map under its alias, and then read into its own item
	/// list.
	/// </summary>
	private void ReadWorksheetParts()
	{
		using Stream stream = documentPart.GetStream();
		XDocument xDocument = XDocument.Load(stream);
		XElement xElement = XmlElementExtensions.FirstElementByLocalName(xDocument.Root, XName.Get(EmbeddedStrings.GetString(-1351923176), XmlNamespaces.DefaultNamespace.NamespaceName));
		if (xElement == null)
		{
			return;
		}
		SetCurrentPart(documentPart);
		IEnumerable<XElement> enumerable = XmlElementExtensions.ElementsByLocalName(xElement, XName.Get(EmbeddedStrings.GetString(-1351924946), XmlNamespaces.DefaultNamespace.NamespaceName));
		foreach (XElement item in enumerable)
		{
			XElement xElement2 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351923189), XmlNamespaces.DefaultNamespace.NamespaceName));
			if (xElement2 == null)
			{
				continue;
			}
			ElementDescriptor descriptor = new ElementDescriptor(document);
			XElement xElement3 = XmlElementExtensions.FirstElementByLocalName(item, XName.Get(EmbeddedStrings.GetString(-1351923143), XmlNamespaces.DefaultNamespace.NamespaceName));
			if (xElement3 != null)
			{
				XElement xElement4 = XmlElementExtensions.FirstElementByLocalName(xElement3, XName.Get(EmbeddedStrings.GetString(-1351909412), XmlNamespaces.DefaultNamespace.NamespaceName));
				if (xElement4 != null)
				{
					// Name and namespace come from a nested element inside the properties element;
					// the remaining fields are read from the properties element itself.
					descriptor.Name(XmlAttributeConverter.ReadChildValue<string>(xElement4, EmbeddedStrings.GetString(-1352025810), XmlNamespaces.DefaultNamespace));
					descriptor.Namespace(XmlAttributeConverter.ReadChildValue<string>(xElement4, EmbeddedStrings.GetString(-1351923159), XmlNamespaces.DefaultNamespace));
				}
				descriptor.Alias(XmlAttributeConverter.ReadChildValue<string>(xElement3, EmbeddedStrings.GetString(-1352025810), XmlNamespaces.DefaultNamespace));
				descriptor.Label(XmlAttributeConverter.ReadChildValue<string>(xElement3, EmbeddedStrings.GetString(-1351909425), XmlNamespaces.DefaultNamespace));
				descriptor.Description(XmlAttributeConverter.ReadChildValue<string>(xElement3, EmbeddedStrings.GetString(-1351923109), XmlNamespaces.DefaultNamespace));
				descriptor.Owner(document.GetPageSetup().Z(XmlAttributeConverter.ReadChildValue<string>(xElement3, EmbeddedStrings.GetString(-1352025733), XmlNamespaces.DefaultNamespace)) as ChartElement);
				XElement xElement5 = XmlElementExtensions.FirstElementByLocalName(xElement3, XName.Get(EmbeddedStrings.GetString(-1351923122), XmlNamespaces.DefaultNamespace.NamespaceName));
				if (xElement5 != null)
				{
					descriptor.IsHidden(XmlAttributeConverter.ReadAttribute<bool>(xElement5, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012660)));
					// Dependencies and dependents are the name and title values of child elements
					// that pass the respective predicates. Both lists are appended in document
					// order.
					foreach (string item2 in xElement5.Elements().Where(ElementPredicates.Instance.IsTabElement).Select(ElementPredicates.Instance.GetNameValue))
					{
						descriptor.Dependencies().Add(item2);
					}
				}
				XElement xElement6 = XmlElementExtensions.FirstElementByLocalName(xElement3, XName.Get(EmbeddedStrings.GetString(-1351923134), XmlNamespaces.DefaultNamespace.NamespaceName));
				if (xElement6 != null)
				{
					foreach (string item3 in xElement6.Elements().Where(ElementPredicates.Instance.IsInsertedElement).Select(ElementPredicates.Instance.GetTitleValue))
					{
						descriptor.Dependents().Add(item3);
					}
				}
			}
			if (string.IsNullOrEmpty(descriptor.Alias()))
			{
				// Without an alias, the name is a fixed prefix plus the current map count. With
				// two entries already stored, the suffix is 2.
				descriptor.Alias(EmbeddedStrings.GetString(-1351923086) + document.GetHeaderFooter().Count);
			}
			// Assignment by alias means a later entry with the same alias replaces the earlier
			// one.
			document.GetHeaderFooter()[descriptor.Alias()] = descriptor;
			r.Clear();
			r.Push(descriptor.Items());
			BlockScanner scanner = new BlockScanner(this, xElement2);
			ReadChildren(scanner);
		}
		if (!options.IsVisible() || xDocument.Root == null)
		{
			return;
		}
		foreach (string item4 in deletedRelationIds.Where(HasRelationshipTarget))
		{
			documentPart.DeleteRelationship(item4);
		}
		xDocument.Root.RemoveNodes();
		stream.SetLength(0L);
		xDocument.Save(stream);
		stream.Flush();
	}

	/// <summary>
	/// Loads the font part into a byte buffer and derives 16 key bytes from the GUID in `fontKey`.
	/// It then XORs the first 32 data bytes with the key read backwards, and hands the result to
	/// `FontReader.Load`. Any exception, such as an unparsable GUID, returns null.
	/// </summary>
	private FontReader OpenFontStream(PackagePart fontPart, string fontName, string fontKey)
	{
		try
		{
			using Stream stream = fontPart.GetStream();
			EmbeddedBlob blob = new EmbeddedBlob();
			if (stream is MemoryStream memoryStream)
			{
				blob.data = memoryStream.ToArray();
			}
			else
			{
				blob.data = new byte[stream.Length];
				int offset = 0;
				int read;
				// The loop stops when the buffer is full or `Read` returns 0. It does not rely on
				// a single `Read` filling the whole array.
				while (offset < blob.data.Length && (read = stream.Read(blob.data, offset, blob.data.Length - offset)) > 0)
				{
					offset += read;
				}
			}
			byte[] array = new byte[16];
			// The formatted GUID is read as consecutive pairs of hex digits, so the format string
			// must yield at least 32 hex characters with no separators.
			string text = Guid.Parse(fontKey).ToString(EmbeddedStrings.GetString(-1351923103));
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
			}
			for (int j = 0; j < 32; j++)
			{
				// The key is applied from its last byte backwards and wraps after 16 bytes. For j
				// = 0, num = 15; for j = 15, num = 0; for j = 16, num = 15 again.
				int num = array.Length - j % array.Length - 1;
				blob.data[j] ^= array[num];
			}
			return FontReader.Load(blob.OpenStream, null, false);
		}
		catch
		{
			return null;
		}
	}
}
