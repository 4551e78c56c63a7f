/*
 * Writes a WordprocessingML package: the font table with its embedded font files, the comment
 * parts, the remaining package parts and the main document XML. SaveToStream and SaveDocument are
 * the entry points. Each one resets the shared collections and counters, sets package and
 * mainPart, writes the main document XML and then calls WritePackageContent. WritePackageContent
 * writes each further part in a fixed order. In a full save it also writes document.jgp() into the
 * same package through a second writer. Each part writer creates its part, relates it to mainPart
 * or to the font table, points the shared currentPart at it, builds an XDocument in memory and
 * saves it with FileMode.Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.CustomMarkups;
using SaveOptions = PrivovanSoft.Document.SaveOptions;

internal sealed partial class DocumentPartWriter : RtfWriterBase
{
    #region Write Embedded ObfuscatedFontTables

    /// <summary>
    /// Builds fontTable.xml from a four-slot array per face.Z() key, where slot i later becomes
    /// embedElementNames[i]. It writes one w:font element per key. For each filled slot whose ijn()
    /// is false, it also writes a separate font part with a new GUID key.
    /// </summary>
    private void WriteEmbeddedFonts()
    {
        // The same relative URI is resolved against mainPart to name the part and is used
        // unresolved as the relationship target, so the relationship is relative to the main part.
        Uri uri = new Uri("/word/fontTable.xml", UriKind.Relative);
        PackagePart fontTablePart = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, uri), "application/vnd.openxmlformats-officedocument.wordprocessingml.fontTable+xml", CompressionOption.Normal);
        mainPart.CreateRelationship(uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/fontTable");

        // The template comes from the string table; its first node is taken as the root element
        // that receives one w:font child per key.
        XDocument xDocument = XDocument.Parse(StringTable.Z(-1806829157));
        XElement fontsElement = xDocument.FirstNode as XElement;

        // currentPart is writer state shared with the other part writers; from here until the next
        // part it refers to the font table.
        currentPart = fontTablePart;

        // The font part numbers follow the order in which this dictionary is enumerated in the
        // writing loop below.
        Dictionary<string, EmbeddedFont[]> dictionary = new Dictionary<string, EmbeddedFont[]>();

        // Faces from document.jgo() are read only when PreserveEmbeddedFonts is set. Their four
        // slots are overwritten unconditionally, so a later face with the same key replaces the
        // values of an earlier one.
        if (saveOptions.PreserveEmbeddedFonts)
        {
            foreach (FontFace3 face in document.jgo())
            {
                if (!dictionary.TryGetValue(face.Z(), out EmbeddedFont[] array))
                {
                    array = new EmbeddedFont[4];
                    dictionary.Add(face.Z(), array);
                }

                array[0] = face.lhd();
                array[1] = face.C();
                array[2] = face.u();
                array[3] = face.y();
            }
        }

        // Every name in fontNames is looked up in FontCatalog.Z(), and results that are not
        // FontFace3 are dropped by OfType. These faces only fill slots that are still null, so
        // values taken from the document pass above are kept.
        foreach (FontFace3 face in fontNames.Select(n => FontCatalog.Z()[n]).OfType<FontFace3>())
        {
            if (!dictionary.TryGetValue(face.Z(), out EmbeddedFont[] array))
            {
                array = new EmbeddedFont[4];
                dictionary.Add(face.Z(), array);
            }
            if (array[0] == null)
            {
                array[0] = face.lhd();
            }
            if (array[1] == null)
            {
                array[1] = face.C();
            }
            if (array[2] == null)
            {
                array[2] = face.u();
            }
            if (array[3] == null)
            {
                array[3] = face.y();
            }
        }

        // num numbers the font parts across all keys and is incremented before use, so the files
        // are named font1.odttf, font2.odttf and so on in the order they are written.
        int num = 0;
        foreach (KeyValuePair<string, EmbeddedFont[]> entry in dictionary)
        {
            // All the w:font metadata comes from the first non-null slot; First throws
            // InvalidOperationException if all four slots are null.
            EmbeddedFont firstFont = entry.Value.First(a => a != null);
            //Save font info in fontTable.xml
            XElement xElement = WordNamespaces.Z("w:font");
            fontsElement.Add(xElement);
            ValueConverter.WriteAttribute(xElement, WordNamespaces.gje, StringTable.Z(-1806740058), firstFont.u());
            // Each element of ijr() is formatted with a format string from the string table, and
            // the results are concatenated with no separator.
            ValueConverter.AddValueElement(xElement, WordNamespaces.gje, "w:charset", String.Join(string.Empty, firstFont.ijr().Select(b => b.ToString(StringTable.Z(-1806818823)))));
            ValueConverter.AddValueElement(xElement, WordNamespaces.gje, "w:family", firstFont.iko() ? "modern" : "auto");
            ValueConverter.AddValueElement(xElement, WordNamespaces.gje, "w:pitch", "variable");
            ValueConverter.AddValueElement(xElement, WordNamespaces.gje, "w:sig", "E00006FF");
            // w:usb0 gets one of two fixed hex values, chosen by ikc().
            ValueConverter.AddValueElement(xElement, WordNamespaces.gje, "w:usb0", (firstFont.ikc() ? "00002003" : "E0002AFF"));
            XElement xElement2 = WordNamespaces.Z("w:panose1");
            xElement.Add(xElement2);
            int[] panose1 = firstFont.ijs();
            int[] array2 = firstFont.ika();

            // An empty or all-zero panose1 array is written as four "00" attributes. Otherwise
            // entries 0 to 3 are formatted as two-digit uppercase hex, so 2 becomes "02" and 11
            // becomes "0B"; the array must then have at least four entries.
            if (panose1.All(j => j == 0))
            {
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:val", "00");
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:b", "00");
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:p", "00");
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:m", "00");
            }
            else
            {
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:val", panose1[0].ToString("X2"));
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:b", panose1[1].ToString("X2"));
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:p", panose1[2].ToString("X2"));
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w:m", panose1[3].ToString("X2"));
            }

            // The same rule applies to ika(): if it is empty or all zero, both attributes are
            // "00"; otherwise entries 0 and 1 are written as hex.
            if (array2.All(j => j == 0))
            {
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, StringTable.Z(-1806828591), "00");
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, StringTable.Z(-1806828602), "00");
            }
            else
            {
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, StringTable.Z(-1806828591), array2[0].ToString("X2"));
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, StringTable.Z(-1806828602), array2[1].ToString("X2"));
            }

            // When TrimmedSplitter.Z returns true, the strings it outputs are joined with
            // semicolons into a single w:altName value.
            if (TrimmedSplitter.Z(firstFont.u(), out string[] altNames))
            {
                XElement altNameElement = WordNamespaces.Z("w:altName");
                xElement.Add(altNameElement);
                ValueConverter.WriteValue(altNameElement, WordNamespaces.gje, string.Join(";", altNames));
            }

            string[] embedElementNames = new string[]
            {
                "w:embedRegular",
                "w:embedBold",
                "w:embedItalic",
                "w:embedBoldItalic",
            };

            // i indexes both the slot and embedElementNames, so the slot a face went into decides
            // which embed element its file gets. Null slots and slots whose ijn() is true get
            // neither an element nor a font part.
            for (int i = 0; i < 4; i++)
            {
                EmbeddedFont embeddedFont = entry.Value[i];
                if (embeddedFont != null && !embeddedFont.ijn())
                {
                    num++;
                    //Create font file
                    Uri uri3 = new Uri("/word/fonts/font" + num + ".odttf", UriKind.Relative);
                    // The font part is related from the font table part, not from mainPart, and
                    // that relationship's Id is written into the embed element below.
                    PackagePart fontPart = package.CreatePart(PackUriHelper.ResolvePartUri(fontTablePart.Uri, uri3), "application/vnd.openxmlformats-officedocument.obfuscatedFont", CompressionOption.Normal);
                    PackageRelationship relationship = fontTablePart.CreateRelationship(fontPart.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/font");

                    //Save xml info in fonttable.xml
                    XElement embedElement = WordNamespaces.Z(embedElementNames[i]);
                    xElement.Add(embedElement);
                    // The attribute written here links this embed element to its font part through
                    // relationship.Id.
                    ValueConverter.WriteAttribute(embedElement, WordNamespaces.gjg, StringTable.Z(-1806739637), relationship.Id);
                    // A fresh GUID is made for each file. Its uppercase "D" form, in braces, is
                    // written as w:fontKey, and its hex digits supply the XOR key below, so the
                    // key needed to undo the XOR is stored next to the file.
                    Guid guid = Guid.NewGuid();
                    ValueConverter.WriteAttribute(embedElement, WordNamespaces.gje, "w:fontKey", "{" + guid.ToString("D").ToUpper() + "}");

                    byte[] array3;
                    // The whole font stream is copied into memory. The XOR loop below indexes
                    // bytes 0 to 31, so a font shorter than 32 bytes throws
                    // IndexOutOfRangeException.
                    using (Stream stream = embeddedFont.ijw())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            array3 = memoryStream.ToArray();
                        }
                    }
                    // The key bytes are parsed two hex digits at a time from the 32-digit "N"
                    // string, so array4[0] comes from the first two digits. Guid.ToByteArray would
                    // give its first three fields in a different byte order.
                    byte[] array4 = new byte[16];
                    string value = guid.ToString("N");
                    for (int k = 0; k < array4.Length; k++)
                    {
                        array4[k] = Convert.ToByte(value.Substring(k * 2, 2), 16);
                    }

                    // Obfuscate the font by XOR-ing its first 32 bytes with the 16 key bytes taken in reverse order.
                    for (int k = 0; k < 32; k++)
                    {
                        // For example, k=0 gives 16-0-1=15, k=15 gives 0, and k=16 gives 15 again.
                        // Each key byte is therefore used twice over the 32 bytes.
                        int num2 = array4.Length - k % array4.Length - 1;
                        array3[k] ^= array4[num2];
                    }

                    // The XORed bytes are written to the new font part; every byte after index 31
                    // is stored unchanged.
                    using (Stream stream2 = fontPart.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
                    {
                        stream2.Write(array3, 0, array3.Length);
                        stream2.Flush();
                    }
                }
            }
        }

        // The font table is saved only after every w:font element and its embed children have been
        // added to the in-memory XDocument.
        using (Stream stream3 = fontTablePart.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
        {
            xDocument.Save(stream3, System.Xml.Linq.SaveOptions.None);
            stream3.Flush();
        }
    }
    #endregion
    #region Comments
    /// <summary>
    /// Writes commentsIds.xml with one w16cex:commentExtensible element for each comment in
    /// commentMarkers that has an entry in paragraphIds. Comments without an entry are skipped.
    /// </summary>
    private void WriteCommentIds(Dictionary<Comment, uint> paragraphIds)
    {
        Uri uri = new Uri("/word/commentsIds.xml", UriKind.Relative);
        PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, uri), "application/vnd.openxmlformats-officedocument.wordprocessingml.commentsIds+xml", CompressionOption.Normal);
        mainPart.CreateRelationship(uri, TargetMode.Internal, "http://schemas.microsoft.com/office/2016/09/relationships/commentsIds");

        XDocument comments = XDocument.Parse(StringTable.Z(-1806829052));
        XElement xElement = comments.FirstNode as XElement;
        // mc:Ignorable is set on the root element, using a value from the string table.
        ValueConverter.WriteAttribute(xElement, WordNamespaces.A, "mc:Ignorable", StringTable.Z(-1806836163));
        currentPart = part;
        HashSet<uint> hashSet = new HashSet<uint>();
        // Random.Next returns 0 to int.MaxValue - 1, so the cast to uint never wraps. The do-while
        // loop draws again until hashSet has not seen the value, which keeps every value unique
        // within this part.
        Random random = new Random();
        foreach (KeyValuePair<Comment, object[]> keyValuePair in commentMarkers)
        {
            Comment comment = keyValuePair.Key;
            if (paragraphIds.TryGetValue(comment, out uint num))
            {
                XElement xElement2 = WordNamespaces.y("w16cex:commentExtensible");
                xElement.Add(xElement2);

                uint num2;
                do
                {
                    num2 = (uint)random.Next();
                }
                while (hashSet.Contains(num2));

                hashSet.Add(num2);

                // X2 only sets a minimum of two digits, so larger ids print in full; for example,
                // 0x1A2B prints as "1A2B".
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.N, StringTable.Z(-1806851394), num.ToString("X2"));
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.N, "w16cex:dateUtc", num2.ToString("X2"));
            }
        }

        using (Stream stream = part.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
        {
            comments.Save(stream, System.Xml.Linq.SaveOptions.None);
            stream.Flush();
        }
    }
    /// <summary>
    /// Writes commentsExtended.xml with one w15:commentEx element for each comment that has an id
    /// in paragraphIds. w15:paraIdParent is added only when ReplyTo is non-null and the parent also
    /// has an id, so a reply to a comment without an id gets no parent link.
    /// </summary>
    private void WriteCommentsExtended(Dictionary<Comment, uint> paragraphIds)
    {
        Uri uri = new Uri("/word/commentsExtended.xml", UriKind.Relative);
        PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, uri), "application/vnd.openxmlformats-officedocument.wordprocessingml.commentsExtended+xml", CompressionOption.Normal);
        mainPart.CreateRelationship(uri, TargetMode.Internal, "http://schemas.microsoft.com/office/2011/relationships/commentsExtended");

        XDocument comments = XDocument.Parse(StringTable.Z(-1806827722));
        XElement xElement = comments.FirstNode as XElement;
        ValueConverter.WriteAttribute(xElement, WordNamespaces.A, "mc:Ignorable", StringTable.Z(-1806836163));

        currentPart = part;
        foreach (KeyValuePair<Comment, object[]> keyValuePair in commentMarkers)
        {
            Comment comment = keyValuePair.Key;
            if (paragraphIds.TryGetValue(comment, out uint num))
            {
                XElement xElement2 = WordNamespaces.C("w15:commentEx");
                xElement.Add(xElement2);

                ValueConverter.WriteAttribute(xElement2, WordNamespaces.E, StringTable.Z(-1806851394), num.ToString("X2"));
                if (comment.ReplyTo != null && paragraphIds.TryGetValue(comment.ReplyTo, out uint num2))
                {
                    ValueConverter.WriteAttribute(xElement2, WordNamespaces.E, "w15:paraIdParent", num2.ToString("X2"));
                }

                // w15:done is written for every comment written here, taking its value from
                // comment.Resolved.
                ValueConverter.WriteAttribute(xElement2, WordNamespaces.E, "w15:done", comment.Resolved);
            }
        }

        using (Stream stream = part.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
        {
            comments.Save(stream, System.Xml.Linq.SaveOptions.None);
            stream.Flush();
        }
    }
    /// <summary>
    /// Writes people.xml with one w15:person element per commentMarkers entry and writes the
    /// comment's blocks inside that element. It gives each comment a random id that is not yet used
    /// by an earlier comment. The collected id map is then passed to WriteCommentsExtended and
    /// WriteCommentIds, so both must run after this loop.
    /// </summary>
    private void WriteComments()
    {
        Uri uri = new Uri("/word/people.xml", UriKind.Relative);
        PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainPart.Uri, uri), "application/vnd.openxmlformats-officedocument.wordprocessingml.people+xml", CompressionOption.Normal);
        mainPart.CreateRelationship(uri, TargetMode.Internal, "http://schemas.microsoft.com/office/2011/relationships/people");
        XDocument xDocument = XDocument.Parse(StringTable.Z(-1806831455));
        XElement xElement = xDocument.FirstNode as XElement;
        ValueConverter.WriteAttribute(xElement, WordNamespaces.A, "mc:Ignorable", StringTable.Z(-1806836163));

        currentPart = part;
        Dictionary<Comment, UInt32> dictionary = new Dictionary<Comment, UInt32>();
        Random random = new Random();
        foreach (KeyValuePair<Comment, object[]> keyValuePair in commentMarkers)
        {
            Comment comment = keyValuePair.Key;
            // Value[0] of each marker array must be a boxed int, or this cast throws
            // InvalidCastException.
            int num = (int)keyValuePair.Value[0];
            XElement xElement2 = WordNamespaces.Z("w15:person");
            xElement.Add(xElement2);

            ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, StringTable.Z(-1806739637), num);

            // A null Author or Initials becomes an empty string, so these attributes are always
            // present.
            ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w15:userId", comment.Author ?? string.Empty);
            ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w15:providerId", comment.Date.ToString(StringTable.Z(-1806752694)));
            ValueConverter.WriteAttribute(xElement2, WordNamespaces.gje, "w15:initials", comment.Initials ?? string.Empty);

            UInt32 num2;
            // dictionary.ContainsValue scans every value, so finding a unique id takes time linear
            // in the number of comments already processed.
            while (true)
            {
                num2 = (UInt32)random.Next();
                if (!dictionary.ContainsValue(num2))
                {
                    break;
                }
            }
            dictionary[comment] = num2;

            // WriteBlocks appends the comment content under xElement2, and the last child with the
            // name from the string table then receives the random id. If no such child exists, the
            // id is still kept in dictionary and used by the two later parts.
            this.WriteBlocks(xElement2, keyValuePair.Key.Blocks, true);
            XElement xElement3 = xElement2.Elements(XName.Get(StringTable.Z(-1806731161), WordNamespaces.gje.NamespaceName)).LastOrDefault<XElement>();
            if (xElement3 != null)
            {
                ValueConverter.WriteAttribute(xElement3, WordNamespaces.x, StringTable.Z(-1806851394), num2.ToString("X2"));
            }
        }
        using (Stream stream = part.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
        {
            xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
            stream.Flush();
        }

        // Both calls create their own parts related to mainPart and use only the ids collected
        // above.
        this.WriteCommentsExtended(dictionary);
        this.WriteCommentIds(dictionary);
    }
    #endregion
    #region Write OPC single Package
    /// <summary>
    /// Writes the remaining parts of the document into the current package.
    /// </summary>
    /// <param name="isSubDocument">True to skip the document property parts and the sub-document.</param>
    private void WritePackageContent(bool isSubDocument)
    {
        // Styles and fonts are always written. Numbering, comments, headers, footers and notes are
        // written only when their collections are non-empty; both entry points clear these
        // collections and write the main XML before calling this, so the counts come from that
        // write.
        if (document.CustomXmlParts.Count > 0)
        {
            this.WriteCustomXmlParts();
        }

        this.WriteStylesPart();
        this.WriteEmbeddedFonts();

        if (listFormats.Count > 0)
        {
            this.WriteNumberingPart();
        }
        if (commentMarkers.Count > 0)
        {
            this.WriteComments();
        }
        if (headers.Count > 0)
        {
            this.WriteHeaders();
        }
        if (footers.Count > 0)
        {
            this.WriteFooters();
        }
        // Footnotes and endnotes are handled together: both writers run when either list has
        // entries.
        if (footnotes.Count > 0 || endnotes.Count > 0)
        {
            this.WriteFootnotes();
            this.WriteEndnotes();
        }

        this.WriteSettingsPart();
        this.WriteEmptyXmlPart();
        // A sub-document stops here, so it gets no core, app or custom property parts and no
        // further nested document.
        if (isSubDocument)
        {
            return;
        }
        this.WriteCorePropertiesPart();
        this.WriteAppProperties();
        this.WriteCustomProperties();
        // document.jgp() is saved by a new writer into the same package, with this main part as
        // its parent. That writer's SaveDocument calls WritePackageContent(true), so nesting stops
        // one level below this point.
        if (document.jgp() != null)
        {
            DocumentPartWriter writer = new DocumentPartWriter();
            writer.SaveDocument(document.jgp(), package, mainPart, saveOptions);
        }
    }
    #region Write tails of document.xml
    /// <summary>
    /// For each value in document.jgq(), appends a w:ins element holding a w:sectPr built from the
    /// content's accessors, followed by a w:trackChange element holding its blocks. It clears
    /// currentSection and points currentPart at mainPart before writing.
    /// </summary>
    private void WriteCustomXml(XElement container)
    {
        currentSection = null;
        currentPart = mainPart;
        foreach (ParagraphContent content in document.jgq().Values)
        {
            XElement xElement = WordNamespaces.Z("w:ins");
            container.Add(xElement);

            XElement xElement2 = WordNamespaces.Z("w:sectPr");
            xElement.Add(xElement2);

            ValueConverter.AddValueElement(xElement2, WordNamespaces.gje, StringTable.Z(-1806740058), content.Subject());
            // w:rsidRPr is written only for a non-empty StyleName(); most of the other values in
            // this w:sectPr are added unconditionally.
            if (!string.IsNullOrEmpty(content.StyleName()))
            {
                ValueConverter.AddValueElement(xElement2, WordNamespaces.gje, "w:rsidRPr", content.StyleName());
            }

            XElement xElement3 = WordNamespaces.Z("w:rPr");
            xElement2.Add(xElement3);
            ValueConverter.AddValueElement(xElement3, WordNamespaces.gje, StringTable.Z(-1806740058), content.Author());
            ValueConverter.AddValueElement(xElement3, WordNamespaces.gje, "w:rsidDel", content.Title());
            XElement xElement4 = WordNamespaces.Z("w:headerReference");
            xElement2.Add(xElement4);
            // w:titlePg is written only when KeepTogether() is true, and each PrefixLines() entry
            // adds one w:type child.
            if (content.KeepTogether())
            {
                ValueConverter.WriteAttribute(xElement4, WordNamespaces.gje, "w:titlePg", true);
            }
            foreach (string text in content.PrefixLines())
            {
                ValueConverter.AddValueElement(xElement4, WordNamespaces.gje, "w:type", text);
            }
            XElement xElement5 = WordNamespaces.Z("w:footerReference");
            xElement2.Add(xElement5);
            foreach (string text2 in content.SuffixLines())
            {
                ValueConverter.AddValueElement(xElement5, WordNamespaces.gje, StringTable.Z(-1806748647), text2);
            }
            ValueConverter.AddValueElement(xElement2, WordNamespaces.gje, "w:rsidSect", content.Numbering());
            if (content.ParagraphStyle() != null)
            {
                ValueConverter.AddValueElement(xElement2, WordNamespaces.gje, StringTable.Z(-1806739983), content.ParagraphStyle().Name);
            }
            XElement xElement6 = WordNamespaces.Z("w:trackChange");
            xElement.Add(xElement6);

            // elementCounter is reset for each content before its blocks are written.
            elementCounter = 0;
            this.WriteBlocks(xElement6, content.Blocks(), false);
            // A revision group still open after the blocks is closed inside this w:trackChange and
            // then cleared, so it does not carry over into the next content.
            if (currentRevisionGroup != null)
            {
                this.WriteRevisionGroupEnd(xElement6, currentRevisionGroup, currentGroupId);
                currentRevisionGroup = null;
            }
        }
    }
    #endregion
    #region Exposed Write methods
    /// <summary>
    /// Writes the document into an existing package, relating a newly created main part to the given part.
    /// </summary>
    /// <param name="sourceDocument">The document to write.</param>
    /// <param name="targetPackage">The package to write to.</param>
    /// <param name="parentPart">The part that receives the relationship to a newly created main part.</param>
    /// <param name="options">Determines how to save the document.</param>
    private void SaveDocument(DocumentCore sourceDocument, Package targetPackage, PackagePart parentPart, SaveOptions options)
    {
        // Resets all per-save state, as SaveToStream does, so the counters start at 1 and the
        // collections start empty.
        document = sourceDocument;
        saveOptions = (DocxSaveOptions)options;
        listFormats.Clear();
        listLevelStyles.Clear();
        headers.Clear();
        footers.Clear();
        footnotes.Clear();
        endnotes.Clear();

        commentMarkers.Clear();

        fontNames.Clear();

        commentCounter = 1;
        revisionCounter = 1;

        package = targetPackage;

        // If the package already has a part with the main content type, its XML is loaded and a
        // new root child is filled by WriteCustomXml. SetLength(0) then truncates the stream
        // before saving, so no bytes of a longer old document remain.
        mainPart = package.GetParts().Where(a => a.ContentType.Equals(StringTable.Z(-1806836406), StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
        if (mainPart != null)
        {
            using (Stream stream = mainPart.GetStream(FileMode.Open, FileAccess.ReadWrite))
            {
                XDocument xDocument = XDocument.Load(stream);
                XElement xFilePattern = WordNamespaces.Z(StringTable.Z(-1806851437));
                xDocument.Root.Add(xFilePattern);
                WriteCustomXml(xFilePattern);

                stream.SetLength(0L);
                xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }
        else
        {
            // Otherwise a new main part is created and related from parentPart, and the first
            // element under the parsed template's root receives the content.
            mainPart = package.CreatePart(new Uri(StringTable.Z(-1806830854), UriKind.Relative), StringTable.Z(-1806836406), CompressionOption.Normal);
            var mainDocumentRelUri = new Uri(StringTable.Z(-1806830888), UriKind.Relative);
            parentPart.CreateRelationship(mainDocumentRelUri, TargetMode.Internal, StringTable.Z(-1806850287));
            XDocument xDocument = XDocument.Parse(StringTable.Z(-1806831044));
            WriteCustomXml(xDocument.Root.FirstNode as XElement);

            using (Stream stream2 = mainPart.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                xDocument.Save(stream2, System.Xml.Linq.SaveOptions.None);
                stream2.Flush();
            }
        }
        // true skips the property parts and any further sub-document.
        WritePackageContent(true);
    }
    /// <summary>
    /// Writes the document as a DOCX package to the stream.
    /// </summary>
    /// <param name="sourceDocument">The document to write.</param>
    /// <param name="output">The stream that receives the package.</param>
    /// <param name="options">Determines how to save the document.</param>
    public void SaveToStream(DocumentCore sourceDocument, Stream output, SaveOptions options)
    {
        // State is reset here so that one writer instance can save several documents one after
        // another.
        document = sourceDocument;
        saveOptions = (DocxSaveOptions)options;
        listFormats.Clear();
        listLevelStyles.Clear();
        headers.Clear();
        footers.Clear();
        footnotes.Clear();
        endnotes.Clear();
        commentMarkers.Clear();
        fontNames.Clear();
        commentCounter = 1;
        revisionCounter = 1;
        // When sourceDocument.Z().u holds bytes, they are copied into a MemoryStream, opened as a
        // package and edited in place, and the result is copied to output. Otherwise a new package
        // is built directly on output.
        if (sourceDocument.Z().u != null)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Write(sourceDocument.Z().u, 0, sourceDocument.Z().u.Length);
                // The using block closes the package before memoryStream.WriteTo runs, so the
                // package's pending changes are flushed into the memory stream first.
                using (Package openedPackage = package = Package.Open(memoryStream, FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    mainPart = package.GetParts().Where(p => p.ContentType.Equals("application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    if (mainPart == null)
                    {
                        // A source package with no main document part throws an IOException with
                        // no message.
                        throw new IOException();
                    }
                    else
                    {
                        using (Stream stream = mainPart.GetStream(FileMode.Open, System.IO.FileAccess.ReadWrite))
                        {
                            XDocument xDocument = XDocument.Load(stream);
                            // mc:Ignorable is set on the existing root before the w:trackChanges
                            // element is appended and filled by WriteBody; the stream is then
                            // truncated and the XML saved back over it.
                            ValueConverter.WriteAttribute(xDocument.Root, WordNamespaces.A, "mc:Ignorable", StringTable.Z(-1806836163));

                            XElement xFilePattern = WordNamespaces.Z("w:trackChanges");
                            xDocument.Root.Add(xFilePattern);
                            this.WriteBody(xFilePattern);

                            stream.SetLength(0L);
                            xDocument.Save(stream, System.Xml.Linq.SaveOptions.None);
                            stream.Flush();
                        }
                        // false also writes the property parts and any jgp() sub-document.
                        WritePackageContent(false);
                    }
                }
                memoryStream.WriteTo(output);
                return;
            }
        }
        // FileMode.Create builds a fresh package directly on the caller's stream.
        using (Package openedPackage = package = Package.Open(output, FileMode.Create, System.IO.FileAccess.ReadWrite))
        {
            Uri uri = new Uri("/docProps/thumbnail.jpeg", UriKind.Relative);
            package.CreatePart(uri, "image/jpeg", CompressionOption.Normal);
            mainPart = package.CreatePart(new Uri("/word/document.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml", CompressionOption.Normal);

            package.CreateRelationship(mainPart.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
            // mc:Ignorable is set on the parsed template's root element, and the root's first
            // child element receives the body from WriteBody.
            XDocument xDocument = XDocument.Parse(StringTable.Z(-1806830488));
            XElement xFilePattern = xDocument.FirstNode as XElement;
            ValueConverter.WriteAttribute(xFilePattern, WordNamespaces.A, "mc:Ignorable", StringTable.Z(-1806836163));
            XElement xElement = xFilePattern.FirstNode as XElement;
            this.WriteBody(xElement);

            using (Stream stream2 = mainPart.GetStream(FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                xDocument.Save(stream2, System.Xml.Linq.SaveOptions.None);
                stream2.Flush();
            }
            WritePackageContent(false);
            package.DeletePart(uri);
        }
    }
    #endregion

    #endregion
}
