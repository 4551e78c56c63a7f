/*
 * Converts a content-control element from a .docx body into the document model. The first pxc
 * overload scans a properties element and fills a ContentControlProperties object, returning the
 * control type it finds. The second pxc overload builds an InlineContentControl: it reads the
 * content child into the control's inlines, then applies the properties child through the first
 * overload. ybj turns an element into a single Inline, or returns null when a marker descendant
 * without a given attribute is present.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using PrivovanSoft.Document.CustomMarkups;
using Color = System.Drawing.Color;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Contains method which allows to load a .docx file.
    /// </summary>
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Walks the direct children once, matching each child's local name against a fixed set of
        /// names; each branch fills only its own properties. Type-setting branches overwrite
        /// `type`, so if several such children occur, the last one in document order decides the
        /// result. Children that match no branch are ignored.
        /// </summary>
        private ContentControlType pxc(XElement element, ContentControlProperties properties)
        {
            string name;
            // When no child sets a type, for example a properties element holding only a tag and a
            // title, the result is RichText.
            var type = ContentControlType.RichText;
            foreach (var child in element.Elements())
            {
                name = child.Name.LocalName;
                if (name == t.ani(-1437891929))
                {
                    pxc(child, properties.CharacterFormat);
                }
                else if (name == t.ani(-1437749480))
                {
                    properties.XmlMapping = XmlMapping.Parse(pvs, DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437750069)), DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437750018)), DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437750038)));
                }
                else if (name == t.ani(-1437749458))
                {
                    properties.Title = DocXProperty.GetValAttr<string>(child, xmlns.w);
                }
                else if (name == t.ani(-1437749290))
                {
                    // A null result from GetValAttr falls back to BoundingBox.
                    properties.DisplayMode = DocXProperty.GetValAttr<ContentControlDisplayMode?>(child, xmlns.w15) ?? ContentControlDisplayMode.BoundingBox;
                }
                else if (name == t.ani(-1437749272))
                {
                    type = ContentControlType.Bibliography;
                }
                else if (name == t.ani(-1438021387))
                {
                    type = ContentControlType.Date;
                    properties.DateDisplayFormat = DocXProperty.GetValAttr<string>(child, t.ani(-1437750116), xmlns.w);
                    // GetCultureInfo throws for a null or unknown culture name; the empty catch
                    // swallows that, leaving DateLocale as it was while the other date settings
                    // are still read.
                    try
                    {
                        properties.DateLocale = System.Globalization.CultureInfo.GetCultureInfo(DocXProperty.GetValAttr<string>(child, t.ani(-1437750129), xmlns.w));
                    }
                    catch
                    {
                    }
                    // A missing or null storage format defaults to Text, and a missing calendar
                    // defaults to Gregorian on the next lines.
                    var storageFormat = DocXProperty.GetValAttr<DateStorageFormat?>(child, t.ani(-1437750087), xmlns.w) ?? DateStorageFormat.Text;
                    properties.DateStorageFormat = storageFormat;
                    properties.DateCalendarType = DocXProperty.GetValAttr<CalendarType?>(child, t.ani(-1437750111), xmlns.w) ?? CalendarType.Gregorian;
                    var fullDate = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437749922));
                    DateTime dt;
                    // DateTime.TryParse uses the current culture; if the attribute is absent or
                    // cannot be parsed, Date keeps its previous value.
                    if (DateTime.TryParse(fullDate, out dt))
                        properties.Date = dt;
                }
                else if (name == t.ani(-1437749317))
                {
                    type = ContentControlType.Citation;
                }
                else if (name == t.ani(-1437749336))
                {
                    type = ContentControlType.ComboBox;
                    // Each list-item child adds one ContentControlListItem built from two of its
                    // attributes, keeping document order.
                    foreach (var item in child.Elements_withoutNS(XName.Get(t.ani(-1437749937), xmlns.w.NamespaceName)))
                    {
                        properties.ListItems.Add(new ContentControlListItem(DocXProperty.GetAttr<string>(item, xmlns.w, t.ani(-1437749892)), DocXProperty.GetAttr<string>(item, xmlns.w, t.ani(-1437963711))));
                    }
                    var lastValue = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437749906));
                    // FirstOrDefault picks the first item whose Value equals the stored last
                    // value, so with duplicate values the earliest item wins; with no match the
                    // selection is null.
                    properties.SelectedListItem = properties.ListItems.FirstOrDefault(m => m.Value == lastValue);
                }
                else if (name == t.ani(-1437749347))
                {
                    // Same list and selection handling as the ComboBox branch; only the resulting
                    // type differs.
                    type = ContentControlType.DropDownList;
                    foreach (var item in child.Elements_withoutNS(XName.Get(t.ani(-1437749937), xmlns.w.NamespaceName)))
                    {
                        properties.ListItems.Add(new ContentControlListItem(DocXProperty.GetAttr<string>(item, xmlns.w, t.ani(-1437749892)), DocXProperty.GetAttr<string>(item, xmlns.w, t.ani(-1437963711))));
                    }
                    var lastValue = DocXProperty.GetAttr<string>(child, xmlns.w, t.ani(-1437749906));
                    properties.SelectedListItem = properties.ListItems.FirstOrDefault(m => m.Value == lastValue);
                }
                else if (name == t.ani(-1437750183))
                {
                    type = ContentControlType.CheckBox;
                    // The checked flag and both symbol elements are read in the w14 namespace
                    // rather than w.
                    properties.Checked = DocXProperty.GetValAttr<bool>(child, t.ani(-1437749747), xmlns.w14);
                    var checkedState = child.Element_withoutNS(XName.Get(t.ani(-1437749986), xmlns.w14.NamespaceName));
                    // Each symbol is replaced only when its element exists; if it is missing, the
                    // current CheckedSymbol or UncheckedSymbol stays in place.
                    if (checkedState != null)
                        properties.CheckedSymbol = new CheckBoxSymbol()
                        {
                            Character = (char)DocXProperty.ST_HexNumber_R(DocXProperty.GetValAttr<string>(checkedState, xmlns.w14)),
                            FontName = DocXProperty.GetAttr<string>(checkedState, xmlns.w14, t.ani(-1437931326))
                        };
                    var uncheckedState = child.Element_withoutNS(XName.Get(t.ani(-1437750013), xmlns.w14.NamespaceName));
                    if (uncheckedState != null)
                        properties.UncheckedSymbol = new CheckBoxSymbol()
                        {
                            Character = (char)DocXProperty.ST_HexNumber_R(DocXProperty.GetValAttr<string>(uncheckedState, xmlns.w14)),
                            FontName = DocXProperty.GetAttr<string>(uncheckedState, xmlns.w14, t.ani(-1437931326))
                        };
                }
                else if (name == t.ani(-1437991478))
                {
                    // A missing colour becomes Color.Empty rather than null.
                    properties.Color = DocXProperty.GetValAttr<Color?>(child, xmlns.w) ?? Color.Empty;
                }
                else if (name == t.ani(-1437749494))
                {
                    type = ContentControlType.BuildingBlockGallery;
                    properties.Gallery = DocXProperty.GetValAttr<string>(child, t.ani(-1437749962), xmlns.w);
                    properties.Category = DocXProperty.GetValAttr<string>(child, t.ani(-1437749795), xmlns.w);
                    // Gallery, category and the unique flag are read the same way in this branch
                    // and the DocPartObj branch; Unique defaults to false when absent.
                    properties.Unique = DocXProperty.GetValAttr<bool?>(child, t.ani(-1437749821), xmlns.w) ?? false;
                }
                else if (name == t.ani(-1437749255))
                {
                    type = ContentControlType.DocPartObj;
                    properties.Gallery = DocXProperty.GetValAttr<string>(child, t.ani(-1437749962), xmlns.w);
                    properties.Category = DocXProperty.GetValAttr<string>(child, t.ani(-1437749795), xmlns.w);
                    properties.Unique = DocXProperty.GetValAttr<bool?>(child, t.ani(-1437749821), xmlns.w) ?? false;
                }
                else if (name == t.ani(-1437750186))
                {
                    type = ContentControlType.Equation;
                }
                else if (name == t.ani(-1437745779))
                {
                    type = ContentControlType.Group;
                }
                else if (name == t.ani(-1437749444))
                {
                    var docPartName = DocXProperty.GetValAttr<string>(child, t.ani(-1437749769), xmlns.w);
                    GlossaryDocumentPart gdp;
                    // Placeholder text is set only when the part name is non-empty, pvs has a
                    // glossary and that glossary contains the name; otherwise PlaceholderText is
                    // left unchanged.
                    if (!string.IsNullOrEmpty(docPartName) && pvs.Glossary != null && pvs.Glossary.GlossaryParts.TryGetValue(docPartName, out gdp))
                        properties.PlaceholderText = gdp.Blocks.Content.GetText(string.Empty, false, false, false, false);
                }
                else if (name == t.ani(-1437750201))
                {
                    type = ContentControlType.RichText;
                }
                else if (name == t.ani(-1437750171))
                {
                    type = ContentControlType.RepeatingSection;
                    // Both settings are looked up with the w15 namespace first and w as a second
                    // namespace argument.
                    properties.LockAddDeleteSection = DocXProperty.GetValAttr<bool>(child, t.ani(-1437749787), xmlns.w15, xmlns.w);
                    properties.SectionTitle = DocXProperty.GetValAttr<string>(child, t.ani(-1437749831), xmlns.w15, xmlns.w);
                }
                else if (name == t.ani(-1437750262))
                {
                    type = ContentControlType.RepeatingSectionItem;
                }
                else if (name == t.ani(-1437750217))
                {
                    // Only the element's presence counts here and for RemoveWhenEdited below; its
                    // attributes are not read.
                    properties.IsShowingPlaceholderText = true;
                }
                else if (name == t.ani(-1437749394))
                {
                    properties.Tag = DocXProperty.GetValAttr<string>(child, xmlns.w);
                }
                else if (name == t.ani(-1437750053))
                {
                    properties.RemoveWhenEdited = true;
                }
                else if (name == t.ani(-1438077700))
                {
                    type = ContentControlType.PlainText;
                    properties.Multiline = DocXProperty.GetAttr<bool>(child, xmlns.w, t.ani(-1437749846));
                }
                else if (name == t.ani(-1438019314))
                {
                    int id;
                    // Id changes only when the value parses as an int; a non-numeric or
                    // out-of-range value keeps the previous Id.
                    if (int.TryParse(DocXProperty.GetValAttr<string>(child, xmlns.w), out id))
                        properties.Id = id;
                }
                else if (name == t.ani(-1437749362))
                {
                    // Three recognised lock values map to deleting only, deleting and editing, and
                    // editing only; any other value sets no lock flag and clears none.
                    var lockValue = DocXProperty.GetValAttr<string>(child, xmlns.w);
                    if (lockValue == t.ani(-1437773222))
                    {
                        properties.LockDeleting = true;
                    }
                    else if (lockValue == t.ani(-1437773238))
                    {
                        properties.LockDeleting = true;
                        properties.LockEditing = true;
                    }
                    else if (lockValue == t.ani(-1437773197))
                    {
                        properties.LockEditing = true;
                    }
                }
                else if (name == t.ani(-1438019448))
                {
                    type = ContentControlType.Picture;
                }
            }
            return type;
        }

        /// <summary>
        /// The content child is read before the properties child, so the inlines exist before the
        /// type is known. If there is no properties element, the control keeps PlainText. If there
        /// is one that sets no type, the first overload returns RichText and that replaces
        /// PlainText.
        /// </summary>
        private InlineContentControl pxc(XElement element, Revision revision)
        {
            var control = new InlineContentControl(pvs, ContentControlType.PlainText);
            var content = element.Element_withoutNS(XName.Get(t.ani(-1437752806), xmlns.w.NamespaceName));
            if (content != null)
            {
                // A new wx reader wraps the content element, and the pxc overload that fills
                // control.Inlines uses it, passing the caller's revision through.
                var contentReader = new wx(this, content);
                pxc(contentReader, control.Inlines, revision);
            }
            var controlProperties = element.Element_withoutNS(XName.Get(t.ani(-1437752722), xmlns.w.NamespaceName));
            if (controlProperties != null)
                control.ContentControlType = pxc(controlProperties, control.Properties);
            return control;
        }

        /// <summary>
        /// Returns null, the result of pxd for a matching child, or the first inline produced by
        /// ycc, checked in that order.
        /// </summary>
        private Inline ybj(XElement element)
        {
            // Any stops at the first element, the given one included, that has the given local
            // name and namespace and lacks the named attribute; any such element makes the whole
            // result null.
            if (element.DescendantsAndSelf().Any(m =>
                    m.Name.LocalName == t.ani(-1435091574) &&
                    m.Name.NamespaceName == t.ani(-1436240616) &&
                    m.Attribute(m.PrimitiveName(t.ani(-1436240731), t.ani(-1436240600))) == null))
                return null;
            // When the named child exists, pxd alone builds the result and ycc is not called.
            var child = element.Element_withoutNS(XName.Get(t.ani(-1438019350), xmlns.w.NamespaceName));
            if (child != null)
                return pxd(child);
            // FirstOrDefault keeps only the first inline ycc yields and returns null when it
            // yields none.
            return ycc(element, null).FirstOrDefault();
        }
    }
}
