/*
 * Saves a DocumentCore as a DOCX package in one of two ways: by reopening preserved package bytes
 * and rewriting only the main document's section properties, or by building a new package from
 * string templates. Once the main document exists, WriteAdditionalDocuments writes the remaining
 * parts. Numbering, comments, headers, footers and notes are written only when their collections
 * hold entries, so it must run after the main document is written. Comments span three parts that
 * are linked by random paraIds, which WriteComments generates and the two commentEx writers reuse.
 * A glossary is saved by a second DocXWriter that shares the same package and writes its
 * additional parts with updatedAlready set to true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            this._document = document;
            // A null options stays null here, but a non-null options of another SaveOptions type
            // throws InvalidCastException.
            DocxSaveOptions saveOptions = (DocxSaveOptions)options;
            this._docxSaveOptions = saveOptions;

            // Per-save collections and note counters are reset so that only entries gathered while
            // writing this document reach WriteAdditionalDocuments; nothing from an earlier call
            // on the same instance survives.
            this._listFormats.Clear();
            this._listStyles.Clear();
            this._headers.Clear();
            this._footers.Clear();
            this._footnotes.Clear();
            this._endnotes.Clear();
            this._comments.Clear();
            this._relationKeys.Clear();
            this.currentFootnoteId = 1;
            this.currentEndnoteId = 1;

            if (document.Preservation.DocxData != null)
            {
                // Write preserved data and modifyed runs from the main document.

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // A default MemoryStream is expandable, so the package opened over it in
                    // read-write mode can grow as parts are added or rewritten.
                    memoryStream.Write(document.Preservation.DocxData, 0, document.Preservation.DocxData.Length);
                    using (this._package = Package.Open(memoryStream, FileMode.Open, FileAccess.ReadWrite))
                    {
                        // The part is found by a linear scan on the exact URI string; a preserved
                        // package without "/word/document.xml" throws IOException on the next
                        // line.
                        this._mainDocument = this._package.GetParts()
                            .Where((part) => part.Uri.OriginalString.Equals("/word/document.xml"))
                            .FirstOrDefault();

                        if (this._mainDocument == null)
                            throw new IOException();

                        using (Stream mainDocStream = this._mainDocument.GetStream(FileMode.Open, FileAccess.ReadWrite))
                        {
                            XDocument mainDocXml = XDocument.Load(mainDocStream);
                            // xml:space="preserve" is set on the root element so whitespace in
                            // runs survives the rewrite.
                            DocXProperty.SetAttr(mainDocXml.Root, xmlns.xml, "space", "preserve");

                            // Write a section properties.
                            XElement sectPr = xmlns.xe_w("sectPr");
                            // The new sectPr replaces the body's existing one as the last child of
                            // the body, after the content already present.
                            XElement body = mainDocXml.Root.Element(XName.Get("body", xmlns.w.NamespaceName));
                            // Remove() on the sequence drops every body-level sectPr, so exactly
                            // one remains after the Add. If the root has no w:body, body is null
                            // and this line throws NullReferenceException.
                            body.Elements(XName.Get("sectPr", xmlns.w.NamespaceName)).Remove();
                            body.Add(sectPr);
                            // The sectPr is attached to the body before it is filled, so
                            // WriteSectionProperties works on an element already in the tree.
                            this.WriteSectionProperties(sectPr);

                            // The part stream is truncated before saving; without this, a new XML
                            // shorter than the old one would leave trailing bytes of the old
                            // content.
                            mainDocStream.SetLength(0);

                            mainDocXml.Save(mainDocStream, System.Xml.Linq.SaveOptions.None);
                            mainDocStream.Flush();
                        }

                        // Write a main document, footnotes, endnotes, styles, headers, footers
                        this.WriteAdditionalDocuments(false);
                    }
                    // This runs after the package's using block has ended, so disposing the
                    // package has already flushed all part changes into memoryStream; WriteTo
                    // copies the whole buffer regardless of the stream position.
                    memoryStream.WriteTo(stream);
                }
            }
            else
            {
                // Main document xml is empty.
                // We should create it, using templates.

                Uri partUri;
                Stream streamOut;

                // In this branch the package is created directly on the caller's stream instead of
                // on a memory copy.
                using (this._package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
                {
                    // Create empty xml document, just with namespaces an specifying namespace that are ignorable. 
                    partUri = new Uri(CONST._templateEmptyDocxXml, UriKind.Relative);
                    // This part exists only while the package is being written; it is deleted at
                    // the end of this block, so it never appears in the saved output.
                    this._package.CreatePart(partUri, CONST._mimeContentDocument, CompressionOption.Normal);

                    // Start writing the main document
                    this._mainDocument = this._package.CreatePart(new Uri(CONST._mainDocumentUri, UriKind.Relative), CONST._mainDocumentContentType, CompressionOption.Normal);
                    // The package-level relationship points at the new main document part, which
                    // is how a reader finds the document's entry point.
                    this._package.CreateRelationship(this._mainDocument.Uri, TargetMode.Internal, CONST._officeRelationshipDocument);

                    XDocument partXml = XDocument.Parse(CONST._mainDocumentEmptyDocx);
                    // The template's first node is taken as the document root and its first child
                    // as the body. Section properties are written straight into the body, whereas
                    // the preserved branch first creates a separate sectPr element.
                    XElement partRoot = (partXml.FirstNode as XElement);
                    DocXProperty.SetAttr(partRoot, xmlns.xml, "space", "preserve");

                    XElement partBody = partRoot.FirstNode as XElement;
                    this.WriteSectionProperties(partBody);

                    using (streamOut = this._mainDocument.GetStream(FileMode.Create, FileAccess.ReadWrite))
                    {
                        partXml.Save(streamOut, System.Xml.Linq.SaveOptions.None);
                        streamOut.Flush();
                    }
                    // End writing the main document


                    WriteAdditionalDocuments(false);

                    // The placeholder part is removed only after WriteAdditionalDocuments has
                    // finished.
                    this._package.DeletePart(partUri);
                }
            }
        }

        /// <summary>
        /// Writes every part except the main document. When updatedAlready is true (the glossary
        /// path), it stops after the font table, so themes, custom and metadata properties are
        /// written once by the main writer. A glossary writer also never starts another glossary.
        /// </summary>
        private void WriteAdditionalDocuments(bool updatedAlready)
        {
            // Write custom XML parts.
            if (this._document.CustomXmlParts.Count > 0)
            {
                // Custom XML parts are written only when the document has any.
                this.WriteCustomXmlParts();
            }

            // Write styles and settings.
            this.WriteStyles();
            // Styles and settings are written unconditionally, unlike the collection-driven parts
            // below.
            this.WriteSettings();

            // Write numbering.
            if (this._listFormats.Count > 0)
            {
                // Nothing in this method adds to these collections; they are cleared at the start
                // of a save, so they hold only what was gathered while the body was written.
                this.WriteNumbering();
            }

            // Write comments.
            if (this._comments.Count > 0)
            {
                this.WriteComments();
            }

            // Write header.
            if (this._headers.Count > 0)
            {
                this.WriteHeaders();
            }

            // Write footers.
            if (this._footers.Count > 0)
            {
                this.WriteFooters();
            }

            // Write footnotes and endnotes.
            if (this._footnotes.Count > 0 || this._endnotes.Count > 0)
            {
                // Both note parts are written when either collection has entries, so a document
                // with only footnotes still gets an endnotes part.
                this.WriteFootnotes();
                this.WriteEndnotes();
            }

            // Write web settings and font table XML files.
            this.WriteWebSettings();
            this.WriteFontTable();

            if (updatedAlready) return;

            // Write themes.
            this.WriteThemes();

            // Write custom properties.
            this.WriteCustomProperties();

            // Write metadata properties.
            this.WriteMetadataProperties();

            // Write the glossary document.
            if (this._document.Glossary != null)
            {
                // A separate instance is used because SaveGlossaryDocument clears the collections
                // and replaces _document and _mainDocument; this writer's own state is left
                // untouched. The package and the real main document part are shared.
                var glossaryeWriter = new DocXWriter();
                glossaryeWriter.SaveGlossaryDocument(this._document.Glossary, this._package, this._mainDocument, this._docxSaveOptions);
            }
        }

        /// <summary>
        /// Builds word/commentsExtended.xml with one w16cid:commentEx for each comment in ids. Each
        /// entry pairs the comment's paraId with a random durableId; a HashSet makes durableIds
        /// unique within this call. Random.Next() never returns a negative value, so the cast to
        /// uint keeps it below 2^31. Both attributes are written as lowercase hex without padding;
        /// for example, 255 becomes "ff".
        /// </summary>
        private void WriteCommentsExtended(Dictionary<Comment, uint> ids)
        {
            // Create the word/commentsExtended.xml part.
            Uri uri = new Uri(CONST._commentsExtendedUri, UriKind.Relative);
            // The part URI is resolved against the main document's URI, while the relationship
            // from the main document uses the relative URI.
            PackagePart part = this._package.CreatePart(PackUriHelper.ResolvePartUri(this._mainDocument.Uri, uri), CONST._commentsExtendedContentType, CompressionOption.Normal);
            this._mainDocument.CreateRelationship(uri, TargetMode.Internal, CONST._commentsExtendedRelationshipType);

            // Create the commentEx element.
            XDocument commentsExtendedXml = XDocument.Parse(CONST._commentsExtended);
            XElement commentsExtended = commentsExtendedXml.FirstNode as XElement;
            DocXProperty.SetAttr(commentsExtended, xmlns.xml, "space", "preserve");

            // The new part becomes the current target part, as in the other part writers in this
            // file.
            this._partWordprocessing = part;

            HashSet<uint> durableIds = new HashSet<uint>();
            uint durableId;
            Random random = new Random();

            // Iterates _comments in the same order as WriteComments. When called from there, every
            // comment has an entry in ids, so no comment is skipped.
            foreach (KeyValuePair<Comment, object[]> kvp in this._comments)
            {
                Comment comment = kvp.Key;
                if (ids.TryGetValue(comment, out uint id))
                {
                    var e = xmlns.xe_w16cid("commentEx");
                    commentsExtended.Add(e);

                    do
                    {
                        durableId = (uint)random.Next();
                    }
                    while (durableIds.Contains(durableId));
                    durableIds.Add(durableId);

                    // key is guaranteed to be unique by the previous depended code
                    DocXProperty.SetAttr(e, xmlns.w16cid, "paraId", id.ToString("x"));
                    DocXProperty.SetAttr(e, xmlns.w16cid, "durableId", durableId.ToString("x"));
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                commentsExtendedXml.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Builds word/commentsExtensible.xml with one w15:commentEx for each comment in ids,
        /// holding the paraId and the done flag taken from Resolved.
        /// </summary>
        private void WriteCommentsExtensible(Dictionary<Comment, uint> ids)
        {
            // Create the word/commentsExtensible.xml part.
            Uri uri = new Uri(CONST._commentsExtensibleUri, UriKind.Relative);
            PackagePart part = this._package.CreatePart(PackUriHelper.ResolvePartUri(this._mainDocument.Uri, uri), CONST._commentsExtensibleContentType, CompressionOption.Normal);
            this._mainDocument.CreateRelationship(uri, TargetMode.Internal, CONST._commentsExtensibleRelationshipType);

            // Create the commentEx element.
            XDocument commentsExtensibleXml = XDocument.Parse(CONST._commentsExtensible);
            XElement commentsExtensible = commentsExtensibleXml.FirstNode as XElement;
            DocXProperty.SetAttr(commentsExtensible, xmlns.xml, "space", "preserve");

            this._partWordprocessing = part;

            foreach (KeyValuePair<Comment, object[]> kvp in this._comments)
            {
                Comment comment = kvp.Key;
                if (ids.TryGetValue(comment, out uint id))
                {
                    var e = xmlns.xe_w15("commentEx");
                    commentsExtensible.Add(e);

                    DocXProperty.SetAttr(e, xmlns.w15, "paraId", id.ToString("x"));
                    // paraIdParent is written only when ReplyTo is set and that parent comment
                    // also received an id; a reply to a comment outside _comments gets none.
                    if (comment.ReplyTo != null && ids.TryGetValue(comment.ReplyTo, out uint parentId))
                    {
                        DocXProperty.SetAttr(e, xmlns.w15, "paraIdParent", parentId.ToString("x"));
                    }
                    DocXProperty.SetAttr(e, xmlns.w15, "done", comment.Resolved);
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                commentsExtensibleXml.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }
        }

        /// <summary>
        /// Writes word/comments.xml with one w:comment for each entry in _comments, then writes the
        /// two commentEx parts using the paraIds generated here. Element 0 of each value array is
        /// the comment's w:id and must be a boxed int, or the cast throws.
        /// </summary>
        private void WriteComments()
        {
            // Create the word/comments.xml part.
            Uri uri = new Uri(CONST._commentsUri, UriKind.Relative);
            PackagePart part = this._package.CreatePart(PackUriHelper.ResolvePartUri(this._mainDocument.Uri, uri), CONST._commentsContentType, CompressionOption.Normal);
            this._mainDocument.CreateRelationship(uri, TargetMode.Internal, CONST._commentsRelationshipType);

            // Create the comments element.
            XDocument commentsXml = XDocument.Parse(CONST._comments);
            XElement comments = commentsXml.FirstNode as XElement;
            DocXProperty.SetAttr(comments, xmlns.xml, "space", "preserve");

            this._partWordprocessing = part;

            Dictionary<Comment, uint> ids = new Dictionary<Comment, uint>();
            uint paraId;
            XElement lastPara;
            Random random = new Random();

            foreach (KeyValuePair<Comment, object[]> kvp in this._comments)
            {
                Comment comment = kvp.Key;
                int id = (int)kvp.Value[0];

                XElement e = xmlns.xe_w("comment");
                comments.Add(e);

                DocXProperty.SetAttr(e, xmlns.w, "id", id);
                DocXProperty.SetAttr(e, xmlns.w, "author", comment.Author ?? string.Empty);
                // The escaped colons keep ':' as a literal separator whatever the current culture,
                // giving year-month-day, 'T', hours:minutes:seconds and a literal Z.
                DocXProperty.SetAttr(e, xmlns.w, "date", comment.Date.ToString(@"yyyy-MM-ddTHH\:mm\:ssZ"));
                // A null Author or Initials is written as an empty attribute rather than being
                // omitted.
                DocXProperty.SetAttr(e, xmlns.w, "initials", comment.Initials ?? string.Empty);

                // These ids link w:comment with the w15 and w16cid commentEx elements; they must be unique.
                do
                {
                    // ContainsValue scans every stored id, so drawing a fresh paraId costs time
                    // linear in the number of comments already written.
                    paraId = (uint)random.Next();
                }
                while (ids.ContainsValue(paraId));
                ids[comment] = paraId;

                this.WriteBlocks(e, kvp.Key.Blocks, true);

                // The paraId is attached only to the last w:p that is a direct child of the
                // comment. A comment without one gets no w14:paraId, though its id is still passed
                // to the commentEx parts.
                lastPara = e.Elements(XName.Get("p", xmlns.w.NamespaceName)).LastOrDefault();
                if (lastPara != null)
                {
                    DocXProperty.SetAttr(lastPara, xmlns.w14, "paraId", paraId.ToString("x"));
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                commentsXml.Save(stream, System.Xml.Linq.SaveOptions.None);
                stream.Flush();
            }

            // Both commentEx writers need the ids filled in above, so they must run after the
            // loop.
            WriteCommentsExtensible(ids);
            WriteCommentsExtended(ids);
        }

        /// <summary>
        /// Appends one w:docPart to changesRoot for each glossary part. Each docPart gets a
        /// docPartPr (name, optional description, category name and gallery, types with an optional
        /// AllTypes flag, behaviors, guid, optional basedOn) and a docPartBody holding the part's
        /// blocks. Child elements appear in the order they are added.
        /// </summary>
        private void WriteGlossaryDocumentXml(XElement changesRoot)
        {
            this._sectionCurrent = null;
            // Clearing the section and pointing the current part at the glossary document makes
            // the blocks below write into that part.
            this._partWordprocessing = this._mainDocument;
            foreach (GlossaryDocumentPart glossaryDocumentPart in this._document.GlossaryParts.Values)
            {
                XElement docPart = xmlns.xe_w("docPart");
                changesRoot.Add(docPart);

                XElement docPartPr = xmlns.xe_w("docPartPr");
                docPart.Add(docPartPr);

                DocXProperty.AddValProperty(docPartPr, xmlns.w, "name", glossaryDocumentPart.Name);
                if (!string.IsNullOrEmpty(glossaryDocumentPart.Description))
                {
                    DocXProperty.AddValProperty(docPartPr, xmlns.w, "description", glossaryDocumentPart.Description);
                }

                XElement category = xmlns.xe_w("category");
                docPartPr.Add(category);
                DocXProperty.AddValProperty(category, xmlns.w, "name", glossaryDocumentPart.Category);
                DocXProperty.AddValProperty(category, xmlns.w, "gallery", glossaryDocumentPart.Gallery);

                XElement types = xmlns.xe_w("types");
                docPartPr.Add(types);
                if (glossaryDocumentPart.AllTypes)
                {
                    // AllTypes is set as an attribute of w:types, while each individual type is
                    // added as a child element.
                    DocXProperty.SetAttr(types, xmlns.w, "AllTypes", true);
                }
                foreach (string type in glossaryDocumentPart.Types)
                {
                    DocXProperty.AddValProperty(types, xmlns.w, "type", type);
                }

                XElement behaviors = xmlns.xe_w("behaviors");
                docPartPr.Add(behaviors);
                foreach (string behavior in glossaryDocumentPart.Behaviors)
                {
                    DocXProperty.AddValProperty(behaviors, xmlns.w, "behavior", behavior);
                }

                DocXProperty.AddValProperty(docPartPr, xmlns.w, "guid", glossaryDocumentPart.Guid);

                if (glossaryDocumentPart.Style != null)
                {
                    DocXProperty.AddValProperty(docPartPr, xmlns.w, "basedOn", glossaryDocumentPart.Style.Name);
                }

                XElement docPartBody = xmlns.xe_w("docPartBody");
                docPart.Add(docPartBody);
                // The element id counter restarts at zero for each docPart body.
                this.currentElementId = 0;
                this.WriteBlocks(docPartBody, glossaryDocumentPart.Blocks, false);

                if (this._currentRevisionGroup != null)
                {
                    // A pending revision group is written into this docPart's body and then
                    // cleared, so it is not carried into the next docPart.
                    this.WriteRevisionGroup(docPartBody, this._currentRevisionGroup, this._currentRevisionLimit);
                    this._currentRevisionGroup = null;
                }
            }
        }

        /// <summary>
        /// Mirrors the reset in SaveDocument, but _mainDocument here names the glossary part, while
        /// the mainDocument parameter is the real main document. That real part is used only as the
        /// source of the new glossary relationship.
        /// </summary>
        private void SaveGlossaryDocument(DocumentCore glossary, Package package, PackagePart mainDocument, SaveOptions saveOptions)
        {
            // Store all parameters related to the main document for further use.
            this._document = glossary;
            this._docxSaveOptions = (DocxSaveOptions)saveOptions;

            this._listFormats.Clear();
            this._listStyles.Clear();
            this._headers.Clear();
            this._footers.Clear();
            this._footnotes.Clear();
            this._endnotes.Clear();
            this._comments.Clear();
            this._relationKeys.Clear();
            this.currentFootnoteId = 1;
            this.currentEndnoteId = 1;

            this._package = package;

            // Package's API dosen't support to look for a part by uri.
            this._mainDocument = this._package.GetParts().Where((part) => part.Uri.OriginalString.Equals("/word/glossary/document.xml")).FirstOrDefault();
            // When this branch runs, the existing glossary document is kept and its docParts
            // element is filled with the new entries.
            if (this._mainDocument != null)
            {
                using (Stream docGlossStream = this._mainDocument.GetStream(FileMode.Open, FileAccess.ReadWrite))
                {
                    XDocument docGlossXml = XDocument.Load(docGlossStream);

                    // Prepare a changes elemnt.
                    XElement changes = docGlossXml.Root.Element(XName.Get("docParts", xmlns.w.NamespaceName));
                    if (changes == null)
                    {
                        changes = xmlns.xe_w("docParts");
                        docGlossXml.Root.Add(changes);
                    }
                    changes.RemoveNodes();

                    // Write all glossary elements here.
                    this.WriteGlossaryDocumentXml(changes);

                    // Re-write file.
                    docGlossStream.SetLength(0);
                    docGlossXml.Save(docGlossStream, System.Xml.Linq.SaveOptions.None);
                    docGlossStream.Flush();
                }
            }
            else
            {
                // If there is no such file we should create a part.
                this._mainDocument = this._package.CreatePart(new Uri(CONST._glossaryDocumentUri, UriKind.Relative), CONST._glossaryDocumentContentType, CompressionOption.Normal);
                // The relationship is created from the real main document part, using the relative
                // URI rather than the absolute part URI.
                mainDocument.CreateRelationship(new Uri(CONST._glossaryDocumentRelativeUri, UriKind.Relative), TargetMode.Internal, CONST._glossaryDocumentRelationshipType);

                XDocument mainDocXml = XDocument.Parse(CONST._glossaryDocumentXmlData);

                // Write all glossary elements here.
                this.WriteGlossaryDocumentXml(mainDocXml.Root.FirstNode as XElement);

                using (Stream mainDocStream = this._mainDocument.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    mainDocXml.Save(mainDocStream, System.Xml.Linq.SaveOptions.None);
                    mainDocStream.Flush();
                }
            }

            // Write footnotes, endnotes, styles, headers, footers.
            this.WriteAdditionalDocuments(true);
        }
    }
}
