/*
 * Turns drawing-anchor XML into a scene node, and turns color, border, margin and rule elements
 * into style values. ParseLayer walks the anchor's subtree without recursion. It collects
 * placement, wrapping, extent, name and lock data into a RenderSettings object and builds the
 * shape from the first graphic element in the draw namespace. That object then becomes the shape's
 * owner. The color parsers resolve keys through the shared colorMap and adjust lightness in HSL
 * space, and ParseColorWithFallback combines two of them. The remaining methods read child
 * elements into the FlagValueSet, ElementCollection2 or StyleBundle passed in, or into a new
 * Margins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Returns null when the element has no child element, or when the walk finds no shape.
    /// Otherwise it returns the shape with its owner replaced by the anchor settings, or by a plain
    /// SizeGeometry.
    /// </summary>
    private SceneNode2 ParseLayer(XElement element)
    {
        // Only the first child element is treated as the anchor, and any later siblings are
        // ignored.
        XElement anchor = element.Elements().FirstOrDefault();
        if (anchor == null)
        {
            return null;
        }
        // settings stays null for every anchor type except the one tested below. In that case the
        // placement, wrap and lock branches do nothing, and only extent, name and shape are
        // collected.
        RenderSettings settings = null;
        bool useSimplePosition = false;
        if (anchor.Name.LocalName == EmbeddedStrings.GetString(-1351921105))
        {
            // The settings start from default Matrix, AxisSpec and SizeD values. Each part is then
            // filled in from the anchor attributes or overwritten later by the matching child
            // element.
            settings = new RenderSettings(default(Matrix), default(AxisSpec), default(SizeD));
            settings.IsEnabled(XmlAttributeConverter.ReadAttributeByName<bool>(anchor, EmbeddedStrings.GetString(-1351918226)));
            // This boolean picks between BehindText and InFrontOfText as the initial handler. Any
            // wrap child met later in the walk calls Handler again and replaces this choice.
            if (XmlAttributeConverter.ReadAttributeByName<bool>(anchor, EmbeddedStrings.GetString(-1351918179)))
            {
                settings.Handler(ClipMode.BehindText);
            }
            else
            {
                settings.Handler(ClipMode.InFrontOfText);
            }
            settings.IsDirty(XmlAttributeConverter.ReadAttributeByName<bool>(anchor, EmbeddedStrings.GetString(-1351918195)));
            settings.Count(XmlAttributeConverter.ReadAttributeByName<int>(anchor, EmbeddedStrings.GetString(-1351918152)));
            // The flag uses the same name string as the child element compared in the walk. The
            // element's coordinates are applied only when this attribute is true.
            useSimplePosition = XmlAttributeConverter.ReadAttributeByName<bool>(anchor, EmbeddedStrings.GetString(-1351918171));
            // Each distance is read as a long, narrowed to int and converted from UnitKind.Emu to
            // points. A missing attribute gives whatever ReadAttributeByName returns by default.
            double distanceBottom = UnitConverter2.ToPoints((int)XmlAttributeConverter.ReadAttributeByName<long>(anchor, EmbeddedStrings.GetString(-1351918123)), UnitKind.Emu);
            double distanceLeft = UnitConverter2.ToPoints((int)XmlAttributeConverter.ReadAttributeByName<long>(anchor, EmbeddedStrings.GetString(-1351918135)), UnitKind.Emu);
            double distanceRight = UnitConverter2.ToPoints((int)XmlAttributeConverter.ReadAttributeByName<long>(anchor, EmbeddedStrings.GetString(-1351918083)), UnitKind.Emu);
            double distanceTop = UnitConverter2.ToPoints((int)XmlAttributeConverter.ReadAttributeByName<long>(anchor, EmbeddedStrings.GetString(-1351918095)), UnitKind.Emu);
            // The Margins constructor takes left, top, right, bottom, so the values are passed in
            // that order even though they were read bottom-first.
            settings.Maximum(new Margins(new double?(distanceLeft), new double?(distanceTop), new double?(distanceRight), new double?(distanceBottom)));
        }
        SceneNode2 layer = null;
        // A zero extent survives to the end when no extent element is found. The aspect fix-up
        // below then yields a zero size.
        SizeD extent = new SizeD(0d, 0d);
        string name = null;
        XNode node = anchor.FirstNode;
        // The stack holds the alternate-content containers the walk has descended into, so it can
        // resume at each container's next sibling once the chosen branch is exhausted.
        Stack<XNode> parents = new Stack<XNode>();
        // Iterative walk over the anchor's children. Text and comment nodes are skipped, and
        // recognised elements are handled in place. The walk only goes deeper through a chosen
        // alternate branch, never into other child elements.
        while (true)
        {
            if (node != null && !(node is XElement))
            {
                node = node.NextNode;
                continue;
            }
            // End of a sibling list: stop when no container is pending, otherwise continue after
            // the innermost container. The container's NextNode is read before it is popped.
            if (node == null)
            {
                if (parents.Count == 0)
                {
                    break;
                }
                node = parents.Peek().NextNode;
                parents.Pop();
                continue;
            }
            XElement child = node as XElement;
            // Only elements in DocumentNamespace carry placement, wrap, extent, name and lock
            // data. The draw namespace supplies the shape, and the alternate-content element is
            // matched by local name alone.
            if (child.Name.Namespace.Equals(XmlNamespaces.DocumentNamespace))
            {
                string localName = child.Name.LocalName;
                if (localName == EmbeddedStrings.GetString(-1351918171))
                {
                    // Simple coordinates are applied only when both the anchor settings exist and
                    // the flag is set. The x and y attributes are converted from UnitKind.Emu to
                    // points, relative to the page on both axes.
                    if (settings != null & useSimplePosition)
                    {
                        double x = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1352088955)), UnitKind.Emu);
                        Matrix horizontal = new Matrix(x, UnitKind.Point, AlignmentKind.Page);
                        double y = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1351912703)), UnitKind.Emu);
                        AxisSpec vertical = new AxisSpec(y, UnitKind.Point, Fill.Page);
                        settings.Host(horizontal);
                        settings.Source(vertical);
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918107))
                {
                    if (settings != null)
                    {
                        // The relative-to attribute falls back to AlignmentKind.Page when it is
                        // missing or cannot be parsed.
                        AlignmentKind relativeTo = XmlAttributeConverter.ReadAttributeByName<AlignmentKind?>(child, EmbeddedStrings.GetString(-1351918409)).GetValueOrDefault(AlignmentKind.Page);
                        AlignKind? alignment = null;
                        double offset = 0d;
                        // Only the first child element is examined, and it is either an alignment
                        // keyword or a numeric offset. If an alignment parses, the alignment form
                        // wins. Otherwise the offset is used, which stays 0 when neither child is
                        // present.
                        XElement first = child.Elements().FirstOrDefault();
                        if (first != null)
                        {
                            if (first.Name.LocalName == EmbeddedStrings.GetString(-1352025228))
                            {
                                alignment = XmlAttributeConverter.ParseValue<AlignKind?>(first.Value);
                            }
                            else if (first.Name.LocalName == EmbeddedStrings.GetString(-1351918430))
                            {
                                offset = UnitConverter2.ToPoints(XmlAttributeConverter.ParseValue<int>(child.Value), UnitKind.Emu);
                            }
                        }
                        if (alignment.HasValue)
                        {
                            settings.Host(new Matrix(alignment.GetValueOrDefault(), relativeTo));
                        }
                        else
                        {
                            settings.Host(new Matrix(offset, UnitKind.Point, relativeTo));
                        }
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918571))
                {
                    // Mirrors the horizontal branch for the vertical axis, using Fill for the
                    // relative-to value (default Fill.Page) and AxisAlign for alignments.
                    if (settings != null)
                    {
                        Fill relativeTo = XmlAttributeConverter.ReadAttributeByName<Fill?>(child, EmbeddedStrings.GetString(-1351918409)).GetValueOrDefault(Fill.Page);
                        AxisAlign? alignment = null;
                        double offset = 0d;
                        XElement first = child.Elements().FirstOrDefault();
                        if (first != null)
                        {
                            if (first.Name.LocalName == EmbeddedStrings.GetString(-1352025228))
                            {
                                alignment = XmlAttributeConverter.ParseValue<AxisAlign?>(first.Value);
                            }
                            else if (first.Name.LocalName == EmbeddedStrings.GetString(-1351918430))
                            {
                                offset = UnitConverter2.ToPoints(XmlAttributeConverter.ParseValue<int>(child.Value), UnitKind.Emu);
                            }
                        }
                        if (alignment.HasValue)
                        {
                            settings.Source(new AxisSpec(alignment.GetValueOrDefault(), relativeTo));
                        }
                        else
                        {
                            settings.Source(new AxisSpec(offset, UnitKind.Point, relativeTo));
                        }
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918539))
                {
                    // The extent is stored even without anchor settings, because it also sizes the
                    // SizeGeometry fallback. Width and height are converted from UnitKind.Emu to
                    // points.
                    double width = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1351920753)), UnitKind.Emu);
                    double height = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1352010289)), UnitKind.Emu);
                    extent = new SizeD(width, height);
                }
                else if (localName == EmbeddedStrings.GetString(-1351918554))
                {
                    // These four values become the settings' Minimum margins. The anchor's
                    // distance attributes fill Maximum instead.
                    if (settings != null)
                    {
                        double left = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1351910491)), UnitKind.Emu);
                        double top = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1352133684)), UnitKind.Emu);
                        double right = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1351896803)), UnitKind.Emu);
                        double bottom = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(child, EmbeddedStrings.GetString(-1352034401)), UnitKind.Emu);
                        settings.Minimum(new Margins(new double?(left), new double?(top), new double?(right), new double?(bottom)));
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918507))
                {
                    // A later matching element overwrites an earlier name. The name is applied
                    // only if a shape is found.
                    name = XmlAttributeConverter.ReadAttributeByName<string>(child, EmbeddedStrings.GetString(-1351918382));
                }
                else if (localName == EmbeddedStrings.GetString(-1351918519))
                {
                    // The wrap elements each set their own ClipMode and read the same attribute
                    // into Kind. A missing attribute gives default(Alignment5).
                    if (settings != null)
                    {
                        settings.Handler(ClipMode.Square);
                        settings.Kind(XmlAttributeConverter.ReadAttributeByName<Alignment5?>(child, EmbeddedStrings.GetString(-1351918394)).GetValueOrDefault());
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918474))
                {
                    if (settings != null)
                    {
                        settings.Handler(ClipMode.Through);
                        settings.Kind(XmlAttributeConverter.ReadAttributeByName<Alignment5?>(child, EmbeddedStrings.GetString(-1351918394)).GetValueOrDefault());
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918587))
                {
                    if (settings != null)
                    {
                        settings.Handler(ClipMode.Tight);
                        settings.Kind(XmlAttributeConverter.ReadAttributeByName<Alignment5?>(child, EmbeddedStrings.GetString(-1351918394)).GetValueOrDefault());
                        // The polygon is looked up by local name in DocumentNamespace, with a
                        // fallback to the first direct child that passes IsCellElement. Its points
                        // are read only when one of the two is found.
                        XElement polygon = XmlElementExtensions.FirstElementByLocalName(child, XName.Get(EmbeddedStrings.GetString(-1351913968), XmlNamespaces.DocumentNamespace.NamespaceName));
                        if (polygon == null)
                        {
                            polygon = child.Elements().FirstOrDefault(ElementPredicates.Instance.IsCellElement);
                        }
                        if (polygon != null)
                        {
                            settings.Items(this.ReadPolygonPoints(polygon));
                        }
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918492))
                {
                    if (settings != null)
                    {
                        settings.Handler(ClipMode.TopAndBottom);
                        settings.Kind(XmlAttributeConverter.ReadAttributeByName<Alignment5?>(child, EmbeddedStrings.GetString(-1351918394)).GetValueOrDefault());
                    }
                }
                else if (localName == EmbeddedStrings.GetString(-1351918449))
                {
                    if (settings != null)
                    {
                        // The lock flag is read only when the locks element exists in the draw
                        // namespace. Otherwise IsLocked is never called and keeps its constructor
                        // value.
                        XElement locks = XmlElementExtensions.FirstElementByLocalName(child, XName.Get(EmbeddedStrings.GetString(-1351918343), XmlNamespaces.DrawNamespace.NamespaceName));
                        if (locks != null)
                        {
                            settings.IsLocked(XmlAttributeConverter.ReadAttributeByName<bool>(locks, EmbeddedStrings.GetString(-1351918367)));
                        }
                    }
                }
            }
            else if (child.Name.Namespace.Equals(XmlNamespaces.DrawNamespace))
            {
                // Only the first draw-namespace element whose graphic-data child has a child
                // element that CreateShape turns into a non-null node is used. Once layer is set,
                // later graphic elements are ignored.
                if (layer == null)
                {
                    XElement graphicData = child.Elements(XName.Get(EmbeddedStrings.GetString(-1351917814), XmlNamespaces.DrawNamespace.NamespaceName)).FirstOrDefault();
                    if (graphicData != null)
                    {
                        XElement content = graphicData.Elements().FirstOrDefault();
                        if (content != null)
                        {
                            layer = CreateShape(content);
                        }
                    }
                }
            }
            else if (child.Name.LocalName == EmbeddedStrings.GetString(-1351919885))
            {
                // The options are scanned in document order. An option of the first kind is taken
                // only if its requirement attribute is non-empty and is a key of
                // NamespacesByPrefix, otherwise scanning continues. An option of the second kind
                // is taken unconditionally. The first option accepted wins.
                XElement chosen = null;
                foreach (XElement option in child.Elements())
                {
                    if (option.Name.LocalName == EmbeddedStrings.GetString(-1351921382))
                    {
                        string requires = XmlAttributeConverter.ReadAttributeByName<string>(option, EmbeddedStrings.GetString(-1351921393));
                        if (string.IsNullOrEmpty(requires) || !XmlNamespaces.NamespacesByPrefix.ContainsKey(requires))
                        {
                            continue;
                        }
                        chosen = option;
                        break;
                    }
                    if (option.Name.LocalName == EmbeddedStrings.GetString(-1351921346))
                    {
                        chosen = option;
                        break;
                    }
                }
                // The walk enters the chosen option's children and remembers the container. If no
                // option qualifies, the whole container is skipped like any other element.
                if (chosen != null)
                {
                    parents.Push(child);
                    node = chosen.FirstNode;
                    continue;
                }
            }
            node = node.NextNode;
        }
        // The shape's current owner size sets the aspect ratio. The smaller extent side is kept
        // and the other is recomputed. For example, an extent of 100x200 with owner size 50x40
        // keeps width 100 and gets height 100*40/50 = 80. Equal sides take the else branch.
        if (layer != null)
        {
            SizeD ownerSize = layer.GetOwner().Source();
            if (extent.Width() < extent.Height())
            {
                // A zero owner width leaves the extent unchanged, so the division is never by
                // zero. The else-if applies the same rule to the height.
                if (ownerSize.Width() != 0d)
                {
                    extent = new SizeD(extent.Width(), extent.Width() * ownerSize.Height() / ownerSize.Width());
                }
            }
            else if (ownerSize.Height() != 0d)
            {
                extent = new SizeD(extent.Height() * ownerSize.Width() / ownerSize.Height(), extent.Height());
            }
            // The adjusted extent is written into the settings before they replace the shape's
            // owner, so the owner reports the final size.
            if (settings != null)
            {
                ((ElementFactory3)settings).Source(extent);
                layer.SetOwner((ElementFactory3)settings);
            }
            else
            {
                layer.SetOwner((ElementFactory3)new SizeGeometry(extent));
            }
            if (name != null)
            {
                layer.SetName(name);
            }
            return layer;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the key attribute is missing or not in colorMap. Otherwise it returns the
    /// mapped color with an optional shade applied, then an optional tint. Shade scales lightness
    /// by the ParseHexInt result divided by 255. For example, 128 turns a lightness of 0.6 into
    /// about 0.301.
    /// </summary>
    private Color? ParseBaseColor(XElement element)
    {
        CalendarMonth? themeColor = XmlAttributeConverter.ReadAttribute<CalendarMonth?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917768));
        Color color;
        if (themeColor.HasValue && this.colorMap.TryGetValue(themeColor.Value, out color))
        {
            string shade = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917783));
            if (!string.IsNullOrEmpty(shade))
            {
                double shadeFactor = XmlAttributeConverter.ParseHexInt(shade) / 255d;
                double hue, saturation, lightness;
                HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                lightness *= shadeFactor;
                color = HslConverter.HslToRgb(hue, saturation, lightness);
            }
            // Tint runs after shade, on the shaded color, and moves lightness toward 1 by
            // lightness*t + (1-t). For example, t = 0.5 and lightness 0.4 give 0.7, so smaller
            // factors give lighter colors.
            string tint = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917738));
            if (!string.IsNullOrEmpty(tint))
            {
                double tintFactor = XmlAttributeConverter.ParseHexInt(tint) / 255d;
                double hue, saturation, lightness;
                HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                lightness = lightness * tintFactor + (1d - tintFactor);
                color = HslConverter.HslToRgb(hue, saturation, lightness);
            }
            return color;
        }
        return null;
    }

    /// <summary>
    /// Same shade-then-tint procedure as ParseBaseColor, but the key, shade and tint come from a
    /// different set of attributes. ParseColorWithFallback uses this result as the fill side.
    /// </summary>
    private Color? ParseOverlayColor(XElement element)
    {
        CalendarMonth? themeColor = XmlAttributeConverter.ReadAttribute<CalendarMonth?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917754));
        Color color;
        if (themeColor.HasValue && this.colorMap.TryGetValue(themeColor.Value, out color))
        {
            string shade = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917706));
            if (!string.IsNullOrEmpty(shade))
            {
                double shadeFactor = XmlAttributeConverter.ParseHexInt(shade) / 255d;
                double hue, saturation, lightness;
                HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                lightness *= shadeFactor;
                color = HslConverter.HslToRgb(hue, saturation, lightness);
            }
            string tint = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917725));
            if (!string.IsNullOrEmpty(tint))
            {
                double tintFactor = XmlAttributeConverter.ParseHexInt(tint) / 255d;
                double hue, saturation, lightness;
                HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                lightness = lightness * tintFactor + (1d - tintFactor);
                color = HslConverter.HslToRgb(hue, saturation, lightness);
            }
            return color;
        }
        return null;
    }

    /// <summary>
    /// Returns Color.Empty for a null element or an unrecognised element name. Otherwise it builds
    /// a color from one of five encodings, all read in namespace ns, and then applies the modifier
    /// children in document order.
    /// </summary>
    private Color ParseColorValue(XElement element, XNamespace ns, bool invertAlpha)
    {
        if (element == null)
        {
            return Color.Empty;
        }
        Color color = Color.Empty;
        string localName = element.Name.LocalName;
        if (localName == EmbeddedStrings.GetString(-1351917681))
        {
            DimensionValue? percent = XmlAttributeConverter.ReadAttribute<DimensionValue?>(element, ns, EmbeddedStrings.GetString(-1351896803));
            // Each channel is a percentage scaled to 0-255 and truncated by the byte cast. For
            // example, 50 gives 127.5, which becomes 127.
            byte red = (byte)(255 * (int)percent.GetValueOrDefault() / 100d);
            percent = XmlAttributeConverter.ReadAttribute<DimensionValue?>(element, ns, EmbeddedStrings.GetString(-1351917626));
            byte green = (byte)(255 * (int)percent.GetValueOrDefault() / 100d);
            percent = XmlAttributeConverter.ReadAttribute<DimensionValue?>(element, ns, EmbeddedStrings.GetString(-1352034401));
            byte blue = (byte)(255 * (int)percent.GetValueOrDefault() / 100d);
            color = new Color(red, green, blue);
        }
        else if (localName == EmbeddedStrings.GetString(-1351917634))
        {
            color = XmlAttributeConverter.ReadDefaultAttribute<Color?>(element, ns).GetValueOrDefault(Color.Empty);
        }
        else if (localName == EmbeddedStrings.GetString(-1351917648))
        {
            // Hue is divided by 360, and saturation and lightness by 100, to give fractions for
            // HslConverter.
            double hue = XmlAttributeConverter.ReadAttribute<double>(element, ns, EmbeddedStrings.GetString(-1352011817)) / 360d;
            double saturation = (double)XmlAttributeConverter.ReadAttribute<DimensionValue?>(element, ns, EmbeddedStrings.GetString(-1351917570)).GetValueOrDefault() / 100d;
            double lightness = (double)XmlAttributeConverter.ReadAttribute<DimensionValue?>(element, ns, EmbeddedStrings.GetString(-1351917580)).GetValueOrDefault() / 100d;
            color = HslConverter.HslToRgb(hue, saturation, lightness);
        }
        else if (localName == EmbeddedStrings.GetString(-1351917659))
        {
            color = XmlAttributeConverter.ReadAttribute<Color?>(element, ns, EmbeddedStrings.GetString(-1351917590)).GetValueOrDefault(Color.Empty);
        }
        else if (localName == EmbeddedStrings.GetString(-1351917610))
        {
            // The key comes from the element's default attribute and is looked up in colorMap. The
            // color is whatever TryGetValue leaves in it.
            CalendarMonth key = XmlAttributeConverter.ReadDefaultAttribute<CalendarMonth?>(element, ns).GetValueOrDefault();
            this.colorMap.TryGetValue(key, out color);
        }
        else
        {
            return Color.Empty;
        }
        // Modifiers apply only to a non-empty color. Each one sees the result of the previous one,
        // so their document order changes the outcome.
        if (!color.IsEmpty())
        {
            foreach (XElement modifier in element.Elements())
            {
                localName = modifier.Name.LocalName;
                if (localName == EmbeddedStrings.GetString(-1351918052))
                {
                    double tint = (double)XmlAttributeConverter.ReadDefaultAttribute<DimensionValue?>(modifier, ns).GetValueOrDefault() / 100d;
                    double hue, saturation, lightness;
                    HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                    lightness = lightness * tint + (1d - tint);
                    color = HslConverter.HslToRgb(hue, saturation, lightness);
                }
                else if (localName == EmbeddedStrings.GetString(-1351918061))
                {
                    // The percentage becomes the alpha byte, for example 40 gives 0.4 and then
                    // 102. With invertAlpha set it gives 0.6 and then 153. The RGB channels are
                    // kept.
                    double alpha = (double)XmlAttributeConverter.ReadDefaultAttribute<DimensionValue?>(modifier, ns).GetValueOrDefault() / 100d;
                    if (invertAlpha)
                    {
                        alpha = 1d - alpha;
                    }
                    color = new Color((byte)(255d * alpha), color.Red(), color.Green(), color.Blue());
                }
                else if (localName == EmbeddedStrings.GetString(-1351918073) || localName == EmbeddedStrings.GetString(-1351918021))
                {
                    // Two modifier names share this branch, and both multiply lightness by the
                    // percentage over 100.
                    double scale = (double)XmlAttributeConverter.ReadDefaultAttribute<DimensionValue?>(modifier, ns).GetValueOrDefault() / 100d;
                    double hue, saturation, lightness;
                    HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                    lightness *= scale;
                    color = HslConverter.HslToRgb(hue, saturation, lightness);
                }
                else if (localName == EmbeddedStrings.GetString(-1351918036))
                {
                    // Adds the percentage over 100 to lightness and caps the result at 1.
                    double offset = (double)XmlAttributeConverter.ReadDefaultAttribute<DimensionValue?>(modifier, ns).GetValueOrDefault() / 100d;
                    double hue, saturation, lightness;
                    HslConverter.RgbToHsl(color, out hue, out saturation, out lightness);
                    lightness += offset;
                    if (lightness > 1d)
                    {
                        lightness = 1d;
                    }
                    color = HslConverter.HslToRgb(hue, saturation, lightness);
                }
            }
        }
        return color;
    }

    /// <summary>
    /// The fill comes from ParseOverlayColor or, failing that, a plain color attribute. The pattern
    /// comes from ParseBaseColor or a second color attribute. Both default to Color.Empty, so both
    /// Value reads below always succeed.
    /// </summary>
    private Color ParseColorWithFallback(XElement element)
    {
        Color? fill = ParseOverlayColor(element);
        if (!fill.HasValue)
        {
            fill = XmlAttributeConverter.ReadAttribute<Color?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012591)).GetValueOrDefault(Color.Empty);
        }
        Color? pattern = ParseBaseColor(element);
        if (!pattern.HasValue)
        {
            pattern = XmlAttributeConverter.ReadAttribute<Color?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352011963)).GetValueOrDefault(Color.Empty);
        }
        // With no pattern color there is nothing to mix, and the fill is returned as is.
        if (pattern.Value.IsEmpty())
        {
            return fill.Value;
        }
        // A value starting with the prefix has its first three characters dropped and the rest
        // parsed as the percentage, with a failed parse leaving 0. One exact value means 100. Any
        // other non-empty value returns the fill unmixed, and a missing value keeps 0.
        string value = XmlAttributeConverter.ReadDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace);
        int percent = 0;
        if (!string.IsNullOrEmpty(value))
        {
            if (value.StartsWith(EmbeddedStrings.GetString(-1351916489)))
            {
                value = value.Substring(3);
                int.TryParse(value, out percent);
            }
            else if (value == EmbeddedStrings.GetString(-1352013887))
            {
                percent = 100;
            }
            else
            {
                return fill.Value;
            }
        }
        // When the fill is empty, auto or white, the pattern is lightened toward white by the
        // percentage. An auto pattern counts as black, so 25 gives lightness 0*0.25 + 0.75 = 0.75.
        if (fill.Value.IsEmpty() || fill.Value.IsAuto() || fill.Value == Color.White)
        {
            if (pattern.Value.IsAuto())
            {
                pattern = Color.Black;
            }
            double factor = percent / 100d;
            double hue, saturation, lightness;
            HslConverter.RgbToHsl(pattern.Value, out hue, out saturation, out lightness);
            lightness = lightness * factor + (1d - factor);
            return HslConverter.HslToRgb(hue, saturation, lightness);
        }
        // Otherwise an auto pattern defers to the fill, and two real colors are blended with the
        // percentage over 100 as the weight.
        if (pattern.Value.IsAuto())
        {
            return fill.Value;
        }
        return ColorAdjust.Blend(pattern.Value, fill.Value, percent / 100d);
    }

    /// <summary>
    /// The style falls back to EdgeKind.None, and the color comes from ParseBaseColor or a plain
    /// color attribute, defaulting to Color.Empty.
    /// </summary>
    private Border2 ParseTextStyle(XElement element)
    {
        EdgeKind? style = XmlAttributeConverter.ReadDefaultAttribute<EdgeKind?>(element, XmlNamespaces.DefaultNamespace);
        Color? color = ParseBaseColor(element);
        if (!color.HasValue)
        {
            color = XmlAttributeConverter.ReadAttribute<Color?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352011963)).GetValueOrDefault(Color.Empty);
        }
        // Spacing is clamped to 0 through 31.
        double space = Math.Max(0, Math.Min(31, XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352008713)).GetValueOrDefault(0)));
        // Width is clamped to 0 through 96 and divided by 8, giving 0 to 12. For example, 12
        // becomes 1.5.
        double width = Math.Max(Math.Min(XmlAttributeConverter.ReadAttribute<int?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913589)).GetValueOrDefault(0), 96), 0) / 8d;
        return new Border2(style.GetValueOrDefault(EdgeKind.None), color.Value, width, space);
    }

    /// <summary>
    /// Maps each recognised child to a BorderFlag side, with Left, Right and InsideHorizontal each
    /// accepting two names. It parses the child with ParseTextStyle and merges the result into
    /// borders, so a later element for the same side is applied after an earlier one.
    /// </summary>
    private void ParseLabelProperties(XElement element, FlagValueSet borders)
    {
        foreach (XElement child in element.Elements())
        {
            string localName = child.Name.LocalName;
            BorderFlag side;
            if (localName == EmbeddedStrings.GetString(-1352009606) || localName == EmbeddedStrings.GetString(-1352012633))
            {
                side = BorderFlag.Left;
            }
            else if (localName == EmbeddedStrings.GetString(-1352009813))
            {
                side = BorderFlag.Top;
            }
            else if (localName == EmbeddedStrings.GetString(-1352009615) || localName == EmbeddedStrings.GetString(-1352012581))
            {
                side = BorderFlag.Right;
            }
            else if (localName == EmbeddedStrings.GetString(-1352014164))
            {
                side = BorderFlag.Bottom;
            }
            else if (localName == EmbeddedStrings.GetString(-1351918007) || localName == EmbeddedStrings.GetString(-1351917957))
            {
                side = BorderFlag.InsideHorizontal;
            }
            else if (localName == EmbeddedStrings.GetString(-1351917971))
            {
                side = BorderFlag.InsideVertical;
            }
            else if (localName == EmbeddedStrings.GetString(-1351918047))
            {
                side = BorderFlag.DiagonalDown;
            }
            else if (localName == EmbeddedStrings.GetString(-1351917995))
            {
                side = BorderFlag.DiagonalUp;
            }
            else
            {
                // Unrecognised children are skipped without touching borders.
                continue;
            }
            Border2 border = ParseTextStyle(child);
            borders.UpdateFlags(side, border.GetStyle(), border.GetColor(), border.GetWidth(), border.GetSpacing());
        }
    }

    /// <summary>
    /// Appends one ChildItem per matching child to items, in document order, without clearing what
    /// is already there.
    /// </summary>
    private void ParseFeatures(XElement element, ElementCollection2 items)
    {
        foreach (XElement child in XmlElementExtensions.ElementsByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351917921), XmlNamespaces.DefaultNamespace.NamespaceName)))
        {
            ChildItem item = XmlAttributeConverter.ReadElement<ChildItem>(child, XmlNamespaces.DefaultNamespace);
            items.Add(item);
        }
    }

    /// <summary>
    /// Dispatches each recognised child to the reader for its part of the bundle, and ignores
    /// unknown children. The font branch fills a new holder and then assigns its tables to the
    /// bundle, replacing what TextStyle held.
    /// </summary>
    private void ParseRules(XElement element, StyleBundle bundle)
    {
        foreach (XElement child in element.Elements())
        {
            string localName = child.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351921369))
            {
                this.ReadBlockContent(child, bundle.GetContext());
            }
            else if (localName == EmbeddedStrings.GetString(-1351921359))
            {
                this.ReadTargetChildren(child, bundle.LineStyle());
            }
            else if (localName == EmbeddedStrings.GetString(-1351919925))
            {
                FontSettingsHolder holder = new FontSettingsHolder();
                this.ReadMetaChildren(child, holder);
                bundle.TextStyle(holder.GetTables());
            }
            else if (localName == EmbeddedStrings.GetString(-1351921325))
            {
                this.ReadFlagChildren(child, bundle.ShadowStyle());
            }
            else if (localName == EmbeddedStrings.GetString(-1351921251))
            {
                this.ReadChildren(child, bundle.EffectStyle(), null);
            }
        }
    }

    /// <summary>
    /// A side is set only when its element's unit is LengthUnit.Dxa, and the raw value is kept
    /// without conversion. Sides without such an element stay null. Duplicates overwrite earlier
    /// ones, and Left and Right each accept two element names.
    /// </summary>
    private Margins ParseMargins(XElement element)
    {
        double? left = null;
        double? top = null;
        double? right = null;
        double? bottom = null;
        foreach (XElement child in element.Elements())
        {
            string localName = child.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1352009606) || localName == EmbeddedStrings.GetString(-1352012633))
            {
                Alignment width = XmlAttributeConverter.ReadElement<Alignment>(child, XmlNamespaces.DefaultNamespace);
                if (width.Unit() == LengthUnit.Dxa)
                {
                    left = new double?(width.Value());
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1352009813))
            {
                Alignment width = XmlAttributeConverter.ReadElement<Alignment>(child, XmlNamespaces.DefaultNamespace);
                if (width.Unit() == LengthUnit.Dxa)
                {
                    top = new double?(width.Value());
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1352009615) || localName == EmbeddedStrings.GetString(-1352012581))
            {
                Alignment width = XmlAttributeConverter.ReadElement<Alignment>(child, XmlNamespaces.DefaultNamespace);
                if (width.Unit() == LengthUnit.Dxa)
                {
                    right = new double?(width.Value());
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1352014164))
            {
                Alignment width = XmlAttributeConverter.ReadElement<Alignment>(child, XmlNamespaces.DefaultNamespace);
                if (width.Unit() == LengthUnit.Dxa)
                {
                    bottom = new double?(width.Value());
                }
            }
        }
        return new Margins(left, top, right, bottom);
    }
}
