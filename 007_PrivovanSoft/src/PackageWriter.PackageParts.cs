/*
 * Builds the secondary parts of a System.IO.Packaging package from the in-memory document model.
 * It writes numbered sheet and chart parts per item group, two note-style parts built from
 * containers, embedded content items with their property parts, a font table with embedded font
 * data, and an entry list with two companion id maps. Save is the entry point: it calls the
 * writers in a fixed order and skips most of them when their source collection is empty. Most
 * writers share one pattern: create a part, parse an XML template, point currentPart at the new
 * part, fill the root, then save the XDocument into the part stream. WriteEntryList generates the
 * paragraph ids that WriteLinkMap and WriteIdMap consume, so those two run only from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class PackageWriter : IStreamSerializer
{
    /// <summary>
    /// Writes one part per FirstPassItems group, numbered from one, so group 0 becomes part 1 and
    /// group 2 becomes part 3. Unlike the connector and shape writers, this method creates no
    /// relationship from documentPart.
    /// </summary>
    private void WriteSheetParts()
    {
        for (int i = 0; i < this.FirstPassItems.Count; i++)
        {
            // The relative URI is resolved against documentPart.Uri on the next line, so the part
            // name is relative to the main document part.
            Uri uri = new Uri(EmbeddedStrings.GetString(-1352035943) + (i + 1).ToString() + EmbeddedStrings.GetString(-1352089571), UriKind.Relative);
            PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351930803), CompressionOption.Normal);
            // Each part starts from a freshly parsed template. FirstNode is cast to the root
            // element, so the template text must begin with an element; otherwise header is null
            // and the attribute write fails.
            XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351930691));
            XElement header = document.FirstNode as XElement;
            XmlAttributeConverter.WriteAttribute<string>(header, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
            // ElementCounter restarts at zero for every part, and currentPart is switched before
            // WriteBlocks runs, so both refer to this part while its blocks are written.
            this.ElementCounter = 0;
            this.currentPart = packagePart;
            ItemGroup2 group = this.FirstPassItems[i];
            this.WriteBlocks(header, group.Items(), true);
            // The stream is opened only after WriteBlocks has built the whole XML tree in memory,
            // so a failure while writing blocks leaves the part empty instead of half written.
            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }
    }

    /// <summary>
    /// Works like the sheet writer but over SecondPassItems, with its own name prefix and content
    /// type. Numbering restarts at 1 here, so the two sets of parts share only the suffix string.
    /// </summary>
    private void WriteChartParts()
    {
        for (int i = 0; i < this.SecondPassItems.Count; i++)
        {
            Uri uri = new Uri(EmbeddedStrings.GetString(-1352035996) + (i + 1).ToString() + EmbeddedStrings.GetString(-1352089571), UriKind.Relative);
            PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351930185), CompressionOption.Normal);
            XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351930137));
            XElement header = document.FirstNode as XElement;
            XmlAttributeConverter.WriteAttribute<string>(header, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
            this.ElementCounter = 0;
            this.currentPart = packagePart;
            ItemGroup2 group = this.SecondPassItems[i];
            this.WriteBlocks(header, group.Items(), true);
            using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                document.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }
    }

    /// <summary>
    /// Writes a single part and links it from documentPart. The part holds two leading entries plus
    /// one entry per item in Containers. The leading entries get ids -1 and 0, with contents from
    /// the numbering object's kqd and kqe. Container i is written with id i+1, so the first
    /// container is 1 and the fifth is 5.
    /// </summary>
    private void WriteConnectorParts()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351931679), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351931123), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351920190));
        XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351931016));
        XElement root = document.FirstNode as XElement;
        XmlAttributeConverter.WriteAttribute<string>(root, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        this.currentPart = packagePart;
        // The two leading entries share an element name and differ only in their type value and
        // fixed id. Because the container ids start at 1, they never collide with -1 or 0.
        XElement separator = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352009627));
        root.Add(separator);
        XmlAttributeConverter.WriteAttribute<string>(separator, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351925229));
        XmlAttributeConverter.WriteAttribute<int>(separator, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), -1);
        this.ElementCounter = 0;
        this.WriteBlocks(separator, this.DocumentModel.GetNumbering().kqd(), true);
        XElement continuation = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352009627));
        root.Add(continuation);
        XmlAttributeConverter.WriteAttribute<string>(continuation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351922408));
        XmlAttributeConverter.WriteAttribute<int>(continuation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), 0);
        this.ElementCounter = 0;
        this.WriteBlocks(continuation, this.DocumentModel.GetNumbering().kqe(), true);
        for (int i = 0; i < this.Containers.Count; i++)
        {
            // ElementCounter is reset for every entry, exactly as for the two leading entries.
            XElement noteElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352009627));
            root.Add(noteElement);
            XmlAttributeConverter.WriteAttribute<int>(noteElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), i + 1);
            this.ElementCounter = 0;
            ContainerElement2 container = this.Containers[i];
            NodeAxis insertedNode = null;
            // Unnamed containers get a LineBreak marker at the start of their first paragraph, but
            // only when no Field node in the container has a y() that is a Qj. Named containers
            // get their name as a text run unless the first paragraph's text already starts with
            // it. For example, with name "3", a paragraph reading "3 See above" gets nothing and
            // one reading "See above" gets a leading "3" run.
            if (string.IsNullOrEmpty(container.GetName()))
            {
                if (!container.Select(true, new NodeKind[]
                {
                    NodeKind.Field
                }).Any((TreeNode2 x) => x.y() is Qj))
                {
                    var firstParagraph = container.Select(true, new NodeKind[]
                    {
                        NodeKind.Paragraph
                    }).FirstOrDefault<TreeNode2>() as ControlNode;
                    if (firstParagraph != null)
                    {
                        // The marker takes its style from the container layout's lbe(), the same
                        // source used for the named text run below.
                        LineBreak mark = new LineBreak(this.DocumentModel, BreakKind.pgUndefined);
                        mark.Z(container.GetLayout().lbe());
                        firstParagraph.Context2().Insert(0, mark);
                        // insertedNode remembers the temporary node so that it can be taken out
                        // again once the entry is written.
                        insertedNode = mark;
                    }
                }
            }
            else
            {
                var firstParagraph = container.Select(true, new NodeKind[]
                {
                    NodeKind.Paragraph
                }).FirstOrDefault<TreeNode2>() as ControlNode;
                // The check uses StartsWith on the paragraph's full range text. A name that is a
                // prefix of longer leading text also counts as already present.
                if (firstParagraph != null && !firstParagraph.Range().ToString().StartsWith(container.GetName()))
                {
                    TextRun5 markText = new TextRun5(this.DocumentModel, container.GetName());
                    markText.Style(container.GetLayout().lbe());
                    firstParagraph.Context2().Insert(0, markText);
                    insertedNode = markText;
                }
            }
            // WriteBlocks sees the container with the temporary node in place. The node is then
            // removed through its Z() parent, so the document model is back to its previous state
            // once the entry is written.
            this.WriteBlocks(noteElement, container.GetChildren(), true);
            if (insertedNode != null)
            {
                insertedNode.Z().Remove(insertedNode);
            }
        }
        // The part is saved once, after all entries, leading or per container, have been added to
        // the root.
        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            document.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Mirrors WriteConnectorParts but iterates ContainerQueue. It uses kpy and kqb for the leading
    /// entries, with its own element name, part name, content type and relationship type. The
    /// marker insertion and removal logic is identical, so a change to one method normally has to
    /// be made in the other as well.
    /// </summary>
    private void WriteShapeParts()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351936661), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351936618), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351920538));
        XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351936572));
        XElement root = document.FirstNode as XElement;
        XmlAttributeConverter.WriteAttribute<string>(root, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        this.currentPart = packagePart;
        XElement separator = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351920009));
        root.Add(separator);
        XmlAttributeConverter.WriteAttribute<string>(separator, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351925229));
        XmlAttributeConverter.WriteAttribute<int>(separator, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), -1);
        this.ElementCounter = 0;
        this.WriteBlocks(separator, this.DocumentModel.GetNumbering().kpy(), true);
        XElement continuation = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351920009));
        root.Add(continuation);
        XmlAttributeConverter.WriteAttribute<string>(continuation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351922408));
        XmlAttributeConverter.WriteAttribute<int>(continuation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), 0);
        this.ElementCounter = 0;
        this.WriteBlocks(continuation, this.DocumentModel.GetNumbering().kqb(), true);
        // Ids again start at 1 for the first queued container, independent of the numbering in the
        // connector part.
        for (int i = 0; i < this.ContainerQueue.Count; i++)
        {
            XElement noteElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351920009));
            root.Add(noteElement);
            XmlAttributeConverter.WriteAttribute<int>(noteElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), i + 1);
            this.ElementCounter = 0;
            ContainerElement2 container = this.ContainerQueue[i];
            NodeAxis insertedNode = null;
            if (string.IsNullOrEmpty(container.GetName()))
            {
                if (!container.Select(true, new NodeKind[]
                {
                    NodeKind.Field
                }).Any((TreeNode2 x) => x.y() is Qj))
                {
                    var firstParagraph = container.Select(true, new NodeKind[]
                    {
                        NodeKind.Paragraph
                    }).FirstOrDefault<TreeNode2>() as ControlNode;
                    if (firstParagraph != null)
                    {
                        LineBreak mark = new LineBreak(this.DocumentModel, BreakKind.pgUndefined);
                        mark.Z(container.GetLayout().lbe());
                        firstParagraph.Context2().Insert(0, mark);
                        insertedNode = mark;
                    }
                }
            }
            else
            {
                var firstParagraph = container.Select(true, new NodeKind[]
                {
                    NodeKind.Paragraph
                }).FirstOrDefault<TreeNode2>() as ControlNode;
                if (firstParagraph != null && !firstParagraph.Range().ToString().StartsWith(container.GetName()))
                {
                    TextRun5 markText = new TextRun5(this.DocumentModel, container.GetName());
                    markText.Style(container.GetLayout().lbe());
                    firstParagraph.Context2().Insert(0, markText);
                    insertedNode = markText;
                }
            }
            this.WriteBlocks(noteElement, container.GetChildren(), true);
            if (insertedNode != null)
            {
                insertedNode.Z().Remove(insertedNode);
            }
        }
        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            document.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Stores each content item as its own part linked from documentPart. Each item also gets a
    /// small XML properties part linked from the item's part and listing the item's name and
    /// aliases.
    /// </summary>
    private void WriteEmbeddedPackages()
    {
        // The part count is read once, before the loop. Numbering therefore continues after the
        // parts that already exist: with 5 parts present, the items become 6, 7, 8 and so on, even
        // though each iteration adds two more parts.
        int count = this.package.GetParts().Count<PackagePart>();
        for (int i = 0; i < this.DocumentModel.GetContentItems().Count; i++)
        {
            NamedItem item = this.DocumentModel.GetContentItems()[i];
            Uri uri = new Uri(EmbeddedStrings.GetString(-1351936007) + (count + i + 1).ToString() + EmbeddedStrings.GetString(-1352089571), UriKind.Relative);
            // Unlike the other writers, this URI is passed to CreatePart as it is, without
            // resolving it against documentPart.Uri. The relationship below also points at the
            // created part's URI.
            PackagePart packagePart = this.package.CreatePart(uri, EmbeddedStrings.GetString(-1352089584), CompressionOption.Normal);
            this.documentPart.CreateRelationship(packagePart.Uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351919860));
            // An empty byte array still produces the part and its relationship, but no stream is
            // opened, so the part is left without content.
            if (item.GetValue().Length != 0)
            {
                using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    stream.Write(item.GetValue(), 0, item.GetValue().Length);
                    stream.Flush();
                }
            }
            // The properties part reuses the item's number. Its name is resolved against the item
            // part's URI, and its relationship goes from the item part rather than from
            // documentPart.
            Uri propertiesUri = new Uri(EmbeddedStrings.GetString(-1351936029) + (count + i + 1).ToString() + EmbeddedStrings.GetString(-1352089571), UriKind.Relative);
            PackagePart propertiesPart = this.package.CreatePart(PackUriHelper.ResolvePartUri(packagePart.Uri, propertiesUri), EmbeddedStrings.GetString(-1351936493), CompressionOption.Normal);
            packagePart.CreateRelationship(propertiesUri, TargetMode.Internal, EmbeddedStrings.GetString(-1351919752));
            using (Stream propertiesStream = propertiesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                // The item name is spliced between two template fragments, and a null name becomes
                // an empty string. Aliases are appended to the root's first child element in
                // GetAliases order, one child per alias.
                XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351936441) + (item.GetName() ?? string.Empty) + EmbeddedStrings.GetString(-1351936339));
                XElement schemaList = document.Root.FirstNode as XElement;
                foreach (string value in item.GetAliases())
                {
                    XmlAttributeConverter.AppendChildAttribute<string>(schemaList, XmlNamespaces.JobNamespace, EmbeddedStrings.GetString(-1351928572), EmbeddedStrings.GetString(-1351928524), value);
                }
                document.Save(propertiesStream, SaveOptions.None);
                propertiesStream.Flush();
            }
        }
    }

    /// <summary>
    /// Builds the font table part and, for each usable font variant, a separate font data part
    /// linked from the table. Families come from the full resource cache when WriteOptions is
    /// enabled, topped up from UsedNames in either case.
    /// </summary>
    private void WriteImageParts()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351937740), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351937760), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351915428));
        XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351937649));
        XElement root = document.FirstNode as XElement;
        this.currentPart = packagePart;
        // Maps each family name to four variant slots, filled in the order NoFlagMatch,
        // SecondFlagMatch, FirstFlagMatch and BothFlagsMatch. Slot j later picks
        // embedElementNames[j], so the two orders must stay aligned.
        Dictionary<string, FontReader[]> fontsByName = new Dictionary<string, FontReader[]>();
        if (this.WriteOptions.IsEnabled())
        {
            // Every cached font fills all four of its slots unconditionally. A later glyph with
            // the same name overwrites what an earlier one stored.
            foreach (FontGlyph glyph in this.DocumentModel.GetResourceCache())
            {
                FontReader[] variants;
                if (!fontsByName.TryGetValue(glyph.Name(), out variants))
                {
                    variants = new FontReader[4];
                    fontsByName.Add(glyph.Name(), variants);
                }
                variants[0] = glyph.NoFlagMatch();
                variants[1] = glyph.SecondFlagMatch();
                variants[2] = glyph.FirstFlagMatch();
                variants[3] = glyph.BothFlagsMatch();
            }
        }
        // Each name in UsedNames maps to the first cached font with that name, and names with no
        // match are dropped by OfType. This loop fills only slots that are still null, so it never
        // replaces a variant stored by the loop above. A repeated name just finds its slots
        // already filled.
        foreach (FontGlyph usedFont in this.UsedNames.Select((string name) => this.DocumentModel.GetResourceCache().FirstOrDefault((FontGlyph font) => font.Name() == name)).OfType<FontGlyph>())
        {
            FontReader[] variants;
            if (!fontsByName.TryGetValue(usedFont.Name(), out variants))
            {
                variants = new FontReader[4];
                fontsByName.Add(usedFont.Name(), variants);
            }
            if (variants[0] == null)
            {
                variants[0] = usedFont.NoFlagMatch();
            }
            if (variants[1] == null)
            {
                variants[1] = usedFont.SecondFlagMatch();
            }
            if (variants[2] == null)
            {
                variants[2] = usedFont.FirstFlagMatch();
            }
            if (variants[3] == null)
            {
                variants[3] = usedFont.BothFlagsMatch();
            }
        }
        // fontIndex counts across all families, so every embedded font part gets a distinct
        // number. For example, families with 2 and 3 usable variants produce font parts 1 through
        // 5.
        int fontIndex = 0;
        foreach (KeyValuePair<string, FontReader[]> entry in fontsByName)
        {
            // A family whose variants are all null or symbol fonts has nothing to embed and is
            // skipped.
            FontReader font = entry.Value.FirstOrDefault((FontReader y) => y != null && !y.IsSymbolFont());
            if (font == null)
            {
                continue;
            }
            // The family's descriptive data (name, panose, charset, pitch, signature) comes from
            // the first usable variant in slot order, whichever slot that is.
            XElement fontElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352019285));
            root.Add(fontElement);
            XmlAttributeConverter.WriteAttribute<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), font.FamilyName());
            // Each panose byte is formatted separately and the results are concatenated with no
            // separator.
            XmlAttributeConverter.AppendChildValue<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937185), string.Join(string.Empty, font.GetPanose().Select((byte x) => x.ToString(EmbeddedStrings.GetString(-1351937106)))));
            XmlAttributeConverter.AppendChildValue<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352026052), font.HasSymbolCMap() ? EmbeddedStrings.GetString(-1351937210) : EmbeddedStrings.GetString(-1351937199));
            XmlAttributeConverter.AppendChildValue<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937153), EmbeddedStrings.GetString(-1352009300));
            XmlAttributeConverter.AppendChildValue<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937168), EmbeddedStrings.GetString(-1352009839));
            XmlAttributeConverter.AppendChildValue<string>(fontElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937122), font.IsBold() ? EmbeddedStrings.GetString(-1352008852) : EmbeddedStrings.GetString(-1351937134));
            XElement signature = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351937147));
            fontElement.Add(signature);
            // The signature holds four Unicode range words and two code-page words. When an array
            // is all zeros, fixed placeholder strings are written instead. Otherwise only indexes
            // 0–3 and 0–1 are read, so a nonzero array must have at least that many elements.
            int[] unicodeRanges = font.GetUnicodeRanges();
            int[] codePageRanges = font.GetCodePageRanges();
            if (unicodeRanges.All((int x) => x == 0))
            {
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937093), EmbeddedStrings.GetString(-1351937106));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937119), EmbeddedStrings.GetString(-1351937106));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937068), EmbeddedStrings.GetString(-1351937106));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937077), EmbeddedStrings.GetString(-1351937106));
            }
            else
            {
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937093), unicodeRanges[0].ToString(EmbeddedStrings.GetString(-1351937026)));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937119), unicodeRanges[1].ToString(EmbeddedStrings.GetString(-1351937026)));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937068), unicodeRanges[2].ToString(EmbeddedStrings.GetString(-1351937026)));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937077), unicodeRanges[3].ToString(EmbeddedStrings.GetString(-1351937026)));
            }
            if (codePageRanges.All((int x) => x == 0))
            {
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937033), EmbeddedStrings.GetString(-1351937106));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937046), EmbeddedStrings.GetString(-1351937106));
            }
            else
            {
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937033), codePageRanges[0].ToString(EmbeddedStrings.GetString(-1351937026)));
                XmlAttributeConverter.WriteAttribute<string>(signature, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351937046), codePageRanges[1].ToString(EmbeddedStrings.GetString(-1351937026)));
            }
            string[] aliases;
            // The alternate-names element is added only when ValueAliasTable knows the family
            // name; its aliases are joined into the element's default value.
            if (ValueAliasTable.TryGetAliases(font.FamilyName(), out aliases))
            {
                XElement alternateNames = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351937055));
                fontElement.Add(alternateNames);
                XmlAttributeConverter.WriteDefaultAttribute<string>(alternateNames, XmlNamespaces.DefaultNamespace, string.Join(EmbeddedStrings.GetString(-1352019671), aliases));
            }
            string[] embedElementNames = new string[]
            {
                EmbeddedStrings.GetString(-1351923047),
                EmbeddedStrings.GetString(-1351923068),
                EmbeddedStrings.GetString(-1351923022),
                EmbeddedStrings.GetString(-1351923038)
            };
            // Each non-null, non-symbol slot becomes its own part and element. A family with only
            // slots 0 and 3 usable produces two elements, named embedElementNames[0] and
            // embedElementNames[3].
            for (int j = 0; j < 4; j++)
            {
                FontReader variant = entry.Value[j];
                if (variant != null && !variant.IsSymbolFont())
                {
                    fontIndex++;
                    Uri fontUri = new Uri(EmbeddedStrings.GetString(-1351937517) + fontIndex.ToString() + EmbeddedStrings.GetString(-1351937478), UriKind.Relative);
                    PackagePart fontPart = this.package.CreatePart(PackUriHelper.ResolvePartUri(packagePart.Uri, fontUri), EmbeddedStrings.GetString(-1351937489), CompressionOption.Normal);
                    // The relationship is created from the font table part, and its Id goes into
                    // the embed element, which is how the table entry refers to the font part.
                    PackageRelationship relationship = packagePart.CreateRelationship(fontPart.Uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351937430));
                    XElement embedElement = XmlNamespaces.ElementInDefault(embedElementNames[j]);
                    fontElement.Add(embedElement);
                    XmlAttributeConverter.WriteAttribute<string>(embedElement, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579), relationship.Id);
                    // A fresh GUID is made for every variant. It is written into the embed
                    // element, upper-cased and wrapped in fixed strings, and is also the key for
                    // the byte transform below, so both uses must come from the same fontKey.
                    Guid fontKey = Guid.NewGuid();
                    XmlAttributeConverter.WriteAttribute<string>(embedElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922996), EmbeddedStrings.GetString(-1352019601) + fontKey.ToString(EmbeddedStrings.GetString(-1351913239)).ToUpper() + EmbeddedStrings.GetString(-1352019593));
                    byte[] fontData;
                    // The whole font stream is copied into memory because its leading bytes are
                    // modified before the part is written.
                    using (Stream fontStream = variant.BuildStream())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            fontStream.CopyTo(memoryStream);
                            fontData = memoryStream.ToArray();
                        }
                    }
                    // The format used for keyText must start with 32 hex digits, since byte k is
                    // parsed from characters 2k and 2k+1 in base 16. For example, text beginning
                    // "0A1B" gives keyBytes[0] = 10 and keyBytes[1] = 27; non-hex characters there
                    // make Convert.ToByte throw.
                    byte[] keyBytes = new byte[16];
                    string keyText = fontKey.ToString(EmbeddedStrings.GetString(-1351923103));
                    for (int k = 0; k < keyBytes.Length; k++)
                    {
                        keyBytes[k] = Convert.ToByte(keyText.Substring(k * 2, 2), 16);
                    }
                    // Only the first 32 bytes are changed, each XORed with the key bytes taken in
                    // reverse: l = 0 uses keyBytes[15], l = 15 uses keyBytes[0], and l = 16 wraps
                    // back to keyBytes[15]. Applying the same loop again with the same key
                    // restores the original bytes.
                    for (int l = 0; l < 32; l++)
                    {
                        int keyIndex = keyBytes.Length - l % keyBytes.Length - 1;
                        fontData[l] ^= keyBytes[keyIndex];
                    }
                    using (Stream fontPartStream = fontPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
                    {
                        fontPartStream.Write(fontData, 0, fontData.Length);
                        fontPartStream.Flush();
                    }
                }
            }
        }
        // The font table is saved last, after every font part and relationship exists, so the
        // relationship ids written into it are final.
        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            document.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Writes one element per ArgumentCache entry that has a paragraph id in ids. Each element
    /// pairs that id with a freshly drawn durable id, and both are formatted with the same format
    /// string.
    /// </summary>
    private void WriteIdMap(Dictionary<ScopeNode, uint> ids)
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351937315), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351937337), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351928373));
        XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351934672));
        XElement root = document.FirstNode as XElement;
        XmlAttributeConverter.WriteAttribute<string>(root, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        this.currentPart = packagePart;
        // Durable ids are kept unique within this part by redrawing on collision.
        // (uint)random.Next() yields values from 0 to int.MaxValue - 1, so the top bit is never
        // set.
        HashSet<uint> usedDurableIds = new HashSet<uint>();
        Random random = new Random();
        // Iterating ArgumentCache rather than ids makes the output order follow ArgumentCache.
        // Entries with no id are skipped.
        foreach (KeyValuePair<ScopeNode, object[]> entry in this.ArgumentCache)
        {
            ScopeNode node = entry.Key;
            uint paragraphId;
            uint durableId;
            if (ids.TryGetValue(node, out paragraphId))
            {
                XElement idElement = XmlNamespaces.ElementInQuaternary(EmbeddedStrings.GetString(-1351934109));
                root.Add(idElement);
                do
                {
                    durableId = (uint)random.Next();
                }
                while (usedDurableIds.Contains(durableId));
                usedDurableIds.Add(durableId);
                XmlAttributeConverter.WriteAttribute<string>(idElement, XmlNamespaces.QuaternaryNamespace, EmbeddedStrings.GetString(-1351922747), paragraphId.ToString(EmbeddedStrings.GetString(-1351937026)));
                XmlAttributeConverter.WriteAttribute<string>(idElement, XmlNamespaces.QuaternaryNamespace, EmbeddedStrings.GetString(-1351934061), durableId.ToString(EmbeddedStrings.GetString(-1351937026)));
            }
        }
        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            document.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Writes one element per ArgumentCache entry that has a paragraph id. Each element carries
    /// that id, the parent's id and the node's IsFlagged value. The parent attribute appears only
    /// when the parent is non-null and also has an id in ids; a node whose parent was never given
    /// an id gets no parent attribute.
    /// </summary>
    private void WriteLinkMap(Dictionary<ScopeNode, uint> ids)
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351934077), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351934042), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351928423));
        XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351934452));
        XElement root = document.FirstNode as XElement;
        XmlAttributeConverter.WriteAttribute<string>(root, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        this.currentPart = packagePart;
        foreach (KeyValuePair<ScopeNode, object[]> entry in this.ArgumentCache)
        {
            ScopeNode node = entry.Key;
            uint paragraphId;
            if (ids.TryGetValue(node, out paragraphId))
            {
                XElement linkElement = XmlNamespaces.ElementInTertiary(EmbeddedStrings.GetString(-1351913920));
                root.Add(linkElement);
                XmlAttributeConverter.WriteAttribute<string>(linkElement, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351922747), paragraphId.ToString(EmbeddedStrings.GetString(-1351937026)));
                uint parentId;
                if (node.GetParent() != null && ids.TryGetValue(node.GetParent(), out parentId))
                {
                    XmlAttributeConverter.WriteAttribute<string>(linkElement, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351922698), parentId.ToString(EmbeddedStrings.GetString(-1351937026)));
                }
                // The flag is written for every listed node, with no condition on parent or id.
                XmlAttributeConverter.WriteAttribute<bool>(linkElement, XmlNamespaces.TertiaryNamespace, EmbeddedStrings.GetString(-1351922715), node.IsFlagged());
            }
        }
        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            document.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Writes the entry list part with one element per ArgumentCache entry, then passes the
    /// paragraph ids it assigned to WriteLinkMap and WriteIdMap.
    /// </summary>
    private void WriteEntryList()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351935930), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351935883), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351928534));
        XDocument document = XDocument.Parse(EmbeddedStrings.GetString(-1351935837));
        XElement root = document.FirstNode as XElement;
        XmlAttributeConverter.WriteAttribute<string>(root, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        this.currentPart = packagePart;
        Dictionary<ScopeNode, uint> paragraphIds = new Dictionary<ScopeNode, uint>();
        Random random = new Random();
        foreach (KeyValuePair<ScopeNode, object[]> entry in this.ArgumentCache)
        {
            ScopeNode node = entry.Key;
            // Value[0] is unboxed straight to int, so it must hold a boxed int; any other type
            // throws InvalidCastException.
            int id = (int)entry.Value[0];
            XElement entryElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351913906));
            root.Add(entryElement);
            XmlAttributeConverter.WriteAttribute<int>(entryElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
            // A null Context2 or Range becomes an empty string, so these attributes are written
            // for every entry.
            XmlAttributeConverter.WriteAttribute<string>(entryElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468), node.Context2() ?? string.Empty);
            XmlAttributeConverter.WriteAttribute<string>(entryElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996), node.GetTimestamp().ToString(EmbeddedStrings.GetString(-1352021230)));
            XmlAttributeConverter.WriteAttribute<string>(entryElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922734), node.Range() ?? string.Empty);
            uint paragraphId;
            // Ids are redrawn until they differ from every id assigned so far in this call.
            // ContainsValue scans all stored values on each draw.
            do
            {
                paragraphId = (uint)random.Next();
            }
            while (paragraphIds.ContainsValue(paragraphId));
            // The id is recorded whether or not a matching paragraph element turns up below, so
            // the link and id maps still list the entry even when nothing in the entry part
            // carries the id.
            paragraphIds[node] = paragraphId;
            this.WriteBlocks(entryElement, entry.Key.GetChildren(), true);
            // Only direct children of the entry element with this name in the default namespace
            // are considered. The last of them receives the id in the secondary namespace.
            XElement lastParagraph = entryElement.Elements(XName.Get(EmbeddedStrings.GetString(-1352035087), XmlNamespaces.DefaultNamespace.NamespaceName)).LastOrDefault<XElement>();
            if (lastParagraph != null)
            {
                XmlAttributeConverter.WriteAttribute<string>(lastParagraph, XmlNamespaces.SecondaryNamespace, EmbeddedStrings.GetString(-1351922747), paragraphId.ToString(EmbeddedStrings.GetString(-1351937026)));
            }
        }
        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            document.Save(stream, SaveOptions.None);
            stream.Flush();
        }
        // These run only after the entry part is saved and paragraphIds is complete. Link map and
        // id map each create their own part and relationship from documentPart.
        this.WriteLinkMap(paragraphIds);
        this.WriteIdMap(paragraphIds);
    }

    /// <summary>
    /// Writes every secondary part in a fixed order. Property parts and the parent document pass
    /// are written only when skipDocumentProperties is false.
    /// </summary>
    private void Save(bool skipDocumentProperties)
    {
        // Embedded packages go first, so the part count they number from covers only parts that
        // already existed before this call.
        if (this.DocumentModel.GetContentItems().Count > 0)
        {
            this.WriteEmbeddedPackages();
        }
        // The content part and the font table are written unconditionally; the later writers each
        // depend on a non-empty source collection.
        WriteContentPart();
        this.WriteImageParts();
        if (this.RenderedItems.Count > 0)
        {
            WriteSectionsPart();
        }
        if (this.ArgumentCache.Count > 0)
        {
            this.WriteEntryList();
        }
        if (this.FirstPassItems.Count > 0)
        {
            this.WriteSheetParts();
        }
        if (this.SecondPassItems.Count > 0)
        {
            this.WriteChartParts();
        }
        // Both note-style parts are written when either list is non-empty, so one of them may hold
        // only its two leading entries.
        if (this.Containers.Count > 0 || this.ContainerQueue.Count > 0)
        {
            this.WriteConnectorParts();
            this.WriteShapeParts();
        }
        this.WriteSettingsPart();
        this.WriteEmptyPart();
        // With skipDocumentProperties set, writing ends after the settings part and
        // WriteEmptyPart: no core, extended or custom properties are written, and the parent
        // document is not processed.
        if (skipDocumentProperties)
        {
            return;
        }
        this.WriteCorePropertiesPart();
        this.WriteExtendedPropertiesPart();
        this.WriteCustomPropertiesPart();
        // A parent document is written by a new PackageWriter into the same package and
        // documentPart, after all of this writer's parts exist. WriteOptions is cast to
        // FileHandler, which throws InvalidCastException if the options object is of another type.
        if (this.DocumentModel.GetParentDocument() != null)
        {
            new PackageWriter().FinishWrite(this.DocumentModel.GetParentDocument(), this.package, this.documentPart, (FileHandler)this.WriteOptions);
        }
    }
}
