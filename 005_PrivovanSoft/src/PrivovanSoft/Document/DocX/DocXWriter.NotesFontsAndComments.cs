/*
 * Writes the footnote, endnote, font table, comment, custom XML and glossary parts of a DOCX
 * package, and runs the whole part sequence in Save. Most Save* methods create a package part
 * under the main document part, add a relationship to it, parse a template XML constant, fill it
 * from the document model and stream it into the part. The shared fields currentXmlPart and
 * markupId are set before content is written through WriteBlocks, so each part and each note
 * starts from a known state. SaveComments builds the paragraph-id map that its two
 * extended-comment methods need, so those run only after it. Save fixes the order, with custom XML
 * parts first and the glossary last, written by a separate writer into the same package.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Drawing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.ComponentModel;
using System.Security.Cryptography;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Represent the Docx file saving.
    /// </summary>
    internal partial class DocXWriter : IDocumentWriter
    {
        /// <summary>
        /// Creates the footnotes part, writes the two separator entries and then one entry per
        /// footnote, and saves the XML; the footnote model is left as it was found.
        /// </summary>
        void SaveFootnotes()
        {
            Uri partUri = new Uri(Constants.FootnotesUri, UriKind.Relative);
            // The part name is resolved against the main document part's URI, while the
            // relationship keeps the relative URI, so both point at the same part.
            PackagePart part = package.CreatePart(
                PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, partUri), Constants.FootnotesType, CompressionOption.Normal);
            mainDocumentPart.CreateRelationship(partUri, TargetMode.Internal, Constants.FootnotesRel);

            XDocument xml = XDocument.Parse(Constants.FootnotesDocument);
            XElement root = xml.FirstNode as XElement;
            root.SetAttr(xmlns.xml, "space", Constants.XmlSpacePreserve);

            // Set before any WriteBlocks call so the shared field names the part now being filled.
            currentXmlPart = part;

            // Add the initial footnotes: separator, continuationSeparator.
            XElement item = xmlns.xe_w(Constants.Footnote);
            root.Add(item);
            item.SetAttr(xmlns.w, Constants.Type, Constants.Separator);
            // The separator takes id -1 and the continuation separator id 0, so real footnotes can
            // start at 1 without a clash.
            item.SetAttr(xmlns.w, Constants.Id, -1);
            // markupId goes back to 0 before every WriteBlocks call, so each separator and note
            // begins from the same starting value.
            markupId = 0;
            WriteBlocks(item, document.Settings.FootnoteSeparator, true);
            item = xmlns.xe_w(Constants.Footnote);
            root.Add(item);
            item.SetAttr(xmlns.w, Constants.Type, Constants.ContinuationSeparator);
            item.SetAttr(xmlns.w, Constants.Id, 0);
            markupId = 0;
            WriteBlocks(item, document.Settings.FootnoteContinuationSeparator, true);

            for (int i = 0; i < footnotes.Count; i++)
            {
                XElement xe = xmlns.xe_w(Constants.Footnote);
                root.Add(xe);
                // Ids are the list index plus one: footnotes[0] gets 1, footnotes[1] gets 2, after
                // the reserved -1 and 0.
                xe.SetAttr(xmlns.w, Constants.Id, i + 1);
                markupId = 0;

                var footnote = footnotes[i];
                // sefp holds a mark inserted only for this write, so it can be removed again once
                // the XML is produced.
                Inline sefp = null;
                if (string.IsNullOrEmpty(footnote.CustomMark))
                {
                    // With no custom mark, a NoteMark special character is added only when the
                    // note has none anywhere in its children and has at least one paragraph; a
                    // note with no paragraph gets no mark.
                    if (!footnote.GetChildElements(true, ElementType.SpecialCharacter).Any(el => ((SpecialCharacter)el).CharacterType == SpecialCharacterType.NoteMark))
                    {
                        if (footnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph)
                        {
                            var mark = new SpecialCharacter(document, SpecialCharacterType.NoteMark);
                            // The mark takes a clone of the note's character format, so later
                            // changes to the mark cannot alter the note's own format.
                            mark.CharacterFormat = footnote.CharacterFormat.Clone();
                            paragraph.Inlines.Insert(0, mark);
                            sefp = mark;
                        }
                    }
                }
                else
                {
                    // With a custom mark, a Run holding that text is inserted only if the first
                    // paragraph's text does not already begin with it; e.g. mark "*" and text "*
                    // See above" needs nothing.
                    if ((footnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph && !paragraph.Content.ToString().StartsWith(footnote.CustomMark)))
                    {
                        var mark = new Run(document, footnote.CustomMark);
                        mark.CharacterFormat = footnote.CharacterFormat.Clone();
                        paragraph.Inlines.Insert(0, mark);
                        sefp = mark;
                    }
                }

                // The last argument is true for notes, separators and comments and false for
                // glossary bodies.
                WriteBlocks(xe, footnote.Blocks, true);

                // Removing the temporary mark after writing restores the paragraph's inlines, so
                // the model is unchanged and saving again will not add a second mark.
                if (sefp != null)
                    sefp.ParentCollection.Remove(sefp);
            }

            // Save the footnotes part.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xml.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Same steps as SaveFootnotes but for endnotes: separator id -1, continuation separator id
        /// 0, then endnotes[i] written with id i+1 and a temporary mark removed after writing.
        /// </summary>
        void SaveEndnotes()
        {
            Uri partUri = new Uri(Constants.EndnotesUri, UriKind.Relative);
            PackagePart part = package.CreatePart(
                PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, partUri), Constants.EndnotesType, CompressionOption.Normal);
            mainDocumentPart.CreateRelationship(partUri, TargetMode.Internal, Constants.EndnotesRel);

            XDocument xml = XDocument.Parse(Constants.EndnotesDocument);
            XElement root = xml.FirstNode as XElement;
            root.SetAttr(xmlns.xml, "space", Constants.XmlSpacePreserve);
            currentXmlPart = part;

            // Add the initial endnotes: separator, continuationSeparator.
            XElement item = xmlns.xe_w(Constants.Endnote);
            root.Add(item);
            item.SetAttr(xmlns.w, Constants.Type, Constants.Separator);
            item.SetAttr(xmlns.w, Constants.Id, -1);
            markupId = 0;
            WriteBlocks(item, document.Settings.EndnoteSeparator, true);
            item = xmlns.xe_w(Constants.Endnote);
            root.Add(item);
            item.SetAttr(xmlns.w, Constants.Type, Constants.ContinuationSeparator);
            item.SetAttr(xmlns.w, Constants.Id, 0);
            markupId = 0;
            WriteBlocks(item, document.Settings.EndnoteContinuationSeparator, true);

            for (int i = 0; i < endnotes.Count; i++)
            {
                XElement xe = xmlns.xe_w(Constants.Endnote);
                root.Add(xe);
                xe.SetAttr(xmlns.w, Constants.Id, i + 1);
                markupId = 0;

                var endnote = endnotes[i];
                Inline sefp = null;
                // An empty or null CustomMark selects the NoteMark path; any other value selects
                // the Run path below.
                if (string.IsNullOrEmpty(endnote.CustomMark))
                {
                    if (!endnote.GetChildElements(true, ElementType.SpecialCharacter).Any(el => ((SpecialCharacter)el).CharacterType == SpecialCharacterType.NoteMark))
                    {
                        if (endnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph)
                        {
                            var mark = new SpecialCharacter(document, SpecialCharacterType.NoteMark);
                            mark.CharacterFormat = endnote.CharacterFormat.Clone();
                            paragraph.Inlines.Insert(0, mark);
                            sefp = mark;
                        }
                    }
                }
                else
                {
                    if ((endnote.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() is Paragraph paragraph && !paragraph.Content.ToString().StartsWith(endnote.CustomMark)))
                    {
                        var mark = new Run(document, endnote.CustomMark);
                        mark.CharacterFormat = endnote.CharacterFormat.Clone();
                        paragraph.Inlines.Insert(0, mark);
                        sefp = mark;
                    }
                }

                // The endnote is written while the temporary mark is still in its first paragraph,
                // so the mark appears in the output.
                WriteBlocks(xe, endnote.Blocks, true);

                if (sefp != null)
                    sefp.ParentCollection.Remove(sefp);
            }

            // Save the endnotes part.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xml.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes each custom XML part as an item part with a properties part of its own, numbered
        /// from the current part count.
        /// </summary>
        void SaveCustomParts()
        {
            // Parts are counted once before the loop; with 5 parts already present, custom parts
            // become item6, item7 and so on, and each properties part reuses its item's number.
            var count = package.GetParts().Count();
            for (int i = 0; i < document.CustomXmlParts.Count; i++)
            {
                var part = document.CustomXmlParts[i];

                PackagePart item = package.CreatePart(
                    new Uri(Constants.ItemUri + (count + i + 1) + Constants.XmlExtension, UriKind.Relative), 
                    Constants.XmlCustomType,
                    CompressionOption.Normal);

                // The relationship is added from the main document part to the item's absolute
                // URI.
                mainDocumentPart.CreateRelationship(item.Uri, TargetMode.Internal, Constants.XmlCustomRel);

                // An item with empty Data still gets a part and a relationship, but nothing is
                // written to its stream.
                if (part.Data.Length != 0)
                {
                    using (Stream stream = item.GetStream(FileMode.Create, FileAccess.ReadWrite))
                    {
                        stream.Write(part.Data, 0, part.Data.Length);
                        stream.Flush();
                    }
                }

                Uri partUri = new Uri(Constants.ItemPropUri + (count + i + 1) + Constants.XmlExtension, UriKind.Relative);
                PackagePart prop = package.CreatePart(
                   PackUriHelper.ResolvePartUri(item.Uri, partUri), 
                   Constants.XmlCustomPropType, 
                   CompressionOption.Normal);
                // This relationship runs from the item part to its properties part, not from the
                // main document part.
                item.CreateRelationship(partUri, TargetMode.Internal, Constants.XmlCustomPropRel);

                using (Stream stream = prop.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    // The properties XML is built by appending the part Id and a closing quote and
                    // tag to a template string; a null Id becomes an empty value.
                    XDocument xml = XDocument.Parse(Constants.DataStoreItem + (part.Id ?? string.Empty) + @"""/>");
                    var schemaRefs = xml.Root.FirstNode as XElement;
                    // Each schema adds one child reference under the first node of the root, in
                    // the order Schemas gives.
                    foreach (var schema in part.Schemas)
                    {
                        schemaRefs.AddProperty(xmlns.ds, Constants.SchemaRef, Constants.Uri, schema);
                    }

                    xml.Save(stream, System.Xml.Linq.SaveOptions.None);
                    stream.Flush();
                }
            }
        }

        /// <summary>
        /// Builds the font table from embedded fonts and fonts used by the document, and writes the
        /// font files that need embedding as separate parts.
        /// </summary>
        void SaveFonts()
        {
            Uri partUri = new Uri(Constants.FontTableUri, UriKind.Relative);
            var part = package.CreatePart(
                PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, partUri), Constants.FontTableType, CompressionOption.Normal);
            mainDocumentPart.CreateRelationship(partUri, TargetMode.Internal, Constants.FontTableRel);

            XDocument xml = XDocument.Parse(Constants.SettingsFonts);
            var root = xml.FirstNode as XElement;
            currentXmlPart = part;

            //Dictionaries with loaded fonts.
            Dictionary<string, DocumentFont[]> dic = new Dictionary<string, DocumentFont[]>();
            // Embedded fonts are gathered only when PreserveEmbeddedFonts is set; otherwise only
            // the table fonts below feed the dictionary.
            if (options.PreserveEmbeddedFonts)
            {
                // j is the style slot and follows the order of the four ranges: 0 for the first
                // range, 3 for the last.
                int j = 0;

                //declaration of embedded font ranges:
                // Regular
                // Bold
                // Italic
                // BoldItalic
                foreach (var range in new[] {
                    document.EmbeddedFonts.GetFonts(false, false),
                    document.EmbeddedFonts.GetFonts(false, true),
                    document.EmbeddedFonts.GetFonts(true, false),
                    document.EmbeddedFonts.GetFonts(true, true) }
                )
                {
                    // Only fonts that pass TestLicense are kept; a later font in the same family
                    // and range overwrites the earlier one in that slot.
                    foreach (var font in range.Where(fnt => DocumentCore.InstalledFonts.TestLicense(fnt)))
                    {
                        DocumentFont[] arr;
                        if (!dic.TryGetValue(font.FontFamily.ToLowerInvariant(), out arr))
                        {
                            arr = new DocumentFont[4];
                            dic.Add(font.FontFamily.ToLowerInvariant(), arr);
                        }
                        arr[j] = font;
                    }
                    j++;
                }
            }

            // Add fonts from Tables.
            foreach (var item in lastFonts)
            {
                // Table fonts are looked up with the style flags turned off, and only PrivateFont
                // results are kept.
                var font = DocumentCore.InstalledFonts.FindOrDefault(item, false, false, false, false, DocumentCore.InstalledFonts.DefaultFonts);
                if (font is PrivateFont)
                {
                    DocumentFont[] arr;
                    if (!dic.TryGetValue(font.FontFamily.ToLowerInvariant(), out arr))
                    {
                        arr = new DocumentFont[4];
                        dic.Add(font.FontFamily.ToLowerInvariant(), arr);
                    }
                    // A table font fills only the regular slot, and only if the embedded fonts
                    // left it empty.
                    if (arr[0] == null)
                        arr[0] = font;
                }
            }

            //Add fonts to the document.
            int count = 0;
            foreach (var item in dic)
            {
                // The first filled slot provides the name and metrics for the table entry; every
                // dictionary entry has at least one filled slot because it is only created just
                // before one is set.
                PrivateFont font = (PrivateFont)item.Value.First(font => font != null);

                XElement xe = xmlns.xe_w(Constants.Font);
                root.Add(xe);
                xe.SetAttr(xmlns.w, Constants.Name, font.FontFamily);
                // The panose bytes become two hex digits each, joined with no separator.
                xe.AddValProperty(xmlns.w, Constants.Panose1, string.Join(string.Empty, font.GetPanose().Select(ch => ch.ToString("X2"))));
                xe.AddValProperty(xmlns.w, Constants.Charset, font.IsSymbolic ? "02" : "00");
                xe.AddValProperty(xmlns.w, Constants.Family, Constants.Swiss);
                xe.AddValProperty(xmlns.w, Constants.NotTrueType, Constants.False);
                xe.AddValProperty(xmlns.w, Constants.Pitch, font.IsFixedPitch ? Constants.Fixed : Constants.Variable);

                XElement s = xmlns.xe_w(Constants.Signature);
                xe.Add(s);

                int[] unicodeRanges = font.GetUnicodeRanges();
                int[] codePageRanges = font.GetCodePageRanges();

                // The code reads four Unicode range values here and two code page values below, so
                // the arrays must hold at least that many; all-zero arrays write the Zero constant
                // instead.
                if (unicodeRanges.All(n => n == 0))
                {
                    s.SetAttr(xmlns.w, Constants.UsbFirst, Constants.Zero);
                    s.SetAttr(xmlns.w, Constants.UsbSecond, Constants.Zero);
                    s.SetAttr(xmlns.w, Constants.UsbThird, Constants.Zero);
                    s.SetAttr(xmlns.w, Constants.UsbFourth, Constants.Zero);
                }
                else
                {
                    s.SetAttr(xmlns.w, Constants.UsbFirst, unicodeRanges[0].ToString(Constants.X));
                    s.SetAttr(xmlns.w, Constants.UsbSecond, unicodeRanges[1].ToString(Constants.X));
                    s.SetAttr(xmlns.w, Constants.UsbThird, unicodeRanges[2].ToString(Constants.X));
                    s.SetAttr(xmlns.w, Constants.UsbFourth, unicodeRanges[3].ToString(Constants.X));
                }

                if (codePageRanges.All(n => n == 0))
                {
                    s.SetAttr(xmlns.w, Constants.CsbFirst, Constants.Zero);
                    s.SetAttr(xmlns.w, Constants.CsbSecond, Constants.Zero);
                }
                else
                {
                    s.SetAttr(xmlns.w, Constants.CsbFirst, codePageRanges[0].ToString(Constants.X));
                    s.SetAttr(xmlns.w, Constants.CsbSecond, codePageRanges[1].ToString(Constants.X));
                }

                //Add Font substitutions.
                string[] fontSubstitutes = FontSettings.GetFontSubstitutes(font.FontFamily);
                // An altName element is added only when substitutes exist, with their names joined
                // by semicolons.
                if (fontSubstitutes.Length != 0)
                {
                    XElement altXe = xmlns.xe_w(Constants.AltName);
                    xe.Add(altXe);
                    altXe.SetValAttr(xmlns.w, string.Join(Constants.SemiColon, fontSubstitutes));
                }

                //Add embedded fonts.
                string[] rels = { Constants.EmbedRegular, Constants.EmbedBold, Constants.EmbedItalic, Constants.EmbedBoldItalic };
                for (int k = 0; k < 4; k++)
                {
                    PrivateFont style = item.Value[k] as PrivateFont;
                    // Empty slots are skipped, and so are fonts whose FontUri is set; only fonts
                    // without one get a file part.
                    if (style == null || style.FontUri != null)
                        continue;

                    ++count;
                    Uri fontiUri = new Uri(Constants.FontsUri + count + Constants.Odttf, UriKind.Relative);
                    var fonti = package.CreatePart(
                        PackUriHelper.ResolvePartUri(part.Uri, fontiUri), Constants.FontRelType, CompressionOption.Normal);
                    // The relationship is created on the font table part, and its id is stored in
                    // the embed element.
                    var relationship = part.CreateRelationship(fonti.Uri, TargetMode.Internal, Constants.FontRel);

                    var embedXe = xmlns.xe_w(rels[k]);
                    xe.Add(embedXe);

                    embedXe.SetAttr(xmlns.r, Constants.Id, relationship.Id);
                    var fontId = Guid.NewGuid();
                    // The key is a new GUID written in braces in upper case, and the same GUID is
                    // used to change the font bytes below.
                    embedXe.SetAttr(xmlns.w, Constants.FontKey, Constants.Open + fontId.ToString("D").ToUpper() + Constants.Close);

                    byte[] fontBytes = style.GetFontStream();
                    byte[] guidBytes = new byte[16];
                    // The "N" format gives 32 hex digits with no dashes, read two at a time into
                    // 16 bytes in string order.
                    string wholeGuid = fontId.ToString("N");
                    for (int k1 = 0; k1 < guidBytes.Length; k1++)
                        guidBytes[k1] = Convert.ToByte(wholeGuid.Substring(k1 * 2, 2), 16);

                    // Only the first 32 bytes are changed, each XORed with the key bytes in
                    // reverse order: byte 0 with guidBytes[15], byte 15 with guidBytes[0], byte 16
                    // with guidBytes[15] again.
                    for (int k1 = 0; k1 < 32; k1++)
                    {
                        int index = guidBytes.Length - (k1 % guidBytes.Length) - 1;
                        fontBytes[k1] ^= guidBytes[index];
                    }

                    using (Stream stream = fonti.GetStream(FileMode.Create, FileAccess.ReadWrite))
                    {
                        stream.Write(fontBytes, 0, fontBytes.Length);
                        stream.Flush();
                    }
                }
            }

            // The font table XML is saved only after all families are added, since embed elements
            // are added while font parts are created.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xml.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes one commentId entry per comment that has a paragraph id, giving each a random
        /// durable id unique within this call.
        /// </summary>
        void SaveCommentsExtended(Dictionary<Comment, uint> commentIds)
        {
            Uri partUri = new Uri(Constants.CommentsExtendedUri, UriKind.Relative);
            PackagePart part = package.CreatePart(
                PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, partUri), Constants.CommentsExtendedType, CompressionOption.Normal);
            mainDocumentPart.CreateRelationship(partUri, TargetMode.Internal, Constants.CommentsExRel);

            XDocument document = XDocument.Parse(Constants.CommentsExDocument);
            XElement root = document.FirstNode as XElement;
            root.SetAttr(xmlns.xml, "space", Constants.XmlSpacePreserve);
            currentXmlPart = part;
            HashSet<uint> values = new HashSet<uint>();
            Random rand = new Random();

            foreach (var item in comments)
            {
                Comment comment = item.Key;

                uint commentId;
                // Comments missing from the map are skipped, so the entries here match the ones
                // SaveComments tagged.
                if (commentIds.TryGetValue(comment, out commentId))
                {
                    XElement xe = xmlns.xe_w16cid(Constants.CommentId);
                    root.Add(xe);

                    uint durableId;
                    // Random.Next returns a non-negative int, so the cast to uint is never
                    // negative, and the loop draws again until the value is unused.
                    do { durableId = (uint)rand.Next(); } while (values.Contains(durableId));
                    values.Add(durableId);

                    // The paragraph id matches the one placed on the comment's last paragraph,
                    // which links this entry to that comment.
                    xe.SetAttr(xmlns.w16cid, Constants.ParaId, commentId.ToString(Constants.X));
                    xe.SetAttr(xmlns.w16cid, Constants.DurableId, durableId.ToString(Constants.X));
                }
            }

            // Save the part.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes one commentEx entry per comment with a paragraph id, giving its reply parent and
        /// resolved state.
        /// </summary>
        void SaveCommentsExtendedNew(Dictionary<Comment, uint> commentsParaIds)
        {
            Uri partUri = new Uri(Constants.Comments2ExtendedUri, UriKind.Relative);
            PackagePart part = package.CreatePart(
                PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, partUri), Constants.CommentsEx2ExtendedType, CompressionOption.Normal);
            mainDocumentPart.CreateRelationship(partUri, TargetMode.Internal, Constants.CommentsEx2ExRel);

            XDocument document = XDocument.Parse(Constants.CommentsEx2Document);
            XElement root = document.FirstNode as XElement;
            root.SetAttr(xmlns.xml, "space", Constants.XmlSpacePreserve);
            currentXmlPart = part;

            foreach (var item in comments)
            {
                Comment comment = item.Key;

                uint paraId;
                if (commentsParaIds.TryGetValue(comment, out paraId))
                {
                    XElement xe = xmlns.xe_w15(Constants.CommentEx);
                    root.Add(xe);

                    xe.SetAttr(xmlns.w15, Constants.ParaId, paraId.ToString(Constants.X));
                    
                    uint paraIdParent;
                    // A parent id is written only when the comment replies to another comment that
                    // also got a paragraph id; otherwise the attribute is left out.
                    if (comment.ReplyTo != null && commentsParaIds.TryGetValue(comment.ReplyTo, out paraIdParent))
                    {
                        xe.SetAttr(xmlns.w15, Constants.ParaIdParent, paraIdParent.ToString(Constants.X));
                    }

                    // Done is written for every entry, whatever the Resolved value.
                    xe.SetAttr(xmlns.w15, Constants.Done, comment.Resolved);
                }
            }

            // Save the part.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes each comment with its id, author, date, initials and body, tags the body's last
        /// paragraph with a new paragraph id, and then writes the two extended comment parts from
        /// those ids.
        /// </summary>
        void SaveComments()
        {
            Uri partUri = new Uri(Constants.CommentsUri, UriKind.Relative);
            PackagePart part = package.CreatePart(
                PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, partUri), Constants.CommentsType, CompressionOption.Normal);
            mainDocumentPart.CreateRelationship(partUri, TargetMode.Internal, Constants.CommentsRel);

            XDocument document = XDocument.Parse(Constants.CommentsDocument);
            XElement root = document.FirstNode as XElement;
            root.SetAttr(xmlns.xml, "space", Constants.XmlSpacePreserve);
            currentXmlPart = part;

            Random rand = new Random();
            var commentParaIds = new Dictionary<Comment, uint>();

            foreach (var item in comments)
            {
                Comment comment = item.Key;
                // The first value stored with the comment is used as its id.
                int id = (int)item.Value[0];

                XElement xe = xmlns.xe_w(Constants.Comment);
                root.Add(xe);
                xe.SetAttr(xmlns.w, Constants.Id, id);
                // Null author or initials become empty strings, so the attributes are always
                // written.
                xe.SetAttr(xmlns.w, Constants.Author, comment.Author ?? string.Empty);
                xe.SetAttr(xmlns.w, Constants.Date, comment.Date.ToString(Constants.Iso8601));
                xe.SetAttr(xmlns.w, Constants.Initials, comment.Initials ?? string.Empty);

                uint paraId;
                // Draws random values until one is not yet used by another comment, so paragraph
                // ids are unique within the part.
                do { paraId = (uint)rand.Next(); } while (commentParaIds.ContainsValue(paraId));
                commentParaIds[comment] = paraId;

                WriteBlocks(xe, item.Key.Blocks, true);

                // Only paragraph elements that are direct children of the comment element are
                // searched; if there are none, the comment has no tagged paragraph but stays in
                // the map.
                XElement xpara = xe.Elements(XName.Get(Constants.P, xmlns.w.NamespaceName)).LastOrDefault();
                if (xpara != null)
                {
                    xpara.SetAttr(xmlns.w14, Constants.ParaId, paraId.ToString(Constants.X));
                }
            }

            // Save the comments part.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }

            // Both extended parts are written after the comments part, from the map filled in the
            // loop above.
            SaveCommentsExtendedNew(commentParaIds);
            SaveCommentsExtended(commentParaIds);
        }

        /// <summary>
        /// Adds one docPart entry per glossary part to the given parent, with its properties
        /// followed by its body.
        /// </summary>
        void SaveGlossary(XElement parent)
        {
            // The section is cleared and the main document part selected, so glossary blocks are
            // not tied to a section or another part.
            currentSection = null;
            currentXmlPart = mainDocumentPart;
            foreach (var item in document.GlossaryParts.Values)
            {
                XElement entry = xmlns.xe_w(Constants.DocPart);
                parent.Add(entry);
                XElement entryPr = xmlns.xe_w(Constants.DocPartPr);
                entry.Add(entryPr);

                entryPr.AddValProperty(xmlns.w, Constants.Name, item.Name);

                // Description is written only when not null or empty; Style only when set.
                if (!string.IsNullOrEmpty(item.Description))
                    entryPr.AddValProperty(xmlns.w, Constants.Description, item.Description);

                XElement docParCategory = xmlns.xe_w(Constants.DocPartCategory);
                entryPr.Add(docParCategory);
                docParCategory.AddValProperty(xmlns.w, Constants.Name, item.Category);
                docParCategory.AddValProperty(xmlns.w, Constants.Gallery, item.Gallery);

                XElement types = xmlns.xe_w(Constants.Types);
                entryPr.Add(types);
                // The allTypes attribute is written only when AllTypes is true; listed types are
                // added either way.
                if (item.AllTypes)
                {
                    types.SetAttr(xmlns.w, Constants.AllTypes, true);
                }

                foreach (var type in item.Types)
                {
                    types.AddValProperty(xmlns.w, Constants.Type, type);
                }

                XElement behaviors = xmlns.xe_w(Constants.Behaviors);
                entryPr.Add(behaviors);
                foreach (var behavior in item.Behaviors)
                {
                    behaviors.AddValProperty(xmlns.w, Constants.Behavior, behavior);
                }

                entryPr.AddValProperty(xmlns.w, Constants.Guid, item.Guid);

                if (item.Style != null)
                    entryPr.AddValProperty(xmlns.w, Constants.Style, item.Style.Name);

                XElement entryContent = xmlns.xe_w(Constants.DocPartBody);
                entry.Add(entryContent);
                markupId = 0;

                WriteBlocks(entryContent, item.Blocks, false);
                // A revision group still open after the body is flushed into the same entry and
                // cleared, so the next entry does not inherit it.
                if (currentRevisionGroup != null)
                {
                    WriteBlocks(entryContent, currentRevisionGroup, currentComment);
                    currentRevisionGroup = null;
                }
            }
        }

        /// <summary>
        /// Writes every part in a fixed order; isGlossary stops after settings and metadata.
        /// </summary>
        void Save(bool isGlossary)
        {
            //We need to save Parts in first order to know their rId numbers.
            if (document.CustomXmlParts.Count > 0)
                SaveCustomParts();

            SaveStyles();
            SaveFonts();

            if (lists.Count > 0)
                SaveNumbering();

            if (comments.Count > 0)
                SaveComments();

            if (headers.Count > 0)
                SaveHeaders();

            if (footers.Count > 0)
                SaveFooters();

            // Both note parts are created when either list has content, so one of them may hold
            // only its separators.
            if (footnotes.Count > 0 || endnotes.Count > 0)
            {
                SaveFootnotes();
                SaveEndnotes();
            }

            SaveSettings();
            SaveMetadata();

            // In glossary we don't need additional information.
            if (isGlossary)
                return;

            // Page setup, frames, watermark and the glossary are written only for the main
            // document.
            SavePageSetup();
            SaveFrames();
            SaveWatermark();

            if (document.Glossary != null)
            {
                // The glossary uses a fresh writer that shares this package and main part, so its
                // state does not mix with this writer's fields.
                var body = new DocXWriter();
                body.Save(document.Glossary, package, mainDocumentPart, options);
            }
        }
    }
}
