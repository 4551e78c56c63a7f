/*
 * Reads style-package XML into the document's model. It builds the leveled sets, text blocks,
 * paragraph and span definitions, and form-field nodes. ReadDocument walks the root children in
 * order and hands item and template elements to their readers. A single links map is shared across
 * every ReadItemElement call, so later items can reuse the set of an earlier one. Most readers
 * give their new object a default name from the page setup's current count, then add it to the
 * page setup. Linked documents and target parts are read from the package, resolved relative to
 * documentPart or currentPart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Registers a GradedSet under the element's id in baseTemplates, then fills its levels from
    /// the level children. Elements without an id are skipped entirely, so nothing is registered
    /// for them.
    /// </summary>
    private void ReadItemElement(XElement element, Dictionary<string, string> links)
    {
        string id = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923916));
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        // The name comes from the name child's default attribute; without that child it falls back
        // to a fixed prefix followed by the id.
        string name;
        XElement nameElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1352025810), XmlNamespaces.DefaultNamespace.NamespaceName));
        if (nameElement != null)
        {
            name = XmlAttributeConverter.ReadDefaultAttribute<string>(nameElement, XmlNamespaces.DefaultNamespace);
        }
        else
        {
            name = EmbeddedStrings.GetString(-1351923856) + id;
        }

        GradedSet list = new GradedSet(name);
        list.SetContext(document);
        baseTemplates[id] = list;

        // Records linkId -> id in the shared links map. Only the first item that declares a given
        // link id is kept, because later duplicates fail the ContainsKey check.
        XElement linkElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351923872), XmlNamespaces.DefaultNamespace.NamespaceName));
        if (linkElement != null)
        {
            string linkId = XmlAttributeConverter.ReadDefaultAttribute<string>(linkElement, XmlNamespaces.DefaultNamespace);
            if (!string.IsNullOrEmpty(linkId) && !links.ContainsKey(linkId))
            {
                links.Add(linkId, id);
            }
        }

        // A reference to a link id that was already recorded makes this id share the earlier
        // item's GradedSet instead of its own. Links are filled in document order, so the item
        // declaring the link must come before the referencing one. The level loop below still
        // writes into the local list, not into the shared set.
        XElement referenceElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351923824), XmlNamespaces.DefaultNamespace.NamespaceName));
        if (referenceElement != null)
        {
            string referenceId = XmlAttributeConverter.ReadDefaultAttribute<string>(referenceElement, XmlNamespaces.DefaultNamespace);
            if (!string.IsNullOrEmpty(referenceId) && links.ContainsKey(referenceId))
            {
                baseTemplates[id] = baseTemplates[links[referenceId]];
            }
        }

        // Only level indices 0 through 8 are read, which matches the nine items of a GradedSet;
        // anything outside that range is skipped before indexing GetItems().
        foreach (XElement levelElement in XmlElementExtensions.ElementsByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351923890), XmlNamespaces.DefaultNamespace.NamespaceName)))
        {
            int levelIndex = XmlAttributeConverter.ReadAttribute<int>(levelElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071));
            if (levelIndex < 0 || levelIndex > 8)
            {
                continue;
            }

            ChartElement style;
            ReadItemDefinition(levelElement, list.GetItems()[levelIndex], out style);
            // A level only ties the set to a style when ReadItemDefinition produced one. The set
            // joins the page setup on the first such level, with its context cleared before Add;
            // the Contains check keeps later levels from adding it again.
            if (style == null)
            {
                continue;
            }

            if (!document.GetPageSetup().Contains(list))
            {
                list.SetContext(null);
                document.GetPageSetup().Add(list, true);
            }

            // The slot records which set and which level the style belongs to.
            IndexedSlot slot = new IndexedSlot();
            slot.SetOwner(list);
            slot.SetIndex(levelIndex);
            style.SetSlot(slot);
        }
    }

    /// <summary>
    /// Dispatches the root's direct children by local name: item elements go to ReadItemElement and
    /// template elements to ReadTemplateDefinition, and all other names are ignored. One links map
    /// lives for the whole call, so link references resolve across items of the same document only.
    /// </summary>
    private void ReadDocument(XDocument xmlDocument)
    {
        Dictionary<string, string> links = new Dictionary<string, string>();
        foreach (XElement child in xmlDocument.Root.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1351923777))
            {
                ReadItemElement(child, links);
            }
            else if (name == EmbeddedStrings.GetString(-1351916048))
            {
                ReadTemplateDefinition(child);
            }
        }
    }

    /// <summary>
    /// Builds a fallback nine-level set once and caches it in context, so repeated calls return the
    /// same instance.
    /// </summary>
    private GradedSet CreateDefaultItem()
    {
        if (context != null)
        {
            return context;
        }

        // Finds the first decimal key not yet used in baseTemplates. Because index is
        // post-incremented, the name suffix is one more than the key. For example, when "0" is
        // free, key = "0", index becomes 1 and the name ends in "1"; when "0" and "1" are taken,
        // key = "2" and the name ends in "3".
        int index = 0;
        string key;
        do
        {
            key = $"{index++}";
        } while (baseTemplates.ContainsKey(key));

        context = new GradedSet(EmbeddedStrings.GetString(-1351923856) + index);
        context.SetContext(document);
        // Unlike sets read by ReadItemElement, this set is registered in baseTemplates but not
        // added to the page setup here.
        baseTemplates[key] = context;

        int[] formatIds =
        {
            -1351923795, -1351923805, -1351923751, -1351923761, -1351923771,
            -1351923717, -1351923727, -1351923737, -1351924195
        };

        // Each level indents 36 points further than the previous one: level 0 gets 36, level 1
        // gets 72, and level 8 gets 324. The first line is set to the negative of the same amount,
        // and a tab stop is placed at the indent.
        for (int level = 0; level < formatIds.Length; level++)
        {
            double indent = 36d * (level + 1);
            var item = context.GetItems()[level];
            item.SetBorderStyle(BorderStyle2.None);
            item.SetAlignment(HorizontalAlign.Left);
            item.SetLineStyle(ILineStyle.None);
            item.SetStartValue(1);
            item.SetFormat(EmbeddedStrings.GetString(formatIds[level]));
            item.GetIndentation().SetFirstLine(-indent);
            item.GetIndentation().SetLeft(indent);
            item.GetIndentation().GetTabStops().Add(new AngleValue(indent, AngleUnit.Point));
        }

        return context;
    }

    /// <summary>
    /// Builds a DataLink named from the page setup's count before it is added. For example, with 5
    /// entries the default name is the prefix plus "5"; a name child replaces it. The base name is
    /// only passed back through baseName for the caller, and stays null if absent. The link is
    /// added to the page setup after all children are read.
    /// </summary>
    private DataLink ReadTextBlock(XElement element, out string baseName)
    {
        DataLink link = new DataLink(EmbeddedStrings.GetString(-1351924205) + document.GetPageSetup().GetCount().ToString());
        baseName = null;
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352025810))
            {
                link.SetName(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1351924217))
            {
                baseName = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351921369))
            {
                ReadBlockContent(child, link.GetRecord());
            }
        }
        document.GetPageSetup().Add(link, true);
        return link;
    }

    /// <summary>
    /// Creates a ChartElement and fills its name, base name and cache settings from the matching
    /// children. Its default name follows the same count-based scheme as ReadTextBlock.
    /// </summary>
    private ChartElement ReadParagraph(XElement element, out string baseName)
    {
        ChartElement definition = new ChartElement(EmbeddedStrings.GetString(-1351924205) + document.GetPageSetup().GetCount().ToString());
        baseName = null;
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352025810))
            {
                definition.SetName(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1351924217))
            {
                baseName = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351921369))
            {
                ReadBlockContent(child, definition.GetCacheSettings());
            }
            else if (name == EmbeddedStrings.GetString(-1351921359))
            {
                // Of ReadTargetEntries' outputs only the slot is kept. The element's slot is
                // replaced only when one was produced, so a later target child without a slot does
                // not clear an earlier one.
                IndexedSlot slot;
                ReadTargetEntries(child, definition.GetBlockSettings(), out CacheSettings _, out slot, out StyleContext _, out BookmarkInfo _, null, null);
                if (slot != null)
                {
                    definition.SetSlot(slot);
                }
            }
        }
        document.GetPageSetup().Add(definition, true);
        return definition;
    }

    /// <summary>
    /// Reads the same child names as ReadParagraph and builds the same kind of ChartElement. It is
    /// registered in the page setup in the same way.
    /// </summary>
    private ChartElement ReadFieldContent(XElement element, out string baseName)
    {
        ChartElement definition = new ChartElement(EmbeddedStrings.GetString(-1351924205) + document.GetPageSetup().GetCount().ToString());
        baseName = null;
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352025810))
            {
                definition.SetName(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1351924217))
            {
                baseName = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351921369))
            {
                ReadBlockContent(child, definition.GetCacheSettings());
            }
            else if (name == EmbeddedStrings.GetString(-1351921359))
            {
                IndexedSlot slot;
                ReadTargetEntries(child, definition.GetBlockSettings(), out CacheSettings _, out slot, out StyleContext _, out BookmarkInfo _, null, null);
                if (slot != null)
                {
                    definition.SetSlot(slot);
                }
            }
        }
        document.GetPageSetup().Add(definition, true);
        return definition;
    }

    /// <summary>
    /// Builds a CompositeElement from up to seven kinds of child, each routed to a different part
    /// of the span. The default name uses the same count-based scheme as the other readers.
    /// </summary>
    private CompositeElement ReadSpan(XElement element, out string baseName)
    {
        CompositeElement span = new CompositeElement(EmbeddedStrings.GetString(-1351924205) + document.GetPageSetup().GetCount().ToString());
        baseName = null;
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352025810))
            {
                span.SetName(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1351924217))
            {
                baseName = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351921251))
            {
                ReadChildren(child, span.GetFootnote(), null);
            }
            else if (name == EmbeddedStrings.GetString(-1351919925))
            {
                // Metadata children are read into a temporary FontSettingsHolder, and only its
                // tables are kept as the span body.
                FontSettingsHolder fontSettings = new FontSettingsHolder();
                ReadMetaChildren(child, fontSettings);
                span.SetBody(fontSettings.GetTables());
            }
            else if (name == EmbeddedStrings.GetString(-1351921325))
            {
                ReadFlagChildren(child, span.GetSidebar());
            }
            else if (name == EmbeddedStrings.GetString(-1351921369))
            {
                ReadBlockContent(child, span.GetHeader());
            }
            else if (name == EmbeddedStrings.GetString(-1351921359))
            {
                ReadTargetChildren(child, span.GetFooter());
            }
            else if (name == EmbeddedStrings.GetString(-1351924167))
            {
                // One StyleBundle is allowed per SeriesKind. A repeated kind is skipped without
                // parsing, so the first child of each kind wins.
                SeriesKind kind = XmlAttributeConverter.ReadAttribute<SeriesKind>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658));
                if (!span.GetChildren().Contains(kind))
                {
                    StyleBundle bundle = new StyleBundle(kind);
                    span.GetChildren().Add(bundle);
                    ParseRules(child, bundle);
                }
            }
        }
        document.GetPageSetup().Add(span, true);
        return span;
    }

    /// <summary>
    /// Creates a section bound to the document and appends it to the document's section collection.
    /// The section is returned so the caller can fill it.
    /// </summary>
    private RootGroup AddNewSection()
    {
        RootGroup section = new RootGroup(document);
        document.Context2().Add(section);
        return section;
    }

    /// <summary>
    /// Resolves the URI relative to the main document part. It returns null for a missing part
    /// instead of calling GetPart, which throws for parts that do not exist.
    /// </summary>
    private PackagePart FindPackagePart(Uri uri)
    {
        Uri partUri = PackUriHelper.ResolvePartUri(documentPart.Uri, uri);
        if (!package.PartExists(partUri))
        {
            return null;
        }
        return package.GetPart(partUri);
    }

    /// <summary>
    /// Applies check-box settings in child order, so a later child overrides an earlier one. For
    /// example, a size child with 20 and then the other size-related child leaves the size null,
    /// not 10.
    /// </summary>
    private void ReadCheckBoxProperties(NullableValueHolder checkBox, XElement element)
    {
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352031156))
            {
                // The stored value is halved: 24 becomes 12.0.
                checkBox.SetSize(XmlAttributeConverter.ReadDefaultAttribute<int>(child, XmlNamespaces.DefaultNamespace) / 2d);
            }
            else if (name == EmbeddedStrings.GetString(-1351924186))
            {
                checkBox.SetSize(null);
            }
            else if (name == EmbeddedStrings.GetString(-1352015490))
            {
                checkBox.SetFlag(XmlAttributeConverter.ReadDefaultAttribute<bool>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1352020064))
            {
                checkBox.SetChecked(XmlAttributeConverter.ReadDefaultAttribute<bool>(child, XmlNamespaces.DefaultNamespace));
            }
        }
    }

    /// <summary>
    /// Copies the selected index, the second index and the item texts in document order. Empty or
    /// missing item texts are skipped here, so they do not take a position in Items().
    /// </summary>
    private void ReadDropDownProperties(ChoiceList list, XElement element)
    {
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1351924135))
            {
                list.SelectedIndex(XmlAttributeConverter.ReadDefaultAttribute<int>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1352015490))
            {
                list.Index(XmlAttributeConverter.ReadDefaultAttribute<int>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1351924150))
            {
                string value = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
                if (!string.IsNullOrEmpty(value))
                {
                    list.Items().Add(value);
                }
            }
        }
    }

    /// <summary>
    /// Copies the text-field kind, text, maximum length and format string from the matching
    /// children.
    /// </summary>
    private void ReadTextProperties(FormattedField field, XElement element)
    {
        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352025658))
            {
                field.SetKind(XmlAttributeConverter.ReadDefaultAttribute<QwKind>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1352015490))
            {
                field.SetText(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
            }
            else if (name == EmbeddedStrings.GetString(-1351924102))
            {
                // A null length becomes int.MaxValue, so a missing limit means no practical cap.
                field.SetMaxLength(XmlAttributeConverter.ReadDefaultAttribute<int?>(child, XmlNamespaces.DefaultNamespace).GetValueOrDefault(int.MaxValue));
            }
            else if (name == EmbeddedStrings.GetString(-1352009676))
            {
                field.SetFormatString(XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace));
            }
        }
    }

    /// <summary>
    /// Collects the properties shared by all form-field kinds into locals, because the concrete
    /// settings object only exists once its type child is met. That child may come after these
    /// children, so the shared values are applied at the end.
    /// </summary>
    private RecordBase ReadFieldSettings(FieldNode field, XElement element)
    {
        string fieldName = null;
        bool isReadOnly = false;
        bool flag = false;
        string text = null;
        string formatString = null;
        string description = null;
        bool descriptionIsAutoText = false;
        string suffix = null;
        bool suffixIsAutoText = false;
        RecordBase settings = null;

        foreach (XElement child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1352025810))
            {
                fieldName = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1352012158))
            {
                isReadOnly = XmlAttributeConverter.ReadDefaultAttribute<bool>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351924118))
            {
                flag = XmlAttributeConverter.ReadDefaultAttribute<bool>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351924069))
            {
                text = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351924039))
            {
                formatString = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
            }
            else if (name == EmbeddedStrings.GetString(-1351924007))
            {
                description = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
                string type = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658));
                // The auto-text flag is only set when the type attribute equals one specific
                // value. Any other or missing type leaves the description as plain text.
                if (!string.IsNullOrEmpty(type) && type == EmbeddedStrings.GetString(-1351923988))
                {
                    descriptionIsAutoText = true;
                }
            }
            else if (name == EmbeddedStrings.GetString(-1351924088))
            {
                suffix = XmlAttributeConverter.ReadDefaultAttribute<string>(child, XmlNamespaces.DefaultNamespace);
                string type = XmlAttributeConverter.ReadAttribute<string>(child, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658));
                if (!string.IsNullOrEmpty(type) && type == EmbeddedStrings.GetString(-1351923988))
                {
                    suffixIsAutoText = true;
                }
            }
            else if (name == EmbeddedStrings.GetString(-1351924024))
            {
                // Each type child replaces settings, so when several appear the last one is
                // returned. Its shared properties come from the whole element, not just the
                // children read before it.
                NullableValueHolder checkBox = new NullableValueHolder(field);
                settings = checkBox;
                ReadCheckBoxProperties(checkBox, child);
            }
            else if (name == EmbeddedStrings.GetString(-1351923973))
            {
                ChoiceList list = new ChoiceList(field);
                settings = list;
                ReadDropDownProperties(list, child);
            }
            else if (name == EmbeddedStrings.GetString(-1351924055))
            {
                FormattedField textField = new FormattedField(field);
                settings = textField;
                ReadTextProperties(textField, child);
            }
        }

        // Without a type child the method returns null, and the collected shared values are
        // discarded.
        if (settings != null)
        {
            settings.SetName(fieldName);
            settings.SetReadOnly(isReadOnly);
            settings.SetFlag(flag);
            settings.SetText(text);
            settings.SetFormatString(formatString);
            settings.SetDescription(description);
            settings.SetDescriptionAutoText(descriptionIsAutoText);
            settings.SetSuffix(suffix);
            settings.SetSuffixAutoText(suffixIsAutoText);
        }
        return settings;
    }

    /// <summary>
    /// Loads the document behind the element's relationship id, choosing a codec from the target
    /// path. It returns null when there is no id, no such relationship on currentPart, no codec, or
    /// no readable target.
    /// </summary>
    private DocumentModel LoadLinkedDocument(XElement element)
    {
        string relationId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579));
        if (string.IsNullOrEmpty(relationId))
        {
            return null;
        }

        DocumentModel linkedDocument = null;
        if (currentPart != null && currentPart.RelationshipExists(relationId))
        {
            PackageRelationship relationship = currentPart.GetRelationship(relationId);
            CodecProviderBase codec = CodecProviderBase.ForPath(relationship.TargetUri.OriginalString, null);
            if (codec != null)
            {
                // Internal targets are read from the package part's stream. External targets are
                // only read when they are absolute file URIs, and other external targets yield
                // null.
                if (relationship.TargetMode == TargetMode.Internal)
                {
                    PackagePart targetPart = FindPackagePart(relationship.TargetUri);
                    if (targetPart != null)
                    {
                        using (Stream stream = targetPart.GetStream())
                        {
                            // A load that throws is caught and leaves linkedDocument null, so
                            // callers only see null.
                            try
                            {
                                linkedDocument = DocumentModel.LoadFromStream(stream, codec);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
                {
                    try
                    {
                        linkedDocument = DocumentModel.LoadFromFile(relationship.TargetUri.OriginalString, codec);
                    }
                    catch
                    {
                    }
                }
            }

            // When the options say so, the relation id is queued in deletedRelationIds. This
            // happens whenever the relationship exists, whether or not the load succeeded.
            if (options.IsVisible())
            {
                deletedRelationIds.Add(relationId);
            }
        }
        return linkedDocument;
    }

    /// <summary>
    /// Turns a text element into a run. Leading and trailing spaces are stripped unless the element
    /// has a space attribute or its value equals one specific string.
    /// </summary>
    private TextRun5 ReadTextLiteral(XElement element)
    {
        string text = element.Value;
        string space = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713));
        if (text != EmbeddedStrings.GetString(-1352011435) && string.IsNullOrEmpty(space))
        {
            // Only the space character is trimmed; tabs and newlines remain.
            text = text.Trim(' ');
        }

        TextRun5 run = new TextRun5(document);
        run.SetChars(text.ToCharArray(), true, true);
        return run;
    }

    /// <summary>
    /// Derives a field's kind from its leading text. This only applies to fields whose kind is
    /// still None and that have content.
    /// </summary>
    private void ApplyFieldFormula(FieldNode field)
    {
        if (field.GetKind() != FieldType.None || field.GetContent().Count == 0)
        {
            return;
        }

        StringBuilder builder = new StringBuilder();
        CacheSettings style = null;
        int index = 0;
        // Skips leading non-text nodes, then concatenates and removes the consecutive text runs
        // that follow. The style of the last removed run is kept, and index stays at the position
        // where the runs began.
        while (index < field.GetContent().Count && !(field.GetContent()[index] is TextRun5))
        {
            index++;
        }
        while (index < field.GetContent().Count && field.GetContent()[index] is TextRun5 run)
        {
            builder.Append(run.TextBuffer().ToString());
            style = run.Style();
            field.GetContent().RemoveAt(index);
        }

        string text = builder.ToString();
        try
        {
            // The first word of the trimmed text is the keyword. For example, "FormText abc" has
            // its space at 8, so the keyword is "FormText" and the kind is parsed
            // case-insensitively. One fixed keyword maps to Formula instead.
            text = text.Trim(' ');
            int spaceIndex = text.IndexOf(' ');
            if (spaceIndex == -1)
            {
                spaceIndex = text.Length;
            }
            string keyword = text.Substring(0, spaceIndex);
            field.SetKind(keyword == EmbeddedStrings.GetString(-1352010006) ? FieldType.Formula : (FieldType)Enum.Parse(typeof(FieldType), keyword, true));
            // After removal the remainder keeps its leading space: "FormText abc" leaves " abc".
            text = text.Remove(0, keyword.Length);
        }
        catch
        {
        }

        // Any remaining text goes back as one run at the original position, with a clone of the
        // last style. When nothing remains, the runs stay removed.
        if (text.Length > 0)
        {
            TextRun5 remainder = new TextRun5(document, text);
            if (style != null)
            {
                remainder.Style(style.Clone());
            }
            field.GetContent().Insert(index, remainder);
        }
    }

    /// <summary>
    /// Builds a FormCheckBox field. The checked state is applied only when a checked child exists,
    /// and a null value there counts as false.
    /// </summary>
    private FieldNode ReadCheckBoxField(XElement element)
    {
        bool? isChecked = null;
        foreach (XElement child in element.Elements())
        {
            if (child.Name.LocalName == EmbeddedStrings.GetString(-1352020064))
            {
                // Once a checked child is seen, isChecked is never null again, because
                // GetValueOrDefault(false) always yields a value.
                isChecked = XmlAttributeConverter.ReadDefaultAttribute<bool?>(child, XmlNamespaces.SecondaryNamespace).GetValueOrDefault(false);
            }
        }

        FieldNode field = new FieldNode(document, FieldType.FormCheckBox);
        if (isChecked.HasValue)
        {
            (field.GetBehavior() as NullableValueHolder).SetChecked(isChecked.Value);
        }
        return field;
    }

    /// <summary>
    /// Builds a FormDropDown field from the element's selected index, which may be null, and from
    /// its list-item children.
    /// </summary>
    private FieldNode ReadDropDownField(XElement element)
    {
        FieldNode field = new FieldNode(document, FieldType.FormDropDown);
        ChoiceList list = (ChoiceList)field.GetBehavior();
        list.SelectedIndex(XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925473)));
        foreach (XElement item in element.Elements().Where(ElementPredicates.Instance.IsListItemElement))
        {
            string value = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351925489));
            // Each item's text comes from one attribute, falling back to a second one. A null
            // result is stored as an empty string, so unlike ReadDropDownProperties every item
            // keeps its position.
            if (string.IsNullOrEmpty(value))
            {
                value = XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025634));
            }
            list.Items().Add(value ?? string.Empty);
        }
        return field;
    }

    /// <summary>
    /// Ignores the element and returns a bare FormText field.
    /// </summary>
    private FieldNode CreatePlainTextField(XElement element)
    {
        return new FieldNode(document, FieldType.FormText);
    }

    /// <summary>
    /// Returns the same bare FormText field as CreatePlainTextField, without reading the element.
    /// </summary>
    private FieldNode CreateFormTextField(XElement element)
    {
        return new FieldNode(document, FieldType.FormText);
    }
}
