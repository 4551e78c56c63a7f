/*
 * Writes the package parts that sit beside the main document body: extended and custom document
 * properties, numbered header and footer parts, footnotes and endnotes, custom XML items with
 * their property parts, and the font table with any embedded font files. Most methods follow the
 * same path. They create a part on qbt, add a relationship to it from the package, from qbu or
 * from a parent part, and parse a template string into an XDocument. They then fill the root
 * element and save the finished tree into the part's stream. Methods that emit body content set
 * qbv to the part being written and reset qbz to 0 before each call to qcq, which receives the
 * target element and the blocks to render.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.IO.Packaging;
using PrivovanSoft.Document.Fonts;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Math;
using System.Collections.Generic;
using SkiaSharp;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;


namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        /// <summary>
        /// Builds the extended-properties XML: one fixed product entry, then one child for each
        /// built-in property that has a non-empty value, in a fixed order (Manager, Company,
        /// HyperlinkBase, Pages, Words, Characters, CharactersWithSpaces, Lines, Paragraphs).
        /// </summary>
        void WriteExtendedProperties()
        {
            BuiltInDocumentPropertiesDictionary builtIn = this.qbw.Properties.BuiltIn;
            // The part is created on qbt and the relationship at 29 is also made on qbt, not on
            // qbu, so this part is linked from the package level rather than from the main part.
            PackagePart propertiesPart = this.qbt.CreatePart(
                new Uri(t.ani(-1437871767), UriKind.Relative),
                t.ani(-1437871052),
                CompressionOption.Normal);

            this.qbt.CreateRelationship(
                propertiesPart.Uri,
                TargetMode.Internal,
                t.ani(-1437870880));

            // The parsed template's first node is used as the root, and every property element
            // below is appended to it in order.
            XDocument document = XDocument.Parse(t.ani(-1437773996));
            XElement root = document.FirstNode as XElement;
            XNamespace extendedNamespace = t.ani(-1437943652);
            XElement property = new XElement(extendedNamespace + t.ani(-1437773919));
            LicensingV23.GetAssemblyNameAndVersion(
                out string productName, out string version, out string date);
            // The product element's value is the product name and version joined by a fixed t.ani
            // separator.
            property.Value = (productName + t.ani(-1438071785)) + version;
            root.Add(property);

            // Null or empty values are skipped, so an unset property produces no element at all
            // rather than an empty one; the same check guards each block below.
            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Manager]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773455));
                property.Value = builtIn[BuiltInDocumentProperty.Manager];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Company]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773457));
                property.Value = builtIn[BuiltInDocumentProperty.Company];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.HyperlinkBase]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773539));
                property.Value = builtIn[BuiltInDocumentProperty.HyperlinkBase];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Pages]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773567));
                property.Value = builtIn[BuiltInDocumentProperty.Pages];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Words]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773507));
                property.Value = builtIn[BuiltInDocumentProperty.Words];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Characters]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773531));
                property.Value = builtIn[BuiltInDocumentProperty.Characters];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.CharactersWithSpaces]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773369));
                property.Value = builtIn[BuiltInDocumentProperty.CharactersWithSpaces];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Lines]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773527));
                property.Value = builtIn[BuiltInDocumentProperty.Lines];
                root.Add(property);
            }

            if (!string.IsNullOrEmpty(builtIn[BuiltInDocumentProperty.Paragraphs]))
            {
                property = new XElement(extendedNamespace + t.ani(-1437773356));
                property.Value = builtIn[BuiltInDocumentProperty.Paragraphs];
                root.Add(property);
            }

            // The tree is saved only after all children have been added; FileMode.Create writes
            // the part's content from the start.
            using (Stream stream = propertiesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Builds the custom-properties XML with one entry per item in Properties.Custom whose
        /// value is an int, double, string, DateTime or bool; values of any other type are left
        /// out.
        /// </summary>
        void WriteCustomProperties()
        {
            PackagePart customPart = this.qbt.CreatePart(
                new Uri(t.ani(-1437871855), UriKind.Relative),
                t.ani(-1437869386),
                CompressionOption.Normal);

            this.qbt.CreateRelationship(
                customPart.Uri,
                TargetMode.Internal,
                t.ani(-1437869216));

            XDocument document = XDocument.Parse(t.ani(-1437774765));
            XElement root = document.FirstNode as XElement;
            XNamespace customNamespace = t.ani(-1437943482);
            // The counter starts at 1 and is pre-incremented at 169, so the first written property
            // gets id 2. Skipped entries consume no number. For example, with entries int, List
            // and string, the ids written are 2 and 3.
            int propId = 1;
            foreach (KeyValuePair<string, object> prop in this.qbw.Properties.Custom)
            {
                XElement element;

                if (prop.Value is int)
                {
                    element = xmlns.xe(t.ani(-1437869059), xmlns.vt);
                    element.Value = ((int)prop.Value).ToString();
                }
                else if (prop.Value is double)
                {
                    element = xmlns.xe(t.ani(-1437869068), xmlns.vt);
                    // Doubles are formatted with the provider held in qby instead of the current
                    // thread culture.
                    element.Value = ((double)prop.Value).ToString(this.qby);
                }
                else if (prop.Value is string)
                {
                    element = xmlns.xe(t.ani(-1437869984), xmlns.vt);
                    element.Value = (string)prop.Value;
                }
                else if (prop.Value is DateTime)
                {
                    element = xmlns.xe(t.ani(-1437869108), xmlns.vt);
                    DateTime date = (DateTime)prop.Value;
                    // Dates use a fixed t.ani pattern with invariant format info, so the text does
                    // not depend on the culture of the machine writing the file.
                    element.Value = date.ToString(t.ani(-1437774153), DateTimeFormatInfo.InvariantInfo);
                }
                else if (prop.Value is bool)
                {
                    element = xmlns.xe(t.ani(-1437869984), xmlns.vt);
                    bool boolValue = (bool)prop.Value;
                    // True and false each map to one of two fixed strings.
                    element.Value = boolValue ? t.ani(-1438093368) : t.ani(-1438093314);
                }
                else
                {
                    // Unsupported types leave the loop before any element is built, so root stays
                    // unchanged and propId is not advanced.
                    continue;
                }

                XElement property = new XElement(customNamespace + t.ani(-1437869169));
                property.Add(element);
                root.Add(property);
                // Every property gets the same fixed attribute pair, the running id and the
                // dictionary key as its name. These attributes are set after the element is
                // already attached to root.
                DocXProperty.SetAttr(property, t.ani(-1437869124), t.ani(-1437869144));
                DocXProperty.SetAttr(property, t.ani(-1437871676), ++propId);
                DocXProperty.SetAttr(property, t.ani(-1438022366), prop.Key);
            }

            using (Stream stream = customPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes one header part per entry in qcd. Part names are numbered from 1, so qcd[0] is
        /// written under a name built with "1", and the URI is resolved relative to qbu's URI. This
        /// method creates no relationships.
        /// </summary>
        void WriteHeaders()
        {
            for (int i = 0; i < this.qcd.Count; i++)
            {
                Uri partUri = new Uri(
                    t.ani(-1437750974) + (i + 1).ToString() + t.ani(-1438049314),
                    UriKind.Relative);

                PackagePart part = this.qbt.CreatePart(
                    PackUriHelper.ResolvePartUri(this.qbu.Uri, partUri),
                    t.ani(-1437774678),
                    CompressionOption.Maximum);

                XDocument document = XDocument.Parse(t.ani(-1437774566));
                XElement root = document.FirstNode as XElement;
                DocXProperty.SetAttr(root, xmlns.xml, t.ani(-1437749089), t.ani(-1437891796));
                // The counter and the current part are set before qcq runs, so every header starts
                // with qbz at 0 and qbv pointing at its own part.
                this.qbz = 0;
                this.qbv = part;
                var hf = this.qcd[i];
                qcq(root, hf.Blocks, true);

                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    document.Save(stream, System.Xml.Linq.SaveOptions.None);
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// Footers use the same scheme as headers, driven by qce and with their own name prefix,
        /// content type and template.
        /// </summary>
        void WriteFooters()
        {
            for (int i = 0; i < this.qce.Count; i++)
            {
                PackagePart part = this.qbt.CreatePart(
                    PackUriHelper.ResolvePartUri(this.qbu.Uri,
                        new Uri(
                        t.ani(-1437750952) + (i + 1).ToString() + t.ani(-1438049314),
                        UriKind.Relative)),
                    t.ani(-1437764848),
                    CompressionOption.Maximum);

                XDocument document = XDocument.Parse(t.ani(-1437764672));
                XElement root = document.FirstNode as XElement;
                DocXProperty.SetAttr(root, xmlns.xml, t.ani(-1437749089), t.ani(-1437891796));
                this.qbz = 0;
                this.qbv = part;
                var hf = this.qce[i];
                qcq(root, hf.Blocks, true);

                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    document.Save(stream, System.Xml.Linq.SaveOptions.None);
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// Writes the footnotes part. It holds a separator entry, then a continuation separator
        /// entry, then one entry per note in qcf, all rendered through qcq.
        /// </summary>
        void WriteFootnotes()
        {
            var footnotesUri = new Uri(t.ani(-1437765178), UriKind.Relative);
            PackagePart footnotesPart = this.qbt.CreatePart(
                PackUriHelper.ResolvePartUri(this.qbu.Uri, footnotesUri),
                t.ani(-1437765142),
                CompressionOption.Maximum);

            // The same relative URI is used both to resolve the part name against qbu and as the
            // relationship target from qbu.
            this.qbu.CreateRelationship(
                footnotesUri,
                TargetMode.Internal,
                t.ani(-1437745499));

            XDocument document = XDocument.Parse(t.ani(-1437764001));
            XElement root = document.FirstNode as XElement;
            DocXProperty.SetAttr(root, xmlns.xml, t.ani(-1437749089), t.ani(-1437891796));

            this.qbv = footnotesPart;

            var separator = xmlns.xe_w(t.ani(-1437745706));
            root.Add(separator);
            // The separator gets id -1 and the continuation separator gets id 0. Real notes are
            // numbered from 1 by position, so qcf[0] is written with id 1 and qcf[2] with id 3.
            DocXProperty.SetAttr(separator, xmlns.w, t.ani(-1437991887), t.ani(-1438008097));
            DocXProperty.SetAttr(separator, xmlns.w, t.ani(-1438019314), -1);

            qbz = 0;
            // The separator's content comes from Settings.FootnoteSeparator, and the continuation
            // separator's content comes from Settings.FootnoteContinuationSeparator at 271.
            this.qcq(separator, this.qbw.Settings.FootnoteSeparator, true);


            var continuationSeparator = xmlns.xe_w(t.ani(-1437745706));
            root.Add(continuationSeparator);
            DocXProperty.SetAttr(continuationSeparator, xmlns.w, t.ani(-1437991887), t.ani(-1437773008));
            DocXProperty.SetAttr(continuationSeparator, xmlns.w, t.ani(-1438019314), 0);

            qbz = 0;
            this.qcq(continuationSeparator, this.qbw.Settings.FootnoteContinuationSeparator, true);


            for (int i = 0; i < this.qcf.Count; i++)
            {
                var noteElement = xmlns.xe_w(t.ani(-1437745706));
                root.Add(noteElement);
                DocXProperty.SetAttr(noteElement, xmlns.w, t.ani(-1438019314), i + 1);

                qbz = 0;

                Note footnote = this.qcf[i];
                // Holds the inline temporarily added to the note's model, so that it can be taken
                // out again after rendering.
                Inline insertedMark = null;
                // Without a custom mark, a NoteMark special character is added at the front of the
                // first paragraph, but only when no NoteMark exists anywhere among the note's
                // descendants. A note with no paragraph gets nothing inserted.
                if (string.IsNullOrEmpty(footnote.CustomMark))
                {
                    if (!footnote.GetChildElements(true, ElementType.SpecialCharacter).Any(e => ((SpecialCharacter)e).SpecialCharacterType == SpecialCharacterType.NoteMark))
                    {
                        var p = footnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                        if (p != null)
                        {
                            var mark = new SpecialCharacter(qbw, SpecialCharacterType.NoteMark);
                            // The mark gets a clone of the note's character format, so later
                            // changes to one format do not reach the other.
                            mark.CharacterFormat = footnote.CharacterFormat.Clone();
                            p.Inlines.Insert(0, mark);
                            insertedMark = mark;
                        }
                    }
                }
                else
                {
                    var p = footnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                    // With a custom mark, a run holding the mark is inserted only when the first
                    // paragraph's text does not already begin with it. For example, mark "*" with
                    // text "*See" inserts nothing, while text "See" gets a "*" run in front.
                    if (p != null && !p.Content.ToString().StartsWith(footnote.CustomMark))
                    {
                        var run = new Run(qbw, footnote.CustomMark);
                        run.CharacterFormat = footnote.CharacterFormat.Clone();
                        p.Inlines.Insert(0, run);
                        insertedMark = run;
                    }
                }

                this.qcq(noteElement, footnote.Blocks, true);

                // Removing the inserted inline after qcq has rendered the note restores the note's
                // inline list, so writing the file leaves the document model as it was.
                if (insertedMark != null)
                    insertedMark.ParentCollection.Remove(insertedMark);
            }

            using (Stream stream = footnotesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Mirrors WriteFootnotes for endnotes. It uses qcg, the endnote separator settings, and
        /// its own part name, template and element name.
        /// </summary>
        void WriteEndnotes()
        {
            var endnotesUri = new Uri(t.ani(-1437764532), UriKind.Relative);
            PackagePart endnotesPart = this.qbt.CreatePart(
                PackUriHelper.ResolvePartUri(this.qbu.Uri, endnotesUri),
                t.ani(-1437764495),
                CompressionOption.Maximum);

            this.qbu.CreateRelationship(
                endnotesUri,
                TargetMode.Internal,
                t.ani(-1437745215));

            XDocument document = XDocument.Parse(t.ani(-1437764573));
            XElement root = document.FirstNode as XElement;
            DocXProperty.SetAttr(root, xmlns.xml, t.ani(-1437749089), t.ani(-1437891796));
            this.qbv = endnotesPart;

            var separator = xmlns.xe_w(t.ani(-1437745704));
            root.Add(separator);
            DocXProperty.SetAttr(separator, xmlns.w, t.ani(-1437991887), t.ani(-1438008097));
            // Separator ids -1 and 0 are reserved here as well, and endnotes are numbered from 1
            // by their position in qcg.
            DocXProperty.SetAttr(separator, xmlns.w, t.ani(-1438019314), -1);

            qbz = 0;
            this.qcq(separator, this.qbw.Settings.EndnoteSeparator, true);

            var continuationSeparator = xmlns.xe_w(t.ani(-1437745704));
            root.Add(continuationSeparator);
            DocXProperty.SetAttr(continuationSeparator, xmlns.w, t.ani(-1437991887), t.ani(-1437773008));
            DocXProperty.SetAttr(continuationSeparator, xmlns.w, t.ani(-1438019314), 0);

            qbz = 0;
            this.qcq(continuationSeparator, this.qbw.Settings.EndnoteContinuationSeparator, true);


            for (int i = 0; i < this.qcg.Count; i++)
            {
                var noteElement = xmlns.xe_w(t.ani(-1437745704));
                root.Add(noteElement);
                DocXProperty.SetAttr(noteElement, xmlns.w, t.ani(-1438019314), i + 1);

                qbz = 0;

                Note endnote = this.qcg[i];
                Inline insertedMark = null;
                if (string.IsNullOrEmpty(endnote.CustomMark))
                {
                    // The same rule as for footnotes applies: a NoteMark is inserted only when
                    // neither a custom mark nor an existing NoteMark is present and a first
                    // paragraph exists.
                    if (!endnote.GetChildElements(true, ElementType.SpecialCharacter).Any(e => ((SpecialCharacter)e).SpecialCharacterType == SpecialCharacterType.NoteMark))
                    {
                        var p = endnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                        if (p != null)
                        {
                            var mark = new SpecialCharacter(qbw, SpecialCharacterType.NoteMark);
                            mark.CharacterFormat = endnote.CharacterFormat.Clone();
                            p.Inlines.Insert(0, mark);
                            insertedMark = mark;
                        }
                    }
                }
                else
                {
                    var p = endnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
                    if (p != null && !p.Content.ToString().StartsWith(endnote.CustomMark))
                    {
                        var run = new Run(qbw, endnote.CustomMark);
                        run.CharacterFormat = endnote.CharacterFormat.Clone();
                        p.Inlines.Insert(0, run);
                        insertedMark = run;
                    }
                }

                this.qcq(noteElement, endnote.Blocks, true);

                // Taken out after rendering so that the endnote's paragraph is left without the
                // temporary mark or run.
                if (insertedMark != null)
                    insertedMark.ParentCollection.Remove(insertedMark);
            }

            using (Stream stream = endnotesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes each custom XML item as its own part related from qbu. Each item also gets a
        /// properties part, related from the item part, that lists its id and schema references.
        /// </summary>
        void WriteCustomXmlParts()
        {
            // Numbering continues from the count of parts already in the package. If 12 parts
            // exist, the first item and its properties part use 13, and the second uses 14.
            int partIndex = this.qbt.GetParts().Count();

            for (int index = 0; index < this.qbw.CustomXmlParts.Count; index++)
            {
                var part = this.qbw.CustomXmlParts[index];

                PackagePart itemPart = this.qbt.CreatePart(
                    new Uri(t.ani(-1437762850) + (partIndex + index + 1).ToString() + t.ani(-1438049314), UriKind.Relative),
                    t.ani(-1437866865),
                    CompressionOption.Normal);

                this.qbu.CreateRelationship(
                    itemPart.Uri,
                    TargetMode.Internal,
                    t.ani(-1437746069));

                // For an item with zero-length Data, the part and its relationship are still
                // created, but nothing is written to its stream.
                if (part.Data.Length > 0)
                {
                    using (var stream = itemPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                    {
                        stream.Write(part.Data, 0, part.Data.Length);
                        stream.Flush();
                    }
                }

                Uri propertiesUri = new Uri(
                    t.ani(-1437762876) + (partIndex + index + 1).ToString() + t.ani(-1438049314),
                    UriKind.Relative);

                // The properties part name is resolved relative to the item part's URI, and the
                // relationship at 443 uses the same relative URI from the item part.
                PackagePart propertiesPart = this.qbt.CreatePart(
                    PackUriHelper.ResolvePartUri(itemPart.Uri, propertiesUri),
                    t.ani(-1437762828),
                    CompressionOption.Normal);

                itemPart.CreateRelationship(
                    propertiesUri,
                    TargetMode.Internal,
                    t.ani(-1437745953));

                using (Stream stream = propertiesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    // The item's Id is placed between two template halves; a null Id becomes an
                    // empty string.
                    XDocument propertiesDocument = XDocument.Parse(t.ani(-1437762912) + (part.Id ?? string.Empty) + t.ani(-1437762806));
                    XElement schemaRefs = propertiesDocument.Root.FirstNode as XElement;

                    // One schema-reference child per entry in Schemas is added under the root's
                    // first element, in list order.
                    foreach (string schema in part.Schemas)
                        DocXProperty.AddProperty(schemaRefs, xmlns.ds, t.ani(-1437771049), t.ani(-1437928287), schema);

                    propertiesDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// Builds the font table. It groups fonts into families with four style slots, writes one
        /// font element per family with descriptive values taken from one representative face, and
        /// stores each non-system face as a separate font part linked from the table.
        /// </summary>
        void WriteFontTable()
        {
            var fontTableUri = new Uri(t.ani(-1437762669), UriKind.Relative);
            PackagePart fontTablePart = this.qbt.CreatePart(
                PackUriHelper.ResolvePartUri(this.qbu.Uri, fontTableUri),
                t.ani(-1437762681),
                CompressionOption.Maximum);

            this.qbu.CreateRelationship(
                fontTableUri,
                TargetMode.Internal,
                t.ani(-1437746198));

            XDocument fontTableDocument = XDocument.Parse(t.ani(-1437763480));
            XElement fontsElement = fontTableDocument.FirstNode as XElement;
            this.qbv = fontTablePart;

            // Each family maps to four slots, as the assignments below show: 0 regular, 1 italic,
            // 2 bold and 3 bold italic.
            Dictionary<string, TrueTypeFont[]> families = new Dictionary<string, TrueTypeFont[]>();

            // Embedded families are gathered only when qbx.PreserveEmbeddedFonts is set. Each
            // descriptor overwrites all four slots, so a later descriptor with the same Name
            // replaces the earlier one's faces, even with null.
            if (this.qbx.PreserveEmbeddedFonts)
            {
                foreach (var fontFamilyDescriptor in this.qbw.EmbeddedFonts)
                {
                    TrueTypeFont[] slots;
                    if (!families.TryGetValue(fontFamilyDescriptor.Name, out slots))
                    {
                        slots = new TrueTypeFont[4];
                        families.Add(fontFamilyDescriptor.Name, slots);
                    }

                    slots[0] = fontFamilyDescriptor.Regular;
                    slots[2] = fontFamilyDescriptor.Bold;
                    slots[1] = fontFamilyDescriptor.Italic;
                    slots[3] = fontFamilyDescriptor.BoldItalic;
                }
            }

            // Each name in qcp is looked up with FindOrDefault, and only system fonts are grouped
            // here. Their key is the lowercased full family name, while embedded families above
            // are keyed by Name exactly as given.
            foreach (string fontName in this.qcp)
            {
                TrueTypeFont font = DocumentCore.InstalledFonts.FindOrDefault(fontName);
                if (font.IsSystem)
                {
                    if (!families.TryGetValue(font.FullFontFamily.ToLowerInvariant(), out TrueTypeFont[] familyFonts))
                    {
                        familyFonts = new TrueTypeFont[4];
                        families.Add(font.FullFontFamily.ToLowerInvariant(), familyFonts);
                    }

                    // A slot is filled only while empty, so the first face found for each style is
                    // kept. If two bold faces of one family are listed, the first one takes slot
                    // 2.
                    if (familyFonts[0] == null && !font.IsBold && !font.IsItalic)
                        familyFonts[0] = font;

                    if (familyFonts[2] == null && font.IsBold && !font.IsItalic)
                        familyFonts[2] = font;

                    if (familyFonts[1] == null && !font.IsBold && font.IsItalic)
                        familyFonts[1] = font;

                    if (familyFonts[3] == null && font.IsBold && font.IsItalic)
                        familyFonts[3] = font;
                }
            }

            // Counts embedded font parts across the whole table, not per family, so part names
            // stay distinct. For example, family A's regular and bold faces get 1 and 2, and
            // family B's regular face gets 3.
            int index = 0;

            foreach (var fontFamilyDescriptor in families)
            {
                // The first non-null slot, checked in the order regular, italic, bold, bold
                // italic, supplies the family name, panose, flags and signature for the whole
                // family.
                var gdFont = fontFamilyDescriptor.Value.First(f => f != null);

                var fontElement = xmlns.xe_w(t.ani(-1437931326));
                fontsElement.Add(fontElement);
                DocXProperty.SetAttr(fontElement, xmlns.w, t.ani(-1438022366), gdFont.FullFontFamily);
                // Each panose byte becomes two uppercase hex digits, joined with no separator;
                // bytes 2, 11, 6, 4 give "020B0604".
                DocXProperty.AddValProperty(fontElement, xmlns.w, t.ani(-1437763144), string.Join(string.Empty, gdFont.GetPanose().Select(v => v.ToString("X2", CultureInfo.InvariantCulture))));
                // The symbolic flag chooses between two fixed values, and the fixed-pitch flag at
                // 537 does the same. The two values between these lines are constants written for
                // every family.
                DocXProperty.AddValProperty(fontElement, xmlns.w, t.ani(-1437891737), gdFont.IsSymbolic ? t.ani(-1437763146) : t.ani(-1437796808));
                DocXProperty.AddValProperty(fontElement, xmlns.w, t.ani(-1437891715), t.ani(-1438012777));
                DocXProperty.AddValProperty(fontElement, xmlns.w, t.ani(-1437763167), t.ani(-1438080207));
                DocXProperty.AddValProperty(fontElement, xmlns.w, t.ani(-1437761965), gdFont.IsFixedPitch ? t.ani(-1437988586) : t.ani(-1437761969));

                var signature = xmlns.xe_w(t.ani(-1437761924));
                fontElement.Add(signature);

                var gdUnicodeRange = gdFont.UnicodeRanges;
                var gdCodePageRange = gdFont.CodePageRanges;

                // If all bits in unicodeRange are set to zero, the font is assumed to support only Latin-1 code points (Windows code page 1252).
                if (gdUnicodeRange.All(v => v == 0))
                {
                    // In the all-zero case, the same fixed t.ani value is written to all four
                    // Unicode attributes instead of formatting the zeros.
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437761930), t.ani(-1437761949));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762032), t.ani(-1437761949));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762035), t.ani(-1437761949));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762042), t.ani(-1437761949));
                }
                else
                {
                    // Otherwise the first four UnicodeRanges entries are each formatted with a
                    // t.ani format string into their own attribute; indexes 0 to 3 are read, so
                    // the array needs at least four entries.
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437761930), gdUnicodeRange[0].ToString(t.ani(-1437761997)));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762032), gdUnicodeRange[1].ToString(t.ani(-1437761997)));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762035), gdUnicodeRange[2].ToString(t.ani(-1437761997)));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762042), gdUnicodeRange[3].ToString(t.ani(-1437761997)));
                }
                // If all bits in codePageRange are set to zero, the font is assumed to support only Latin-1 code points (Windows code page 1252). 
                if (gdCodePageRange.All(v => v == 0))
                {
                    // The code-page attributes follow the same rule, using two entries instead of
                    // four.
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762006), t.ani(-1437761949));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762009), t.ani(-1437761949));
                }
                else
                {
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762006), gdCodePageRange[0].ToString(t.ani(-1437761997)));
                    DocXProperty.SetAttr(signature, xmlns.w, t.ani(-1437762009), gdCodePageRange[1].ToString(t.ani(-1437761997)));
                }

                // Write font substitutes
                var fontSubstitutes = FontSettings.GetFontSubstitutes(gdFont.FullFontFamily);
                // An alternate-name element is written only when substitutes exist, with all of
                // them joined by a fixed t.ani separator into its value.
                if (fontSubstitutes.Length > 0)
                {
                    var altName = xmlns.xe_w(t.ani(-1437772364));
                    fontElement.Add(altName);
                    DocXProperty.SetValAttr(altName, xmlns.w, string.Join(t.ani(-1438083653), fontSubstitutes));
                }

                // Write embedded fonts
                string[] fontSlots = new[] { t.ani(-1437772382), t.ani(-1437771177), t.ani(-1437771143), t.ani(-1437771159) };

                // Empty slots and system fonts yield no embed element and no part, so only faces
                // from embedded descriptors are written out.
                for (int fontSlot = 0; fontSlot < 4; fontSlot++)
                {
                    var font = fontFamilyDescriptor.Value[fontSlot];

                    if (font != null && !font.IsSystem)
                    {
                        index++;

                        Uri fontUri = new Uri(t.ani(-1437761840) + index + t.ani(-1437761799), UriKind.Relative);
                        // The font part name is resolved relative to the font table's URI and
                        // linked from the font table part. The relationship's Id is written into
                        // the embed element's r-namespaced attribute at 606.
                        PackagePart fontPart = this.qbt.CreatePart(
                            PackUriHelper.ResolvePartUri(fontTablePart.Uri, fontUri),
                            t.ani(-1437761804),
                            CompressionOption.Maximum);

                        PackageRelationship relationship = fontTablePart.CreateRelationship(
                            fontPart.Uri,
                            TargetMode.Internal,
                            t.ani(-1437761879));

                        var embedElement = xmlns.xe_w(fontSlots[fontSlot]);
                        fontElement.Add(embedElement);

                        DocXProperty.SetAttr(embedElement, xmlns.r, t.ani(-1438019314), relationship.Id);
                        // A fresh GUID per embedded face serves two purposes. Its uppercase
                        // hyphenated form goes into the attribute, and its plain hex form is
                        // turned into the key below, so both must come from this same value.
                        var guid = Guid.NewGuid();
                        DocXProperty.SetAttr(embedElement, xmlns.w, t.ani(-1437771233), t.ani(-1438020745) + guid.ToString("D").ToUpper() + t.ani(-1438096677));

                        byte[] fontBytes = font.GetFontStream();
                        byte[] key = new byte[16];

                        // update the GUID to Obfuscation Key (https://www.microsoft.com/en-us/download/details.aspx?id=10427 - Part 2.1.4.4. Ensuring Font Part is Unique)
                        string obfuscationKey = guid.ToString("N");
                        // The "N" format gives 32 hex digits with no hyphens. Each pair is parsed
                        // in base 16 into one of the 16 key bytes, so the pair "3f" becomes 63.
                        for (int i = 0; i < key.Length; i++)
                        {
                            key[i] = Convert.ToByte(obfuscationKey.Substring(i * 2, 2), 16);
                        }

                        // Only the first 32 bytes are changed. Byte i is XORed with key[15 - i %
                        // 16], so the key is read in reverse twice: i=0 uses key[15], i=15 uses
                        // key[0] and i=16 uses key[15] again. The font data must hold at least 32
                        // bytes.
                        for (int i = 0; i < 32; i++)
                        {
                            int index2 = key.Length - (i % key.Length) - 1;
                            fontBytes[i] = (byte)((int)fontBytes[i] ^ (int)key[index2]);
                        }


                        // The whole array is written, including the 32 changed bytes at the front
                        // and the unchanged rest.
                        using (Stream stream = fontPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                        {
                            stream.Write(fontBytes, 0, fontBytes.Length);
                            stream.Flush();
                        }
                    }
                }
            }

            // The font table XML is saved last, after every font element, embed element and font
            // part has been created.
            using (Stream stream = fontTablePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                fontTableDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }
    }
}
