/*
 * Reads the child elements of style XML nodes and copies their values onto paragraph, table, cell,
 * frame and list objects. Each method walks the direct children of one node once, matches each
 * local name against names fetched from EmbeddedStrings, and silently ignores any child it does
 * not recognise. Attribute values come through XmlAttributeConverter in the default namespace;
 * lengths stored in twips are divided by 20 to give points, and a missing nullable value falls
 * back to a fixed default for that element. The paragraph reader shares the class's bulletStyles,
 * groupsByName and document state, and stores newly created list groups in groupsByName so that
 * later paragraphs naming the same list reuse them.
 */
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Fills properties, and view when it is not null, from the children of parent. Repeated
    /// children call the same setter again in document order.
    /// </summary>
    private void ReadChildren(XElement parent, PropertyBag2 properties, ViewState view)
    {
        foreach (var element in parent.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == null)
                continue;

            // Dispatch first on name length, then on one character, so that only a few full string
            // comparisons run per element; the full comparison is still needed because other names
            // can share the length and character.
            switch (localName.Length)
            {
                case 10:
                    switch (localName[3])
                    {
                        case 'B':
                            // The matched element's content is parsed into the object returned by
                            // properties.GetContext2(), not into properties itself.
                            if (localName == EmbeddedStrings.GetString(-1351917908))
                            {
                                ParseLabelProperties(element, properties.GetContext2());
                            }
                            continue;
                        case 'C':
                            if (localName == EmbeddedStrings.GetString(-1351917859))
                            {
                                properties.SetCursor(ParseMargins(element));
                            }
                            continue;
                    }
                    continue;
                case 19:
                    switch (localName[8])
                    {
                        case 'C':
                            if (localName == EmbeddedStrings.GetString(-1351917840))
                            {
                                // Reads the element's default attribute as an int and passes it
                                // unchanged to SetLevel.
                                int aParagraph = XmlAttributeConverter.ReadDefaultAttribute<int>(element, XmlNamespaces.DefaultNamespace);
                                properties.SetLevel(aParagraph);
                            }
                            continue;
                        case 'R':
                            if (localName == EmbeddedStrings.GetString(-1351917878))
                            {
                                properties.SetIndex(XmlAttributeConverter.ReadDefaultAttribute<int>(element, XmlNamespaces.DefaultNamespace));
                            }
                            continue;
                    }
                    continue;
                case 6:
                    switch (localName[3])
                    {
                        case 'I':
                            // The Alignment is applied only when its Z() reports LengthUnit.Point.
                            // Any other unit skips the element, so SetOpacity is never given a
                            // value in another unit.
                            if (localName == EmbeddedStrings.GetString(-1351919357))
                            {
                                Alignment indent = XmlAttributeConverter.ReadElement<Alignment>(element, XmlNamespaces.DefaultNamespace);
                                if (indent.Z() != LengthUnit.Point)
                                    continue;
                                properties.SetOpacity(indent.kwa());
                            }
                            continue;
                        case 'p':
                            // This positioning element is ignored when no ViewState was supplied,
                            // so callers that pass a null view lose it without an error.
                            if (localName == EmbeddedStrings.GetString(-1351919308))
                            {
                                if (view == null)
                                    continue;
                                int left = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919295));
                                int right = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919252));
                                int top = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919206));
                                int bottom = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919226));
                                // The four distances are kept in twips here, unlike the offsets
                                // below, which are divided by 20 into points.
                                Margins distance = new Margins(left, right, top, bottom, UnitKind.Twip);
                                // A missing horizontal anchor defaults to SyKind.Text and a
                                // missing vertical anchor to WyKind.Page. Both are then cast to a
                                // different enum type, so the numeric values of the paired enums
                                // must stay in step.
                                Fill horizontalAnchor = (Fill)XmlAttributeConverter.ReadAttribute<SyKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919181)).GetValueOrDefault(SyKind.Text);
                                AlignmentKind verticalAnchor = (AlignmentKind)XmlAttributeConverter.ReadAttribute<WyKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919200)).GetValueOrDefault(WyKind.Page);
                                Matrix vertical;
                                AxisSpec horizontal;
                                // A named alignment attribute takes priority over a numeric
                                // offset. Only when the alignment is absent is the offset read,
                                // for example 1440 twips / 20 = 72 points.
                                AxisAlign? horizontalAlign = XmlAttributeConverter.ReadAttribute<AxisAlign?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919151));
                                if (horizontalAlign.HasValue)
                                {
                                    horizontal = new AxisSpec(horizontalAlign.GetValueOrDefault(), horizontalAnchor);
                                }
                                else
                                {
                                    double horizontalOffset = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919167)) / 20d;
                                    horizontal = new AxisSpec(horizontalOffset, UnitKind.Point, horizontalAnchor);
                                }
                                // The vertical axis follows the same rule as the horizontal one:
                                // an alignment if present, otherwise an offset converted from
                                // twips to points.
                                AlignKind? verticalAlign = XmlAttributeConverter.ReadAttribute<AlignKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919115));
                                if (verticalAlign.HasValue)
                                {
                                    vertical = new Matrix(verticalAlign.GetValueOrDefault(), verticalAnchor);
                                }
                                else
                                {
                                    double verticalOffset = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919131)) / 20d;
                                    vertical = new Matrix(verticalOffset, UnitKind.Point, verticalAnchor);
                                }
                                // The results are pushed only after both axes are resolved, in the
                                // order bounds, vertical anchor, horizontal span.
                                view.SetBounds(distance);
                                view.SetOptionalAnchor(vertical);
                                view.SetOptionalSpan(horizontal);
                            }
                            continue;
                    }
                    continue;
                case 2:
                    // The same element name is read in ReadTargetEntries, where it feeds
                    // SetDirection instead of SetAnchor.
                    if (localName == EmbeddedStrings.GetString(-1351917935))
                    {
                        properties.SetAnchor(XmlAttributeConverter.ReadDefaultAttribute<HorizontalAlign>(element, XmlNamespaces.DefaultNamespace));
                    }
                    continue;
                case 3:
                    if (localName == EmbeddedStrings.GetString(-1351917946))
                    {
                        // The same element name is handled in all three larger readers, each time
                        // through ParseColorWithFallback but into a different setter.
                        properties.SetMode(ParseColorWithFallback(element));
                    }
                    continue;
                case 9:
                    if (localName == EmbeddedStrings.GetString(-1351917892))
                    {
                        // Visible becomes true only when the attribute equals RyToggle.On. Any
                        // other value, including the enum's default, gives false.
                        properties.SetVisible(XmlAttributeConverter.ReadAttribute<RyToggle>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658)) == RyToggle.On);
                    }
                    continue;
                case 14:
                    if (localName == EmbeddedStrings.GetString(-1351919338))
                    {
                        // As with the six-letter element above, the value is applied only when its
                        // unit is LengthUnit.Point. It is then passed to SetScale as a nullable
                        // double.
                        Alignment cellSpacing = XmlAttributeConverter.ReadElement<Alignment>(element, XmlNamespaces.DefaultNamespace);
                        if (cellSpacing.Z() != LengthUnit.Point)
                            continue;
                        properties.SetScale(new double?(cellSpacing.kwa()));
                    }
                    continue;
                case 4:
                    if (localName == EmbeddedStrings.GetString(-1351919319))
                    {
                        // Unlike the other Alignment reads in this method, this one is passed on
                        // without checking its unit.
                        properties.SetTarget(XmlAttributeConverter.ReadElement<Alignment>(element, XmlNamespaces.DefaultNamespace));
                    }
                    continue;
                case 8:
                    if (localName == EmbeddedStrings.GetString(-1351919268))
                    {
                        // A style reference is followed only when the name is non-empty, is
                        // registered in bulletStyles, and its entry reports AcKind.Table from
                        // L8FgZ. Otherwise the element is skipped and the parent stays as it was.
                        string name = XmlAttributeConverter.ReadDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace);
                        if (string.IsNullOrEmpty(name) || !bulletStyles.ContainsKey(name))
                            continue;
                        Binding b = bulletStyles[name];
                        if (b.L8FgZ() != AcKind.Table)
                            continue;
                        // The as-cast gives null if the entry is not a CompositeElement, and that
                        // null is still passed to SetParent.
                        properties.SetParent(b as CompositeElement);
                    }
                    continue;
                case 7:
                    if (localName == EmbeddedStrings.GetString(-1351919281))
                    {
                        properties.SetKind(XmlAttributeConverter.ReadElement<PositionFlags>(element, XmlNamespaces.DefaultNamespace));
                    }
                    continue;
            }
        }
    }

    /// <summary>
    /// Most values go to the object returned once by cell.GetTables(); only the primary and
    /// secondary fonts and the version are set on cell itself.
    /// </summary>
    private void ReadMetaChildren(XElement parent, FontSettingsHolder cell)
    {
        // Fetched once before the loop, so every child writes into the same object.
        var attributes = cell.GetTables();
        foreach (var element in parent.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == null)
                continue;

            switch (localName.Length)
            {
                case 3:
                    switch (localName[0])
                    {
                        case 's':
                            if (localName == EmbeddedStrings.GetString(-1351917946))
                            {
                                attributes.SetSize(ParseColorWithFallback(element));
                            }
                            continue;
                        case 't':
                            if (localName == EmbeddedStrings.GetString(-1351919591))
                            {
                                attributes.SetAlignment(XmlAttributeConverter.ReadElement<Alignment>(element, XmlNamespaces.DefaultNamespace));
                            }
                            continue;
                    }
                    continue;
                case 9:
                    switch (localName[2])
                    {
                        case 'B':
                            if (localName == EmbeddedStrings.GetString(-1351919601))
                            {
                                // The element's contents are parsed into the object from
                                // GetBorders(), not into attributes directly.
                                ParseLabelProperties(element, attributes.GetBorders());
                            }
                            continue;
                        case 'F':
                            if (localName == EmbeddedStrings.GetString(-1351919553))
                            {
                                // An element present without a value counts as true.
                                attributes.SetVisible(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                            }
                            continue;
                    }
                    continue;
                case 6:
                    switch (localName[0])
                    {
                        case 'h':
                            if (localName == EmbeddedStrings.GetString(-1351919514))
                            {
                                // A missing value falls back to MergeKind.Continue. The six-letter
                                // name starting with 'v' below uses the same rule for the primary
                                // font.
                                cell.SetSecondaryFont(XmlAttributeConverter.ReadDefaultAttribute<MergeKind?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(MergeKind.Continue));
                            }
                            continue;
                        case 'n':
                            if (localName == EmbeddedStrings.GetString(-1351919499))
                            {
                                // The read value is negated, so an element with no value counts as
                                // true and disables; only an explicit false enables.
                                attributes.SetEnabled(!XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                            }
                            continue;
                        case 'v':
                            if (localName == EmbeddedStrings.GetString(-1351919537))
                            {
                                // Two different names share length 6 and first letter 'v', so both
                                // are compared inside this one branch.
                                attributes.SetSpacing(XmlAttributeConverter.ReadDefaultAttribute<BreakKind2>(element, XmlNamespaces.DefaultNamespace));
                            }
                            else if (localName == EmbeddedStrings.GetString(-1351919552))
                            {
                                cell.SetPrimaryFont(XmlAttributeConverter.ReadDefaultAttribute<MergeKind?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(MergeKind.Continue));
                            }
                            continue;
                    }
                    continue;
                case 5:
                    if (localName == EmbeddedStrings.GetString(-1351919569))
                    {
                        // This five-letter element is parsed with ParseMargins, the same helper
                        // ReadChildren uses for its cursor.
                        attributes.SetBackground(ParseMargins(element));
                        continue;
                    }
                    continue;
                case 13:
                    if (localName == EmbeddedStrings.GetString(-1351919581))
                    {
                        // A missing value gives FontWeight2.Normal.
                        attributes.SetWeight(XmlAttributeConverter.ReadDefaultAttribute<FontWeight2?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(FontWeight2.Normal));
                        continue;
                    }
                    continue;
                case 8:
                    if (localName == EmbeddedStrings.GetString(-1351919461))
                    {
                        // A missing or empty value gives 1.
                        cell.SetVersion(XmlAttributeConverter.ReadDefaultAttribute<int?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(1));
                    }
                    continue;
            }
        }
    }

    /// <summary>
    /// Sets values on state from the children of parent with a plain if/else chain. A child that
    /// matches none of the names is ignored.
    /// </summary>
    private void ReadFlagChildren(XElement parent, ConfigurationState state)
    {
        foreach (XElement item in parent.Elements())
        {
            string localName = item.Name.LocalName;
            // Negated like the similar reader in ReadMetaChildren: an element with no value sets
            // enabled to false.
            if (localName == EmbeddedStrings.GetString(-1351919478))
                state.SetEnabled(!XmlAttributeConverter.ReadDefaultAttribute<bool?>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
            else if (localName == EmbeddedStrings.GetString(-1351919430))
                state.SetMeasure(XmlAttributeConverter.ReadElement<MeasureValue>(item, XmlNamespaces.DefaultNamespace));
            else if (localName == EmbeddedStrings.GetString(-1351919443))
                state.SetHighlighted(true);
            else if (localName == EmbeddedStrings.GetString(-1351919395))
                state.SetWidth(XmlAttributeConverter.ReadDefaultAttribute<int?>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(0));
            else if (localName == EmbeddedStrings.GetString(-1351919414))
                state.SetHeight(XmlAttributeConverter.ReadDefaultAttribute<int?>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(0));
            else if (localName == EmbeddedStrings.GetString(-1352014447))
                state.SetVisible(XmlAttributeConverter.ReadDefaultAttribute<bool?>(item, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
        }
    }

    /// <summary>
    /// Collects only the children with one specific local name in the default namespace and adds
    /// each parsed AngleValue to items.
    /// </summary>
    private void ReadSampleChildren(XElement parent, OrderedItemList items)
    {
        foreach (XElement current in XmlElementExtensions.ElementsByLocalName(parent, XName.Get(EmbeddedStrings.GetString(-1351917212), XmlNamespaces.DefaultNamespace.NamespaceName)))
        {
            AngleValue o = XmlAttributeConverter.ReadElement<AngleValue>(current, XmlNamespaces.DefaultNamespace);
            // Values whose nen() lies outside -1584.05 to 1584.05 inclusive are dropped. A NaN
            // compares false both ways and so passes this test.
            if (!(o.nen() < -1584.05) && !(o.nen() > 1584.05))
                items.AddOrReplace(o);
        }
    }

    /// <summary>
    /// Reads paragraph properties into style only. The extra outputs are discarded, and because
    /// frame and baseContext are null, the frame element is skipped and any style context starts
    /// fresh from document.
    /// </summary>
    private void ReadTargetChildren(XElement parent, ObjectStyle style)
    {
        CacheSettings runSettings;
        IndexedSlot slot;
        StyleContext styleContext;
        BookmarkInfo bookmark;
        ReadTargetEntries(parent, style, out runSettings, out slot, out styleContext, out bookmark, null, null);
    }

    /// <summary>
    /// Fills style from the children of parent and reports optional extras through the out
    /// parameters. It reads an optional frame when frame is not null, and builds any style context
    /// on top of baseContext when that is given.
    /// </summary>
    private void ReadTargetEntries(XElement parent, ObjectStyle style, out CacheSettings runSettings, out IndexedSlot slot, out StyleContext styleContext, out BookmarkInfo bookmark, RenderSettings2 frame, StyleContext baseContext)
    {
        // Every out value starts as null and is set only when its element appears. Callers must
        // therefore handle null for each one, and a repeated element replaces the earlier value.
        runSettings = null;
        slot = null;
        styleContext = null;
        bookmark = null;
        foreach (var element in parent.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == null)
                continue;

            switch (localName.Length)
            {
                case 6:
                    switch (localName[0])
                    {
                        case 'p':
                            // Like the table style lookup in ReadChildren, but the entry must
                            // report AcKind.Paragraph and is passed on as a ChartElement, which is
                            // null if the cast fails.
                            if (localName == EmbeddedStrings.GetString(-1351919366))
                            {
                                string name = XmlAttributeConverter.ReadDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace);
                                if (string.IsNullOrEmpty(name) || !bulletStyles.ContainsKey(name))
                                    continue;
                                Binding d = bulletStyles[name];
                                if (d.L8FgZ() != AcKind.Paragraph)
                                    continue;
                                style.SetOwner(d as ChartElement);
                            }
                            continue;
                        case 's':
                            if (localName == EmbeddedStrings.GetString(-1351919874))
                            {
                                // The context is built from baseContext.Clone() rather than from
                                // baseContext itself, so ReadLayoutSettings writes into a separate
                                // object from the one the caller passed.
                                if (baseContext != null)
                                    styleContext = baseContext.Clone();
                                else
                                    styleContext = new StyleContext(document);
                                ReadLayoutSettings(element, styleContext);
                            }
                            continue;
                    }
                    continue;
                case 3:
                    switch (localName[0])
                    {
                        case 'i':
                            if (localName == EmbeddedStrings.GetString(-1351919377))
                            {
                                // A hanging value takes priority and is stored negated, so 360
                                // twips gives a margin of -18 points. A first-line value is used
                                // only when there is no hanging value.
                                int? hanging = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919020));
                                if (hanging.HasValue)
                                {
                                    style.SetMargin(-hanging.GetValueOrDefault(0) / 20d);
                                }
                                else
                                {
                                    int? firstLine = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919034));
                                    if (firstLine.HasValue)
                                        style.SetMargin(firstLine.GetValueOrDefault(0) / 20d);
                                }
                                // For each side, the first attribute name is tried before its
                                // fallback, and each present value is converted from twips to
                                // points.
                                int? start = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009606));
                                if (start.HasValue)
                                {
                                    style.SetWeight(start.GetValueOrDefault(0) / 20d);
                                }
                                else
                                {
                                    int? left = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012633));
                                    if (left.HasValue)
                                        style.SetWeight(left.GetValueOrDefault(0) / 20d);
                                }
                                // A present end value ends processing of this element, so the
                                // fallback right value is read only when end is absent.
                                int? end = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009615));
                                if (end.HasValue)
                                {
                                    style.SetSpacing(end.GetValueOrDefault(0) / 20d);
                                    continue;
                                }
                                int? right = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012581));
                                if (!right.HasValue)
                                    continue;
                                style.SetSpacing(right.GetValueOrDefault(0) / 20d);
                            }
                            continue;
                        case 'r':
                            if (localName == EmbeddedStrings.GetString(-1351921369))
                            {
                                // A fresh CacheSettings is created each time, so a second run
                                // element replaces the first, and its bookmark comes from the same
                                // ReadBlockContent call.
                                runSettings = new CacheSettings();
                                this.ReadBlockContent(element, runSettings, out BookmarkInfo os);
                                bookmark = os;
                            }
                            continue;
                        case 's':
                            if (localName == EmbeddedStrings.GetString(-1351917946))
                            {
                                style.SetAlignment(ParseColorWithFallback(element));
                            }
                            continue;
                    }
                    continue;
                case 7:
                    switch (localName[0])
                    {
                        case 'f':
                            if (localName == EmbeddedStrings.GetString(-1351919387))
                            {
                                // The frame element is skipped when no frame target was passed,
                                // which is always the case when called through ReadTargetChildren.
                                if (frame == null)
                                    continue;
                                // Missing values default to OwKind.Auto, depth 1 and
                                // CellKind.None. The anchors default to Margin, unlike the Text
                                // and Page defaults in ReadChildren's positioning element.
                                frame.SetWrap(XmlAttributeConverter.ReadAttribute<OwKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918633)).GetValueOrDefault(OwKind.Auto));
                                frame.SetDepth(XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918647)).GetValueOrDefault(1));
                                frame.SetMode(XmlAttributeConverter.ReadAttribute<CellKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913557)).GetValueOrDefault(CellKind.None));
                                Fill horizontalAnchor = (Fill)XmlAttributeConverter.ReadAttribute<SyKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918595)).GetValueOrDefault(SyKind.Margin);
                                AlignmentKind verticalAnchor = (AlignmentKind)XmlAttributeConverter.ReadAttribute<WyKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918609)).GetValueOrDefault(WyKind.Margin);
                                Matrix vertical;
                                AxisSpec horizontal;
                                // Each axis prefers a named alignment and otherwise falls back to
                                // a numeric offset in twips divided by 20, the same rule as in
                                // ReadChildren.
                                AxisAlign? horizontalAlign = XmlAttributeConverter.ReadAttribute<AxisAlign?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918623));
                                if (horizontalAlign.HasValue)
                                {
                                    horizontal = new AxisSpec(horizontalAlign.GetValueOrDefault(), horizontalAnchor);
                                }
                                else
                                {
                                    double horizontalOffset = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912703)) / 20d;
                                    horizontal = new AxisSpec(horizontalOffset, UnitKind.Point, horizontalAnchor);
                                }
                                AlignKind? verticalAlign = XmlAttributeConverter.ReadAttribute<AlignKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919086));
                                if (verticalAlign.HasValue)
                                {
                                    vertical = new Matrix(verticalAlign.GetValueOrDefault(), verticalAnchor);
                                }
                                else
                                {
                                    double verticalOffset = XmlAttributeConverter.ReadAttribute<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352088955)) / 20d;
                                    vertical = new Matrix(verticalOffset, UnitKind.Point, verticalAnchor);
                                }
                                // Missing sizes and spacings become 0. For example, an extent of
                                // 2880 twips becomes 144 points.
                                double firstExtent = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351910483)).GetValueOrDefault(0) / 20d;
                                double secondExtent = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(0) / 20d;
                                double horizontalSpace = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919097)).GetValueOrDefault(0) / 20d;
                                double verticalSpace = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919048)).GetValueOrDefault(0) / 20d;
                                frame.SetSpacing(vertical);
                                frame.SetFlow(horizontal);
                                // The second extent is passed first to SizeD, so the two values
                                // are swapped relative to the order they are read in.
                                frame.SetOrigin(new SizeD(secondExtent, firstExtent));
                                frame.SetAlignment(new Margins(horizontalSpace, verticalSpace, UnitKind.Point));
                            }
                            continue;
                        case 's':
                            if (localName == EmbeddedStrings.GetString(-1351918825))
                            {
                                // Each present spacing value is converted to points, and each
                                // present auto flag is copied; an absent attribute leaves the
                                // matching style value untouched.
                                int? before = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352021686));
                                if (before.HasValue)
                                    style.SetWidth(before.GetValueOrDefault(0) / 20d);
                                bool? beforeAuto = XmlAttributeConverter.ReadAttribute<bool?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918986));
                                if (beforeAuto.HasValue)
                                    style.SetStretched(beforeAuto.GetValueOrDefault(false));
                                int? after = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352021633));
                                if (after.HasValue)
                                    style.SetFontSize(after.GetValueOrDefault(0) / 20d);
                                bool? afterAuto = XmlAttributeConverter.ReadAttribute<bool?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918946));
                                if (afterAuto.HasValue)
                                    style.SetAutoFit(afterAuto.GetValueOrDefault(false));
                                // Without a line value, nothing about line spacing is set, even if
                                // a rule attribute is present.
                                AlignmentMode? lineRule = XmlAttributeConverter.ReadAttribute<AlignmentMode?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918967));
                                int? line = XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009178));
                                if (!line.HasValue)
                                    continue;
                                // A missing rule counts as AlignmentMode.Auto, and the rule is
                                // stored before the scale so the two always match.
                                AlignmentMode rule = lineRule.GetValueOrDefault(AlignmentMode.Auto);
                                style.SetUnit(rule);
                                // Under Auto the value is divided by 240, so 360 gives 1.5. Under
                                // any other rule it is divided by 20 as points, so 360 gives 18.
                                if (rule == AlignmentMode.Auto)
                                {
                                    style.SetScale(line.GetValueOrDefault(0) / 240d);
                                    continue;
                                }
                                style.SetScale(line.GetValueOrDefault(0) / 20d);
                            }
                            continue;
                    }
                    continue;
                case 4:
                    switch (localName[0])
                    {
                        case 'b':
                            if (localName == EmbeddedStrings.GetString(-1351918800))
                            {
                                // An element with no value counts as true. The same default
                                // applies to each of the boolean paragraph flags below.
                                style.SetWrapped(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                            }
                            continue;
                        case 'p':
                            if (localName == EmbeddedStrings.GetString(-1351918787))
                            {
                                ParseLabelProperties(element, style.GetRuleSet());
                            }
                            continue;
                        case 't':
                            if (localName == EmbeddedStrings.GetString(-1351918809))
                            {
                                // Entries are parsed by ReadSampleChildren, which drops values
                                // outside its range.
                                ReadSampleChildren(element, style.GetEntries());
                            }
                            continue;
                    }
                    continue;
                case 5:
                    if (localName == EmbeddedStrings.GetString(-1351918839))
                    {
                        // List membership is ignored when the style's context is a Cell2 or a
                        // StyleBundle.
                        if (((BoundNode)style).GetContext() is Cell2 || ((BoundNode)style).GetContext() is StyleBundle)
                            continue;
                        // A list reference needs a child naming a non-empty list. A level child is
                        // optional and is kept only when its value is 0 to 8, so for example 12 is
                        // treated as absent.
                        XElement idElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351919059), XmlNamespaces.DefaultNamespace.NamespaceName));
                        if (idElement == null)
                            continue;
                        string listName = XmlAttributeConverter.ReadDefaultAttribute<string>(idElement, XmlNamespaces.DefaultNamespace);
                        if (string.IsNullOrEmpty(listName))
                            continue;
                        int? level = null;
                        XElement levelElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351919071), XmlNamespaces.DefaultNamespace.NamespaceName));
                        if (levelElement != null)
                        {
                            int levelValue = XmlAttributeConverter.ReadDefaultAttribute<int>(levelElement, XmlNamespaces.DefaultNamespace);
                            if (levelValue >= 0 && levelValue <= 8)
                                level = levelValue;
                        }
                        // TryGetValue sets slot to null when the name is not registered, which the
                        // third part of the condition below relies on.
                        slot = null;
                        // A throwaway slot with no GradedSet is used when the context is a
                        // ChartElement, when the registered group's u() is true, or when the name
                        // is unregistered and equals one specific string. That slot is not stored
                        // in groupsByName and does not reach the page setup step below.
                        if (((BoundNode)style).GetContext() is ChartElement || (groupsByName.TryGetValue(listName, out slot) && slot.u() || slot == null && listName == EmbeddedStrings.GetString(-1352016283)))
                        {
                            slot = new IndexedSlot();
                            slot.Z(level.GetValueOrDefault(slot != null ? slot.khd() : 0));
                            slot.Z((GradedSet)null);
                            continue;
                        }
                        // For an unregistered name, a default GradedSet is created, wrapped in a
                        // new slot and stored under listName so later references reuse it. The
                        // chosen level, or 0 when there is none, picks the item whose C() value is
                        // passed to khe().u().
                        if (slot == null)
                        {
                            GradedSet list = CreateDefaultItem();
                            IndexedSlot created = new IndexedSlot();
                            created.Z(list);
                            slot = created;
                            groupsByName[listName] = slot;
                            if (level.HasValue)
                            {
                                slot.Z(level.Value);
                                // The level was limited to 0 to 8 above, and that value is used
                                // directly as an index into the default list's items.
                                slot.khe().u(list.GetItems()[level.Value].C());
                            }
                            else
                            {
                                slot.khe().u(list.GetItems()[0].C());
                            }
                        }
                        else if (((BoundNode)slot).GetContext() != null)
                        {
                            // A registered slot whose context is already set is not reused
                            // directly. A new IndexedSlot wrapping the same khf() is returned
                            // instead, while groupsByName keeps the original.
                            IndexedSlot copy = new IndexedSlot();
                            copy.Z(slot.khf());
                            slot = copy;
                        }
                        // When the page setup's lqn reports false for the slot's binding, the
                        // binding's context is cleared before it is passed to the page setup's Z
                        // with true.
                        if (!document.GetPageSetup().lqn((Binding)slot.khf()))
                        {
                            ((Binding)slot.khf()).SetContext(null);
                            document.GetPageSetup().Z((Binding)slot.khf(), true);
                        }
                        // An explicit level is applied last, after the slot has been chosen or
                        // copied, so it overrides the level the slot already had.
                        if (!level.HasValue)
                            continue;
                        slot.Z(level.Value);
                    }
                    continue;
                case 2:
                    if (localName == EmbeddedStrings.GetString(-1351917935))
                    {
                        style.SetDirection(XmlAttributeConverter.ReadDefaultAttribute<HorizontalAlign>(element, XmlNamespaces.DefaultNamespace));
                    }
                    continue;
                case 9:
                    if (localName == EmbeddedStrings.GetString(-1351918758))
                    {
                        style.SetVisible(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                        continue;
                    }
                    continue;
                case 8:
                    if (localName == EmbeddedStrings.GetString(-1351918774))
                    {
                        style.SetLocked(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                    }
                    continue;
                case 13:
                    if (localName == EmbeddedStrings.GetString(-1351918723))
                    {
                        style.SetEnabled(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                    }
                    continue;
                case 17:
                    if (localName == EmbeddedStrings.GetString(-1351918743))
                    {
                        style.SetEditable(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                    }
                    continue;
                case 10:
                    if (localName == EmbeddedStrings.GetString(-1351918703))
                    {
                        // A missing value is treated as 9, and a value of exactly 9 is also
                        // skipped. Any other value is shifted up by one before the cast, so 0
                        // becomes MarkerShape value 1.
                        int outlineLevel = XmlAttributeConverter.ReadDefaultAttribute<int?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(9);
                        if (outlineLevel == 9)
                            continue;
                        style.SetKind((MarkerShape)(outlineLevel + 1));
                    }
                    continue;
                case 15:
                    if (localName == EmbeddedStrings.GetString(-1351918658))
                    {
                        style.SetBold(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                    }
                    continue;
                case 12:
                    if (localName == EmbeddedStrings.GetString(-1351918680))
                    {
                        style.SetShown(XmlAttributeConverter.ReadDefaultAttribute<bool?>(element, XmlNamespaces.DefaultNamespace).GetValueOrDefault(true));
                    }
                    continue;
            }
        }
    }
}
