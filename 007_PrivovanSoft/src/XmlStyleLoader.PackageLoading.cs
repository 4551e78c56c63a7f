/*
 * Reads a package opened with System.IO.Packaging into a DocumentModel. Process copies the input
 * into memory, opens it read-write, finds the main document part and passes it to ProcessParts.
 * ProcessParts walks that part's relationships in a fixed order and gives each related XML part to
 * a reader. Readers that record relationship ids depend on SetCurrentPart, which sets currentPart
 * and empties deletedRelationIds and other per-part state before each such part loads. When
 * options.IsVisible() returns true, many parts are unlinked and deleted after use, selected XML
 * parts are rewritten by ReplaceTextValues, and the resulting bytes can be kept. A nested document
 * part is loaded by a fresh loader over the same package, with isNested set so package-level
 * properties are read once and chaining stops one level down.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Builds one FontGlyph per selected element from up to four variant children, each pointing
    /// through a relationship of currentPart to a part that OpenFontStream reads. It relies on
    /// SetCurrentPart having been called for the part this XML came from, because relationship ids
    /// resolve against currentPart and the ids queued for deletion go into deletedRelationIds. For
    /// example, an element with two variant children, where only one id exists on currentPart,
    /// yields a glyph holding one FontReader and queues that one id.
    /// </summary>
    private void LoadImageRelations(XDocument xml)
    {
        // Reused across elements and cleared at the start of each; ToArray copies its contents
        // into the glyph, so clearing later does not affect glyphs already stored.
        List<FontReader> fonts = new List<FontReader>();
        foreach (XElement fontElement in xml.Root.Elements().Where(ElementPredicates.Instance.IsSmartTagElement))
        {
            string fontName = XmlAttributeConverter.ReadAttribute<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810));
            fonts.Clear();
            string[] variantNames = new string[]
            {
                EmbeddedStrings.GetString(-1351923047),
                EmbeddedStrings.GetString(-1351923068),
                EmbeddedStrings.GetString(-1351923022),
                EmbeddedStrings.GetString(-1351923038)
            };
            foreach (string variantName in variantNames)
            {
                // Only the first child with each local name is used; a missing variant is skipped
                // rather than treated as an error.
                XElement variant = XmlElementExtensions.FirstElementByLocalName(fontElement, XName.Get(variantName, XmlNamespaces.DefaultNamespace.NamespaceName));
                if (variant == null)
                {
                    continue;
                }
                string relationshipId = XmlAttributeConverter.ReadAttribute<string>(variant, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579));
                // An empty id, a missing currentPart or an id unknown to currentPart all skip the
                // variant silently, so bad references never reach GetRelationship, which would
                // throw for an unknown id.
                if (string.IsNullOrEmpty(relationshipId) || currentPart == null || !currentPart.RelationshipExists(relationshipId))
                {
                    continue;
                }
                PackageRelationship relationship = currentPart.GetRelationship(relationshipId);
                // External targets are not loaded, yet their ids still fall through to the
                // deletion list below.
                if (relationship.TargetMode == TargetMode.Internal)
                {
                    // A null reader from OpenFontStream is dropped, so a variant whose part cannot
                    // be read just leaves the glyph with fewer readers.
                    FontReader font = OpenFontStream(FindPackagePart(relationship.TargetUri), fontName, XmlAttributeConverter.ReadAttribute<string>(variant, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922996)));
                    if (font != null)
                    {
                        fonts.Add(font);
                    }
                }
                // Ids are only queued here; the caller deletes them from the part after this
                // method returns and the part's stream is closed.
                if (options.IsVisible())
                {
                    deletedRelationIds.Add(relationshipId);
                }
            }
            // An element whose variants all fail adds nothing, and an existing cache entry under
            // the same name is left as it was; otherwise the indexer replaces any earlier glyph
            // with that name.
            if (fonts.Count > 0)
            {
                document.GetResourceCache()[fontName] = new FontGlyph(fontName, fonts.ToArray());
            }
        }
    }

    /// <summary>
    /// Must run before reading any part whose readers use currentPart or deletedRelationIds;
    /// without it, ids queued while reading one part would be deleted from the next part too.
    /// </summary>
    private void SetCurrentPart(PackagePart part)
    {
        currentPart = part;
        anchorNames.Clear();
        basePath = null;
        deletedRelationIds.Clear();
    }

    /// <summary>
    /// Clears every collection and nulls every field the loader fills, so one instance can run
    /// Process again without data left from an earlier run.
    /// </summary>
    private void ResetState()
    {
        bulletStyles.Clear();
        baseTemplates.Clear();
        groupsByName.Clear();
        clipsByName.Clear();
        chartsByName.Clear();
        attachments.Clear();
        charts.Clear();
        definedNames.Clear();
        pendingItems.Clear();
        colorMap.Clear();
        // Refills colorMap so that every key from 1 to 12 is present with the same entry, rather
        // than leaving the map empty after Clear.
        for (int month = 1; month <= 12; month++)
        {
            colorMap[(CalendarMonth)month] = Color.q;
        }
        currentName = null;
        baseName = null;
        keyName = null;
        altLabelDefault = null;
        pendingText = null;
        altLabelOther = null;
        culture = null;
        fallbackCulture = null;
        defaultCulture = null;
        documentPart = null;
        currentPart = null;
        hasChanges = false;
        cultureNames.Clear();
        altLabelsByCulture.Clear();
    }

    /// <summary>
    /// Rewrites, in place, the default attribute of every element in the tree (root included) whose
    /// name matches any of three names, using bulletStyles as a lookup from old value to Binding.
    /// Values that are empty or not found are left unchanged, so calling this on a tree with no
    /// matches changes nothing.
    /// </summary>
    private void ReplaceTextValues(XElement root)
    {
        ElementNameFilter filter = new ElementNameFilter();
        filter.primaryName = XName.Get(EmbeddedStrings.GetString(-1351918851), XmlNamespaces.DefaultNamespace.NamespaceName);
        filter.alternateName = XName.Get(EmbeddedStrings.GetString(-1351919366), XmlNamespaces.DefaultNamespace.NamespaceName);
        filter.fallbackName = XName.Get(EmbeddedStrings.GetString(-1351919268), XmlNamespaces.DefaultNamespace.NamespaceName);
        foreach (XElement element in root.DescendantsAndSelf().Where(filter.MatchesAnyName))
        {
            string value = XmlAttributeConverter.ReadDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace);
            Binding binding;
            // bulletStyles is filled by the readers ProcessParts calls, so this only has an effect
            // after ProcessParts has run.
            if (!string.IsNullOrEmpty(value) && bulletStyles.TryGetValue(value, out binding))
            {
                XmlAttributeConverter.WriteDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace, binding.klb());
            }
        }
    }

    /// <summary>
    /// Sets documentPart from the first package-level relationship that the predicate accepts,
    /// resolving its target against the relationship's source URI. It must run before ProcessParts,
    /// which dereferences documentPart right away.
    /// </summary>
    private void FindPackageRoot()
    {
        PackageRelationship relationship = package.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsOfficeDocumentRelationship);
        if (relationship != null)
        {
            System.Uri partUri = PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
            documentPart = package.GetPart(partUri);
            return;
        }
        // A package with no such relationship cannot be loaded, so the failure is an IOException
        // rather than a null documentPart.
        throw new IOException(EmbeddedStrings.GetString(-1351922946));
    }

    /// <summary>
    /// Each section finds the first relationship of documentPart that a predicate or a type string
    /// selects, reads the target part, and, when options.IsVisible() returns true, removes the
    /// relationship and deletes the part. The order matters: tables must be read before table
    /// links, and the package-level properties and nested document come last and are skipped when
    /// isNested is true.
    /// </summary>
    private void ProcessParts(bool isNested)
    {
        // This part is read but never deleted, and SetCurrentPart is not called first, so its
        // reader sees the currentPart left from earlier.
        PackageRelationship definedNamesRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsImageRelationKind);
        if (definedNamesRelationship != null)
        {
            using (Stream stream = FindPackagePart(definedNamesRelationship.TargetUri).GetStream())
            {
                ReadDefinedNames(XDocument.Load(stream));
            }
        }

        PackageRelationship settingsRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsAudioRelationship);
        if (settingsRelationship != null)
        {
            using (Stream stream = FindPackagePart(settingsRelationship.TargetUri).GetStream())
            {
                ReadDocumentSettings(XDocument.Load(stream));
            }
            // The relationship is deleted before the part; the part URI is resolved against
            // documentPart.Uri because the relative TargetUri is stored on that part.
            if (options.IsVisible())
            {
                documentPart.DeleteRelationship(settingsRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, settingsRelationship.TargetUri));
            }
        }

        PackageRelationship fontsRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsVideoRelationship);
        if (fontsRelationship != null)
        {
            PackagePart fontsPart = FindPackagePart(fontsRelationship.TargetUri);
            // After the read, deletedRelationIds holds the ids LoadImageRelations queued from this
            // part, and they are removed from fontsPart before the part itself is deleted.
            SetCurrentPart(fontsPart);
            using (Stream stream = fontsPart.GetStream())
            {
                LoadImageRelations(XDocument.Load(stream));
            }
            if (options.IsVisible())
            {
                foreach (string relationshipId in deletedRelationIds)
                {
                    if (fontsPart.RelationshipExists(relationshipId))
                    {
                        fontsPart.DeleteRelationship(relationshipId);
                    }
                }
                documentPart.DeleteRelationship(fontsRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, fontsRelationship.TargetUri));
            }
        }

        // This part is never read; it is only removed, and only when options.IsVisible() returns
        // true.
        PackageRelationship droppedRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsPackageImageRelationship);
        if (droppedRelationship != null && options.IsVisible())
        {
            documentPart.DeleteRelationship(droppedRelationship.Id);
            package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, droppedRelationship.TargetUri));
        }

        PackageRelationship bindingsRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsPackageLinkRelationship);
        if (bindingsRelationship != null)
        {
            using (Stream stream = FindPackagePart(bindingsRelationship.TargetUri).GetStream())
            {
                ReadSheetBindings(XDocument.Load(stream));
            }
            if (options.IsVisible())
            {
                documentPart.DeleteRelationship(bindingsRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, bindingsRelationship.TargetUri));
            }
        }

        // Follows the same pattern as the fonts section: set the current part, read it, then
        // remove the queued ids, the relationship and the part.
        PackageRelationship stylesRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsPackageStyleRelationship);
        if (stylesRelationship != null)
        {
            PackagePart stylesPart = FindPackagePart(stylesRelationship.TargetUri);
            SetCurrentPart(stylesPart);
            using (Stream stream = stylesPart.GetStream())
            {
                ReadDocument(XDocument.Load(stream));
            }
            if (options.IsVisible())
            {
                foreach (string relationshipId in deletedRelationIds)
                {
                    if (stylesPart.RelationshipExists(relationshipId))
                    {
                        stylesPart.DeleteRelationship(relationshipId);
                    }
                }
                documentPart.DeleteRelationship(stylesRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, stylesRelationship.TargetUri));
            }
        }

        // ToArray takes a snapshot, so deleting relationships inside the loop does not alter the
        // sequence being enumerated; every matching relationship is handled, not just the first.
        foreach (PackageRelationship templateRelationship in documentPart.GetRelationships().Where(ElementPredicates.Instance.IsPackageFontRelationship).ToArray())
        {
            PackagePart templatePart = FindPackagePart(templateRelationship.TargetUri);
            SetCurrentPart(templatePart);
            // A null result is not stored, but the part is still removed below. Templates are
            // keyed by the relationship id, so two relationships to the same part give two
            // entries.
            ItemGroup2 template = ReadPart(templatePart);
            if (template != null)
            {
                blockTemplates[templateRelationship.Id] = template;
            }
            if (options.IsVisible())
            {
                foreach (string relationshipId in deletedRelationIds)
                {
                    if (templatePart.RelationshipExists(relationshipId))
                    {
                        templatePart.DeleteRelationship(relationshipId);
                    }
                }
                documentPart.DeleteRelationship(templateRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, templateRelationship.TargetUri));
            }
        }

        // The primary and secondary groups use one reader; the target dictionary and LoadMode
        // decide where results go, clipsByName here and chartsByName next.
        PackageRelationship primaryGroupRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsPackageMetadataRelationship);
        if (primaryGroupRelationship != null)
        {
            PackagePart primaryGroupPart = FindPackagePart(primaryGroupRelationship.TargetUri);
            SetCurrentPart(primaryGroupPart);
            using (Stream stream = primaryGroupPart.GetStream())
            {
                ReadSheetGroup(XDocument.Load(stream), clipsByName, LoadMode.Primary);
            }
            if (options.IsVisible())
            {
                foreach (string relationshipId in deletedRelationIds)
                {
                    if (primaryGroupPart.RelationshipExists(relationshipId))
                    {
                        primaryGroupPart.DeleteRelationship(relationshipId);
                    }
                }
                documentPart.DeleteRelationship(primaryGroupRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, primaryGroupRelationship.TargetUri));
            }
        }

        PackageRelationship secondaryGroupRelationship = documentPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsPackageCustomXmlRelationship);
        if (secondaryGroupRelationship != null)
        {
            PackagePart secondaryGroupPart = FindPackagePart(secondaryGroupRelationship.TargetUri);
            SetCurrentPart(secondaryGroupPart);
            using (Stream stream = secondaryGroupPart.GetStream())
            {
                ReadSheetGroup(XDocument.Load(stream), chartsByName, LoadMode.Secondary);
            }
            if (options.IsVisible())
            {
                foreach (string relationshipId in deletedRelationIds)
                {
                    if (secondaryGroupPart.RelationshipExists(relationshipId))
                    {
                        secondaryGroupPart.DeleteRelationship(relationshipId);
                    }
                }
                documentPart.DeleteRelationship(secondaryGroupRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, secondaryGroupRelationship.TargetUri));
            }
        }

        // Each matching relationship points to a binary part that must itself link to an XML
        // descriptor; the bytes become a NamedItem's value, and the descriptor supplies its name
        // and aliases.
        foreach (PackageRelationship embeddedRelationship in documentPart.GetRelationships().Where(ElementPredicates.Instance.IsPackageVbaRelationship).ToArray())
        {
            PackagePart embeddedPart = FindPackagePart(embeddedRelationship.TargetUri);
            PackageRelationship descriptorRelationship = embeddedPart.GetRelationships().FirstOrDefault(ElementPredicates.Instance.IsPackageUserRelationship);
            // Without a descriptor the part is skipped entirely: no item is added and nothing is
            // deleted.
            if (descriptorRelationship == null)
            {
                continue;
            }
            NamedItem item = new NamedItem();
            using (Stream data = embeddedPart.GetStream())
            {
                data.Position = 0L;
                item.SetValue(new byte[data.Length]);
                // The buffer is sized from the stream length, and the cast assumes the part is
                // below 2 GB; Read is repeated until the buffer is full or the stream ends.
                byte[] bytes = item.GetValue();
                int total = 0;
                int read;
                while (total < bytes.Length && (read = data.Read(bytes, total, bytes.Length - total)) > 0)
                {
                    total += read;
                }
            }
            // The descriptor URI is resolved against the embedded part, not documentPart, because
            // the relationship belongs to the embedded part.
            using (Stream descriptorStream = package.GetPart(PackUriHelper.ResolvePartUri(embeddedPart.Uri, descriptorRelationship.TargetUri)).GetStream())
            {
                XDocument descriptor = XDocument.Load(descriptorStream, LoadOptions.PreserveWhitespace);
                item.SetName(XmlAttributeConverter.ReadAttribute<string>(descriptor.Root, XmlNamespaces.JobNamespace, EmbeddedStrings.GetString(-1351922974)));
                XElement aliasList = XmlElementExtensions.FirstElementByLocalName(descriptor.Root, XName.Get(EmbeddedStrings.GetString(-1351928553), XmlNamespaces.JobNamespace.NamespaceName));
                if (aliasList != null)
                {
                    // Aliases come from children of the first list element only; empty or missing
                    // alias values are skipped.
                    foreach (XElement aliasElement in XmlElementExtensions.ElementsByLocalName(aliasList, XName.Get(EmbeddedStrings.GetString(-1351928572), XmlNamespaces.JobNamespace.NamespaceName)))
                    {
                        string alias = XmlAttributeConverter.ReadAttribute<string>(aliasElement, XmlNamespaces.JobNamespace, EmbeddedStrings.GetString(-1351928524));
                        if (!string.IsNullOrEmpty(alias))
                        {
                            item.GetAliases().Add(alias);
                        }
                    }
                }
            }
            // The item is added only after both the bytes and the descriptor have been read, so an
            // exception in either leaves the document without it.
            document.GetContentItems().Add(item);
            // Both relationships are removed before both parts are deleted, so neither part is
            // still referenced when it is deleted.
            if (options.IsVisible())
            {
                embeddedPart.DeleteRelationship(descriptorRelationship.Id);
                documentPart.DeleteRelationship(embeddedRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(embeddedPart.Uri, descriptorRelationship.TargetUri));
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, embeddedRelationship.TargetUri));
            }
        }

        PackageRelationship tablesRelationship = documentPart.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928534)).FirstOrDefault();
        // Stays null when no tables part exists, which disables the two table-related sections
        // that follow.
        Dictionary<string, ScopeNode> tables = null;
        if (tablesRelationship != null)
        {
            PackagePart tablesPart = FindPackagePart(tablesRelationship.TargetUri);
            SetCurrentPart(tablesPart);
            using (Stream stream = tablesPart.GetStream())
            {
                tables = ReadTables(XDocument.Load(stream));
            }
            if (options.IsVisible())
            {
                foreach (string relationshipId in deletedRelationIds)
                {
                    if (tablesPart.RelationshipExists(relationshipId))
                    {
                        tablesPart.DeleteRelationship(relationshipId);
                    }
                }
                documentPart.DeleteRelationship(tablesRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, tablesRelationship.TargetUri));
            }
        }

        PackageRelationship tableLinksRelationship = documentPart.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928423)).FirstOrDefault();
        // Links are applied only to tables already read; with no tables, this relationship and its
        // part stay in the package.
        if (tableLinksRelationship != null && tables != null)
        {
            PackagePart tableLinksPart = FindPackagePart(tableLinksRelationship.TargetUri);
            SetCurrentPart(tableLinksPart);
            using (Stream stream = tableLinksPart.GetStream())
            {
                LinkTableRelations(XDocument.Load(stream), tables);
            }
            if (options.IsVisible())
            {
                documentPart.DeleteRelationship(tableLinksRelationship.Id);
                package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, tableLinksRelationship.TargetUri));
            }
        }

        // This part is never read; it is removed only when tables were read and
        // options.IsVisible() returns true.
        PackageRelationship tableExtraRelationship = documentPart.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928373)).FirstOrDefault();
        if (options.IsVisible() && tableExtraRelationship != null && tables != null)
        {
            documentPart.DeleteRelationship(tableExtraRelationship.Id);
            package.DeletePart(PackUriHelper.ResolvePartUri(documentPart.Uri, tableExtraRelationship.TargetUri));
        }

        // Nested loads stop here, so package-level properties are read once by the outer loader
        // and no further nested document is followed.
        if (isNested)
        {
            return;
        }

        // Package-level relationships are resolved against their SourceUri, here the package root,
        // unlike the document-part relationships above.
        PackageRelationship coreRelationship = package.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928769)).FirstOrDefault();
        if (coreRelationship != null)
        {
            System.Uri coreUri = PackUriHelper.ResolvePartUri(coreRelationship.SourceUri, coreRelationship.TargetUri);
            using (Stream stream = package.GetPart(coreUri).GetStream())
            {
                ReadCoreProperties(XDocument.Load(stream, LoadOptions.PreserveWhitespace));
            }
            if (options.IsVisible())
            {
                package.DeleteRelationship(coreRelationship.Id);
                package.DeletePart(coreUri);
            }
        }

        // If the first relationship type is absent, the second is tried; only one of them is read.
        PackageRelationship extendedRelationship = package.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928733)).FirstOrDefault();
        if (extendedRelationship == null)
        {
            extendedRelationship = package.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928635)).FirstOrDefault();
        }
        if (extendedRelationship != null)
        {
            System.Uri extendedUri = PackUriHelper.ResolvePartUri(extendedRelationship.SourceUri, extendedRelationship.TargetUri);
            using (Stream stream = package.GetPart(extendedUri).GetStream())
            {
                ReadExtendedProperties(XDocument.Load(stream, LoadOptions.PreserveWhitespace));
            }
            if (options.IsVisible())
            {
                package.DeleteRelationship(extendedRelationship.Id);
                package.DeletePart(extendedUri);
            }
        }

        PackageRelationship customRelationship = package.GetRelationshipsByType(EmbeddedStrings.GetString(-1351928014)).FirstOrDefault();
        if (customRelationship != null)
        {
            System.Uri customUri = PackUriHelper.ResolvePartUri(customRelationship.SourceUri, customRelationship.TargetUri);
            using (Stream stream = package.GetPart(customUri).GetStream())
            {
                ReadCustomProperties(XDocument.Load(stream, LoadOptions.PreserveWhitespace));
            }
            if (options.IsVisible())
            {
                package.DeleteRelationship(customRelationship.Id);
                package.DeletePart(customUri);
            }
        }

        // A nested document found through documentPart is loaded by a new loader that keeps its
        // own state and writes to its own DocumentModel.
        PackageRelationship nestedRelationship = documentPart.GetRelationshipsByType(EmbeddedStrings.GetString(-1351927914)).FirstOrDefault();
        if (nestedRelationship != null)
        {
            System.Uri nestedUri = PackUriHelper.ResolvePartUri(nestedRelationship.SourceUri, nestedRelationship.TargetUri);
            XmlStyleLoader nestedLoader = new XmlStyleLoader();
            // The nested loader receives the same package, so its deletions change the package
            // that Process later saves.
            document.SetParentDocument(nestedLoader.LoadFromPackage(package, package.GetPart(nestedUri), options));
            // The OR keeps hasChanges true if either loader set it; the outer value is never
            // cleared by the nested result.
            hasChanges |= nestedLoader.hasChanges;
        }
    }

    /// <summary>
    /// Loads the document rooted at mainPart from a package that is already open, for nested
    /// documents. It skips FindPackageRoot and reads no package-level properties, because
    /// ProcessParts gets true. The returned model is owned by the caller, here the outer loader,
    /// which sets it as the parent document.
    /// </summary>
    private DocumentModel LoadFromPackage(Package sourcePackage, PackagePart mainPart, TextOptions textOptions)
    {
        // ResetState runs first because this loader is fresh per call but its collections still
        // need the default entries ResetState puts in.
        ResetState();
        options = textOptions;
        document = new DocumentModel();
        document.GetNumbering().u(14);
        package = sourcePackage;
        documentPart = mainPart;
        // Both branches process the parts the same way; only this branch also rewrites XML parts.
        if (textOptions.IsVisible())
        {
            ProcessParts(true);
            ReadWorksheetParts();
            // The parts come from documentPart's relationships, filtered by target, mapped to
            // parts and filtered again, so only XML parts the predicates accept are rewritten.
            IEnumerable<PackagePart> parts = documentPart.GetRelationships()
                .Where(ElementPredicates.Instance.IsExternalTarget)
                .Select(GetRelatedPart)
                .Where(ElementPredicates.Instance.IsXmlContentPart);
            foreach (PackagePart part in parts)
            {
                using (Stream stream = part.GetStream())
                {
                    XDocument xml = XDocument.Load(stream);
                    if (xml.Root != null)
                    {
                        ReplaceTextValues(xml.Root);
                    }
                    // Truncating before Save keeps leftover bytes from the old content from
                    // trailing the new XML when the new text is shorter.
                    stream.SetLength(0L);
                    xml.Save(stream);
                    stream.Flush();
                }
            }
        }
        else
        {
            ProcessParts(true);
            ReadWorksheetParts();
        }
        return document;
    }

    /// <summary>
    /// Entry point: the input is copied into memory, opened as a read-write package and read into a
    /// new DocumentModel. The package is saved into the buffer on disposal, so the buffer holds any
    /// deletions and rewrites when hasChanges is read.
    /// </summary>
    public DocumentModel Process(Stream input, CodecProviderBase provider)
    {
        ResetState();
        // The cast throws InvalidCastException if provider is not a TextOptions.
        options = (TextOptions)provider;
        document = new DocumentModel();
        document.GetNumbering().u(14);
        // Working on an in-memory copy lets the package be opened read-write and changed without
        // writing to the caller's input stream.
        using (MemoryStream buffer = new MemoryStream())
        {
            input.CopyTo(buffer);
            if (options.IsVisible())
            {
                // The same order holds in both branches: the root must be found before
                // ProcessParts, and ApplyWorkbookProperties runs after all parts are read.
                using (Package opened = Package.Open(buffer, FileMode.Open, FileAccess.ReadWrite))
                {
                    package = opened;
                    FindPackageRoot();
                    ProcessParts(false);
                    ApplyWorkbookProperties();
                    // Unlike LoadFromPackage, this selects parts through internal targets and
                    // different predicates, so a different set of parts is rewritten.
                    IEnumerable<PackagePart> parts = documentPart.GetRelationships()
                        .Where(ElementPredicates.Instance.IsInternalTarget)
                        .Select(GetRelatedPartByUri)
                        .Where(ElementPredicates.Instance.IsXmlContentPartAlt);
                    foreach (PackagePart part in parts)
                    {
                        using (Stream stream = part.GetStream())
                        {
                            XDocument xml = XDocument.Load(stream);
                            if (xml.Root != null)
                            {
                                ReplaceTextValues(xml.Root);
                            }
                            stream.SetLength(0L);
                            xml.Save(stream);
                            stream.Flush();
                        }
                    }
                }
                // This check comes after the using block, once the disposed package has written
                // its changes into buffer; reading earlier could miss them.
                if (hasChanges)
                {
                    // The copy is taken only when hasChanges is true; otherwise the layout
                    // engine's value is left untouched.
                    document.GetLayoutEngine().u = buffer.ToArray();
                }
            }
            else
            {
                // The package is still opened read-write, so any changes ProcessParts makes go
                // into the in-memory copy; they are discarded when buffer is disposed.
                using (Package opened = Package.Open(buffer, FileMode.Open, FileAccess.ReadWrite))
                {
                    package = opened;
                    FindPackageRoot();
                    ProcessParts(false);
                    ApplyWorkbookProperties();
                }
            }
            return document;
        }
    }
}
