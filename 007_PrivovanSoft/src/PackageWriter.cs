/*
 * Builds LINQ to XML elements for a package writer from groups of nullable settings:
 * character-like property sets, numbered node properties, series levels, line formats and fill
 * settings. Only set values produce output, and XmlAttributeConverter performs each element and
 * attribute write under names read from EmbeddedStrings. Point lengths are converted to twips
 * through UnitConverter2, and several other values are doubled or scaled before they are written.
 * BuildNodeElement assigns numbers through RenderedItems and records level owners in ObjectMap,
 * which BuildSeriesElement reads later, so node elements must be built before any series element
 * that expects an owner id. BuildStyleElement also records lower-cased key names in UsedNames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Xml.Linq;

internal sealed partial class PackageWriter : IStreamSerializer
{
    /// <summary>
    /// Starts each collection empty and each counter at zero, so a new writer carries no numbering,
    /// naming or cache state. The package parts are left unset until later code assigns them.
    /// </summary>
    public PackageWriter()
    {
        RenderedItems = new List<IndexedSlot>();
        ObjectMap = new Dictionary<Cell2, ChartElement>();
        FirstPassItems = new List<ItemGroup2>();
        SecondPassItems = new List<ItemGroup2>();
        Containers = new List<ContainerElement2>();
        ContainerQueue = new List<ContainerElement2>();
        this.ArgumentCache = new Dictionary<ScopeNode, object[]>();
        // A new NumberFormatInfo does not follow the machine culture, so numbers formatted with it
        // do not change between machines. Only the decimal separator is then replaced.
        this.numberFormat = new NumberFormatInfo();
        this.numberFormat.NumberDecimalSeparator = EmbeddedStrings.GetString(-1352013666);
        this.listNames = new Dictionary<CharacterRun, string>();
        this.listCounter = 0;
        this.PendingDepth = 0;
        // Receives lower-cased names from RegisterLowerName. Being a set, it keeps one entry per
        // distinct lower-cased name.
        this.UsedNames = new HashSet<string>();
        this.documentPart = null;
    }
    /// <summary>
    /// Writes one child element into parent for each side in borders that has a stored value. The
    /// side decides the element name, and the Border2 value is written onto that element. Sides
    /// with no stored value add nothing.
    /// </summary>
    private void WriteBorderSides(XElement parent, FlagValueSet borders)
    {
        foreach (BorderSide side in borders.GetKeys())
        {
            // GetKeys can list a side whose stored value is null. The HasValue check skips such a
            // side, so no empty side element is written.
            Border2? border = borders.GetStored(side);
            if (border.HasValue)
            {
                XElement sideElement = null;
                switch (side)
                {
                    case BorderSide.Left:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352009606));
                        break;
                    case BorderSide.Top:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352009813));
                        break;
                    case BorderSide.Right:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352009615));
                        break;
                    case BorderSide.Bottom:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352014164));
                        break;
                    case BorderSide.InsideHorizontal:
                        // The inside-horizontal name depends on the parent. The compared name is
                        // the same one BuildNodeElement gives its borders element, so borders
                        // written from there use one name, and borders written from
                        // WriteLineFormat use the other.
                        if (parent.Name.LocalName == EmbeddedStrings.GetString(-1351918787))
                        {
                            sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918007));
                        }
                        else
                        {
                            sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917957));
                        }
                        break;
                    case BorderSide.InsideVertical:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917971));
                        break;
                    case BorderSide.DiagonalDown:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918047));
                        break;
                    case BorderSide.DiagonalUp:
                        sideElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917995));
                        break;
                    // A side outside the eight handled cases has no element name, so the loop
                    // moves to the next side before anything is written or added.
                    default:
                        continue;
                }
                // The element is filled before it is attached to parent. Attributes therefore sit
                // on the side element itself.
                XmlAttributeConverter.WriteElement<Border2>(sideElement, XmlNamespaces.DefaultNamespace, border.GetValueOrDefault());
                parent.Add(sideElement);
            }
        }
    }
    /// <summary>
    /// Writes a namespaced color element with a nested alpha element under parent. An empty color
    /// adds nothing at all.
    /// </summary>
    private void WriteTransparency(XElement parent, Color color)
    {
        if (color.IsEmpty())
        {
            return;
        }
        XElement colorElement;
        XElement alphaElement;
        int alpha;
        colorElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351917634), XmlNamespaces.SecondaryNamespace);
        parent.Add(colorElement);
        // The color goes on colorElement as its default attribute. The alpha child added next
        // holds the computed transparency figure.
        XmlAttributeConverter.WriteDefaultAttribute<Color?>(colorElement, XmlNamespaces.SecondaryNamespace, color);
        alphaElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918061), XmlNamespaces.SecondaryNamespace);
        colorElement.Add(alphaElement);
        // Maps the 0 to 255 alpha channel to a 0 to 100000 scale and inverts it, so fully opaque
        // gives 0. For alpha 128: 128 / 255 * 100000 = 50196.08, which truncates to 50196, and
        // 100000 - 50196 = 49804. Alpha 0 gives 100000.
        alpha = 100000 - (int)(color.GetAlpha() / 255d * 100000d);
        XmlAttributeConverter.WriteDefaultAttribute<int>(alphaElement, XmlNamespaces.SecondaryNamespace, alpha);
    }
    /// <summary>
    /// Lower-cases with the invariant culture before storing, so the same name in different letter
    /// case counts only once. For example, "Abc" and "ABC" both store "abc".
    /// </summary>
    private void RegisterLowerName(string name)
    {
        this.UsedNames.Add(name.ToLowerInvariant());
    }
    /// <summary>
    /// Builds one property element from settings. The provider id and the bookmark come first, then
    /// each set value from GetContext in a fixed order. The returned element can have no children,
    /// so callers check HasElements before attaching it.
    /// </summary>
    private XElement BuildStyleElement(CacheSettings settings, BookmarkInfo bookmark)
    {
        PageRequest values;
        XElement element;
        element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921369));
        if (settings.GetProvider() != null)
        {
            // GetProvider is called again for its id, so this relies on the second call returning
            // the same non-null provider.
            XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918851), settings.GetProvider().GetId());
        }
        if (bookmark != null)
        {
            // The bookmark is written through WriteNodeElement into this element, ahead of all
            // context values.
            this.WriteNodeElement(element, bookmark);
        }
        values = settings.GetContext();
        if (values.CachePolicy.HasValue)
        {
            Color shading;
            shading = values.CachePolicy.Value;
            if (!shading.IsEmpty())
            {
                // Creates a child that holds a fixed value, then puts the color on that same child
                // as a further attribute. An empty color writes no child.
                XmlAttributeConverter.WriteAttribute<Color?>(XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917946), EmbeddedStrings.GetString(-1352017177)), XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012591), values.CachePolicy.Value);
            }
        }
        if (values.IsPreloaded.HasValue)
        {
            // The same flag is written under two element names, one after the other, in this
            // order.
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352034401), values.IsPreloaded.Value);
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351926645), values.IsPreloaded.Value);
        }
        if (values.Storage.HasValue)
        {
            XmlAttributeConverter.AppendChildElement<Border2>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918920), values.Storage.Value);
        }
        if (values.IsCachingEnabled.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918930), values.IsCachingEnabled.Value);
        }
        if (values.ExpiryPolicy.HasValue)
        {
            Color color;
            color = values.ExpiryPolicy.Value;
            if (!color.IsEmpty())
            {
                XElement fillElement;
                XElement colorElement;
                color = values.ExpiryPolicy.Value;
                // A fully opaque color (alpha 255) is written as a plain child value. Any lower
                // alpha instead builds a namespaced fill element with a color child, and
                // WriteTransparency fills that child.
                if (color.GetAlpha() == 255)
                {
                    XmlAttributeConverter.AppendChildValue<Color?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352011963), values.ExpiryPolicy.Value);
                }
                else
                {
                    fillElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924466), XmlNamespaces.SecondaryNamespace);
                    element.Add(fillElement);
                    colorElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921489), XmlNamespaces.SecondaryNamespace);
                    fillElement.Add(colorElement);
                    this.WriteTransparency(colorElement, values.ExpiryPolicy.Value);
                }
            }
        }
        if (values.IsCompressed.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918939), values.IsCompressed.Value);
        }
        XElement fonts;
        // Collects up to four key names and an optional mode as attributes on one element. It is
        // attached only when at least one attribute was written.
        fonts = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918889));
        if (!string.IsNullOrEmpty(values.PrimaryKey))
        {
            XmlAttributeConverter.WriteAttribute<string>(fonts, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352085567), values.PrimaryKey);
            // The primary key is always registered when present. The other keys below are
            // registered only when they differ from it.
            this.RegisterLowerName(values.PrimaryKey);
        }
        if (!string.IsNullOrEmpty(values.QuaternaryKey))
        {
            XmlAttributeConverter.WriteAttribute<string>(fonts, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924402), values.QuaternaryKey);
            // This comparison is exact and case-sensitive. A key that differs from the primary key
            // only by case is registered again, and UsedNames keeps a single lower-cased entry for
            // both.
            if (values.PrimaryKey != values.QuaternaryKey)
            {
                this.RegisterLowerName(values.QuaternaryKey);
            }
        }
        if (!string.IsNullOrEmpty(values.SecondaryKey))
        {
            XmlAttributeConverter.WriteAttribute<string>(fonts, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352010664), values.SecondaryKey);
            if (values.PrimaryKey != values.SecondaryKey)
            {
                this.RegisterLowerName(values.SecondaryKey);
            }
        }
        if (!string.IsNullOrEmpty(values.TertiaryKey))
        {
            XmlAttributeConverter.WriteAttribute<string>(fonts, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351914486), values.TertiaryKey);
            if (values.PrimaryKey != values.TertiaryKey)
            {
                this.RegisterLowerName(values.TertiaryKey);
            }
        }
        // A mode of None counts as not set, and no attribute is written for it.
        if (values.EvictionRank.HasValue && values.EvictionRank.Value != QwMode.None)
        {
            XmlAttributeConverter.WriteAttribute<QwMode?>(fonts, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924384), values.EvictionRank);
        }
        if (fonts.HasAttributes)
        {
            element.Add(fonts);
        }
        if (values.IsReadOnly.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918904), values.IsReadOnly.Value);
        }
        if (values.RefreshPolicy.HasValue)
        {
            Color highlight;
            highlight = values.RefreshPolicy.Value;
            if (!highlight.IsEmpty())
            {
                XmlAttributeConverter.AppendChildValue<NameValue2>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352024636), (NameValue2)values.RefreshPolicy.Value);
            }
        }
        if (values.IsSliding.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352019585), values.IsSliding.Value);
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351926655), values.IsSliding.Value);
        }
        if (values.TimeoutSeconds.HasValue && values.TimeoutSeconds.Value > 0d)
        {
            // Doubles and truncates the value, and only values above zero are written. For
            // example, 10.75 becomes 21.5, which is written as 21.
            XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912339), (int)(values.TimeoutSeconds.Value * 2d));
        }
        // The language element is written only if at least one of its three parts is non-empty.
        // Region is its default attribute, and Variant and Locale are named attributes.
        if (!string.IsNullOrEmpty(values.Region) || !string.IsNullOrEmpty(values.Variant) || !string.IsNullOrEmpty(values.Locale))
        {
            XElement language;
            language = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352021703));
            if (!string.IsNullOrEmpty(values.Region))
            {
                XmlAttributeConverter.WriteDefaultAttribute<string>(language, XmlNamespaces.DefaultNamespace, values.Region);
            }
            if (!string.IsNullOrEmpty(values.Variant))
            {
                XmlAttributeConverter.WriteAttribute<string>(language, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351914486), values.Variant);
            }
            if (!string.IsNullOrEmpty(values.Locale))
            {
                XmlAttributeConverter.WriteAttribute<string>(language, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918800), values.Locale);
            }
            element.Add(language);
        }
        // Only a true value is written. A stored false produces no element.
        if (values.IsSecure.HasValue && values.IsSecure.GetValueOrDefault())
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352016811), values.IsSecure.Value);
        }
        if (values.RetryDelay.HasValue)
        {
            if (values.RetryDelay.Value != 0d)
            {
                // A zero delay is skipped. Any other value is doubled and truncated, so 3.2
                // becomes 6.
                XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352024010), (int)(values.RetryDelay.Value * 2d));
            }
        }
        if (values.IsVersioned.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012650), values.IsVersioned.Value);
        }
        // The value 100 counts as the default and is not written. Any other count is written as
        // text through int.ToString.
        if (values.MaxEntries.HasValue && values.MaxEntries.GetValueOrDefault() != 100)
        {
            XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079), values.MaxEntries.Value.ToString());
        }
        if (values.LoadFactor.HasValue)
        {
            int size;
            // Doubled and truncated once, then written under two element names. For example, 5.5
            // gives 11 for both.
            size = (int)(values.LoadFactor.Value * 2d);
            XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913589), size);
            XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351926601), size);
        }
        if (values.IsNotified.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918866), values.IsNotified.Value);
        }
        if (values.Threshold.HasValue)
        {
            if (values.Threshold.Value != 0d)
            {
                // Converted from points to twips and truncated to int. A zero threshold writes
                // nothing.
                XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918825), (int)UnitConverter2.FromPoints(values.Threshold.Value, UnitKind.Twip));
            }
        }
        if (values.IsAsync.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352034419), values.IsAsync.Value);
        }
        // Both flags share one element name, so at most one value is written. When both are true,
        // the logged flag wins and Superscript is written.
        if (values.IsLogged.HasValue && values.IsLogged.Value)
        {
            XmlAttributeConverter.AppendChildValue<ByToggle>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924450), ByToggle.Superscript);
        }
        else if (values.IsTracked.HasValue && values.IsTracked.Value)
        {
            XmlAttributeConverter.AppendChildValue<ByToggle>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924450), ByToggle.Subscript);
        }
        // The element is opened for a non-None mode or for any scope color. When only the scope
        // policy triggers it, a None mode is still written as the default attribute.
        if ((values.Mode.HasValue && values.Mode.Value != Alignment2.None) || values.ScopePolicy.HasValue)
        {
            XElement emphasis;
            emphasis = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352034394));
            if (values.Mode.HasValue)
            {
                XmlAttributeConverter.WriteDefaultAttribute<Alignment2?>(emphasis, XmlNamespaces.DefaultNamespace, values.Mode.Value);
            }
            if (values.ScopePolicy.HasValue)
            {
                Color emphasisColor;
                emphasisColor = values.ScopePolicy.Value;
                if (!emphasisColor.IsEmpty())
                {
                    XmlAttributeConverter.WriteAttribute<Color?>(emphasis, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352011963), values.ScopePolicy.Value);
                }
            }
            element.Add(emphasis);
        }
        return element;
    }
    /// <summary>
    /// Builds a node property element from style and, when given, from settings, slot and bookmark.
    /// The order is: nested style element, numbering, owner id, frame, borders, tabs, then the
    /// TextStyle values. BuildSeriesElement passes null for the last three, which skips the style
    /// element and numbering.
    /// </summary>
    private XElement BuildNodeElement(ObjectStyle style, CacheSettings settings, IndexedSlot slot, BookmarkInfo bookmark)
    {
        XElement element;
        element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921359));
        if (settings != null)
        {
            // Built first so it leads the children. It is attached only if it gained at least one
            // child.
            XElement runElement = this.BuildStyleElement(settings, bookmark);
            if (runElement.HasElements)
            {
                element.Add(runElement);
            }
        }
        // The type of the slot's context decides the numbering path. A ControlNode can reuse an
        // existing number, while a ChartElement always takes a new one.
        if (slot != null)
        {
            if (((BoundNode)slot).GetContext() is ControlNode)
            {
                ControlNode control = (ControlNode)((BoundNode)slot).GetContext();
                if (control.TertiaryLink().IsActive())
                {
                    if (!control.TertiaryLink().IsEmpty())
                    {
                        XElement numbering = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918839));
                        element.Add(numbering);
                        XmlAttributeConverter.AppendChildValue<int>(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071), slot.GetLevel());
                        int number = -1;
                        // A restarted definition skips the lookup, so the slot is always appended
                        // and gets a fresh number.
                        if (!slot.GetListInfo().GetDefinition().IsRestarted())
                        {
                            // Searches by reference for the last time this same slot was rendered.
                            // For example, with RenderedItems [a, b], rendering b again finds
                            // index 1, and the written number is 2.
                            number = RenderedItems.FindLastIndex(new Predicate<IndexedSlot>(delegate (IndexedSlot item) { return item == slot; }));
                        }
                        if (number == -1)
                        {
                            RenderedItems.Add(slot);
                            // A new slot is appended, and its number is the new count, which is
                            // one-based. With [a, b] a new slot c becomes entry 3.
                            number = RenderedItems.Count;
                        }
                        else
                        {
                            number = number + 1;
                        }
                        XmlAttributeConverter.AppendChildValue<int>(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919059), number);
                    }
                }
                else if (control.PrimaryLink().GetOwner() != null && control.PrimaryLink().GetOwner().GetSlot().IsActive())
                {
                    // With an inactive own link but an active owner slot, the numbering element
                    // gets only a number of 0 and no level child.
                    XElement numbering = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918839));
                    element.Add(numbering);
                    XmlAttributeConverter.AppendChildValue<int>(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919059), 0);
                }
            }
            else
            {
                if (((BoundNode)slot).GetContext() is ChartElement)
                {
                    ChartElement owner = (ChartElement)((BoundNode)slot).GetContext();
                    if (!owner.GetSlot().IsEmpty() && owner.GetSlot().IsActive())
                    {
                        XElement numbering = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918839));
                        element.Add(numbering);
                        // Always appended, even if this slot was rendered before, so each call on
                        // this path takes the next number.
                        RenderedItems.Add(slot);
                        XmlAttributeConverter.AppendChildValue<int>(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071), owner.GetSlot().GetLevel());
                        XmlAttributeConverter.AppendChildValue<int>(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919059), RenderedItems.Count);
                        // Records the owner under the list level cell that matches the slot's
                        // level. BuildSeriesElement looks up this cell later to write the owner's
                        // id, and a later owner for the same level replaces an earlier one.
                        ObjectMap[owner.GetSlot().GetList().GetLevels()[owner.GetSlot().GetLevel()]] = owner;
                    }
                    else if (owner.GetSlot().IsCleared())
                    {
                        // A cleared slot writes only a number of 0 and no level.
                        XElement numbering = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918839));
                        element.Add(numbering);
                        XmlAttributeConverter.AppendChildValue<int>(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919059), 0);
                    }
                }
            }
        }
        if (style.GetOwner() != null)
        {
            XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919366), style.GetOwner().GetId());
        }
        // A frame element is written only when the style context is a ControlNode whose metadata
        // reports overrides.
        if (((BoundNode)style).GetContext() is ControlNode && ((ControlNode)((BoundNode)style).GetContext()).Metadata().HasOverrides())
        {
            RenderSettings2 frame;
            XElement frameElement;
            frame = ((ControlNode)((BoundNode)style).GetContext()).Metadata();
            frameElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919387));
            element.Add(frameElement);
            XmlAttributeConverter.WriteAttribute<OwKind?>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918633), frame.GetWrap());
            XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918647), frame.GetDepth());
            XmlAttributeConverter.WriteAttribute<CellKind?>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913557), frame.GetMode());
            XmlAttributeConverter.WriteAttribute<SyKind?>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918595), (SyKind)frame.GetFlow().GetAnchorKind());
            XmlAttributeConverter.WriteAttribute<WyKind?>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918609), (WyKind)frame.GetSpacing().GetAnchorKind());
            // Each axis is written as a twip offset when its alignment is None. Otherwise it is
            // written as the alignment value, never both.
            if (frame.GetFlow().GetAlign() == AxisAlign.None)
            {
                XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912703), (int)UnitConverter2.FromPoints(frame.GetFlow().GetOffset(), UnitKind.Twip));
            }
            else
            {
                XmlAttributeConverter.WriteAttribute<AxisAlign?>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918623), frame.GetFlow().GetAlign());
            }
            if (frame.GetSpacing().GetAlign() == AlignKind.None)
            {
                XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352088955), (int)UnitConverter2.FromPoints(frame.GetSpacing().GetOffset(), UnitKind.Twip));
            }
            else
            {
                XmlAttributeConverter.WriteAttribute<AlignKind?>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919086), frame.GetSpacing().GetAlign());
            }
            // Width and height come from the origin and are converted from points to twips,
            // truncating any fractional twip.
            XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.FromPoints(frame.GetOrigin().Width(), UnitKind.Twip));
            XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351910483), (int)UnitConverter2.FromPoints(frame.GetOrigin().Height(), UnitKind.Twip));
            // The frame has only one horizontal and one vertical margin, so the larger of left and
            // right, and of top and bottom, is written.
            XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919097), (int)UnitConverter2.FromPoints(Math.Max(frame.GetAlignment().Left(), frame.GetAlignment().Right()), UnitKind.Twip));
            XmlAttributeConverter.WriteAttribute<int>(frameElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919048), (int)UnitConverter2.FromPoints(Math.Max(frame.GetAlignment().Top(), frame.GetAlignment().Bottom()), UnitKind.Twip));
        }
        // Uses the parent name that WriteBorderSides checks, which selects that method's first
        // inside-horizontal name. The element is dropped if no side had a stored value.
        if (style.GetRuleSet().HasAnyValue())
        {
            XElement bordersElement;
            bordersElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918787));
            this.WriteBorderSides(bordersElement, style.GetRuleSet());
            if (bordersElement.HasElements)
            {
                element.Add(bordersElement);
            }
        }
        // Each tab entry becomes its own child, in the order the items are returned.
        if (style.GetEntries().HasItems())
        {
            XElement tabs = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918809));
            foreach (AngleValue tab in style.GetEntries().GetItems())
            {
                XElement tabElement;
                tabElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917212));
                XmlAttributeConverter.WriteElement<AngleValue>(tabElement, XmlNamespaces.DefaultNamespace, tab);
                tabs.Add(tabElement);
            }
            if (tabs.HasElements)
            {
                element.Add(tabs);
            }
        }
        TextStyle values;
        values = style.GetContext();
        if (values.Anchor.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<HorizontalAlign>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917935), values.Anchor.Value);
        }
        if (values.Direction.HasValue)
        {
            Color shading;
            shading = values.Direction.Value;
            if (!shading.IsEmpty())
            {
                XmlAttributeConverter.WriteAttribute<Color?>(XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917946), EmbeddedStrings.GetString(-1352017177)), XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012591), values.Direction.Value);
            }
        }
        if (values.Visible.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918758), values.Visible.Value);
        }
        if (values.Enabled.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918774), values.Enabled.Value);
        }
        // Padding, Opacity and Height share one element. Any one of them being set creates it.
        if (values.Padding.HasValue || values.Opacity.HasValue || values.Height.HasValue)
        {
            XElement indentation;
            indentation = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919377));
            if (values.Padding.HasValue)
            {
                // A negative padding goes under a different attribute, with the converted value
                // negated.
                if (values.Padding.Value < 0d)
                {
                    XmlAttributeConverter.WriteAttribute<int>(indentation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919020), -(int)UnitConverter2.FromPoints(values.Padding.Value, UnitKind.Twip));
                }
                else
                {
                    XmlAttributeConverter.WriteAttribute<int>(indentation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919034), (int)UnitConverter2.FromPoints(values.Padding.Value, UnitKind.Twip));
                }
            }
            if (values.Opacity.HasValue)
            {
                XmlAttributeConverter.WriteAttribute<int>(indentation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009606), (int)UnitConverter2.FromPoints(values.Opacity.Value, UnitKind.Twip));
            }
            if (values.Height.HasValue)
            {
                XmlAttributeConverter.WriteAttribute<int>(indentation, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009615), (int)UnitConverter2.FromPoints(values.Height.Value, UnitKind.Twip));
            }
            element.Add(indentation);
        }
        // Margin, Spacing and Width decide whether this element exists. Italic and Bold are
        // written only as its attributes, so they appear only when one of those three opened it.
        if (values.Margin.HasValue || values.Spacing.HasValue || values.Width.HasValue)
        {
            XElement spacing;
            spacing = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351918825));
            if (values.Margin.HasValue)
            {
                XmlAttributeConverter.WriteAttribute<int>(spacing, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352021686), (int)UnitConverter2.FromPoints(values.Margin.Value, UnitKind.Twip));
            }
            if (values.Italic.HasValue)
            {
                XmlAttributeConverter.WriteAttribute<bool>(spacing, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918986), values.Italic.Value);
            }
            if (values.Spacing.HasValue)
            {
                XmlAttributeConverter.WriteAttribute<int>(spacing, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352021633), (int)UnitConverter2.FromPoints(values.Spacing.Value, UnitKind.Twip));
            }
            if (values.Bold.HasValue)
            {
                XmlAttributeConverter.WriteAttribute<bool>(spacing, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918946), values.Bold.Value);
            }
            if (values.Width.HasValue)
            {
                int line;
                AlignmentMode lineRule;
                line = 0;
                // A missing alignment mode counts as Auto, and Auto is then also written as the
                // rule.
                lineRule = values.Alignment.GetValueOrDefault(AlignmentMode.Auto);
                if (lineRule == AlignmentMode.Auto)
                {
                    // In Auto mode, Width is a multiple scaled by 240 and rounded, so 1.5 gives
                    // 360. Other modes convert Width from points to twips.
                    line = UnitConverter2.RoundToInt(values.Width.Value * 240d);
                }
                else
                {
                    line = (int)UnitConverter2.FromPoints(values.Width.Value, UnitKind.Twip);
                }
                XmlAttributeConverter.WriteAttribute<AlignmentMode?>(spacing, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918967), lineRule);
                XmlAttributeConverter.WriteAttribute<int>(spacing, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009178), line);
            }
            element.Add(spacing);
        }
        if (values.Locked.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918723), values.Locked.Value);
        }
        if (values.Pinned.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918743), values.Pinned.Value);
        }
        if (values.Layer.HasValue && (int)values.Layer.Value != 0)
        {
            int outlineLevel;
            // A Layer of 0 writes nothing. Any other layer is written one lower, so layer 3 is
            // written as 2.
            outlineLevel = (int)values.Layer.Value - 1;
            XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918703), outlineLevel);
        }
        if (values.Hidden.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918658), values.Hidden.Value);
        }
        if (values.Wrap.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918800), values.Wrap.Value);
        }
        if (values.Underline.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351918680), values.Underline.Value);
        }
        return element;
    }
    /// <summary>
    /// Builds one series element for a level cell. The context options come first, then nested node
    /// and style elements built from the level's Shading and Border with no slot or bookmark. Each
    /// nested element is attached only when it gained children.
    /// </summary>
    private XElement BuildSeriesElement(Cell2 level, bool includeNumbering)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923890));
        OptionalSettings options = level.GetContext();
        if (options.Border.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<BorderStyle2>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924564), options.Border.Value);
        }
        // When includeNumbering is false, LastLine and the owner id are left out.
        if (includeNumbering)
        {
            if (options.LastLine.HasValue)
            {
                XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012633), options.LastLine.Value);
            }
            ChartElement owner;
            // Finds an owner only if BuildNodeElement has already mapped this level. An unmapped
            // level gets no owner id.
            if (ObjectMap.TryGetValue(level, out owner))
            {
                XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919366), owner.GetId());
            }
        }
        string label;
        label = options.Label;
        if (!string.IsNullOrEmpty(label))
        {
            // One specific label value is written as a true attribute on a child element. Any
            // other non-empty label is written as that child's text value.
            if (label == EmbeddedStrings.GetString(-1351923905))
            {
                XmlAttributeConverter.AppendChildAttribute<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924503), EmbeddedStrings.GetString(-1352035380), true);
            }
            else
            {
                XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924503), label);
            }
        }
        if (options.FirstLine.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<int>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923941), options.FirstLine.Value);
        }
        if (options.WrapText.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923941), options.WrapText.Value);
        }
        if (options.Fill.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<ILineStyle>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923960), options.Fill.Value);
        }
        if (options.Alignment.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<HorizontalAlign>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924491), options.Alignment.Value);
        }
        XElement paragraphElement;
        // Passing null for settings, slot and bookmark means only style-based parts are produced,
        // with no numbering.
        paragraphElement = this.BuildNodeElement(level.Shading(), null, null, null);
        if (paragraphElement.HasElements)
        {
            element.Add(paragraphElement);
        }
        XElement runElement;
        runElement = this.BuildStyleElement(level.Border(), null);
        if (runElement.HasElements)
        {
            element.Add(runElement);
        }
        return element;
    }
    /// <summary>
    /// Adds one child for each margin side that reports a set value, in left, top, right, bottom
    /// order. Each value is written as an Alignment in points.
    /// </summary>
    private void WriteOffsets(XElement element, Margins margins)
    {
        if (margins.LeftIfSet().HasValue)
        {
            XmlAttributeConverter.AppendChildElement<Alignment>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009606), new Alignment(margins.Left(), LengthUnit.Point));
        }
        if (margins.TopIfSet().HasValue)
        {
            XmlAttributeConverter.AppendChildElement<Alignment>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009813), new Alignment(margins.Top(), LengthUnit.Point));
        }
        if (margins.RightIfSet().HasValue)
        {
            XmlAttributeConverter.AppendChildElement<Alignment>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009615), new Alignment(margins.Right(), LengthUnit.Point));
        }
        if (margins.BottomIfSet().HasValue)
        {
            XmlAttributeConverter.AppendChildElement<Alignment>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352014164), new Alignment(margins.Bottom(), LengthUnit.Point));
        }
    }
    /// <summary>
    /// Writes the set values of style's context directly into element as children, followed by a
    /// borders element built through WriteBorderSides. Nothing is returned, and the caller owns
    /// element.
    /// </summary>
    private void WriteLineFormat(XElement element, ElementStyle style)
    {
        NullableSettingsSet values;
        values = style.GetContext();
        if (values.Kind.HasValue)
        {
            Color shading;
            shading = values.Kind.Value;
            if (!shading.IsEmpty())
            {
                XmlAttributeConverter.WriteAttribute<Color?>(XmlAttributeConverter.AppendChildValue<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917946), EmbeddedStrings.GetString(-1352017177)), XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012591), values.Kind.Value);
            }
        }
        if (values.IsEnabled.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919553), values.IsEnabled.Value);
        }
        if (values.Mode.HasValue)
        {
            XElement marginsElement;
            // Margins equal to Margins.Zero are not written, so an all-zero margin set adds no
            // element.
            if (!values.Mode.Value.Equals(Margins.Zero))
            {
                marginsElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919569));
                this.WriteOffsets(marginsElement, values.Mode.Value);
                element.Add(marginsElement);
            }
        }
        if (values.Source.HasValue)
        {
            XmlAttributeConverter.AppendChildElement<Alignment>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919591), values.Source.Value);
        }
        if (values.Priority.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<FontWeight2?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919581), values.Priority.Value);
        }
        if (values.Level.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<BreakKind2>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919537), values.Level.Value);
        }
        if (values.IsHidden.HasValue)
        {
            // The flag is written inverted, so a hidden value of true is written as false.
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919499), !values.IsHidden.Value);
        }
        if (style.GetBorders().HasAnyValue())
        {
            XElement bordersElement;
            bordersElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919601));
            // This borders element has a different name than the one in BuildNodeElement, so
            // WriteBorderSides picks its second inside-horizontal name here.
            this.WriteBorderSides(bordersElement, style.GetBorders());
            if (bordersElement.HasElements)
            {
                element.Add(bordersElement);
            }
        }
    }
    /// <summary>
    /// Builds one element from state's StyleOptions. Each set option becomes a child, and the
    /// element is returned even if it has no children.
    /// </summary>
    private XElement BuildFillElement(ConfigurationState state)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921325));
        StyleOptions options = state.GetContext();
        if (options.enabled.HasValue)
        {
            // Written inverted, so enabled true becomes false in the output.
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919478), !options.enabled.Value);
        }
        if (options.mode.HasValue)
        {
            XmlAttributeConverter.AppendChildElement<MeasureValue>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919430), options.mode.Value);
        }
        // Only a true value adds anything, and it adds an empty marker element with no value.
        if (options.locked.HasValue && options.locked.Value)
        {
            element.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351919443), XmlNamespaces.DefaultNamespace));
        }
        if (options.index.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919414), options.index.Value);
        }
        if (options.count.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919395), options.count.Value);
        }
        if (options.visible.HasValue)
        {
            XmlAttributeConverter.AppendChildValue<bool>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352014447), options.visible.Value);
        }
        return element;
    }
    /// <summary>
    /// Slots in numbering order. In BuildNodeElement a slot's one-based position here is its
    /// written number, and the list only grows.
    /// </summary>
    private List<IndexedSlot> RenderedItems;
    /// <summary>
    /// Maps a list level cell to the owner last numbered at that level. BuildNodeElement fills it,
    /// and BuildSeriesElement reads it.
    /// </summary>
    private Dictionary<Cell2, ChartElement> ObjectMap;
    private List<ItemGroup2> FirstPassItems;
    private List<ItemGroup2> SecondPassItems;
    private List<ContainerElement2> Containers;
    private List<ContainerElement2> ContainerQueue;
    private Package package;
    private PackagePart documentPart;
    private PackagePart currentPart;
    private DocumentModel DocumentModel;
    private ConfigEntry WriteOptions;
    private Dictionary<ScopeNode, object[]> ArgumentCache;
    /// <summary>
    /// Created in the constructor with a decimal separator from EmbeddedStrings.
    /// </summary>
    private NumberFormatInfo numberFormat;
    private int ElementCounter;
    private RootGroup PendingRecord;
    private int NextIndex;
    private int NextOrdinal;
    private CharacterRun PendingElement;
    private int listCounter;
    private int PendingDepth;
    private Dictionary<CharacterRun, string> listNames;
    /// <summary>
    /// Lower-cased names registered by RegisterLowerName while style elements are built.
    /// </summary>
    private HashSet<string> UsedNames;
}
