/*
 * Builds a DocumentCore from a DocX package. LoadDocument and the part-based pxc overload fill the
 * shared fields (options in pvr, the new model in pvs, the package in pvt, the starting part in
 * pvu), then call pxc(Boolean). That method looks up relationships from pvu in a fixed order,
 * loads each matching part's XML and passes it to its own parser. Comments come before the
 * comments extension part, because that part needs the map the comments produce. When unsupported
 * features are preserved, most parsed parts are deleted from a writable copy of the package and
 * the remaining XML parts are rewritten; the copy's bytes are kept on the model when pvw is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;



namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Each single-instance part is found with FirstOrDefault, so only the first matching
        /// relationship is used and a missing one is skipped. Header/footer and custom XML
        /// relationships are handled in loops. With parseOnly true the method stops after the
        /// comment parts and never reads the package-level parts or the glossary, which is how the
        /// glossary reader avoids recursing. Under PreserveUnsupportedFeatures, relationships are
        /// always deleted before their target parts, and part URIs are resolved against the source
        /// that owns the relationship.
        /// </summary>
        private void pxc(Boolean parseOnly)
        {
            PackageRelationship firstRelationship = pvu.GetRelationships().Where(qaz).FirstOrDefault();
            // This part is parsed but, unlike the later ones, is never deleted from the package in
            // preservation mode.
            if (firstRelationship != null)
            {
                using (Stream stream = pxc(firstRelationship.TargetUri).GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxh(xdoc);
                }
            }

            PackageRelationship secondRelationship = pvu.GetRelationships().Where(qba).FirstOrDefault();
            if (secondRelationship != null)
            {
                using (Stream stream = pxc(secondRelationship.TargetUri).GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxg(xdoc);
                }

                // The relationship and its part are removed only after the stream is closed, so a
                // parsed part does not stay in the preserved copy.
                if (pvr.PreserveUnsupportedFeatures)
                {
                    pvu.DeleteRelationship(secondRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, secondRelationship.TargetUri));
                }
            }

            PackageRelationship thirdRelationship = pvu.GetRelationships().Where(qbb).FirstOrDefault();
            if (thirdRelationship != null)
            {
                PackagePart thirdPart = pxc(thirdRelationship.TargetUri);
                // ybw runs on the part before its XML is parsed, so anything it records is in
                // place before pxj sees the document.
                ybw(thirdPart);
                using (Stream stream = thirdPart.GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxj(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    // Only ids in pvy that actually exist on this part are removed from it before
                    // the part itself is deleted.
                    foreach (string relId in pvy)
                    {
                        if (thirdPart.RelationshipExists(relId))
                        {
                            thirdPart.DeleteRelationship(relId);
                        }
                    }
                    pvu.DeleteRelationship(thirdRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, thirdRelationship.TargetUri));
                }
            }

            PackageRelationship skippedRelationship = pvu.GetRelationships().Where(qbc).FirstOrDefault();
            // This part is never parsed; in preservation mode it is only dropped, and without
            // preservation it is left alone.
            if (skippedRelationship != null && pvr.PreserveUnsupportedFeatures)
            {
                pvu.DeleteRelationship(skippedRelationship.Id);
                pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, skippedRelationship.TargetUri));
            }

            PackageRelationship fourthRelationship = pvu.GetRelationships().Where(qbd).FirstOrDefault();
            if (fourthRelationship != null)
            {
                using (Stream stream = pxc(fourthRelationship.TargetUri).GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxi(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    pvu.DeleteRelationship(fourthRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, fourthRelationship.TargetUri));
                }
            }

            PackageRelationship fifthRelationship = pvu.GetRelationships().Where(qbe).FirstOrDefault();
            if (fifthRelationship != null)
            {
                PackagePart fifthPart = pxc(fifthRelationship.TargetUri);
                ybw(fifthPart);
                using (Stream stream = fifthPart.GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxc(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    foreach (string relId in pvy)
                    {
                        if (fifthPart.RelationshipExists(relId))
                        {
                            fifthPart.DeleteRelationship(relId);
                        }
                    }
                    pvu.DeleteRelationship(fifthRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, fifthRelationship.TargetUri));
                }
            }

            // header and footer parts
            foreach (PackageRelationship headerFooterRelationship in pvu.GetRelationships().Where(qbf).ToArray())
            {
                // The relationships were copied with ToArray, so deleting them inside this loop
                // does not alter the sequence being enumerated.
                PackagePart headerFooterPart = pxc(headerFooterRelationship.TargetUri);
                ybw(headerFooterPart);
                HeaderFooter headerFooter = pxc(headerFooterPart);
                if (headerFooter != null)
                {
                    // A null result is not stored. The map is keyed by relationship id, and the
                    // indexer overwrites rather than throwing if an id repeats.
                    pwb[headerFooterRelationship.Id] = headerFooter;
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    foreach (string relId in pvy)
                    {
                        if (headerFooterPart.RelationshipExists(relId))
                        {
                            headerFooterPart.DeleteRelationship(relId);
                        }
                    }
                    pvu.DeleteRelationship(headerFooterRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, headerFooterRelationship.TargetUri));
                }
            }

            // footnotes
            PackageRelationship footnotesRelationship = pvu.GetRelationships().Where(qbg).FirstOrDefault();
            if (footnotesRelationship != null)
            {
                PackagePart footnotesPart = pxc(footnotesRelationship.TargetUri);
                ybw(footnotesPart);
                using (Stream stream = footnotesPart.GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    // Footnotes and endnotes go through the same pxc overload and differ only in
                    // the target collection (pwf or pwg) and the NoteType.
                    pxc(xdoc, pwf, NoteType.Footnote);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    foreach (string relId in pvy)
                    {
                        if (footnotesPart.RelationshipExists(relId))
                        {
                            footnotesPart.DeleteRelationship(relId);
                        }
                    }
                    pvu.DeleteRelationship(footnotesRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, footnotesRelationship.TargetUri));
                }
            }

            // endnotes
            PackageRelationship endnotesRelationship = pvu.GetRelationships().Where(qbh).FirstOrDefault();
            if (endnotesRelationship != null)
            {
                PackagePart endnotesPart = pxc(endnotesRelationship.TargetUri);
                ybw(endnotesPart);
                using (Stream stream = endnotesPart.GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxc(xdoc, pwg, NoteType.Endnote);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    foreach (string relId in pvy)
                    {
                        if (endnotesPart.RelationshipExists(relId))
                        {
                            endnotesPart.DeleteRelationship(relId);
                        }
                    }
                    pvu.DeleteRelationship(endnotesRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, endnotesRelationship.TargetUri));
                }
            }

            // embedded custom XML parts
            foreach (PackageRelationship customXmlRelationship in pvu.GetRelationships().Where(qbi).ToArray())
            {
                // Only items that carry a properties relationship are captured; any others are
                // neither read nor deleted, even in preservation mode.
                PackagePart itemPart = pxc(customXmlRelationship.TargetUri);
                PackageRelationship propertiesRelationship = itemPart.GetRelationships().Where(qbj).FirstOrDefault();
                if (propertiesRelationship != null)
                {
                    CustomXmlPart customXmlPart = new CustomXmlPart();
                    using (Stream stream = itemPart.GetStream())
                    {
                        // The data is copied as raw bytes, not as parsed XML, so the item's exact
                        // content is kept.
                        stream.Position = 0;
                        customXmlPart.Data = new byte[stream.Length];
                        int offset = 0;
                        // Read can return fewer bytes than requested, hence the loop. For example,
                        // a 10240-byte part read 4096 bytes at a time gives offsets 0, 4096, 8192
                        // and 10240. A zero return ends the loop early and leaves the remaining
                        // array bytes as zero.
                        while (offset < customXmlPart.Data.Length)
                        {
                            int count = stream.Read(customXmlPart.Data, offset, customXmlPart.Data.Length - offset);
                            if (count <= 0)
                                break;
                            offset += count;
                        }
                    }

                    // The properties relationship belongs to the item part, so its target is
                    // resolved against itemPart.Uri and not the main part.
                    using (Stream stream = pvt.GetPart(PackUriHelper.ResolvePartUri(itemPart.Uri, propertiesRelationship.TargetUri)).GetStream())
                    {
                        // PreserveWhitespace keeps attribute and text values exactly as stored
                        // when the id and schemas are read.
                        XDocument properties = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
                        customXmlPart.Id = DocXProperty.GetAttr<string>(properties.Root, xmlns.ds, t.ani(-1437771223));
                        XElement schemaRefs = Extensions.Element_withoutNS(properties.Root, XName.Get(t.ani(-1437771228), xmlns.ds.NamespaceName));
                        if (schemaRefs != null)
                        {
                            foreach (XElement schemaRef in Extensions.Elements_withoutNS(schemaRefs, XName.Get(t.ani(-1437771049), xmlns.ds.NamespaceName)))
                            {
                                string schema = DocXProperty.GetAttr<string>(schemaRef, xmlns.ds, t.ani(-1437928287));
                                // Empty or absent schema attributes are skipped, so Schemas holds
                                // only non-empty strings.
                                if (!string.IsNullOrEmpty(schema))
                                {
                                    customXmlPart.Schemas.Add(schema);
                                }
                            }
                        }
                    }

                    pvs.CustomXmlParts.Add(customXmlPart);
                    if (pvr.PreserveUnsupportedFeatures)
                    {
                        // Both relationships are deleted first, then both parts: the properties
                        // part, then the item.
                        itemPart.DeleteRelationship(propertiesRelationship.Id);
                        pvu.DeleteRelationship(customXmlRelationship.Id);
                        pvt.DeletePart(PackUriHelper.ResolvePartUri(itemPart.Uri, propertiesRelationship.TargetUri));
                        pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, customXmlRelationship.TargetUri));
                    }
                }
            }

            // comments
            PackageRelationship commentsRelationship = pvu.GetRelationshipsByType(t.ani(-1438015708)).FirstOrDefault();
            // This stays null when there is no comments part, which later disables both
            // extension-part branches.
            Dictionary<string, Comment> commentsById = null;
            if (commentsRelationship != null)
            {
                PackagePart commentsPart = pxc(commentsRelationship.TargetUri);
                ybw(commentsPart);
                using (Stream stream = commentsPart.GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    commentsById = ybs(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    foreach (string relId in pvy)
                    {
                        if (commentsPart.RelationshipExists(relId))
                        {
                            commentsPart.DeleteRelationship(relId);
                        }
                    }
                    pvu.DeleteRelationship(commentsRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, commentsRelationship.TargetUri));
                }
            }

            PackageRelationship commentsExRelationship = pvu.GetRelationshipsByType(t.ani(-1437771065)).FirstOrDefault();
            // The extension part is read only after comments exist, because pxc(xdoc,
            // commentsById) updates the comments ybs produced.
            if (commentsExRelationship != null && commentsById != null)
            {
                PackagePart commentsExPart = pxc(commentsExRelationship.TargetUri);
                ybw(commentsExPart);
                using (Stream stream = commentsExPart.GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream);
                    pxc(xdoc, commentsById);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    pvu.DeleteRelationship(commentsExRelationship.Id);
                    pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, commentsExRelationship.TargetUri));
                }
            }

            PackageRelationship commentsRelatedRelationship = pvu.GetRelationshipsByType(t.ani(-1437771083)).FirstOrDefault();
            // This part is never parsed; in preservation mode it is deleted, and only when
            // comments were loaded.
            if (pvr.PreserveUnsupportedFeatures && commentsRelatedRelationship != null && commentsById != null)
            {
                pvu.DeleteRelationship(commentsRelatedRelationship.Id);
                pvt.DeletePart(PackUriHelper.ResolvePartUri(pvu.Uri, commentsRelatedRelationship.TargetUri));
            }

            // Everything below reads package-level relationships from pvt, not from the main part.
            if (parseOnly)
                return;

            PackageRelationship firstPackageRelationship = pvt.GetRelationshipsByType(t.ani(-1437870340)).FirstOrDefault();
            if (firstPackageRelationship != null)
            {
                // SourceUri of a package-level relationship is the package root, so the target
                // resolves to an absolute part URI.
                Uri uri = PackUriHelper.ResolvePartUri(firstPackageRelationship.SourceUri, firstPackageRelationship.TargetUri);
                using (Stream stream = pvt.GetPart(uri).GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
                    pxd(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    pvt.DeleteRelationship(firstPackageRelationship.Id);
                    pvt.DeletePart(uri);
                }
            }

            PackageRelationship secondPackageRelationship = pvt.GetRelationshipsByType(t.ani(-1437870880)).FirstOrDefault();
            // If no relationship of the first type exists, a second type is tried, and the first
            // match of either is parsed by pxe.
            if (secondPackageRelationship == null)
            {
                secondPackageRelationship = pvt.GetRelationshipsByType(t.ani(-1437770911)).FirstOrDefault();
            }
            if (secondPackageRelationship != null)
            {
                Uri uri = PackUriHelper.ResolvePartUri(secondPackageRelationship.SourceUri, secondPackageRelationship.TargetUri);
                using (Stream stream = pvt.GetPart(uri).GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
                    pxe(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    pvt.DeleteRelationship(secondPackageRelationship.Id);
                    pvt.DeletePart(uri);
                }
            }

            PackageRelationship thirdPackageRelationship = pvt.GetRelationshipsByType(t.ani(-1437869216)).FirstOrDefault();
            if (thirdPackageRelationship != null)
            {
                Uri uri = PackUriHelper.ResolvePartUri(thirdPackageRelationship.SourceUri, thirdPackageRelationship.TargetUri);
                using (Stream stream = pvt.GetPart(uri).GetStream())
                {
                    XDocument xdoc = XDocument.Load(stream, System.Xml.Linq.LoadOptions.PreserveWhitespace);
                    pxf(xdoc);
                }

                if (pvr.PreserveUnsupportedFeatures)
                {
                    pvt.DeleteRelationship(thirdPackageRelationship.Id);
                    pvt.DeletePart(uri);
                }
            }

            // the related glossary document
            PackageRelationship glossaryRelationship = pvu.GetRelationshipsByType(t.ani(-1437770800)).FirstOrDefault();
            if (glossaryRelationship != null)
            {
                Uri uri = PackUriHelper.ResolvePartUri(glossaryRelationship.SourceUri, glossaryRelationship.TargetUri);
                // A separate reader parses the glossary part from the same package with the same
                // options, so its own deletions land in the same package copy.
                DocXReader glossaryReader = new DocXReader();
                pvs.Glossary = glossaryReader.pxc(pvt, pvt.GetPart(uri), pvr);
                // OR-ing the glossary reader's flag means a true value from either reader keeps
                // the preserved bytes in LoadDocument.
                pvw |= glossaryReader.pvw;
            }
        }

        /// <summary>
        /// Parses one part of an already open package, such as the glossary, into a fresh
        /// DocumentCore. It calls pxc(true), so package-level parts and any nested glossary are
        /// skipped.
        /// </summary>
        private DocumentCore pxc(Package package, PackagePart part, DocxLoadOptions options)
        {
            pxe();

            pvr = options;
            pvs = new DocumentCore();
            // The compatibility mode is set on the fresh model before any part is read.
            pvs.Settings.CompatibilityMode = CompatibilityMode.Word2010;
            pvt = package;
            pvu = part;

            // Both branches run pxc(true) and pxd(); preservation additionally rewrites the
            // selected remaining XML parts in place.
            if (options.PreserveUnsupportedFeatures)
            {
                pxc(true);
                pxd();

                foreach (PackagePart packagePart in pvu.GetRelationships()
                    .Where(qbk)
                    .Select(new Func<PackageRelationship, PackagePart>(pxc))
                    .Where(qay))
                {
                    using (Stream stream = packagePart.GetStream())
                    {
                        XDocument xDocument = XDocument.Load(stream);
                        if (xDocument.Root != null)
                            pxf(xDocument.Root);

                        // Truncating before saving matters: if the rewritten XML is shorter, stale
                        // trailing bytes of the old content would otherwise remain in the part.
                        stream.SetLength(0);
                        xDocument.Save(stream);
                        stream.Flush();
                    }
                }
            }
            else
            {
                pxc(true);
                pxd();
            }

            return pvs;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if options is not a DocxLoadOptions.
        /// </summary>
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            pxe();

            pvr = (DocxLoadOptions)options;
            pvs = new DocumentCore();
            pvs.Settings.CompatibilityMode = CompatibilityMode.Word2010;

            if ((options as DocxLoadOptions).PreserveUnsupportedFeatures)
            {
                // The input is copied into memory so the package can be opened read-write and
                // parts deleted without touching the caller's stream.
                using (MemoryStream preservationStream = new MemoryStream())
                {
                    stream.CopyTo(preservationStream);

                    using (Package package = pvt = Package.Open(preservationStream, FileMode.Open, FileAccess.ReadWrite))
                    {
                        // pvu has to refer to the main part before pxc(false) runs, because every
                        // lookup there starts from it.
                        pxf();
                        pxc(false);
                        ybv();

                        foreach (PackagePart packagePart in pvu.GetRelationships()
                            .Where(qbl)
                            .Select(new Func<PackageRelationship, PackagePart>(pxd))
                            .Where(qaz))
                        {
                            using (Stream partStream = packagePart.GetStream())
                            {
                                XDocument xDocument = XDocument.Load(partStream);
                                if (xDocument.Root != null)
                                    pxf(xDocument.Root);

                                partStream.SetLength(0);
                                xDocument.Save(partStream);
                                partStream.Flush();
                            }
                        }
                    }

                    // This runs after the using block has disposed the package, so ToArray
                    // captures the deletions and rewrites made above. The bytes are kept only when
                    // pvw is set.
                    if (pvw)
                    {
                        pvs.Preservation.DocxData = preservationStream.ToArray();
                    }
                }
            }
            else
            {
                using (Package package = pvt = Package.Open(stream, FileMode.Open, FileAccess.Read))
                {
                    pxf();
                    pxc(false);
                    ybv();
                }
            }

            return pvs;
        }

        public IEnumerable<Element> LoadContent(DocumentCore doc, string content, LoadOptions options)
        {
            pvs = doc;
            pvr = options as DocxLoadOptions;
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads a semicolon-separated key:value style attribute. For example, "a:b;c:d" splits
        /// into "a:b" and "c:d", and each of those into a key and a value. If the attribute is
        /// missing or empty, shapeText is left unchanged.
        /// </summary>
        private void pxc(ShapeText shapeText, XElement element)
        {
            string[] pair;
            string style = DocXProperty.GetAttr<string>(element, t.ani(-1438037965));
            if (string.IsNullOrEmpty(style))
            {
                return;
            }

            ShapeAutoFit shapeAutoFit = ShapeAutoFit.NoAutoFit;
            bool vertical = false;
            // This defaults to false, so a vertical style with no direction entry ends up
            // top-to-bottom.
            bool bottomToTop = false;
            // RemoveEmptyEntries drops empty segments such as the one after a trailing semicolon.
            string[] entries = style.Split(new char[]
            {
                ';',
            }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < entries.Length; i++)
            {
                // An entry like "k:" or "k" gives fewer than two pieces and is ignored. In "k:v:w"
                // only "v" is used as the value.
                pair = entries[i].Split(new char[]
                    {
                        ':',
                    }, StringSplitOptions.RemoveEmptyEntries);
                // Keys are compared exactly, with no trimming or case folding, so " k" does not
                // match "k". A later entry with the same key overwrites the earlier one.
                if (pair.Length >= 2)
                {
                    string text = pair[0];
                    if (text == t.ani(-1437770819))
                    {
                        vertical = (pair[1] == t.ani(-1437771659));
                    }
                    else if (text == t.ani(-1437770833))
                    {
                        bottomToTop = (pair[1] == t.ani(-1438055359));
                    }
                    else if (text == t.ani(-1437950352))
                    {
                        // Both auto-fit keys test the same prefix. Whichever matching entry comes
                        // last decides the result, and a non-matching value leaves the earlier
                        // choice in place.
                        if (pair[1].StartsWith(t.ani(-1438093080)))
                        {
                            shapeAutoFit = ShapeAutoFit.FitShapeToText;
                        }
                    }
                    else if (text == t.ani(-1437771703))
                    {
                        if (pair[1].StartsWith(t.ani(-1438093080)))
                        {
                            shapeAutoFit = ShapeAutoFit.FitTextToShape;
                        }
                    }
                }
            }


            // AutoFit is always written once a style exists, falling back to NoAutoFit.
            // TextDirection is written only for a vertical style and is otherwise left as it was.
            shapeText.AutoFit = shapeAutoFit;
            if (!vertical)
            {
                return;
            }
            if (bottomToTop)
            {
                shapeText.TextDirection = TextDirection.BottomToTop;
                return;
            }
            shapeText.TextDirection = TextDirection.TopToBottom;
        }
        private void pxd(ShapeText shapeText, XElement element)
        {
            // The default insets are applied before the attribute check, so a missing attribute
            // still resets the margins to them.
            shapeText.Margins = new Padding(0.1, 0.05, 0.1, 0.05, LengthUnit.Inch);
            string[] array;
            string text = DocXProperty.GetAttr<string>(element, t.ani(-1437757531));
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // StringSplitOptions.None keeps empty slots so positions stay aligned: "0.2in,,0.2in"
            // sets left and right and keeps the default top and bottom. A comma followed by a
            // space also yields an empty slot between them.
            array = text.Split(new char[]
            {
                ',', ' '
            }, StringSplitOptions.None);
            // Each side starts from the default margins set above and is replaced only when its
            // slot is present and not blank.
            var padding = shapeText.Margins;
            double left = padding.Left;
            padding = shapeText.Margins;
            double top = padding.Top;
            padding = shapeText.Margins;
            double right = padding.Right;
            padding = shapeText.Margins;
            double bottom = padding.Bottom;
            if (array.Length >= 1 && !string.IsNullOrWhiteSpace(array[0]))
            {
                left = DocXProperty.ST_UniversalMeasure_R(array[0]);
            }
            if (array.Length >= 2 && !string.IsNullOrWhiteSpace(array[1]))
            {
                top = DocXProperty.ST_UniversalMeasure_R(array[1]);
            }
            if (array.Length >= 3 && !string.IsNullOrWhiteSpace(array[2]))
            {
                right = DocXProperty.ST_UniversalMeasure_R(array[2]);
            }
            if (array.Length >= 4 && !string.IsNullOrWhiteSpace(array[3]))
            {
                bottom = DocXProperty.ST_UniversalMeasure_R(array[3]);
            }
            shapeText.Margins = new Padding(left, top, right, bottom);
        }
    }
}
