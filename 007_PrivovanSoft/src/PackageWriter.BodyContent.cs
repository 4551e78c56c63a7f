/*
 * Converts the document model's body into XML elements. WriteBody walks each record in
 * DocumentModel.Context2() and passes its items to WriteBlocks, which handles paragraphs, tables,
 * content controls and table-of-contents blocks; WriteContentList writes the inline nodes inside
 * each paragraph. Fields, hyperlinks, notes, bookmarks and form controls each have their own
 * writer, and nested content calls back into WriteBlocks or WriteContentList. The methods share
 * instance state: PendingElement and PendingDepth keep an owner from jtv().kkk() open across nodes
 * and paragraphs, ElementCounter tracks how deeply WriteBlocks is nested, ArgumentCache pairs
 * bookmark starts with references, and Containers and ContainerQueue number notes in the order
 * they appear.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class PackageWriter : IStreamSerializer
{
    /// <summary>
    /// Writes a form control's settings as a properties element under parent, which is the
    /// field-character element when WriteComplexField calls it. The common settings come first,
    /// then one nested element chosen by the control's runtime type: NullableValueHolder,
    /// ChoiceList or FormattedField. Any other type gets only the common settings.
    /// </summary>
    private void WriteFormControlProperties(XElement parent, RecordBase control)
    {
        XElement properties = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922316));
        // The properties element is attached to parent before it is filled, so every child
        // appended below goes straight into the output tree.
        parent.Add(properties);
        // Prefix, read-only and enabled are always passed to AppendChildValue, even when empty or
        // null. Caption, tooltip, description and suffix below are skipped when null or empty.
        XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), control.Prefix());
        XmlAttributeConverter.AppendChildValue<bool?>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012158), control.IsReadOnly());
        XmlAttributeConverter.AppendChildValue<bool?>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924118), control.IsEnabled());
        if (!string.IsNullOrEmpty(control.Caption()))
        {
            XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924069), control.Caption());
        }
        if (!string.IsNullOrEmpty(control.Tooltip()))
        {
            XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924039), control.Tooltip());
        }
        if (!string.IsNullOrEmpty(control.Description()))
        {
            // Description and suffix each get an attribute chosen from the same pair of strings.
            // For description the choice follows IsHidden(); for suffix it follows IsRequired().
            XElement description = XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924007), control.Description());
            XmlAttributeConverter.WriteAttribute<string>(description, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658),
                control.IsHidden() ? EmbeddedStrings.GetString(-1351923988) : EmbeddedStrings.GetString(-1352015407));
        }
        if (!string.IsNullOrEmpty(control.Suffix()))
        {
            XElement suffix = XmlAttributeConverter.AppendChildValue<string>(properties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924088), control.Suffix());
            XmlAttributeConverter.WriteAttribute<string>(suffix, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658),
                control.IsRequired() ? EmbeddedStrings.GetString(-1351923988) : EmbeddedStrings.GetString(-1352015407));
        }

        if (control is NullableValueHolder checkBox)
        {
            XElement checkBoxElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924024));
            properties.Add(checkBoxElement);
            // A positive scale is doubled and truncated to an int, so a scale of 10.75 is written
            // as 21. A missing, zero or negative scale writes an empty marker child in its place.
            if (checkBox.GetScale().HasValue && checkBox.GetScale().Value > 0d)
            {
                XmlAttributeConverter.AppendChildValue<int>(checkBoxElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352031156), (int)(checkBox.GetScale().Value * 2d));
            }
            else
            {
                checkBoxElement.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924186)));
            }
            // The enabled child is written only when IsEnabled() is true, so a false value is left
            // out of the output.
            if (checkBox.IsEnabled())
            {
                XmlAttributeConverter.AppendChildValue<bool?>(checkBoxElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352015490), checkBox.IsEnabled());
            }
            if (checkBox.GetOptionalFlag().HasValue)
            {
                XmlAttributeConverter.AppendChildValue<bool?>(checkBoxElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352020064), checkBox.GetOptionalFlag().Value);
            }
        }
        else if (control is ChoiceList list)
        {
            XElement listElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923973));
            properties.Add(listElement);
            int? selected = list.SelectedIndex();
            // The selected index is written only when it falls inside the item list. With three
            // items, an index of 3 or -1 is left out.
            if (selected.HasValue && selected.Value >= 0 && selected.Value < list.Items().Count)
            {
                XmlAttributeConverter.AppendChildValue<int?>(listElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924135), selected.Value);
            }
            // A zero value from IsEnabled() is treated as unset and not written.
            if (list.IsEnabled() != 0)
            {
                XmlAttributeConverter.AppendChildValue<int?>(listElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352015490), list.IsEnabled());
            }
            foreach (string item in list.Items())
            {
                // Null or empty items are skipped, so only items with text produce children.
                if (!string.IsNullOrEmpty(item))
                {
                    XmlAttributeConverter.AppendChildValue<string>(listElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924150), item);
                }
            }
        }
        else if (control is FormattedField textInput)
        {
            XElement textInputElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924055));
            properties.Add(textInputElement);
            // A kind equal to the enum's zero value is treated as unset and not written.
            if (textInput.GetKind() != 0)
            {
                XmlAttributeConverter.AppendChildValue<QwKind>(textInputElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), textInput.GetKind());
            }
            if (!string.IsNullOrEmpty(textInput.IsEnabled()))
            {
                XmlAttributeConverter.AppendChildValue<string>(textInputElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352015490), textInput.IsEnabled());
            }
            // int.MaxValue means no length limit, so only smaller values are written.
            if (textInput.GetMaxLength() != int.MaxValue)
            {
                XmlAttributeConverter.AppendChildValue<int?>(textInputElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924102), textInput.GetMaxLength());
            }
            if (!string.IsNullOrEmpty(textInput.GetFormatString()))
            {
                XmlAttributeConverter.AppendChildValue<string>(textInputElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009676), textInput.GetFormatString());
            }
        }
    }

    /// <summary>
    /// Writes a field as a sequence of sibling runs under parent: a begin run, the instruction
    /// text, the field's remaining content, then an optional separate run followed by the
    /// arguments, and finally the end run. Nested fields recurse into this method, so each inner
    /// field's begin and end runs fall between the outer field's begin and end runs.
    /// </summary>
    private void WriteComplexField(XElement parent, FieldNode field)
    {
        XElement beginRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
        parent.Add(beginRun);
        // The begin, separate and end runs all use the field's own properties. Each style element
        // is added only when BuildStyleElement returned children, so no empty style element is
        // written.
        XElement beginStyle = BuildStyleElement(field.GetProperties(), null);
        if (beginStyle.HasElements)
        {
            beginRun.Add(beginStyle);
        }
        XElement fieldChar = XmlAttributeConverter.AppendChildAttribute<FieldCharType?>(beginRun, XmlNamespaces.DefaultNamespace,
            EmbeddedStrings.GetString(-1351924798), EmbeddedStrings.GetString(-1351922400), FieldCharType.Begin);
        // Range() and Next() each add a true attribute to the field-character element only when
        // set. When false, the attribute is omitted.
        if (field.Range())
        {
            XmlAttributeConverter.WriteAttribute<bool>(fieldChar, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922354), true);
        }
        if (field.Next())
        {
            XmlAttributeConverter.WriteAttribute<bool>(fieldChar, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922366), true);
        }
        // Form-control settings are nested inside the begin field-character element, not placed
        // beside it.
        if (field.GetBehavior() != null)
        {
            WriteFormControlProperties(fieldChar, field.GetBehavior());
        }

        string instruction = string.Empty;
        // The instruction starts with the separator string and the upper-cased enum name of the
        // field kind. A kind named Xyz gives the separator followed by XYZ. A zero kind leaves the
        // instruction empty.
        if (field.GetKind() != 0)
        {
            instruction = string.Concat(EmbeddedStrings.GetString(-1352011435), Enum.GetName(typeof(FieldType), field.GetKind()).ToUpperInvariant());
        }

        int index = 0;
        // When the first content node is a TextRun5, its text is added to the instruction and
        // written with that run's style. Index is then set to 1 so the loop below does not write
        // that run a second time.
        if (field.GetContent().Count > 0 && field.GetContent()[0] is TextRun5 firstRun)
        {
            instruction = string.Concat(instruction, EmbeddedStrings.GetString(-1352011435), firstRun.Context2());
            parent.Add(CreateTextElement(instruction, firstRun.Style(), field.GetContent()[0].jtv()));
            index = 1;
        }
        else if (!string.IsNullOrEmpty(instruction))
        {
            parent.Add(CreateTextElement(instruction, field.GetProperties(), field.jtv()));
        }

        // The remaining content is limited to nested fields and text runs; nodes of any other kind
        // are skipped. Runs with null or empty text produce nothing.
        for (; index < field.GetContent().Count; index++)
        {
            NodeAxis node = field.GetContent()[index];
            NodeKind kind = ((TreeNode2)node).CreateRange();
            if (kind == NodeKind.Field)
            {
                WriteComplexField(parent, node as FieldNode);
            }
            else if (kind == NodeKind.Run)
            {
                string text = (node as TextRun5).Context2();
                if (!string.IsNullOrEmpty(text))
                {
                    parent.Add(CreateTextElement(text, (node as TextRun5).Style(), node.jtv()));
                }
            }
        }

        // The separate run is written only when the field has arguments. The arguments are then
        // written after it through WriteContentList, so they can hold any inline node kind.
        if (field.GetArguments().Count > 0)
        {
            XElement separateRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
            parent.Add(separateRun);
            XElement separateStyle = BuildStyleElement(field.GetProperties(), null);
            if (separateStyle.HasElements)
            {
                separateRun.Add(separateStyle);
            }
            XmlAttributeConverter.AppendChildAttribute<FieldCharType?>(separateRun, XmlNamespaces.DefaultNamespace,
                EmbeddedStrings.GetString(-1351924798), EmbeddedStrings.GetString(-1351922400), FieldCharType.Separate);
            WriteContentList(parent, field.GetArguments());
        }

        // The end run is always written, even when the field has no instruction and no content, so
        // every begin run has a matching end.
        XElement endRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
        parent.Add(endRun);
        XElement endStyle = BuildStyleElement(field.GetProperties(), null);
        if (endStyle.HasElements)
        {
            endRun.Add(endStyle);
        }
        XmlAttributeConverter.AppendChildAttribute<FieldCharType?>(endRun, XmlNamespaces.DefaultNamespace,
            EmbeddedStrings.GetString(-1351924798), EmbeddedStrings.GetString(-1351922400), FieldCharType.End);
    }

    /// <summary>
    /// Writes an inline control as a container element: WriteDataRecord fills it from ogb() and
    /// ogc(), then a content child holds the control's inline nodes. The content child is created
    /// only when Z() has at least one node.
    /// </summary>
    private void WriteSimpleField(XElement parent, ControlDefinition control)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921315));
        parent.Add(element);
        WriteDataRecord(element, control.ogb(), control.ogc());
        if (control.Z().Count > 0)
        {
            XElement content = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921300));
            element.Add(content);
            WriteContentList(content, control.Z());
        }
    }

    /// <summary>
    /// Builds a hyperlink element and adds it to parent only after its attributes and child content
    /// are complete. Range() and Next() become attributes when not empty. The target is handled in
    /// one of two ways, depending on IsVisible().
    /// </summary>
    private void WriteHyperlinkRelationship(XElement parent, HyperlinkField link)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351916959));
        if (!string.IsNullOrEmpty(link.Range()))
        {
            XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922528), link.Range());
        }
        if (!string.IsNullOrEmpty(link.Next()))
        {
            XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922478), link.Next());
        }
        // When IsVisible() is true, Context2() is written straight to an attribute and no package
        // relationship is created.
        if (link.IsVisible())
        {
            if (!string.IsNullOrEmpty(link.Context2()))
            {
                XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351921105), link.Context2());
            }
        }
        else
        {
            // Otherwise the target text has every occurrence of one embedded string replaced by
            // another and must parse as an absolute URI. An external relationship is then created
            // on currentPart and its Id is written as an attribute. If building the URI or the
            // relationship throws, the exception is swallowed and the element is written without
            // that attribute.
            try
            {
                Uri target = new Uri(link.Context2().Replace(EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352035575)), UriKind.Absolute);
                PackageRelationship relationship = currentPart.CreateRelationship(target, TargetMode.External, EmbeddedStrings.GetString(-1351925772));
                XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579), relationship.Id);
            }
            catch
            {
            }
        }
        WriteContentList(element, link.Children());
        parent.Add(element);
    }

    /// <summary>
    /// Writes the characters of a text buffer as one text element under parent. An empty buffer
    /// writes nothing at all.
    /// </summary>
    private void WriteTextRun(XElement parent, CharBuffer text, NodeAxis node)
    {
        if (text.GetCount() == 0)
        {
            return;
        }
        // When the node's jtv() reports ListKind.Deleted, a different element name is used for the
        // text. Any other kind, or a null jtv(), gets the normal name.
        XElement element = node.jtv() != null && node.jtv().Z() == ListKind.Deleted
            ? XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924784))
            : XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352133684));
        parent.Add(element);
        // The extra attribute is added only when the first or last character is a space, the cases
        // where leading or trailing spaces need to be kept.
        if (text[0] == ' ' || text[text.GetCount() - 1] == ' ')
        {
            XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        }

        // Only complete surrogate pairs are kept; lone surrogates are dropped.
        CharBuffer filtered = new CharBuffer(text.GetCount());
        // For example, "a", a lone high surrogate, then "b" gives "ab". A high surrogate followed
        // by a low surrogate is copied as a pair and i skips past the low one. A high surrogate in
        // the last position is dropped.
        for (int i = 0; i < text.GetCount(); i++)
        {
            char current = text[i];
            if (char.IsLowSurrogate(current))
            {
                continue;
            }
            if (char.IsHighSurrogate(current))
            {
                if (i < text.GetCount() - 1)
                {
                    char following = text[i + 1];
                    if (char.IsLowSurrogate(following))
                    {
                        filtered.Append(current);
                        filtered.Append(following);
                        i++;
                    }
                }
            }
            else
            {
                filtered.Append(current);
            }
        }
        // If filtering removes every character, Value is never set and the text element stays
        // empty.
        if (filtered.GetCount() > 0)
        {
            element.Value = filtered.ToString();
        }
    }

    /// <summary>
    /// Wraps one TextRun5 in a run element: an optional style first, then the text from
    /// WriteTextRun. Because WriteTextRun returns early on empty text, an empty run still produces
    /// a run element, with at most a style inside.
    /// </summary>
    private void WriteTextContainer(XElement parent, TextRun5 run)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
        parent.Add(element);
        XElement style = BuildStyleElement(run.Style(), null);
        if (style.HasElements)
        {
            element.Add(style);
        }
        WriteTextRun(element, run.TextBuffer(), run);
    }

    /// <summary>
    /// Builds a detached run holding one text element; the caller adds it where it is needed. Field
    /// instructions and table-of-contents instructions are written this way. A null style or null
    /// info is allowed: the first leaves out the style, the second selects the non-deleted element
    /// name.
    /// </summary>
    private XElement CreateTextElement(string text, CacheSettings style, BookmarkInfo info)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
        if (style != null)
        {
            XElement styleElement = BuildStyleElement(style, null);
            if (styleElement.HasElements)
            {
                element.Add(styleElement);
            }
        }
        XElement textElement = info != null && info.Z() == ListKind.Deleted
            ? XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924748))
            : XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924765));
        element.Add(textElement);
        // The attribute that WriteTextRun adds only for leading or trailing spaces is always added
        // here, because instruction text starts with the separator string.
        XmlAttributeConverter.WriteAttribute<string>(textElement, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
        textElement.Value = text;
        return element;
    }

    /// <summary>
    /// Writes a list of inline nodes under parent. Consecutive nodes whose jtv().kkk() is the same
    /// object share one wrapper element from WriteNodeElement. Nodes without jtv() go directly into
    /// parent. Each node is then written according to its NodeKind.
    /// </summary>
    private void WriteContentList(XElement parent, LinkCollection content)
    {
        // target is where the current node is written, and currentOwner is the kkk() that target
        // was created for. Both start at parent and null.
        XElement target = parent;
        CharacterRun currentOwner = null;
        foreach (NodeAxis node in content)
        {
            // An Inserted or Moved node with a non-null owner opens that owner as PendingElement,
            // after flushing any other pending owner with WriteItemElement. An owner that is
            // already in listNames is not opened again, so PendingElement stays null after the
            // flush.
            if (node.jtv() != null && node.jtv().kkk() != null && (node.jtv().Z() == ListKind.Inserted || node.jtv().Z() == ListKind.Moved))
            {
                if (!ReferenceEquals(PendingElement, node.jtv().kkk()))
                {
                    if (PendingElement != null)
                    {
                        WriteItemElement(parent, PendingElement, PendingDepth);
                        PendingElement = null;
                    }
                    if (!listNames.ContainsKey(node.jtv().kkk()))
                    {
                        PendingElement = node.jtv().kkk();
                        string name;
                        // The owner takes the name recorded for its U if one exists. Otherwise the
                        // name is the prefix plus the current listNames count. Example: with
                        // listNames empty and U null, the name ends in "0", listCounter goes from
                        // 0 to 1, and PendingDepth is 1.
                        if (PendingElement.U == null || !listNames.TryGetValue(PendingElement.U, out name))
                        {
                            name = string.Concat(EmbeddedStrings.GetString(-1352015845), listNames.Count.ToString());
                        }
                        listNames[PendingElement] = name;
                        PendingDepth = ++listCounter;
                        WriteRelationItem(parent, PendingElement, PendingDepth, name);
                    }
                }
            }
            else if (PendingElement != null)
            {
                WriteItemElement(parent, PendingElement, PendingDepth);
                PendingElement = null;
            }

            // A new wrapper is created when the owner changes or the previous owner was null. A
            // node whose jtv() has a null kkk() therefore gets its own wrapper, and the next node
            // does too.
            if (node.jtv() == null || currentOwner == null || !ReferenceEquals(node.jtv().kkk(), currentOwner))
            {
                if (node.jtv() != null)
                {
                    target = WriteNodeElement(parent, node.jtv());
                    currentOwner = node.jtv().kkk();
                }
                else
                {
                    target = parent;
                    currentOwner = null;
                }
            }

            switch (((TreeNode2)node).CreateRange())
            {
                case NodeKind.Run:
                    WriteTextContainer(target, node as TextRun5);
                    break;
                case NodeKind.LineBreak:
                    {
                        // Each break becomes a separate run element under target, with an optional
                        // style from kit(). The child added to it depends on the BreakKind.
                        LineBreak lineBreak = node as LineBreak;
                        XElement run = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                        target.Add(run);
                        XElement runStyle = BuildStyleElement(lineBreak.kit(), null);
                        if (runStyle.HasElements)
                        {
                            run.Add(runStyle);
                        }
                        switch (lineBreak.Z())
                        {
                            case BreakKind.Tab:
                                run.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917212)));
                                break;
                            case BreakKind.NoteReference:
                                {
                                    // The note is found by searching the node's ancestors with the
                                    // ItemFilters.IsLeafNode predicate, which is created from
                                    // ItemFilters.Instance.Z the first time and cached. The
                                    // element chosen depends on whether the note's Context2() is
                                    // zero, the same test the Note case uses. When no note
                                    // ancestor is found, the run stays empty.
                                    ContainerElement2 note = ((TreeNode2)node).Ancestors(false)
                                        .FirstOrDefault<TreeNode2>(ItemFilters.IsLeafNode ?? (ItemFilters.IsLeafNode = ItemFilters.Instance.Z)) as ContainerElement2;
                                    if (note != null)
                                    {
                                        run.Add(note.Context2() == 0
                                            ? XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925014))
                                            : XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925175)));
                                    }
                                    break;
                                }
                            case BreakKind.Separator:
                                run.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925229)));
                                break;
                            case BreakKind.ContinuationSeparator:
                                run.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922408)));
                                break;
                            case BreakKind.Symbol:
                                {
                                    // The node itself is cast to ImageElement here, and three of
                                    // its values are written as attributes of the element.
                                    ImageElement symbol = (ImageElement)node;
                                    XElement symbolElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351925191), XmlNamespaces.DefaultNamespace);
                                    run.Add(symbolElement);
                                    XmlAttributeConverter.WriteAttribute<A8Flag?>(symbolElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922279), symbol.lhf());
                                    XmlAttributeConverter.WriteAttribute<C8Kind?>(symbolElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922327), symbol.Z());
                                    XmlAttributeConverter.WriteAttribute<BcKind?>(symbolElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913600), symbol.lhg());
                                    break;
                                }
                            // Any other break kind is written as a child element whose attribute
                            // holds the BreakKind value.
                            default:
                                XmlAttributeConverter.AppendChildAttribute<BreakKind?>(run, XmlNamespaces.DefaultNamespace,
                                    EmbeddedStrings.GetString(-1352034577), EmbeddedStrings.GetString(-1352025658), lineBreak.Z());
                                break;
                        }
                        break;
                    }
                case NodeKind.Hyperlink:
                    WriteHyperlinkRelationship(target, node as HyperlinkField);
                    break;
                case NodeKind.Field:
                    WriteComplexField(target, node as FieldNode);
                    break;
                case NodeKind.InlineControl:
                    WriteSimpleField(target, (ControlDefinition)node);
                    break;
                case NodeKind.ImageReference:
                    {
                        global::ImageReference reference = node as global::ImageReference;
                        // The reference is resolved through DocumentModel.GetSettings(). When
                        // nothing is found, nothing is written for this node. The id attribute is
                        // the string form of the value that the settings return for the resolved
                        // resource.
                        ResourceReference resource = DocumentModel.GetSettings().Z(reference.Z());
                        if (resource != null)
                        {
                            XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922267));
                            XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), DocumentModel.GetSettings().Z(resource).ToString());
                            XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), resource.Z());
                            target.Add(element);
                        }
                        break;
                    }
                case NodeKind.Bookmark:
                    {
                        BookmarkNode bookmark = node as BookmarkNode;
                        ResourceReference resource = DocumentModel.GetSettings().Z(bookmark.Z());
                        if (resource != null)
                        {
                            XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922223));
                            XmlAttributeConverter.WriteAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), DocumentModel.GetSettings().Z(resource).ToString());
                            target.Add(element);
                        }
                        break;
                    }
                case NodeKind.BookmarkStart:
                    {
                        BookmarkStart start = node as BookmarkStart;
                        // A start key already in ArgumentCache is ignored. For a new key, id is
                        // the cache count, so the first key gets 0. The entry holds the id, the
                        // run written right after the start element, and a false flag meaning the
                        // key has not yet been closed by a Reference node.
                        if (!ArgumentCache.ContainsKey(start.Z()))
                        {
                            int id = ArgumentCache.Count;
                            XElement startElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922177));
                            XmlAttributeConverter.WriteAttribute<int>(startElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
                            target.Add(startElement);
                            XElement referenceRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                            target.Add(referenceRun);
                            XElement referenceElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925053));
                            XmlAttributeConverter.WriteAttribute<int>(referenceElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
                            referenceRun.Add(referenceElement);
                            ArgumentCache.Add(start.Z(), new object[] { id, referenceRun, false });
                        }
                        break;
                    }
                case NodeKind.Reference:
                    {
                        ReferenceNode reference = node as ReferenceNode;
                        XElement referenceRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                        object[] entry;
                        int id;
                        // A reference whose key was never started gets a new id and is marked
                        // closed straight away.
                        if (!ArgumentCache.TryGetValue(reference.Context2(), out entry))
                        {
                            id = ArgumentCache.Count;
                            ArgumentCache.Add(reference.Context2(), new object[] { id, referenceRun, true });
                        }
                        else
                        {
                            // A key that is already closed is skipped, so a second reference to
                            // the same key writes nothing. Otherwise the run written after the
                            // start element is removed, and a new run after the end element takes
                            // its place. Example: start K gets id 0 with run R0; a later reference
                            // to K removes R0, then writes the end element with id 0 followed by a
                            // new run.
                            if ((bool)entry[2])
                            {
                                break;
                            }
                            entry[2] = true;
                            id = (int)entry[0];
                            (entry[1] as XElement)?.Remove();
                            entry[1] = referenceRun;
                        }
                        XElement endElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922201));
                        XmlAttributeConverter.WriteAttribute<int>(endElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
                        target.Add(endElement);
                        target.Add(referenceRun);
                        XElement referenceElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925053));
                        XmlAttributeConverter.WriteAttribute<int>(referenceElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), id);
                        referenceRun.Add(referenceElement);
                        break;
                    }
                case NodeKind.Picture:
                case NodeKind.Shape:
                case NodeKind.ShapeGroup:
                    WriteShapeProperties(target, node as SceneNode2);
                    break;
                case NodeKind.Note:
                    {
                        // Each note adds a run holding a numbered reference element. Notes whose
                        // Context2() is zero go to Containers and the rest to ContainerQueue. The
                        // number is the list's count after the add, so the first note in each list
                        // is "1".
                        ContainerElement2 note = (ContainerElement2)node;
                        XElement noteRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                        target.Add(noteRun);
                        XElement noteStyle = BuildStyleElement(note.GetLayout(), null);
                        if (noteStyle.HasElements)
                        {
                            noteRun.Add(noteStyle);
                        }
                        XElement noteReference;
                        if (note.Context2() == 0)
                        {
                            Containers.Add(note);
                            noteReference = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925072));
                            XmlAttributeConverter.WriteAttribute<string>(noteReference, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), Containers.Count.ToString());
                        }
                        else
                        {
                            ContainerQueue.Add(note);
                            noteReference = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351925032));
                            XmlAttributeConverter.WriteAttribute<string>(noteReference, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025579), ContainerQueue.Count.ToString());
                        }
                        noteRun.Add(noteReference);
                        // A note with a name adds a true attribute to the reference element and
                        // writes the name as text in the same run.
                        if (!string.IsNullOrEmpty(note.GetName()))
                        {
                            XmlAttributeConverter.WriteAttribute<bool>(noteReference, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922243), true);
                            WriteTextRun(noteRun, new CharBuffer(note.GetName().ToCharArray()), note);
                        }
                        break;
                    }
                case NodeKind.Drawing:
                    // Only drawings whose Context2() is a RelationshipAwareElement are written.
                    // Its relationship ids are remapped against currentPart before the result is
                    // added.
                    if (((DrawingElement)node).Context2() is RelationshipAwareElement drawing)
                    {
                        target.Add(drawing.RemapRelationshipIds(currentPart));
                    }
                    break;
            }
        }

        // After the last node, the pending owner is closed unless the paragraph that owns this
        // content (content.Z()) has an Attachment() whose kkk() is that same owner. In that case
        // it stays open for the next paragraph.
        if (PendingElement != null && content.Z() is ControlNode paragraph)
        {
            if (paragraph.Attachment() == null || !ReferenceEquals(paragraph.Attachment().kkk(), PendingElement))
            {
                WriteItemElement(parent, PendingElement, PendingDepth);
                PendingElement = null;
            }
        }
    }

    /// <summary>
    /// Writes a table: table properties and a column grid, then one row element per row. Vertical
    /// merges are tracked across rows in verticalMerges, keyed by starting column index. Each value
    /// holds the last row index the merge covers and the merged cell's column span.
    /// </summary>
    private void WriteTable(XElement parent, SequenceNode table)
    {
        XElement tableElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922640));
        XElement tableProperties = BuildSheetElement(table.Binding(), false);
        if (tableProperties.HasElements)
        {
            tableElement.Add(tableProperties);
        }
        if (table.Context2().Count > 0)
        {
            XElement grid = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922491));
            foreach (ChildItem column in table.Context2())
            {
                // Columns whose Z() is zero are left out of the grid.
                if (column.Z() != 0d)
                {
                    XmlAttributeConverter.AppendChildElement<ChildItem>(grid, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917921), column);
                }
            }
            tableElement.Add(grid);
        }

        Dictionary<int, int[]> verticalMerges = new Dictionary<int, int[]>();
        int rowIndex = 0;
        foreach (ContainerNode row in table.Items())
        {
            XElement rowElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352010636));
            // A fill element is always added to each row, even before any cells are written.
            rowElement.Add(BuildFillElement(row.GetChildList()));
            if (row.Context2().Count > 0)
            {
                // Column counting starts at the row's ole() value rather than zero, so merges are
                // tracked at the row's actual starting column.
                int columnIndex = row.GetChildList().ole();
                foreach (GroupNode2 cell in row.Context2())
                {
                    XElement cellElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922455));
                    rowElement.Add(cellElement);
                    XElement cellProperties = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919925));
                    cellElement.Add(cellProperties);
                    WriteLineFormat(cellProperties, cell.GetAppearance());

                    MergeKind merge = MergeKind.None;
                    int span;
                    // A column covered by an earlier vertical merge writes a continue cell with
                    // the recorded span. It contains only an empty child with the paragraph
                    // element name, and the content of the cell in this position is not written.
                    if (verticalMerges.ContainsKey(columnIndex))
                    {
                        merge = MergeKind.Continue;
                        span = verticalMerges[columnIndex][1];
                        cellElement.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035087)));
                    }
                    else
                    {
                        span = cell.GetColumnCount();
                        // A cell spanning more than one row starts a merge. Example: at row 0,
                        // column 2, a Range() of 3 and a span of 1 store {2, 1}. Rows 1 and 2 then
                        // get continue cells at column 2, and the entry is removed at row 2.
                        if (cell.Range() > 1)
                        {
                            merge = MergeKind.Restart;
                            verticalMerges[columnIndex] = new int[] { rowIndex + cell.Range() - 1, span };
                        }
                        WriteBlocks(cellElement, cell.GetChildren(), false);
                        // A cell whose last child is not a ControlNode or ContainerElement5, or
                        // that has no children, gets an extra empty element with the paragraph
                        // name after its content, so every written cell ends with one.
                        if (cell.GetChildren().Count == 0
                            || !(cell.GetChildren()[cell.GetChildren().Count - 1] is ControlNode) && !(cell.GetChildren()[cell.GetChildren().Count - 1] is ContainerElement5))
                        {
                            cellElement.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035087)));
                        }
                    }

                    if (merge != MergeKind.None)
                    {
                        XmlAttributeConverter.AppendChildValue<MergeKind?>(cellProperties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919552), merge);
                        // Once the current row reaches the merge's last row, the entry is removed
                        // and later rows write normal cells in that column again.
                        if (rowIndex >= verticalMerges[columnIndex][0])
                        {
                            verticalMerges.Remove(columnIndex);
                        }
                    }
                    if (span > 1)
                    {
                        XmlAttributeConverter.AppendChildValue<int>(cellProperties, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919461), span);
                    }
                    // Later cells in the row are placed by adding each cell's span. Example: a
                    // cell at column 0 with span 2 puts the next cell at column 2.
                    columnIndex += span;
                }
            }
            else
            {
                // A row with no cells still gets one cell containing an empty paragraph element.
                XElement emptyCell = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922455));
                emptyCell.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035087)));
                rowElement.Add(emptyCell);
            }
            tableElement.Add(rowElement);
            rowIndex++;
        }
        parent.Add(tableElement);
    }

    /// <summary>
    /// Writes one paragraph and returns its element so the table-of-contents code can insert field
    /// runs into it. An open pending owner is closed first unless this paragraph's
    /// Attachment().kkk() is the same owner, in which case it stays open across the paragraph.
    /// </summary>
    private XElement WriteRangeAnnotation(XElement parent, ControlNode paragraph)
    {
        if (PendingElement != null)
        {
            if (paragraph.Attachment() == null || !ReferenceEquals(paragraph.Attachment().kkk(), PendingElement))
            {
                WriteItemElement(parent, PendingElement, PendingDepth);
                PendingElement = null;
            }
        }
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035087));
        element.Add(BuildNodeElement(paragraph.PrimaryLink(), paragraph.SecondaryLink(), paragraph.TertiaryLink(), paragraph.Attachment()));
        WriteContentList(element, paragraph.Context2());
        parent.Add(element);
        return element;
    }

    private void WriteContentControl(XElement parent, ContainerElement5 control)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921315));
        parent.Add(element);
        WriteDataRecord(element, control.Kind(), control.Binding());
        control.ApplyTextValue();
        if (control.Context2().Count > 0)
        {
            XElement content = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921300));
            element.Add(content);
            WriteBlocks(content, control.Context2(), false);
        }
    }

    private void WriteBlocks(XElement parent, ScopeList blocks, bool closePending)
    {
        // ElementCounter counts nested WriteBlocks calls. It is raised on entry and lowered on
        // exit, so it equals 1 only in the outermost call.
        ElementCounter++;
        int count = blocks.Count;
        for (int i = 0; i < count; i++)
        {
            ElementNode2 block = blocks[i];
            NodeKind kind = ((TreeNode2)block).CreateRange();
            if (kind == NodeKind.Paragraph)
            {
                WriteRangeAnnotation(parent, (ControlNode)block);
            }
            else if (kind == NodeKind.Table)
            {
                WriteTable(parent, (SequenceNode)block);
            }
            else if (kind == NodeKind.ContentControl)
            {
                WriteContentControl(parent, (ContainerElement5)block);
            }
            else if (kind == NodeKind.TableOfContents)
            {
                // A table of contents is written as a field that spans paragraphs. Its begin,
                // instruction and separate runs go into the first written paragraph, and its end
                // run goes into the paragraph that follows the contents. All four runs are built
                // before any of them is placed.
                FlattenedRuns contents = (FlattenedRuns)block;
                XElement beginRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                XmlAttributeConverter.AppendChildAttribute<FieldCharType?>(beginRun, XmlNamespaces.DefaultNamespace,
                    EmbeddedStrings.GetString(-1351924798), EmbeddedStrings.GetString(-1351922400), FieldCharType.Begin);
                string kindName = Enum.GetName(typeof(FieldType), contents.GetKind());
                XElement instructionRun = CreateTextElement(
                    string.Concat(EmbeddedStrings.GetString(-1352011435), kindName, EmbeddedStrings.GetString(-1352011435), contents.GetTitle()), null, null);
                XElement separateRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                XmlAttributeConverter.AppendChildAttribute<FieldCharType?>(separateRun, XmlNamespaces.DefaultNamespace,
                    EmbeddedStrings.GetString(-1351924798), EmbeddedStrings.GetString(-1351922400), FieldCharType.Separate);
                XElement endRun = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351896803));
                XmlAttributeConverter.AppendChildAttribute<FieldCharType?>(endRun, XmlNamespaces.DefaultNamespace,
                    EmbeddedStrings.GetString(-1351924798), EmbeddedStrings.GetString(-1351922400), FieldCharType.End);

                if (contents.Context2().Count > 0)
                {
                    // The last node before writing marks where the new output begins. If parent
                    // was empty, the first written element is parent's first node.
                    XElement lastBefore = parent.LastNode as XElement;
                    WriteBlocks(parent, contents.Context2(), false);
                    XElement firstWritten = lastBefore == null ? parent.FirstNode as XElement : lastBefore.NextNode as XElement;
                    // The three opening runs are placed right after the first written element's
                    // properties child. If that child is missing, FirstOrDefault returns null and
                    // the runs are not placed.
                    firstWritten.Elements(XName.Get(EmbeddedStrings.GetString(-1351921359), XmlNamespaces.DefaultNamespace.NamespaceName))
                        .FirstOrDefault()?.AddAfterSelf(beginRun, instructionRun, separateRun);
                    // When a ControlNode follows the contents, it is written here and i is
                    // increased so the loop does not write it again. The end run goes after that
                    // paragraph's properties child. Otherwise the end run is appended to the last
                    // element written.
                    if (i < count - 1 && blocks[i + 1] is ControlNode)
                    {
                        i++;
                        ControlNode following = (ControlNode)blocks[i];
                        WriteRangeAnnotation(parent, following)
                            .Elements(XName.Get(EmbeddedStrings.GetString(-1351921359), XmlNamespaces.DefaultNamespace.NamespaceName))
                            .FirstOrDefault()?.AddAfterSelf(endRun);
                    }
                    else
                    {
                        (parent.LastNode as XElement).Add(endRun);
                    }
                }
                else
                {
                    // Empty contents still produce one paragraph holding all four field runs after
                    // an empty properties child.
                    XElement paragraph = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035087));
                    paragraph.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921359)));
                    paragraph.Add(beginRun, instructionRun, separateRun, endRun);
                    parent.Add(paragraph);
                }
            }
        }

        RootGroup section = blocks.Z() as RootGroup;
        // Only the outermost call, when blocks.Z() is a RootGroup with a non-null C(), appends
        // BuildWorkbookElement. It goes into the properties of the last paragraph, and the
        // properties child is created first when missing. If the last element is not a paragraph,
        // a new paragraph is added to hold it.
        if (ElementCounter == 1 && section != null && section.C() != null)
        {
            if (count > 0 && parent.HasElements && (parent.LastNode as XElement).Name.LocalName == EmbeddedStrings.GetString(-1352035087))
            {
                XElement lastParagraph = (XElement)parent.LastNode;
                XElement properties = lastParagraph.Elements(XName.Get(EmbeddedStrings.GetString(-1351921359), XmlNamespaces.DefaultNamespace.NamespaceName)).FirstOrDefault();
                if (properties == null)
                {
                    properties = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921359));
                    lastParagraph.AddFirst(properties);
                }
                properties.Add(BuildWorkbookElement());
            }
            else
            {
                XElement paragraph = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035087));
                XElement properties = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921359));
                paragraph.Add(properties);
                properties.Add(BuildWorkbookElement());
                parent.Add(paragraph);
            }
        }

        // The pending owner is flushed here only when the caller asks for it. Every call in this
        // file passes false, so WriteBody flushes it at the end.
        if (closePending && PendingElement != null)
        {
            WriteItemElement(parent, PendingElement, PendingDepth);
            PendingElement = null;
        }
        ElementCounter--;
    }

    /// <summary>
    /// Entry point for the body. The nesting counter, the current record and the relationship
    /// target part are reset before any block is written, because the other writers read them.
    /// </summary>
    private void WriteBody(XElement body)
    {
        ElementCounter = 0;
        PendingRecord = null;
        currentPart = documentPart;
        // Each record's items are written in order into the same body. PendingRecord ends up as
        // the last record, or stays null when there are none.
        for (int count = DocumentModel.Context2().Count, i = 0; i < count; i++)
        {
            PendingRecord = DocumentModel.Context2()[i];
            WriteBlocks(body, PendingRecord.Items(), false);
        }
        // An owner still pending after the last record is closed so its element is written.
        if (PendingElement != null)
        {
            WriteItemElement(body, PendingElement, PendingDepth);
        }
        // The final BuildWorkbookElement is added directly to the body, and only when at least one
        // record was processed.
        if (PendingRecord != null)
        {
            body.Add(BuildWorkbookElement());
        }
    }
}
