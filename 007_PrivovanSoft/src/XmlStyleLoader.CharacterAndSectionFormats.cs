internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Walks each child of the element once, in document order, and dispatches on its local name to
    /// one setter on properties. A child whose name matches no branch is skipped. When several
    /// children share a name, the later one's value replaces the earlier one's. The revision output
    /// is null unless one of the four revision children at the end of the chain is present. If more
    /// than one is present, the last one read is returned.
    /// </summary>
    private void ReadBlockContent(System.Xml.Linq.XElement element, CacheSettings properties, out BookmarkInfo revision)
    {
        // Holds a color found by the secondary-namespace branch further down. Once it is
        // non-empty, it stops the earlier color branch from replacing that color. Which color wins
        // therefore depends on the order of the children.
        Color fillColor;

        fillColor = Color.Empty;
        revision = null;
        foreach (System.Xml.Linq.XElement item in element.Elements())
        {
            string localName = item.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351917946))
            {
                properties.SetMode(this.ParseColorWithFallback(item));
            }
            else if (localName == EmbeddedStrings.GetString(-1351918920))
            {
                properties.SetState(this.ParseTextStyle(item));
            }
            else if (localName == EmbeddedStrings.GetString(-1351918930))
            {
                // Presence of the element means on. A missing value attribute gives null, which
                // GetValueOrDefault turns into true, so only an explicit false value switches the
                // flag off. The same rule holds for every boolean branch in this loop.
                properties.SetEnabled(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == "b")
            {
                properties.SetLocked(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1352011963))
            {
                if (fillColor.IsEmpty())
                {
                    System.Nullable<Color> color;

                    color = this.ParseBaseColor(item);
                    if (!color.HasValue)
                    {
                        // Falls back to the element's own value attribute, and to Color.Empty when
                        // that is absent too. SetDefaultMode is therefore still called in this
                        // branch, possibly with an empty color.
                        color = new System.Nullable<Color>(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<Color>>(item, XmlNamespaces.DefaultNamespace) ?? Color.Empty);
                    }
                    properties.SetDefaultMode(color.Value);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351918939))
            {
                properties.SetPersistent(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1351918889))
            {
                System.Nullable<FyTag> labelTheme;
                System.Nullable<FyTag> tagTheme;
                System.Nullable<FyTag> summaryTheme;
                System.Nullable<FyTag> groupTheme;
                System.Nullable<QwMode> kind;

                // Each of the four text properties is read the same way. A theme attribute, when
                // present, is resolved through GetLocalizedText. Otherwise the plain string
                // attribute is passed through, which may be null if that attribute is also
                // missing.
                labelTheme = XmlAttributeConverter.ReadAttribute<System.Nullable<FyTag>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924432));
                if (labelTheme.HasValue)
                {
                    properties.SetLabel(this.GetLocalizedText(labelTheme.Value));
                }
                else
                {
                    properties.SetLabel(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352085567)));
                }
                tagTheme = XmlAttributeConverter.ReadAttribute<System.Nullable<FyTag>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924447));
                if (tagTheme.HasValue)
                {
                    properties.SetTag(this.GetLocalizedText(tagTheme.Value));
                }
                else
                {
                    properties.SetTag(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924402)));
                }
                summaryTheme = XmlAttributeConverter.ReadAttribute<System.Nullable<FyTag>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924414));
                if (summaryTheme.HasValue)
                {
                    properties.SetSummary(this.GetLocalizedText(summaryTheme.Value));
                }
                else
                {
                    properties.SetSummary(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352010664)));
                }
                groupTheme = XmlAttributeConverter.ReadAttribute<System.Nullable<FyTag>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924364));
                if (groupTheme.HasValue)
                {
                    properties.SetGroup(this.GetLocalizedText(groupTheme.Value));
                }
                else
                {
                    properties.SetGroup(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351914486)));
                }
                // Kind is only set when the attribute parses. A missing kind leaves any earlier
                // value on properties untouched.
                kind = XmlAttributeConverter.ReadAttribute<System.Nullable<QwMode>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924384));
                if (kind.HasValue)
                {
                    properties.SetKind(kind.Value);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351918904))
            {
                properties.SetHidden(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1352024636))
            {
                properties.SetFallbackMode((Color)XmlAttributeConverter.ReadDefaultAttribute<NameValue2>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == "i")
            {
                properties.SetSealed(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1351912339))
            {
                // Casting to double before dividing keeps the half: a value of 21 becomes 10.5
                // rather than 10, and 24 becomes 12.
                properties.SetRatio((double)((double)XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace) / 2));
            }
            else if (localName == EmbeddedStrings.GetString(-1352021703))
            {
                // Three culture values come from one element: the default attribute and two named
                // attributes. Each is read and set independently of the others.
                properties.SetPrimaryCulture(XmlAttributeConverter.ReadDefaultAttribute<string>(item, XmlNamespaces.DefaultNamespace));
                properties.SetSecondaryCulture(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351914486)));
                properties.SetFallbackCulture(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918800)));
            }
            else if (localName == EmbeddedStrings.GetString(-1352016811))
            {
                properties.SetTransient(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924466))
            {
                // Searches the child for an element in the secondary namespace and parses only
                // that element's first child as the color. Nothing is stored when the search finds
                // nothing or the parsed color is empty.
                System.Xml.Linq.XElement xElement = XmlElementExtensions.FirstElementByLocalName(item, System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351921489), XmlNamespaces.SecondaryNamespace.NamespaceName));
                if (xElement != null)
                {
                    fillColor = this.ParseColorValue(System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(xElement.Elements()), XmlNamespaces.SecondaryNamespace, true);
                    if (!fillColor.IsEmpty())
                    {
                        properties.SetDefaultMode(fillColor);
                    }
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1352024010))
            {
                properties.SetTimeout((double)((double)XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace) / 2));
            }
            else if (localName == EmbeddedStrings.GetString(-1352012650))
            {
                properties.SetShared(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == "w")
            {
                System.Nullable<Percentage> scale = XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<Percentage>>(item, XmlNamespaces.DefaultNamespace);
                // A missing value falls back to Percentage.Hundred. The resulting integer is
                // accepted only inside 1 to 600 inclusive, so 0 or 700 leaves capacity unchanged.
                int num = (int)scale.GetValueOrDefault(Percentage.Hundred);
                if (num >= 1 && num <= 600)
                {
                    properties.SetCapacity(num);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351913589))
            {
                properties.SetInterval((double)((double)XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace) / 2));
            }
            else if (localName == EmbeddedStrings.GetString(-1351918866))
            {
                properties.SetPinned(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1351918825))
            {
                // This property uses a divisor of 20 rather than 2: 240 becomes 12, and 250
                // becomes 12.5.
                properties.SetThreshold((double)((double)XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace) / 20));
            }
            else if (localName == EmbeddedStrings.GetString(-1352034419))
            {
                properties.SetAsync(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<bool>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            }
            else if (localName == EmbeddedStrings.GetString(-1351918851))
            {
                string styleKey = XmlAttributeConverter.ReadDefaultAttribute<string>(item, XmlNamespaces.DefaultNamespace);
                // An empty key, or one not in bulletStyles, is ignored. A found binding is used
                // only when its kind is Character, so a paragraph-kind entry under the same key
                // has no effect here.
                if (!string.IsNullOrEmpty(styleKey) && this.bulletStyles.ContainsKey(styleKey))
                {
                    Binding binding = this.bulletStyles[styleKey];
                    if (binding.Kind() == AcKind.Character)
                    {
                        properties.SetProvider(binding as DataLink);
                    }
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351924450))
            {
                // The value is a three-way switch. Superscript sets Forced, any other parsed value
                // sets Deferred, and a missing value sets neither.
                System.Nullable<ByToggle> position = XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<ByToggle>>(item, XmlNamespaces.DefaultNamespace);
                if (position.HasValue)
                {
                    if (position.GetValueOrDefault() == ByToggle.Superscript)
                    {
                        properties.SetForced(true);
                    }
                    else
                    {
                        properties.SetDeferred(true);
                    }
                }
            }
            else if (localName == "u")
            {
                // Scope and color in this branch are independent. Either can be set without the
                // other, and nothing is set for a part that is absent.
                System.Nullable<Alignment2> scope;

                scope = XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<Alignment2>>(item, XmlNamespaces.DefaultNamespace);
                if (scope.HasValue)
                {
                    properties.SetScope(scope.Value);
                }
                System.Nullable<Color> color;

                // The color comes from ParseBaseColor first, then from a named attribute. It is
                // applied only if one of them produced a value.
                color = this.ParseBaseColor(item);
                if (!color.HasValue)
                {
                    color = XmlAttributeConverter.ReadAttribute<System.Nullable<Color>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352011963));
                }
                if (color.HasValue)
                {
                    properties.SetOverrideMode(color.Value);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1352035212))
            {
                System.DateTime date;

                // The date is parsed with the invariant culture and converted to UTC. If the
                // attribute is missing or unparsable, TryParse leaves date at default(DateTime)
                // and the revision is still created.
                System.DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date);
                BookmarkInfo inserted;

                // Builds an Inserted revision whose author falls back to an empty string. It then
                // attaches one CharacterRun carrying the same kind and the revision's own
                // GetRevision value, so the run and its revision stay linked.
                inserted = new BookmarkInfo();
                inserted.SetKind(ListKind.Inserted);
                inserted.SetDate(date);
                inserted.SetAuthor(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
                revision = inserted;
                CharacterRun run = new CharacterRun();
                run.SetKind(ListKind.Inserted);
                run.SetRevision(revision.GetRevision());
                revision.AddRun(run);
            }
            else if (localName == EmbeddedStrings.GetString(-1352035222))
            {
                System.DateTime date;

                System.DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date);
                BookmarkInfo deleted;

                // Same construction as the inserted case, with Deleted as the kind on both the
                // revision and its single run.
                deleted = new BookmarkInfo();
                deleted.SetKind(ListKind.Deleted);
                deleted.SetDate(date);
                deleted.SetAuthor(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
                revision = deleted;
                CharacterRun run = new CharacterRun();
                run.SetKind(ListKind.Deleted);
                run.SetRevision(revision.GetRevision());
                revision.AddRun(run);
            }
            else if (localName == EmbeddedStrings.GetString(-1351924479))
            {
                System.DateTime date;

                System.DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date);
                BookmarkInfo movedFrom;

                // Same construction with MovedFrom. Like the other revision branches, it replaces
                // any revision set by an earlier child.
                movedFrom = new BookmarkInfo();
                movedFrom.SetKind(ListKind.MovedFrom);
                movedFrom.SetDate(date);
                movedFrom.SetAuthor(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
                revision = movedFrom;
                CharacterRun run = new CharacterRun();
                run.SetKind(ListKind.MovedFrom);
                run.SetRevision(revision.GetRevision());
                revision.AddRun(run);
            }
            else if (localName == EmbeddedStrings.GetString(-1351910566))
            {
                System.DateTime date;

                System.DateTime.TryParse(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067996)), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out date);
                BookmarkInfo movedTo;

                // Same construction with MovedTo. It is the last revision branch, so it wins only
                // if it appears after the others in document order.
                movedTo = new BookmarkInfo();
                movedTo.SetKind(ListKind.MovedTo);
                movedTo.SetDate(date);
                movedTo.SetAuthor(XmlAttributeConverter.ReadAttribute<string>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352067468)) ?? string.Empty);
                revision = movedTo;
                CharacterRun run = new CharacterRun();
                run.SetKind(ListKind.MovedTo);
                run.SetRevision(revision.GetRevision());
                revision.AddRun(run);
            }
        }
    }

    /// <summary>
    /// Overload for callers that need only the properties; the revision produced by the main
    /// overload is discarded.
    /// </summary>
    private void ReadBlockContent(System.Xml.Linq.XElement element, CacheSettings properties)
    {
        BookmarkInfo revision;
        this.ReadBlockContent(element, properties, out revision);
    }

    /// <summary>
    /// Builds the track collection in one of two ways. It uses equal widths when the element says
    /// so or has no column children. Otherwise it makes one track per child, in child order. The
    /// separator flag is read the same way in both cases.
    /// </summary>
    private TrackCollection ReadRepeatSettings(System.Xml.Linq.XElement element)
    {
        bool equalWidth;
        TrackCollection columns;
        int index;

        equalWidth = XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924329));
        System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> columnElements = XmlElementExtensions.ElementsByLocalName(element, System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1352035181), XmlNamespaces.DefaultNamespace.NamespaceName));
        int count = System.Linq.Enumerable.Count<System.Xml.Linq.XElement>(columnElements);
        // With no column children there is nothing to size individually, so the equal-width path
        // is taken even when the flag is false. The count attribute then defaults to 1.
        if (equalWidth || count == 0)
        {
            columns = new TrackCollection(XmlAttributeConverter.ReadAttribute<System.Nullable<int>>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916048)).GetValueOrDefault(1));
            columns.SetEqualWidth(true);
            // Spacing on the equal-width path comes from the parent element and is divided by 20:
            // 720 becomes 36.
            columns.SetSpacing(XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352008713)) / 20d);
        }
        else
        {
            // The collection is created with exactly count tracks, so index never runs past the
            // last one while the loop walks the same children that were counted.
            columns = new TrackCollection(count);
            columns.SetEqualWidth(false);
            index = 0;
            foreach (System.Xml.Linq.XElement item in columnElements)
            {
                columns[index].SetWidth((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079)) / 20);
                // Index is advanced only after spacing is set, so width and spacing of one child
                // land on the same track. For example, width 2880 becomes 144 and spacing 720
                // becomes 36.
                columns[index++].SetSpacing((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352008713)) / 20);
            }
        }
        columns.SetSeparator(XmlAttributeConverter.ReadAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924348)));
        return columns;
    }

    /// <summary>
    /// Maps the element's kind to a header or footer slot and returns a copy of the stored template
    /// for that slot. It returns null when the reference key is empty or unknown.
    /// </summary>
    private ItemGroup2 LookupBlockTemplate(System.Xml.Linq.XElement element, bool isHeader)
    {
        YyKind kind;
        HeaderFooterSlot slot;
        string key;

        kind = XmlAttributeConverter.ReadAttribute<YyKind>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658));
        // Header slots use the kind's integer value as is, and footer slots add 3. A kind with
        // value 1 lands in slot 1 as a header and in slot 4 as a footer.
        slot = (HeaderFooterSlot)(((!isHeader) ? ((int)kind + 3) : ((int)kind)));
        key = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579));
        if (string.IsNullOrEmpty(key) || !this.blockTemplates.ContainsKey(key))
        {
            return null;
        }
        return this.blockTemplates[key].WithMode(slot);
    }

    /// <summary>
    /// Applies each child of the layout element to the page and template list taken from settings.
    /// Both are fetched once and changed in place, so later children overwrite earlier values of
    /// the same kind.
    /// </summary>
    private void ReadLayoutSettings(System.Xml.Linq.XElement element, StyleContext settings)
    {
        PageSetup page;
        KeyedItemList templates;

        page = settings.Data();
        templates = settings.GetItems();
        foreach (System.Xml.Linq.XElement item in element.Elements())
        {
            string localName = item.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1352025658))
            {
                // A missing value falls back to DisplayType.NextPage.
                page.Scaling(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<DisplayType>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(DisplayType.NextPage));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924303))
            {
                // The repeat count defaults to 1 when its attribute is absent. Zoom is divided by
                // 20, so 720 becomes 36.
                page.RepeatCount(XmlAttributeConverter.ReadAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924625)).GetValueOrDefault(1));
                page.Zoom((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924639)) / 20);
                page.Unit(XmlAttributeConverter.ReadAttribute<KzKind>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917472)));
                page.CopyCount(XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012633)));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924294))
            {
                // When width or height is missing, the defaults 16838 and 11906 are used. Divided
                // by 20, they give 841.9 and 595.3.
                page.Height((double)XmlAttributeConverter.ReadAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351910483)).GetValueOrDefault(16838) / 20);
                page.Orientation2(XmlAttributeConverter.ReadAttribute<CqFlag>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924592)));
                page.Width((double)XmlAttributeConverter.ReadAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(11906) / 20);
            }
            else if (localName == EmbeddedStrings.GetString(-1351924239))
            {
                // Every margin is read from its own attribute and divided by 20. For example, 1440
                // becomes 72 and 708 becomes 35.4.
                page.Margins().SetTop((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352014164)) / 20);
                page.Margins().SetRight((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352035996)) / 20);
                page.Margins().SetBottom((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924603)) / 20);
                page.Margins().SetLeft((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352035943)) / 20);
                page.Margins().SetHeader((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009606)) / 20);
                page.Margins().SetFooter((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009615)) / 20);
                page.Margins().SetGutter((double)XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009813)) / 20);
            }
            else if (localName == EmbeddedStrings.GetString(-1351924319))
            {
                this.ParseSettings(item, page.PrinterSettings());
            }
            else if (localName == EmbeddedStrings.GetString(-1351924271))
            {
                System.Nullable<int> start = XmlAttributeConverter.ReadAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012633));
                // Start page is set only when the attribute parses, so a missing attribute keeps
                // any earlier start page. Quality, by contrast, is always set and falls back to
                // NotSet.
                if (start.HasValue)
                {
                    page.StartPage(new System.Nullable<int>(start.GetValueOrDefault(0)));
                }
                page.Quality(XmlAttributeConverter.ReadAttribute<System.Nullable<BorderStyle2>>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924554)).GetValueOrDefault(BorderStyle2.NotSet));
            }
            else if (localName == EmbeddedStrings.GetString(-1352025270))
            {
                page.PaperSource(this.ReadRepeatSettings(item));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924251))
            {
                // Only the element's presence matters here; none of its attributes are read.
                page.Collate(true);
            }
            else if (localName == EmbeddedStrings.GetString(-1351924713))
            {
                ItemGroup2 header = this.LookupBlockTemplate(item, true);
                // Adds the template only when its slot in the list is still empty. The first
                // header or footer read for a slot wins, and later ones for the same slot are
                // dropped.
                if (header != null && templates[header.Mode()] == null)
                {
                    templates.Add(header);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351924735))
            {
                ItemGroup2 footer = this.LookupBlockTemplate(item, false);
                if (footer != null && templates[footer.Mode()] == null)
                {
                    templates.Add(footer);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351924651))
            {
                // The primary and secondary formats share ReadFlags, while their level values are
                // read directly below.
                this.ReadFlags(item, settings.PrimaryFormat());
            }
            else if (localName == EmbeddedStrings.GetString(-1351924693))
            {
                settings.PrimaryFormat().Level(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(0));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924287))
            {
                this.ReadFlags(item, settings.SecondaryFormat());
            }
            else if (localName == EmbeddedStrings.GetString(-1351924670))
            {
                settings.SecondaryFormat().Level(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(0));
            }
        }
    }

    /// <summary>
    /// Reads child settings into one format. Number style, repeat and restart are checked against
    /// what is allowed for this format's kind, and disallowed values are ignored rather than
    /// stored.
    /// </summary>
    private void ReadFlags(System.Xml.Linq.XElement element, StrokeStyle2 format)
    {
        BorderStyle2 numberFormat;

        foreach (System.Xml.Linq.XElement item in element.Elements())
        {
            string localName = item.Name.LocalName;
            // A child with this first name skips the whole block and goes to the position handling
            // after it. Every other name is checked inside the block, and names matching nothing
            // are skipped through continue.
            if (!(localName == EmbeddedStrings.GetString(-1351913547)))
            {
                if (localName == EmbeddedStrings.GetString(-1351924564))
                {
                    numberFormat = XmlAttributeConverter.ReadDefaultAttribute<BorderStyle2>(item, XmlNamespaces.DefaultNamespace);
                    // Only the six listed styles are applied. Any other parsed value leaves the
                    // format's current style unchanged.
                    switch (numberFormat)
                    {
                        case BorderStyle2.Decimal:
                        case BorderStyle2.LowerLetter:
                        case BorderStyle2.UpperLetter:
                        case BorderStyle2.LowerRoman:
                        case BorderStyle2.UpperRoman:
                        case BorderStyle2.Chicago:
                            format.Cap(numberFormat);
                            break;
                    }
                    continue;
                }
                if (localName == EmbeddedStrings.GetString(-1351924575))
                {
                    format.Repeat(XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<int>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(1));
                    continue;
                }
                if (!(localName == EmbeddedStrings.GetString(-1351924528)))
                {
                    continue;
                }
                // A missing value restarts as Continuous. EachPage is refused for an Endnote
                // format, while every other value, and every kind other than Endnote, is stored.
                AzKind restart = XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<AzKind>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(AzKind.Continuous);
                if (format.Kind() == LoadMode.Endnote && restart == AzKind.EachPage)
                {
                    continue;
                }
                format.Pattern(restart);
                continue;
            }

            DisplayMode position;

            // Footnote formats accept only BeneathText or PageBottom, defaulting to PageBottom.
            // Every other kind accepts only SectionEnd or DocumentEnd, defaulting to SectionEnd. A
            // position outside the allowed pair is ignored.
            if (format.Kind() == LoadMode.Footnote)
            {
                position = XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<DisplayMode>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(DisplayMode.PageBottom);
                if (position == DisplayMode.BeneathText || position == DisplayMode.PageBottom)
                {
                    format.Mode(position);
                }
            }
            else
            {
                position = XmlAttributeConverter.ReadDefaultAttribute<System.Nullable<DisplayMode>>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(DisplayMode.SectionEnd);
                if (position == DisplayMode.SectionEnd || position == DisplayMode.DocumentEnd)
                {
                    format.Mode(position);
                }
            }
        }
    }

    /// <summary>
    /// Resolves a theme tag to text. The Major tags look up cultureNames, and the Minor tags and
    /// default look up altLabelsByCulture. Each tag family uses its own culture field as the key
    /// and its own field as the fallback. A null culture skips the lookup and returns the fallback
    /// directly.
    /// </summary>
    private string GetLocalizedText(FyTag tag)
    {
        string text;

        switch (tag)
        {
            case FyTag.MajorAscii:
            case FyTag.MajorHAnsi:
                if (this.culture != null && this.cultureNames.TryGetValue(this.culture, out text))
                {
                    return text;
                }
                return this.currentName;
            case FyTag.MajorBidi:
                if (this.fallbackCulture != null && this.cultureNames.TryGetValue(this.fallbackCulture, out text))
                {
                    return text;
                }
                return this.baseName;
            case FyTag.MajorEastAsia:
                if (this.defaultCulture != null && this.cultureNames.TryGetValue(this.defaultCulture, out text))
                {
                    return text;
                }
                return this.keyName;
            case FyTag.MinorAscii:
            case FyTag.MinorHAnsi:
                if (this.culture != null && this.altLabelsByCulture.TryGetValue(this.culture, out text))
                {
                    return text;
                }
                return this.altLabelDefault;
            case FyTag.MinorBidi:
                if (this.fallbackCulture != null && this.altLabelsByCulture.TryGetValue(this.fallbackCulture, out text))
                {
                    return text;
                }
                return this.pendingText;
            // Catches MinorEastAsia and any tag not listed above, using defaultCulture and
            // altLabelOther.
            default:
                if (this.defaultCulture != null && this.altLabelsByCulture.TryGetValue(this.defaultCulture, out text))
                {
                    return text;
                }
                return this.altLabelOther;
        }
    }

    /// <summary>
    /// Fills one level definition from its child elements and reports, through style, the
    /// paragraph-kind binding named by a style child. Style stays null when no such child names a
    /// known paragraph binding; with several, the last one wins.
    /// </summary>
    private void ReadItemDefinition(System.Xml.Linq.XElement element, Cell2 level, out ChartElement style)
    {
        style = null;
        foreach (System.Xml.Linq.XElement item in element.Elements())
        {
            string localName = item.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1352012633))
            {
                // Columns set here can be replaced afterwards by ReadTemplateDefinition, which
                // reads its own start element after calling this method.
                level.SetColumns(XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924564))
            {
                level.SetLayout(XmlAttributeConverter.ReadDefaultAttribute<BorderStyle2>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924503))
            {
                string caption = XmlAttributeConverter.ReadDefaultAttribute<string>(item, XmlNamespaces.DefaultNamespace);
                // A non-empty value is used as the caption. Otherwise the flag attribute decides:
                // true sets a fixed caption, and false leaves the caption unchanged.
                if (!string.IsNullOrEmpty(caption))
                {
                    level.SetCaption(caption);
                }
                else if (XmlAttributeConverter.ReadAttribute<bool>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352035380)))
                {
                    level.SetCaption(EmbeddedStrings.GetString(-1351923905));
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351923941))
            {
                level.SetIndent(XmlAttributeConverter.ReadDefaultAttribute<int>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924543))
            {
                level.SetBold(XmlAttributeConverter.ReadDefaultAttribute<bool>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == EmbeddedStrings.GetString(-1351923960))
            {
                level.SetKind(XmlAttributeConverter.ReadDefaultAttribute<ILineStyle>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == EmbeddedStrings.GetString(-1351924491))
            {
                level.SetAlignment(XmlAttributeConverter.ReadDefaultAttribute<HorizontalAlign>(item, XmlNamespaces.DefaultNamespace));
            }
            else if (localName == EmbeddedStrings.GetString(-1351921359))
            {
                // Shading and border are filled by the shared readers, so the border accepts the
                // same children as character properties.
                this.ReadTargetChildren(item, level.Shading());
            }
            else if (localName == EmbeddedStrings.GetString(-1351921369))
            {
                this.ReadBlockContent(item, level.Border());
            }
            else if (localName == EmbeddedStrings.GetString(-1351919366))
            {
                string styleKey = XmlAttributeConverter.ReadDefaultAttribute<string>(item, XmlNamespaces.DefaultNamespace);
                if (!string.IsNullOrEmpty(styleKey) && this.bulletStyles.ContainsKey(styleKey))
                {
                    Binding binding = this.bulletStyles[styleKey];
                    // Bindings of other kinds under the same key are ignored, so style only ever
                    // receives a paragraph-kind binding.
                    if (binding.Kind() == AcKind.Paragraph)
                    {
                        style = (ChartElement)binding;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers a slot under the element's key that points at an existing base template, then
    /// applies per-level overrides to it. Nothing is registered when the key is empty, the base
    /// reference element is missing, or the base key is unknown.
    /// </summary>
    private void ReadTemplateDefinition(System.Xml.Linq.XElement element)
    {
        int level;
        string baseKey;
        Cell2 levelDefinition;
        IndexedSlot slot;

        string key = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919059));
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        System.Xml.Linq.XElement baseElement = XmlElementExtensions.FirstElementByLocalName(element, System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351923916), XmlNamespaces.DefaultNamespace.NamespaceName));
        if (baseElement == null)
        {
            return;
        }
        baseKey = XmlAttributeConverter.ReadDefaultAttribute<string>(baseElement, XmlNamespaces.DefaultNamespace);
        if (string.IsNullOrEmpty(baseKey) || !this.baseTemplates.ContainsKey(baseKey))
        {
            return;
        }
        GradedSet baseSet = this.baseTemplates[baseKey];
        slot = new IndexedSlot();
        slot.SetTemplate(baseSet);
        // The slot is stored before any level is read and replaces any earlier entry with the same
        // key. Level overrides therefore change the registered slot in place.
        this.groupsByName[key] = slot;
        foreach (System.Xml.Linq.XElement item in XmlElementExtensions.ElementsByLocalName(element, System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351923936), XmlNamespaces.DefaultNamespace.NamespaceName)))
        {
            level = XmlAttributeConverter.ReadAttribute<int>(item, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071));
            // Only levels 0 to 8, nine in all, are accepted. Other values are skipped without
            // error.
            if (level < 0 || level > 8)
            {
                continue;
            }
            levelDefinition = slot.GetContext()[level];
            System.Xml.Linq.XElement levelElement = XmlElementExtensions.FirstElementByLocalName(item, System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351923890), XmlNamespaces.DefaultNamespace.NamespaceName));
            ChartElement style;
            if (levelElement != null)
            {
                this.ReadItemDefinition(levelElement, levelDefinition, out style);
                if (style != null)
                {
                    // Each linked paragraph style gets its own clone of the slot with the level
                    // set. Later levels then do not overwrite the level seen by styles linked
                    // earlier.
                    IndexedSlot levelSlot = slot.Clone();
                    levelSlot.SetLevel(level);
                    style.SetNumbering(levelSlot);
                }
            }
            System.Xml.Linq.XElement startElement = XmlElementExtensions.FirstElementByLocalName(item, System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351923900), XmlNamespaces.DefaultNamespace.NamespaceName));
            // Runs after ReadItemDefinition, so a value here replaces columns set by that method
            // for the same level.
            if (startElement != null)
            {
                levelDefinition.SetColumns(XmlAttributeConverter.ReadDefaultAttribute<int>(startElement, XmlNamespaces.DefaultNamespace));
            }
        }
    }
}
