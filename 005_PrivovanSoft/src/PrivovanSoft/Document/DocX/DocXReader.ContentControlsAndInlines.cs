/*
 * Turns WordprocessingML structured document tags into content controls and picks single inline
 * objects out of run-level markup. The StructuredDocumentTag overload that takes a Revision builds
 * an InlineContentControl. It first reads the run-level children of sdtContent into the control's
 * Inlines through ReadRunLevelElements. It then passes sdtPr to the overload that fills
 * ContentControlProperties in place and returns the control type. ReadInline gives up on subtrees
 * made only of plain run markup. Otherwise it reads a child inline element or falls back to
 * ReadShapeObject.
 */
using PrivovanSoft.Document.CustomMarkups;
using System;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Visits each direct child of the sdtPr element once and dispatches on its local name
        /// only, writing into the passed properties object in place. The returned type starts as
        /// RichText and is replaced by every type-bearing child, so if several appear, the last one
        /// in document order wins. Children not matched by any case are ignored.
        /// </summary>
        private ContentControlType StructuredDocumentTag(XElement stag, ContentControlProperties contentControlC)
        {
            var result = ContentControlType.RichText;
            string localName;
            foreach (var xTag in stag.Elements())
            {
                localName = xTag.Name.LocalName;
                switch (localName)
                {
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameW:
                        // Only the control's CharacterFormat is handed on, so this child fills
                        // that part of the properties and leaves the rest alone.
                        StructuredDocumentTag(xTag, contentControlC.CharacterFormat);
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameAlias:
                        contentControlC.Title = xTag.GetValAttr<string>(xmlns.w);
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameDataBinding:
                        // The XPath, prefix mappings and store item id are passed as raw attribute
                        // strings. Any that are missing come through as whatever GetAttr yields
                        // for an absent attribute.
                        contentControlC.XmlMapping = XmlMapping.Parse(naj,
                                xTag.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeXPath),
                                xTag.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributePrefixMappings),
                                xTag.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeStoreItemID)
                            );
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameDisplayMode:
                        // This setting lives in the w15 namespace rather than w, and a missing or
                        // unreadable value falls back to BoundingBox.
                        contentControlC.DisplayMode = xTag.GetValAttr<ContentControlDisplayMode?>(xmlns.w15) ?? ContentControlDisplayMode.BoundingBox;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameBibliography:
                        result = ContentControlType.Bibliography;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameDate:
                        {
                            result = ContentControlType.Date;
                            // The display format is read from the dateFormat element. The full
                            // date is parsed below as the actual Date value.
                            contentControlC.DateDisplayFormat = xTag.GetValAttr<string>(
                                "dateFormat", xmlns.w);
                            // GetCultureInfo throws for a missing or unrecognised locale name. The
                            // empty catch keeps a bad locale from aborting the whole read and
                            // leaves DateLocale as it was.
                            try
                            {
                                contentControlC.DateLocale = System.Globalization.CultureInfo.GetCultureInfo(
                                    xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeLocale, xmlns.w));
                            }
                            catch
                            {
                            }
                            // Storage format defaults to Text and calendar to Gregorian when the
                            // child is absent.
                            contentControlC.DateStorageFormat = xTag.GetValAttr<DateStorageFormat?>(
                                XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeStoreMappedDataAs, xmlns.w) ?? DateStorageFormat.Text;
                            contentControlC.DateCalendarType = xTag.GetValAttr<CalendarType?>(
                                XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeCalendar, xmlns.w) ?? CalendarType.Gregorian;
                            // The full date is parsed with DateTime.TryParse under the current
                            // culture. On failure, the break leaves this case and Date keeps its
                            // earlier value, while the loop carries on with the next sdtPr child.
                            if (!System.DateTime.TryParse(xTag.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeFullDate), out var date))
                            {
                                break;
                            }
                            contentControlC.Date = date;
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameCitation:
                        result = ContentControlType.Citation;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameComboBox:
                        {
                            result = ContentControlType.ComboBox;
                            // Items are appended to the existing ListItems collection, so a second
                            // comboBox or dropDownList child in the same sdtPr adds to the list
                            // instead of replacing it.
                            foreach (var xEle in xTag.Elements_withoutNS(XName.Get(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementListItem, xmlns.w.NamespaceName)))
                            {
                                contentControlC.ListItems.Add(new ContentControlListItem(
                                    xEle.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeListItemDisplayText),
                                    xEle.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeListItemValue)));
                            }
                            // The lastValue attribute is matched against each item's DisplayText,
                            // not its Value, with ordinal case-sensitive string Equals. The first
                            // match is selected, and no match leaves SelectedListItem null.
                            var listItemDisplayText = xTag.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeLastValue);

                            contentControlC.SelectedListItem = contentControlC.ListItems.FirstOrDefault(x =>
                                x.DisplayText.Equals(listItemDisplayText));
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameDropDownList:
                        {
                            result = ContentControlType.DropDownList;
                            foreach (var xEle in xTag.Elements_withoutNS(XName.Get(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementListItem, xmlns.w.NamespaceName)))
                            {
                                contentControlC.ListItems.Add(new ContentControlListItem(
                                    xEle.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeListItemDisplayText),
                                    xEle.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeListItemValue)));
                            }
                            // Same selection rule as the combo box: lastValue is compared with
                            // DisplayText, and the first equal item is taken or null when none
                            // matches.
                            var listItemDisplayText = xTag.GetAttr<string>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeLastValue);

                            contentControlC.SelectedListItem = contentControlC.ListItems.FirstOrDefault(x =>
                                x.DisplayText.Equals(listItemDisplayText));
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameCheckBox:
                        {
                            result = ContentControlType.CheckBox;
                            // Checkbox data comes from the w14 namespace. The two-argument
                            // GetValAttr reads the val of the named child, as with dateFormat
                            // above.
                            contentControlC.Checked = xTag.GetValAttr<bool>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementChecked, xmlns.w14);
                            var checkedSymbol = xTag.Element_withoutNS(
                                XName.Get(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementCheckedState, xmlns.w14.NamespaceName));
                            // When the checkedState child is absent, CheckedSymbol is not
                            // assigned, so any symbol already on the properties stays.
                            if (checkedSymbol != null)
                            {
                                // The glyph is the number returned by ST_HexNumber_R on the val
                                // attribute, cast to char. The font comes from a separate
                                // attribute on the same element.
                                contentControlC.CheckedSymbol = new CheckBoxSymbol
                                {
                                    Character = (char)checkedSymbol.GetValAttr<string>(xmlns.w14).ST_HexNumber_R(),
                                    FontName = checkedSymbol.GetAttr<string>(xmlns.w14, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeFont)
                                };
                            }
                            var uncheckedSymbol = xTag.Element_withoutNS(
                                XName.Get(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementUncheckedState, xmlns.w14.NamespaceName));
                            // An uncheckedState child that is missing likewise leaves
                            // UncheckedSymbol untouched.
                            if (uncheckedSymbol != null)
                            {
                                contentControlC.UncheckedSymbol = new CheckBoxSymbol
                                {
                                    Character = (char)uncheckedSymbol.GetValAttr<string>(xmlns.w14).ST_HexNumber_R(),
                                    FontName = uncheckedSymbol.GetAttr<string>(xmlns.w14, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeFont)
                                };
                            }
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameColor:
                        // A missing or unreadable colour becomes Color.Empty rather than null.
                        contentControlC.Color = xTag.GetValAttr<Color?>(xmlns.w) ?? Color.Empty;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameGallery:
                        {
                            // Gallery and category are read as strings with no validation, and
                            // Unique falls back to false when its child is absent.
                            result = ContentControlType.BuildingBlockGallery;
                            contentControlC.Gallery = xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeGalleryType, xmlns.w);
                            contentControlC.Category = xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeGalleryCategory, xmlns.w);
                            contentControlC.Unique = xTag.GetValAttr<bool?>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeGalleryUnique, xmlns.w) ?? false;
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameDocPartObj:
                        {
                            // docPartObj reads the same three children as docPartList and differs
                            // only in the returned type.
                            result = ContentControlType.DocPartObj;
                            contentControlC.Gallery = xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeGalleryType, xmlns.w);
                            contentControlC.Category = xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeGalleryCategory, xmlns.w);
                            contentControlC.Unique = xTag.GetValAttr<bool?>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeGalleryUnique, xmlns.w) ?? false;
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameEquation:
                        result = ContentControlType.Equation;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameGroup:
                        result = ContentControlType.Group;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameShowingPlcHdr:
                    {
                        // The placeholder text is filled only if three things hold: the docPart
                        // reference is non-empty, naj has a Glossary, and that glossary holds a
                        // part under this key. In any other case PlaceholderText keeps its prior
                        // value.
                        var docPart = xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementDocPart, xmlns.w);
                        if (!string.IsNullOrEmpty(docPart) && naj.Glossary != null)
                        {
                            if (naj.Glossary.GlossaryParts.TryGetValue(docPart, out var func))
                            {
                                // The glossary part's block content is flattened to plain text
                                // with an empty separator and all four flags false.
                                contentControlC.PlaceholderText = func.Blocks.Content.GetText(string.Empty, false, false, false, false);
                            }
                        }
                    }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameText:
                        // Selects RichText explicitly, which matches the starting value, so this
                        // only matters when an earlier child set a different type.
                        result = ContentControlType.RichText;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameRepeatingSection:
                        result = ContentControlType.RepeatingSection;
                        // Both w15 and w namespaces are passed to GetValAttr for these two
                        // repeating-section settings.
                        contentControlC.LockAddDeleteSection = xTag.GetValAttr<bool>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeDoNotAllowInsertDeleteSection, xmlns.w15, xmlns.w);
                        contentControlC.SectionTitle = xTag.GetValAttr<string>(XmlNameProperties.XmlNameStructuredDocumentTagContentControlElementSectionTitle, xmlns.w15, xmlns.w);
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameRepeatingSectionItem:
                        result = ContentControlType.RepeatingSectionItem;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameShowingPlcHdrText:
                        // Only the presence of this child matters, and the flag is set and never
                        // cleared here.
                        contentControlC.IsShowingPlaceholderText = true;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameTag:
                        contentControlC.Tag = xTag.GetValAttr<string>(xmlns.w);
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameTemporary:
                        // Presence alone marks the control for removal when edited, whatever the
                        // element holds.
                        contentControlC.RemoveWhenEdited = true;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameTextLocalName:
                        result = ContentControlType.PlainText;
                        // Multiline is taken from an attribute on this element itself, not from a
                        // child's val.
                        contentControlC.Multiline = xTag.GetAttr<bool>(xmlns.w, XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeMultiLine);
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameId:
                        // int.TryParse rejects non-numeric text and values outside the Int32
                        // range. For example, an id of 3000000000 fails to parse and leaves Id
                        // unchanged.
                        if (!int.TryParse(xTag.GetValAttr<string>(xmlns.w), out var id))
                        {
                            break;
                        }
                        contentControlC.Id = id;
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNameLock:
                        var lockValue = xTag.GetValAttr<string>(xmlns.w);
                        // Each recognised lock value only sets flags to true and never resets
                        // them. Any other value, including a missing one, leaves both LockDeleting
                        // and LockEditing as they were.
                        switch (lockValue)
                        {
                            case XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeLockValueSdtContentLocked:
                                contentControlC.LockDeleting = true;
                                contentControlC.LockEditing = true;
                                break;
                            case XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeLockValueContentLocked:
                                contentControlC.LockEditing = true;
                                break;
                            case XmlNameProperties.XmlNameStructuredDocumentTagContentControlAttributeLockValueSdtLocked:
                                contentControlC.LockDeleting = true;
                                break;
                        }
                        break;
                    case XmlNameProperties.XmlNameStructuredDocumentTagContentControlLocalNamePicture:
                        result = ContentControlType.Picture;
                        break;
                }
            }
            // The type chosen by the last type-bearing child, or RichText if none was found.
            return result;
        }
        /// <summary>
        /// The control is created as PlainText, and that type is kept only when sdtPr is missing.
        /// If sdtPr exists but has no type-bearing child, the inner overload returns RichText
        /// instead. Content is read before properties, so sdtPr parsing does not depend on the
        /// inlines already read.
        /// </summary>
        private InlineContentControl StructuredDocumentTag(XElement xe_SDT, Revision operationType)
        {
            var sdtC = new InlineContentControl(naj, ContentControlType.PlainText);
            var xSDTContent = xe_SDT.Element_withoutNS(XName.Get("sdtContent", xmlns.w.NamespaceName));
            if (xSDTContent != null)
            {
                // The sdtContent element is wrapped in a new ContentReader tied to this reader,
                // and its run-level children are added to the control's Inlines with the same
                // revision kind as the enclosing element.
                var docReaderC = new ContentReader(this, xSDTContent);
                ReadRunLevelElements(docReaderC, sdtC.Inlines, operationType);
            }
            var xSDTPr = xe_SDT.Element_withoutNS(XName.Get("sdtPr", xmlns.w.NamespaceName));
            if (xSDTPr != null)
            {
                // The inner overload writes title, lock, list items and the other settings
                // directly into sdtC.Properties, and only the type comes back as a return value.
                sdtC.ContentControlType = StructuredDocumentTag(xSDTPr, sdtC.Properties);
            }
            return sdtC;
        }
        /// <summary>
        /// Reads a single inline object from an element. Null is returned when every element in
        /// the subtree, xe itself included, has a local name among the listed run-level names.
        /// Namespaces are ignored in this check.
        /// </summary>
        private Inline ReadInline(XElement xe)
        {
            // Any returns true once it meets an element whose local name is outside the list. So
            // an r holding only rPr and t yields null, while an r that contains, say, a drawing
            // element goes on to be read.
            if (!xe.DescendantsAndSelf().Any(x =>
                !x.Name.LocalName.Equals("hyperlink")
                && !x.Name.LocalName.Equals("r")
                && !x.Name.LocalName.Equals("commentRangeEnd")
                && !x.Name.LocalName.Equals("commentRangeStart")
                && !x.Name.LocalName.Equals("rPr")
                && !x.Name.LocalName.Equals("t")
                && !x.Name.LocalName.Equals("tab")
                && !x.Name.LocalName.Equals("br")
                && !x.Name.LocalName.Equals("specVanish")
                && !x.Name.LocalName.Equals("vanish")
                && !x.Name.LocalName.Equals("cr")
            ))
            {
                return null;
            }

            // Only a direct child named inline is looked for. Deeper inline elements are left to
            // the shape path below.
            var xeInline = xe.Element_withoutNS(XName.Get("inline", xmlns.w.NamespaceName));
            if (xeInline != null)
            {
                return ReadInlineOjbect(xeInline);
            }

            // Without such a child, the element is read as shapes with a null second argument.
            // Only the first shape is returned, and null comes back when none is produced.
            return ReadShapeObject(xe, null).FirstOrDefault();
        }
    }
}
