/*
 * Loads a word-processing package into the document model: it finds the main part through the
 * package relationships, walks its section elements into ParagraphContent entries, and reads
 * embedded font parts from a font table. FindMainDocumentPart must run before ReadDocumentBody,
 * which reads mainPart and hands each section's body to ReadBlocks through the shared stack r.
 * SetCurrentPart and ResetState clear the per-part and per-load state that the other methods fill.
 * When unsupported features are preserved, relationship ids gathered while reading are used
 * afterwards to prune the main part, whose XML is then rewritten.
 */
using System;

using System.Collections.Generic;

using System.IO;

using System.IO.Packaging;

using System.Linq;


using System.Xml.Linq;

using PrivovanSoft.Document;

internal sealed partial class DocxReader : DocumentLoaderBase

{

    /// <summary>
    /// Needs mainPart set by FindMainDocumentPart. The loop runs only if the root has the matching
    /// child, and sections without a content child are skipped entirely.
    /// </summary>
    private void ReadDocumentBody()

    {

        using (Stream stream = this.mainPart.GetStream())

        {

            if (XDocument.Load(stream) is var xml)

            {

                if (xml.Root.Element(XName.Get(StringTable.Z(-1806851437), WordNamespaces.gje.NamespaceName)) is var sectionsElement && sectionsElement != null)

                {

                    // Runs once, before the loop, so preservedRelationshipIds is emptied here and
                    // then collects ids added while every section is read.
                    SetCurrentPart(this.mainPart);

                    foreach (XElement sectionElement in sectionsElement.Elements(name: XName.Get(StringTable.Z(-1806849089), WordNamespaces.gje.NamespaceName)))

                    {

                        if (sectionElement.Element(XName.Get(StringTable.Z(-1806851452), WordNamespaces.gje.NamespaceName)) is var contentElement && contentElement != null)

                        {

                            ParagraphContent content = new ParagraphContent(this.document);

                            #region Settings

                            if (sectionElement.Element(XName.Get(StringTable.Z(-1806851342), WordNamespaces.gje.NamespaceName)) is var settingsElement && settingsElement != null)

                            {

                                if (settingsElement.Element(XName.Get(StringTable.Z(-1806852211), WordNamespaces.gje.NamespaceName)) is var infoElement && infoElement != null)

                                {

                                    content.Author(ValueConverter.ReadChildValue<string>(infoElement, StringTable.Z(-1806740058), WordNamespaces.gje));

                                    content.Title(ValueConverter.ReadChildValue<string>(infoElement, StringTable.Z(-1806851358), WordNamespaces.gje));

                                }

                                content.Subject(ValueConverter.ReadChildValue<string>(settingsElement, StringTable.Z(-1806740058), WordNamespaces.gje));

                                content.StyleName(ValueConverter.ReadChildValue<string>(settingsElement, StringTable.Z(-1806852098), WordNamespaces.gje));

                                content.Numbering(ValueConverter.ReadChildValue<string>(settingsElement, StringTable.Z(-1806851372), WordNamespaces.gje));

                                // The style is looked up by the id read from settings; a style
                                // that is not a ParagraphStyle gives null through the "as" cast.
                                content.ParagraphStyle(document.Styles[ValueConverter.ReadChildValue<string>(settingsElement, StringTable.Z(-1806739983), WordNamespaces.gje)] as ParagraphStyle);

                                #region Page Doesn't Break Across Pages

                                if (settingsElement.Element(XName.Get(StringTable.Z(-1806851383), WordNamespaces.gje.NamespaceName)) is var prefixElement && prefixElement != null)

                                {

                                    // Only child elements accepted by the cached filter become
                                    // prefix lines, each taken through the cached text reader, in
                                    // document order.
                                    content.KeepTogether(ValueConverter.ReadAttribute<bool>(prefixElement, WordNamespaces.gje, StringTable.Z(-1806761788)));

                                    foreach (string line in prefixElement.Elements().Where<XElement>(DocxReader.PredicateCache.ElementFilterEight ?? (DocxReader.PredicateCache.ElementFilterEight = new System.Func<XElement, bool>(DocxReader.PredicateCache.Instance.ElementNameMatchSeven))).Select<XElement, string>(DocxReader.PredicateCache.ElementTextReaderA ?? (DocxReader.PredicateCache.ElementTextReaderA = new System.Func<XElement, string>(DocxReader.PredicateCache.Instance.ReadElementTextOne))))

                                        content.PrefixLines().Add(line);

                                }

                                #endregion

                                if (settingsElement.Element(XName.Get(StringTable.Z(-1806851523), WordNamespaces.gje.NamespaceName)) is var suffixElement && suffixElement != null)

                                {

                                    foreach (string line in suffixElement.Elements().Where<XElement>(DocxReader.PredicateCache.ElementFilterNine ?? (DocxReader.PredicateCache.ElementFilterNine = new System.Func<XElement, bool>(DocxReader.PredicateCache.Instance.ElementNameMatchEight))).Select<XElement, string>(DocxReader.PredicateCache.ElementTextReaderB ?? (DocxReader.PredicateCache.ElementTextReaderB = new System.Func<XElement, string>(DocxReader.PredicateCache.Instance.ReadElementTextTwo))))

                                        content.SuffixLines().Add(item: line);

                                }

                            }

                            #endregion

                            #region Fill Dictionary

                            // An empty or missing subject gets a generated key from the table
                            // prefix plus the current dictionary count. With two entries already
                            // stored, for example, the key ends in "2".
                            if (string.IsNullOrEmpty(value: content.Subject()))

                                content.Subject(StringTable.Z(-1806851539) + this.document.jgq().Count.ToString());

                            // Assignment through the indexer, so a repeated subject replaces the
                            // earlier section's content rather than failing.
                            this.document.jgq()[key: content.Subject()] = content;

                            // The stack is emptied before pushing this section's block collection,
                            // so ReadBlocks starts each section with exactly one target on it.
                            this.r.Clear();

                            this.r.Push(item: content.Blocks());

                            #endregion

                            #region Read Section

                            this.ReadBlocks(new BlockContext(this, contentElement));

                            #endregion

                        }

                    }

                    #region Select (or Remove) Unsupported Sections Relations

                    // Relationship ids are removed only when they pass HasRelationshipInPart. The
                    // root's children are then dropped and the stream is truncated before saving,
                    // so the rewritten XML does not leave old bytes behind it.
                    if (this.loadOptions.PreserveUnsupportedFeatures && xml.Root != null)

                    {

                        foreach (string relationshipId in this.preservedRelationshipIds.Where<string>(HasRelationshipInPart))

                        {

                            this.mainPart.DeleteRelationship(relationshipId);

                        }

                        xml.Root.RemoveNodes();

                        stream.SetLength(value: 0L);

                        xml.Save(stream: stream);

                        stream.Flush();

                    }

                    #endregion

                }

            }

        }

    }

    /// <summary>
    /// Reads the whole part into memory, then XORs its first 32 bytes with a 16-byte key built from
    /// fontKey. Any failure, such as an unparsable key or a part shorter than 32 bytes, is caught
    /// and returns null, so callers only need a null check.
    /// </summary>
    private EmbeddedFont LoadFontPart(PackagePart part, string fontName, string fontKey)

    {

        DocxReader.EmbeddedBlob blob;

        byte[] key;

        int keyIndex, byteIndex;

        EmbeddedFont font;

        try

        {

            using (Stream stream = part.GetStream())

            {

                blob = new DocxReader.EmbeddedBlob();

                // A MemoryStream is copied with ToArray; other streams are read into a buffer
                // sized from their Length.
                if (stream is MemoryStream)

                    blob.Bytes = (stream as MemoryStream).ToArray();

                else

                {

                    blob.Bytes = new byte[stream.Length];

                    stream.ReadAtLeast(blob.Bytes, blob.Bytes.Length, false);

                }

                key = new byte[16];

                // The Guid is parsed and reformatted with a format string from the table. Each
                // pair of characters in the result is then read as one hexadecimal byte, giving
                // the 16 key bytes.
                string keyText = Guid.Parse(fontKey).ToString(StringTable.Z(-1806851558));

                for (keyIndex = 0; keyIndex < key.Length; keyIndex++)

                {

                    key[keyIndex] = Convert.ToByte(keyText.Substring(keyIndex * 2, 2), 16);

                }

                for (byteIndex = 0; byteIndex < 32; byteIndex++)

                {

                    // The key is walked in reverse and wraps every 16 bytes. Byte 0 uses key[15],
                    // byte 15 uses key[0], and byte 16 uses key[15] again.
                    int index = key.Length - byteIndex % key.Length - 1 ;

                    blob.Bytes[byteIndex] ^= key[index];

                }

                // The font gets a factory over the decoded buffer rather than a stream, so it can
                // reopen the bytes whenever it needs them.
                font = EmbeddedFont.Z(new System.Func<Stream>(blob.OpenStream), (Uri)null, false);

            }

        }

        catch

        {

            font = null;

        }

        return font;

    }

    /// <summary>
    /// Reads each font element accepted by the cached filter in the given font table. Relationship
    /// ids are resolved against documentPart, so nothing is loaded while it is null.
    /// </summary>
    private void ReadHeadersAndFooters(XDocument fontTable)

    {

        List<EmbeddedFont> fonts = new List<EmbeddedFont>();

        foreach (XElement fontElement in fontTable.Root.Elements().Where<XElement>(DocxReader.PredicateCache.ElementFilterTen ?? (DocxReader.PredicateCache.ElementFilterTen = new System.Func<XElement, bool>(DocxReader.PredicateCache.Instance.ElementNameMatchNine))))

        {

            string relationshipId, fontName;

            fontName = ValueConverter.ReadAttribute<string>(fontElement, WordNamespaces.gje, StringTable.Z(-1806740058));

            // One list is reused across font elements. It is cleared here and copied out with
            // ToArray before being stored.
            fonts.Clear();

            #region Reading Parts

            // Up to four embed child names are checked per font, so a single face can collect
            // several font variants.
            foreach (string elementName in new string[]{StringTable.Z(-1806851566), StringTable.Z(-1806851457), StringTable.Z(-1806851475), StringTable.Z(-1806851491)})

            {

                if (fontElement.Element(XName.Get(elementName, WordNamespaces.gje.NamespaceName)) is var embedElement && embedElement != null)

                {

                    relationshipId = ValueConverter.ReadAttribute<string>(embedElement, WordNamespaces.gjg, StringTable.Z(-1806739637));

                    if (!string.IsNullOrEmpty(value: relationshipId) && this.documentPart != null && this.documentPart.RelationshipExists(id: relationshipId))

                    {

                        System.IO.Packaging.PackageRelationship relationship = this.documentPart.GetRelationship(id: relationshipId);

                        // Only package-internal targets are loaded as font parts. The id is still
                        // recorded for preservation whatever the target mode.
                        if (relationship.TargetMode == TargetMode.Internal)

                        {

                            if (LoadFontPart(this.ResolvePart(relationship.TargetUri), fontName, ValueConverter.ReadAttribute<string>(embedElement, WordNamespaces.gje, StringTable.Z(-1806851513))) is var font && font != null)

                                fonts.Add(font);

                        }

                        if (this.loadOptions.PreserveUnsupportedFeatures)

                            this.preservedRelationshipIds.Add(relationshipId);

                    }

                }

            }

            #endregion

            #region Save the embedded fonts to a dictionary

            // A font name seen again replaces the earlier face. Fonts whose parts all failed to
            // load add no entry.
            if (fonts.Count > 0)

                this.document.jgo()[fontName] = new FontFace3(fontName, fonts.ToArray());

            #endregion

        }

    }

    /// <summary>
    /// Switches the part that relationship ids are resolved against and drops the state tied to the
    /// previous part: bookmarks, the current list id and the preserved relationship ids.
    /// </summary>
    private void SetCurrentPart(PackagePart part)

    {

        this.documentPart = part;

        this.bookmarkMap.Clear();

        this.currentListId = null;

        this.preservedRelationshipIds.Clear();

    }

    private void ResetState()

    {

        this.styles.Clear();

        this.listStyles.Clear();

        this.listFormats.Clear();

        this.footnotes.Clear();

        this.endnotes.Clear();

        this.comments.Clear();

        this.pens.Clear();

        this.fillBrushes.Clear();

        this.brushes.Clear();

        this.themeColors.Clear();

        // Theme color keys 1 through 12 are re-added as Color.Empty, so later lookups find an
        // entry even before a theme is read.
        for (int index = 1; index <= 12; index++)

            this.themeColors[(ThemeColorKey)index] = Color.Empty;

        this.defaultAsciiFont = null;

        this.defaultEastAsiaFont = null;

        this.cachedText = null;

        this.defaultAsciiThemeFont = null;

        this.sourceName = null;

        this.defaultComplexThemeFont = null ;

        this.culture3 = null;

        this.culture2 = null;

        this.culture = null;

        // Clearing mainPart and documentPart means FindMainDocumentPart and SetCurrentPart must
        // run again before the body or font table is read.
        this.mainPart = null;

        this.documentPart = null;

        this.isInitialized = false;

        this.fontNamesByCulture.Clear();

        this.cultureDisplayNameByCulture.Clear();

    }

    /// <summary>
    /// Rewrites the value attribute of the root and of each descendant whose name matches any of
    /// the three names, replacing a style id with that style's Name. Empty or unknown ids are left
    /// as they are.
    /// </summary>
    private void ApplyStyleNames(XElement root)

    {

        DocxReader.NameSetMatcher matcher = new DocxReader.NameSetMatcher();

        matcher.PrimaryName = XName.Get(localName: StringTable.Z(-1806847476), WordNamespaces.gje.NamespaceName);

        matcher.AlternateName = XName.Get(localName: StringTable.Z(-1806847989), WordNamespaces.gje.NamespaceName);

        matcher.TertiaryName = XName.Get(localName: StringTable.Z(-1806847571), WordNamespaces.gje.NamespaceName);

        foreach (var element in root.DescendantsAndSelf().Where<XElement>(matcher.ElementPredicate ?? (matcher.ElementPredicate = new System.Func<XElement, bool>(matcher.MatchesAnyName))))

        {

            string styleId = ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.gje);

            Style style;

            if (!string.IsNullOrEmpty(value: styleId) && this.styles.TryGetValue(key: styleId, value: out style))

                ValueConverter.WriteValue<string>(element, WordNamespaces.gje, style.Name);

        }

    }

    private void FindMainDocumentPart()

    {

        // Takes the first package-level relationship accepted by the cached filter and resolves
        // its target relative to its source.
        if (System.Linq.Enumerable.FirstOrDefault<System.IO.Packaging.PackageRelationship>((IEnumerable<System.IO.Packaging.PackageRelationship >)this.package.GetRelationships(), DocxReader.PredicateCache.RelationshipFilterOne ?? (DocxReader.PredicateCache.RelationshipFilterOne = new System.Func<System.IO.Packaging.PackageRelationship, bool>(DocxReader.PredicateCache.Instance.RelTypeMatchOne))) is PackageRelationship relationship)

        {

            Uri partUri = PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);

            // A package without such a relationship cannot be loaded, so the else branch throws an
            // IOException instead of leaving mainPart null.
            this.mainPart = this.package.GetPart(partUri: partUri);

        }

        else

            throw new IOException(StringTable.Z(-1806850631));

    }

}
