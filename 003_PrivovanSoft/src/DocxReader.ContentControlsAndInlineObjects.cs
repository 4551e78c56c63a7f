/*
 * Converts content-control and inline-object markup from a Word package into document model
 * objects. ParseInlineContentControl reads a control's inline content first. It then passes the
 * properties element to ParseContentControlType, which fills a ContentControlProperties in place
 * and returns the control type. A list control still without a selection is then matched by its
 * displayed text. ParseInlineShape builds a shape from anchored or inline markup and, when an OLE
 * child element is present, hands it to ApplyOleObject, which resolves a relationship through
 * documentPart to embed a part's stream or link an external file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using System.Xml.Linq;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Walks every child of the properties element once, writing what each recognized child carries
    /// straight into properties and returning the type. Several branches assign controlType, so
    /// when more than one type-marking child appears the last one in document order wins; children
    /// matching no branch are ignored.
    /// </summary>
    private ContentControlType ParseContentControlType(XElement element, ContentControlProperties properties)
    {
        // Default when no type-marking child is present, so an element holding only an id or tag
        // yields RichText.
        ContentControlType controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.RichText;
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == null)
                continue;

            if (name == StringTable.Z(-1806739637))
            {
                // The id is stored only when the value parses as an int; text such as "12a" leaves
                // Id as it was.
                int result = 0;
                if (int.TryParse(ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje), out result))
                    properties.Id = new int?(result);
            }
            else if (name == StringTable.Z(-1806858719))
            {
                this.ReadCharacterFormat(child, properties.CharacterFormat);
            }
            else if (name == StringTable.Z(-1806846388))
            {
                properties.Tag = ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806846398))
            {
                // All three attributes come from the same child and are passed with the document
                // to XmlMapping.Z; the result replaces any mapping set earlier.
                properties.XmlMapping = PrivovanSoft.Document.CustomMarkups.XmlMapping.Z(this.document,
                    ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806849878)),
                    ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806849899)),
                    ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806849911)));
            }
            else if (name == StringTable.Z(-1806849616))
            {
                // This branch and the DocPartObj branch below read the same three child values; a
                // missing unique child yields false rather than null.
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.BuildingBlockGallery;
                properties.Gallery = ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849922), WordNamespaces.gje);
                properties.Category = ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849943), WordNamespaces.gje);
                bool? unique = ValueConverter.ReadChildValue<bool?>(child, StringTable.Z(-1806849965), WordNamespaces.gje);
                properties.Unique = unique.GetValueOrDefault(false);
            }
            else if (name == StringTable.Z(-1806743335))
            {
                // The value is used as a key into the dictionary from document.jgp().jgq().
                // PlaceholderText is set only when the value is non-empty, jgp() is non-null and
                // the key is found; otherwise it keeps its prior value.
                string uriString = ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849089), WordNamespaces.gje);
                ParagraphContent placeholderContent;
                if (!string.IsNullOrEmpty(uriString) && this.document.jgp() != null && this.document.jgp().jgq().TryGetValue(uriString, out placeholderContent))
                    properties.PlaceholderText = placeholderContent.Blocks().Content.jgj(string.Empty, string.Empty, string.Empty, string.Empty, false, false, false, false);
            }
            else if (name == StringTable.Z(-1806758552))
            {
                properties.Title = ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806760965))
            {
                // An absent or unreadable color becomes Color.Empty rather than staying null.
                Color? color = ValueConverter.ReadValueAttribute<Color?>(child, WordNamespaces.gje);
                properties.Color = color.GetValueOrDefault(Color.Empty);
            }
            else if (name == StringTable.Z(-1806858579))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.Group;
            }
            else if (name == StringTable.Z(-1806849634))
            {
                // Unlike most children here, the value is read in namespace E; a missing value
                // falls back to BoundingBox.
                ContentControlDisplayMode? displayMode = ValueConverter.ReadValueAttribute<ContentControlDisplayMode?>(child, WordNamespaces.E);
                properties.DisplayMode = displayMode.GetValueOrDefault(ContentControlDisplayMode.BoundingBox);
            }
            else if (name == StringTable.Z(-1806849651))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.DocPartObj;
                properties.Gallery = ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849922), WordNamespaces.gje);
                properties.Category = ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849943), WordNamespaces.gje);
                bool? unique = ValueConverter.ReadChildValue<bool?>(child, StringTable.Z(-1806849965), WordNamespaces.gje);
                properties.Unique = unique.GetValueOrDefault(false);
            }
            else if (name == StringTable.Z(-1806849540))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.Bibliography;
            }
            else if (name == StringTable.Z(-1806849559))
            {
                // Items are appended to ListItems in document order, so duplicates are kept and a
                // second list child adds to the same collection. The selection is the first item
                // the matcher accepts against the child's selected-value attribute; when none is
                // accepted, SelectedListItem is null, which ParseInlineContentControl later uses
                // to try matching by display text.
                DropDownItemMatcher matcher = new DropDownItemMatcher();
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.DropDownList;
                foreach (XElement item in child.Elements(WordNamespaces.gje + StringTable.Z(-1806856407)))
                    properties.ListItems.Add(new ContentControlListItem(ValueConverter.ReadAttribute<string>(item, WordNamespaces.gje, StringTable.Z(-1806846370)), ValueConverter.ReadAttribute<string>(item, WordNamespaces.gje, StringTable.Z(-1806740202))));
                matcher.expectedValue = ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806846354));
                properties.SelectedListItem = properties.ListItems.FirstOrDefault<ContentControlListItem>(new Func<ContentControlListItem, bool>(matcher.MatchesValue));
            }
            else if (name == StringTable.Z(-1806698276))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.Date;
                properties.DateDisplayFormat = ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849801), WordNamespaces.gje);
                // If the locale value is missing or not a known culture name, GetCultureInfo
                // throws and the empty catch leaves DateLocale unchanged, so the remaining date
                // settings and children are still read.
                try
                {
                    properties.DateLocale = CultureInfo.GetCultureInfo(ValueConverter.ReadChildValue<string>(child, StringTable.Z(-1806849818), WordNamespaces.gje));
                }
                catch
                {
                }
                // Missing storage format and calendar values default to Text and Gregorian.
                DateStorageFormat? storageFormat = ValueConverter.ReadChildValue<DateStorageFormat?>(child, StringTable.Z(-1806849828), WordNamespaces.gje);
                properties.DateStorageFormat = storageFormat.GetValueOrDefault(DateStorageFormat.Text);
                CalendarType? calendarType = ValueConverter.ReadChildValue<CalendarType?>(child, StringTable.Z(-1806849852), WordNamespaces.gje);
                properties.DateCalendarType = calendarType.GetValueOrDefault(CalendarType.Gregorian);
                DateTime date;
                // DateTime.TryParse without a provider uses the current culture; when parsing
                // fails, Date is left as it was.
                if (DateTime.TryParse(ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806849995)), out date))
                    properties.Date = new DateTime?(date);
            }
            else if (name == StringTable.Z(-1806849578))
            {
                // The three recognized lock values map to delete-only, delete-and-edit and
                // edit-only. Any other value changes neither flag, and flags already set are never
                // cleared here.
                string lockValue = ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje);
                if (lockValue == StringTable.Z(-1806849046))
                {
                    properties.LockDeleting = true;
                }
                else if (lockValue == StringTable.Z(-1806849062))
                {
                    properties.LockDeleting = true;
                    properties.LockEditing = true;
                }
                else if (lockValue == StringTable.Z(-1806849085))
                {
                    properties.LockEditing = true;
                }
            }
            else if (name == StringTable.Z(-1806758649))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.PlainText;
                // Multiline comes from an attribute on this same child rather than from a nested
                // element.
                properties.Multiline = ValueConverter.ReadAttribute<bool>(child, WordNamespaces.gje, StringTable.Z(-1806849030));
            }
            else if (name == StringTable.Z(-1806849762))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.RichText;
            }
            else if (name == StringTable.Z(-1806698463))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.CheckBox;
                // Checkbox children are read in namespace x rather than gje. Each state symbol is
                // built only when its child exists. The integer from ParseHexInt is cast to char,
                // so only its low 16 bits survive, and the font name comes from the same child.
                // The checked symbol goes to properties.Z and the unchecked one to properties.u.
                properties.Checked = ValueConverter.ReadChildValue<bool>(child, StringTable.Z(-1806753000), WordNamespaces.x);
                XElement checkedState = child.Element(WordNamespaces.x + StringTable.Z(-1806850010));
                if (checkedState != null)
                    properties.Z(new CheckBoxSymbol() { Character = (char) ValueConverter.ParseHexInt(ValueConverter.ReadValueAttribute<string>(checkedState, WordNamespaces.x)), FontName = ValueConverter.ReadAttribute<string>(checkedState, WordNamespaces.x, StringTable.Z(-1806746079)) });
                XElement uncheckedState = child.Element(WordNamespaces.x + StringTable.Z(-1806850029));
                if (uncheckedState != null)
                    properties.u(new CheckBoxSymbol() { Character = (char) ValueConverter.ParseHexInt(ValueConverter.ReadValueAttribute<string>(uncheckedState, WordNamespaces.x)), FontName = ValueConverter.ReadAttribute<string>(uncheckedState, WordNamespaces.x, StringTable.Z(-1806746079)) });
            }
            else if (name == StringTable.Z(-1806849732))
            {
                ListItemMatcher matcher = new ListItemMatcher();
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.ComboBox;
                // Same list handling as the drop-down branch, but through ListItemMatcher. A
                // control marked both ways ends with the later type and the items of both lists.
                foreach (XElement item in child.Elements(WordNamespaces.gje + StringTable.Z(-1806856407)))
                    properties.ListItems.Add(new ContentControlListItem(ValueConverter.ReadAttribute<string>(item, WordNamespaces.gje, StringTable.Z(-1806846370)), ValueConverter.ReadAttribute<string>(item, WordNamespaces.gje, StringTable.Z(-1806740202))));
                matcher.ExpectedValue = ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806846354));
                properties.SelectedListItem = properties.ListItems.FirstOrDefault<ContentControlListItem>(new Func<ContentControlListItem, bool>(matcher.MatchesValue));
            }
            else if (name == StringTable.Z(-1806849589))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.Citation;
            }
            else if (name == StringTable.Z(-1806849747))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.Equation;
            }
            else if (name == StringTable.Z(-1806849792))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.RepeatingSection;
                // Both values are looked up under namespaces E and gje through
                // ReadChildValueAcrossNamespaces.
                properties.LockAddDeleteSection = ValueConverter.ReadChildValueAcrossNamespaces<bool>(child, StringTable.Z(-1806849103), WordNamespaces.E, WordNamespaces.gje);
                properties.SectionTitle = ValueConverter.ReadChildValueAcrossNamespaces<string>(child, StringTable.Z(-1806849139), WordNamespaces.E, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806849687))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.RepeatingSectionItem;
            }
            else if (name == StringTable.Z(-1806849714))
            {
                // Presence alone sets this flag and the one below; the child's value is not read,
                // and neither flag is reset to false here.
                properties.IsShowingPlaceholderText = true;
            }
            else if (name == StringTable.Z(-1806849862))
            {
                properties.RemoveWhenEdited = true;
            }
            else if (name == StringTable.Z(-1806729977))
            {
                controlType = PrivovanSoft.Document.CustomMarkups.ContentControlType.Picture;
            }
        }
        // The properties object has already been filled; only the type is returned.
        return controlType;
    }

    /// <summary>
    /// Builds an inline content control from its content child and its properties child. Content
    /// must be read first, because the fallback selection below compares list display names against
    /// Content.ToString().
    /// </summary>
    private InlineContentControl ParseInlineContentControl(XElement element, Revision revision)
    {
        // PlainText is passed to the constructor and stays the starting point when no properties
        // child exists.
        InlineContentControl inlineContentControl = new InlineContentControl(this.document, PrivovanSoft.Document.CustomMarkups.ContentControlType.PlainText);
        XElement elem1 = element.Element(WordNamespaces.gje + StringTable.Z(-1806858648));
        if (elem1 != null)
        {
            ContentReader reader = new ContentReader(this, elem1);
            // The inlines are read with the caller's revision.
            this.ReadInlines(reader, inlineContentControl.Inlines, revision);
        }
        XElement elem = element.Element(WordNamespaces.gje + StringTable.Z(-1806858636));
        if (elem != null)
            inlineContentControl.Z(this.ParseContentControlType(elem, inlineContentControl.Properties));
        // The display-name fallback runs only for list controls whose value lookup found nothing.
        // It picks the first item accepted by MatchesDisplayName against the content text, and
        // SelectedListItem stays null when none is accepted.
        if (inlineContentControl.ContentControlType == PrivovanSoft.Document.CustomMarkups.ContentControlType.ComboBox || inlineContentControl.ContentControlType == PrivovanSoft.Document.CustomMarkups.ContentControlType.DropDownList)
        {
            if (inlineContentControl.Properties.SelectedListItem == null)
            {
                DisplayNameMatcher matcher = new DisplayNameMatcher();
                matcher.expectedDisplayName = inlineContentControl.Content.ToString();
                inlineContentControl.Properties.SelectedListItem = inlineContentControl.Properties.ListItems.FirstOrDefault<ContentControlListItem>(new Func<ContentControlListItem, bool>(matcher.MatchesDisplayName));
            }
        }
        return inlineContentControl;
    }

    /// <summary>
    /// Rebuilds the shape's OLE data from an OLE element. SetEmpty runs first, so every early
    /// return below leaves the shape with an emptied OLE object rather than stale data.
    /// </summary>
    private void ApplyOleObject(ShapeBase shape, XElement element)
    {
        shape.OLEObject.SetEmpty();
        // This relationship id must exist on documentPart; with no id, no documentPart or an
        // unknown id, nothing more happens.
        string uriString = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gjg, StringTable.Z(-1806739637));

        if (string.IsNullOrEmpty(uriString))
            return;
            
        if ((object) this.documentPart == null || !this.documentPart.RelationshipExists(uriString))
            return;
        PackageRelationship relationship = this.documentPart.GetRelationship(uriString);
        // Both attributes are required and must be non-blank. They become the second and third
        // arguments of SetEmbedded or SetLinked.
        string str1 = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806849233));
        if (string.IsNullOrWhiteSpace(str1))
            return;
        string str2 = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806849246));
        if (string.IsNullOrWhiteSpace(str2))
            return;
        // Each flag is true only when its attribute equals its constant exactly (ordinal,
        // case-sensitive); a missing attribute gives false.
        bool flag = string.Equals(ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806849261)), StringTable.Z(-1806849278));
        bool asIcon = string.Equals(ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806849161)), StringTable.Z(-1806849178));
        // Internal targets are package parts, resolved with ResolvePart and embedded from their
        // stream; external targets are linked by path instead.
        if (relationship.TargetMode == TargetMode.Internal)
        {
            using (Stream stream = this.ResolvePart(relationship.TargetUri).GetStream())
            {
                // An empty part embeds nothing, leaving the OLE object emptied.
                if (stream.Length == 0L)
                    return;
                OLEObject oleObject = shape.OLEObject.SetEmbedded(stream, str1, str2);
                oleObject.AsIcon = flag;
                oleObject.AutoUpdate = asIcon;
                // Only the file name of the target is kept; for example, a target of
                // "/word/embeddings/a.bin" gives "a.bin".
                oleObject.SourceLink = Path.GetFileName(relationship.TargetUri.OriginalString);
            }
        }
        else
        {
            // Only absolute file URIs are linked. Relative or non-file targets, such as http
            // links, are dropped, and the OLE object stays empty.
            if (!relationship.TargetUri.IsAbsoluteUri || !relationship.TargetUri.IsFile)
                return;
            OLEObject oleObject = shape.OLEObject.SetLinked(relationship.TargetUri.OriginalString, str1, str2);
            oleObject.AsIcon = flag;
            oleObject.AutoUpdate = asIcon;
        }
    }

    /// <summary>
    /// Returns the shape for an inline drawing element, or null when the element is skipped or
    /// yields no shape.
    /// </summary>
    private Inline ParseInlineShape(XElement element)
    {
        // When PreserveOleObjects is off, the whole element is dropped if it or any descendant
        // satisfies ElementNameMatchIgnoreCase. This check runs before any shape is built.
        if (!this.loadOptions.PreserveOleObjects && element.DescendantsAndSelf().Any<XElement>(new Func<XElement, bool>(PredicateCache.Instance.ElementNameMatchIgnoreCase)))
            return null;
        ShapeBase shapeBase;
        // An anchor child takes precedence. Otherwise only the first shape from EnumerateShapes,
        // called with a null point, is kept, and any further shapes are ignored.
        XElement anchor = element.Element(WordNamespaces.gje + StringTable.Z(-1806849191));
        if (anchor != null)
            shapeBase = this.ReadAnchoredShape(anchor);
        else
            shapeBase = this.EnumerateShapes(element, (Point?) null).FirstOrDefault<ShapeBase>();
        if (shapeBase == null)
            return null;
        // The OLE element is looked up only once a shape exists, and it is applied after the shape
        // is fully built.
        XElement xelement = element.Element(WordNamespaces.O + StringTable.Z(-1806856422));
        if (xelement != null)
            this.ApplyOleObject(shapeBase, xelement);
        return shapeBase;
    }
}
