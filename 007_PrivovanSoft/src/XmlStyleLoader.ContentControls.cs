/*
 * Turns the XML of a content control into a ControlDefinition. ParseElement creates the control
 * and runs the first element it finds as properties through ReadElements with the given
 * BookmarkInfo. It then passes the first element it finds as content to ParseSettings, which
 * writes options into the control's FormatOptions and returns a ContainerKind2 that is handed back
 * to the control. If the control is a combo box or drop-down list and no entry is selected yet,
 * ParseElement picks one by matching against the control's range text. BuildReference builds a
 * NodeAxis from an element, but returns null for any subtree that contains a heading element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
	/// <summary>
	/// Reads each direct child of the settings element and returns the control kind. Unrecognized
	/// children are ignored. Several branches overwrite kind, so the last kind-setting child wins.
	/// For example, a drop-down child followed by a date child gives Date. With no kind-setting
	/// child at all, the method returns RichText.
	/// </summary>
	private ContainerKind2 ParseSettings(XElement element, FormatOptions settings)
	{
		ContainerKind2 kind = ContainerKind2.RichText;
		// Elements() yields only direct children, in document order. This order decides which
		// kind-setting child comes last and therefore which kind is returned.
		foreach (XElement child in element.Elements())
		{
			string name = child.Name.LocalName;
			// Branches are chosen by comparing the child's local name with strings from
			// EmbeddedStrings.GetString. Namespaces are not checked here, so a child with the
			// right local name in any namespace matches.
			if (name == EmbeddedStrings.GetString(-1351921369))
			{
				ReadBlockContent(child, settings.Fill());
			}
			else if (name == EmbeddedStrings.GetString(-1351925443))
			{
				settings.Tooltip(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
			}
			else if (name == EmbeddedStrings.GetString(-1351925453))
			{
				settings.Validator(DocumentPropertyBinding.Create(document,
					XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925669)),
					XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925692)),
					XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925640))));
			}
			else if (name == EmbeddedStrings.GetString(-1351925471))
			{
				kind = ContainerKind2.DocPartList;
				settings.Format(XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351925521), XmlNamespaces.DefaultNamespace));
				settings.Title(XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351924968), XmlNamespaces.DefaultNamespace));
				// If the child value is missing, the nullable read yields null and Visible becomes
				// false. The doc-part object branch below reads the same three child values in the
				// same way.
				settings.Visible(XmlAttributeConverter.ReadChildValue<bool?>(child, EmbeddedStrings.GetString(-1351924990), XmlNamespaces.DefaultNamespace).GetValueOrDefault(false));
			}
			else if (name == EmbeddedStrings.GetString(-1352031133))
			{
				string partName = XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351924946), XmlNamespaces.DefaultNamespace);
				ElementDescriptor descriptor;
				// A placeholder is set only if the name is non-empty, a parent document exists,
				// and the name is found in that parent's header/footer lookup. Otherwise the
				// placeholder is left unchanged.
				if (!string.IsNullOrEmpty(partName) && document.GetParentDocument() != null && document.GetParentDocument().GetHeaderFooter().TryGetValue(partName, out descriptor))
				{
					settings.Placeholder(descriptor.Items().mny().onn(string.Empty, string.Empty, string.Empty, string.Empty, false, false, false, false));
				}
			}
			else if (name == EmbeddedStrings.GetString(-1352015376))
			{
				settings.Hint(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
			}
			else if (name == EmbeddedStrings.GetString(-1352011963))
			{
				// When the nullable read yields null, the value falls back to Color.q.
				settings.Alignment(XmlAttributeConverter.ReadDefaultAttribute<Color?>(child, XmlNamespaces.DefaultNamespace).GetValueOrDefault(Color.q));
			}
			else if (name == EmbeddedStrings.GetString(-1351919949))
			{
				kind = ContainerKind2.Group;
			}
			else if (name == EmbeddedStrings.GetString(-1351925425))
			{
				// When the read yields null, GetValueOrDefault() returns the enum's zero value.
				settings.Rule(XmlAttributeConverter.ReadDefaultAttribute<Orientation?>(child, XmlNamespaces.TertiaryNamespace).GetValueOrDefault());
			}
			else if (name == EmbeddedStrings.GetString(-1351925380))
			{
				kind = ContainerKind2.DocPartObject;
				settings.Format(XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351925521), XmlNamespaces.DefaultNamespace));
				settings.Title(XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351924968), XmlNamespaces.DefaultNamespace));
				settings.Visible(XmlAttributeConverter.ReadChildValue<bool?>(child, EmbeddedStrings.GetString(-1351924990), XmlNamespaces.DefaultNamespace).GetValueOrDefault(false));
			}
			else if (name == EmbeddedStrings.GetString(-1351925395))
			{
				kind = ContainerKind2.Bibliography;
			}
			else if (name == EmbeddedStrings.GetString(-1351925352))
			{
				GroupFilter groupFilter = new GroupFilter();
				kind = ContainerKind2.DropDownList;
				// Each list item adds one NamePair, built from two attributes, in document order.
				// Duplicates are kept.
				foreach (XElement listItem in XmlElementExtensions.ElementsByLocalName(child, XName.Get(EmbeddedStrings.GetString(-1351913922), XmlNamespaces.DefaultNamespace.NamespaceName)))
				{
					settings.Children().Add(new NamePair(XmlAttributeConverter.ReadAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925489)), XmlAttributeConverter.ReadAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025634))));
				}
				groupFilter.Name = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925473));
				// The selection is the first child that satisfies groupFilter.Matches for the name
				// read above. If none matches, Selected receives null, and ParseElement later
				// tries matching by range text.
				settings.Selected(settings.Children().FirstOrDefault(groupFilter.Matches));
			}
			else if (name == EmbeddedStrings.GetString(-1352067996))
			{
				kind = ContainerKind2.Date;
				settings.Label(XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351925658), XmlNamespaces.DefaultNamespace));
				try
				{
					// GetCultureInfo throws on a null or unknown culture name. The empty catch
					// swallows that exception, so Culture is simply not set and parsing continues
					// with the next step.
					settings.Culture(CultureInfo.GetCultureInfo(XmlAttributeConverter.ReadChildValue<string>(child, EmbeddedStrings.GetString(-1351925609), XmlNamespaces.DefaultNamespace)));
				}
				catch
				{
				}
				settings.Mode(XmlAttributeConverter.ReadChildValue<EyKind?>(child, EmbeddedStrings.GetString(-1351925619), XmlNamespaces.DefaultNamespace).GetValueOrDefault(EyKind.DateTime));
				settings.Status(XmlAttributeConverter.ReadChildValue<KyKind?>(child, EmbeddedStrings.GetString(-1351925579), XmlNamespaces.DefaultNamespace).GetValueOrDefault());
				DateTime date;
				// TryParse uses the current culture's formats. If parsing fails or the attribute
				// is absent, DueDate is not set.
				if (DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925596)), out date))
				{
					settings.DueDate(new DateTime?(date));
				}
			}
			else if (name == EmbeddedStrings.GetString(-1352015407))
			{
				kind = ContainerKind2.Text;
				settings.Hidden(XmlAttributeConverter.ReadAttribute<bool>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924885)));
			}
			else if (name == EmbeddedStrings.GetString(-1351925369))
			{
				// Only three lock values have an effect: the first sets Required, the second sets
				// both Required and Readonly, and the third sets Readonly. Any other value,
				// including null, leaves both flags unchanged.
				string lockValue = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
				if (lockValue == EmbeddedStrings.GetString(-1351924837))
				{
					settings.Required(true);
				}
				else if (lockValue == EmbeddedStrings.GetString(-1351924853))
				{
					settings.Required(true);
					settings.Readonly(true);
				}
				else if (lockValue == EmbeddedStrings.GetString(-1351924814))
				{
					settings.Readonly(true);
				}
			}
			else if (name == EmbeddedStrings.GetString(-1351925318))
			{
				kind = ContainerKind2.Citation;
			}
			else if (name == EmbeddedStrings.GetString(-1351925331))
			{
				// List items are read the same way as in the drop-down branch. Only the matching
				// differs: here the selection uses ItemFilter.MatchesName on targetName.
				ItemFilter itemFilter = new ItemFilter();
				kind = ContainerKind2.ComboBox;
				foreach (XElement listItem in XmlElementExtensions.ElementsByLocalName(child, XName.Get(EmbeddedStrings.GetString(-1351913922), XmlNamespaces.DefaultNamespace.NamespaceName)))
				{
					settings.Children().Add(new NamePair(XmlAttributeConverter.ReadAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925489)), XmlAttributeConverter.ReadAttribute<string>(listItem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025634))));
				}
				itemFilter.targetName = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925473));
				settings.Selected(settings.Children().FirstOrDefault(itemFilter.MatchesName));
			}
			else if (name == EmbeddedStrings.GetString(-1352067925))
			{
				kind = ContainerKind2.CheckBox;
				// The SecondaryNamespace is used for this child value and for both state elements
				// read below.
				settings.IsLocked(XmlAttributeConverter.ReadChildValue<bool>(child, EmbeddedStrings.GetString(-1352020064), XmlNamespaces.SecondaryNamespace));
				XElement primaryState = XmlElementExtensions.FirstElementByLocalName(child, XName.Get(EmbeddedStrings.GetString(-1351925545), XmlNamespaces.SecondaryNamespace.NamespaceName));
				if (primaryState != null)
				{
					Marker primaryMarker = new Marker();
					// The default attribute is read as a hex number and cast to char. For example,
					// "2612" becomes 0x2612, which is 9746. If the state element is missing, the
					// call to Outline is skipped.
					primaryMarker.Z((char)XmlAttributeConverter.ParseHexInt(XmlAttributeConverter.ReadDefaultAttribute<string>(primaryState, XmlNamespaces.SecondaryNamespace)));
					primaryMarker.Z(XmlAttributeConverter.ReadAttribute<string>(primaryState, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1352019285)));
					settings.Outline(primaryMarker);
				}
				XElement secondaryState = XmlElementExtensions.FirstElementByLocalName(child, XName.Get(EmbeddedStrings.GetString(-1351925566), XmlNamespaces.SecondaryNamespace.NamespaceName));
				if (secondaryState != null)
				{
					Marker secondaryMarker = new Marker();
					secondaryMarker.Z((char)XmlAttributeConverter.ParseHexInt(XmlAttributeConverter.ReadDefaultAttribute<string>(secondaryState, XmlNamespaces.SecondaryNamespace)));
					secondaryMarker.Z(XmlAttributeConverter.ReadAttribute<string>(secondaryState, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1352019285)));
					settings.Border(secondaryMarker);
				}
			}
			else if (name == EmbeddedStrings.GetString(-1351925284))
			{
				kind = ContainerKind2.Equation;
			}
			else if (name == EmbeddedStrings.GetString(-1351925297))
			{
				kind = ContainerKind2.RichText;
			}
			else if (name == EmbeddedStrings.GetString(-1351925263))
			{
				kind = ContainerKind2.RepeatingSection;
				// These values are looked up with TertiaryNamespace given first and
				// DefaultNamespace given second.
				settings.Editable(XmlAttributeConverter.ReadChildValueInNamespace<bool>(child, EmbeddedStrings.GetString(-1351924960), XmlNamespaces.TertiaryNamespace, XmlNamespaces.DefaultNamespace));
				settings.Suffix(XmlAttributeConverter.ReadChildValueInNamespace<string>(child, EmbeddedStrings.GetString(-1351924868), XmlNamespaces.TertiaryNamespace, XmlNamespaces.DefaultNamespace));
			}
			else if (name == EmbeddedStrings.GetString(-1351925736))
			{
				kind = ContainerKind2.RepeatingSectionItem;
			}
			else if (name == EmbeddedStrings.GetString(-1351925697))
			{
				settings.Enabled(true);
			}
			else if (name == EmbeddedStrings.GetString(-1351925717))
			{
				settings.Multiline(true);
			}
			else if (name == EmbeddedStrings.GetString(-1352025579))
			{
				int identifier;
				// The value is set only when the whole attribute parses as an int. For example,
				// "-42" gives -42, while "abc" or a missing attribute leaves DueDate unchanged.
				if (int.TryParse(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace), out identifier))
				{
					settings.DueDate(new int?(identifier));
				}
			}
			else if (name == EmbeddedStrings.GetString(-1352035887))
			{
				kind = ContainerKind2.Picture;
			}
		}
		return kind;
	}

	/// <summary>
	/// Builds a control whose constructor kind is Text. If a content element exists, ParseSettings
	/// replaces that kind, which is RichText even when the element holds only non-kind children
	/// such as a lock element.
	/// </summary>
	private ControlDefinition ParseElement(XElement element, BookmarkInfo info)
	{
		ControlDefinition control = new ControlDefinition(document, ContainerKind2.Text);
		XElement properties = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351921300), XmlNamespaces.DefaultNamespace.NamespaceName));
		if (properties != null)
		{
			ElementCursor cursor = new ElementCursor(this, properties);
			// Properties are read before settings. This is the order in which the control's
			// properties and then its FormatOptions are filled.
			ReadElements(cursor, control.Z(), info);
		}
		XElement content = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351921288), XmlNamespaces.DefaultNamespace.NamespaceName));
		if (content != null)
		{
			// The returned kind is passed to control.Z, so the ogb() check below sees the kind
			// chosen by ParseSettings.
			control.Z(ParseSettings(content, control.ogc()));
		}
		if (control.ogb() == ContainerKind2.ComboBox || control.ogb() == ContainerKind2.DropDownList)
		{
			// This fallback runs only when ParseSettings found no matching list entry, or when
			// there was no content element. The range text is then compared with each entry
			// through MatchPredicate.Matches, and the first match becomes the selection. If
			// nothing matches, the selection stays null.
			if (control.ogc().Selected() == null)
			{
				MatchPredicate predicate = new MatchPredicate();
				predicate.Value = ((TreeNode2)control).Range().ToString();
				control.ogc().Selected(control.ogc().Children().FirstOrDefault(predicate.Matches));
			}
		}
		return control;
	}

	private NodeAxis BuildReference(XElement element)
	{
		// DescendantsAndSelf includes the element itself, and Any stops at the first heading
		// found, so one heading anywhere in the subtree makes the whole result null.
		if (element.DescendantsAndSelf().Any(ElementPredicates.Instance.IsHeadingElement))
		{
			return null;
		}
		XElement data = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351924770), XmlNamespaces.DefaultNamespace.NamespaceName));
		if (data != null)
		{
			// When a data child exists, it takes priority, and EnumerateChildren is never called.
			return ParseLayer(data);
		}
		// Without a data child, the first item enumerated with a null point is returned. If
		// nothing is enumerated, the result is null.
		return EnumerateChildren(element, default(Point2D?)).FirstOrDefault();
	}
}
