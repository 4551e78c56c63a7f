/*
 * Turns the drawing markup of a DOCX part into the library's shape objects, and turns theme,
 * DrawingML and shading color attributes and border attributes into Color and SingleBorder values.
 * For a drawing, pxd reads its first child: an anchor builds a FloatingLayout and an inline one
 * ends up as an InlineLayout. pxd then walks that child's elements, following only the chosen
 * branch of any AlternateContent, and hands the graphicData content to yba. yba creates a group,
 * shape or picture, and groups recurse through pxc. The color helpers adjust HSL luminance after a
 * lookup in pwt, which is keyed by ST_ThemeColor, and ybc and ybd build on them.
 */
#nullable enable
#pragma warning disable CS8775

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{

internal partial class DocXReader : IDocumentReader
{
    /// <summary>
    /// Fills a group from its child elements in document order, turning each recognised child into
    /// a shape through yba. Each child's position is shifted by the chOff offset so that it becomes
    /// relative to the group's child origin. A child that comes before chOff in the markup is
    /// shifted by (0,0). Example: chOff (100,50) and a child at (150,80) gives a stored position of
    /// (50,30).
    /// </summary>
    void pxc(XElement element, ShapeGroup group)
    {
        Point offset = new(0.0, 0.0);
        foreach (var child in element.Elements())
        {
            switch (child.Name.LocalName)
            {
                // Only the child offset is kept; any children that follow it are shifted by this
                // value.
                case "chOff":
                    offset = pxd(child, group);
                    break;
                // The group's own offset and extent do not affect its children here, so these
                // elements are skipped.
                case "ext":
                case "off":
                    break;
                default:
                    if (yba(child) is { } shape)
                    {
                        // The cast expects a GroupLayout, which is the layout type yba gives every
                        // shape it creates.
                        var layout = (GroupLayout)shape.Layout;
                        layout.Position = new Point(layout.Position.X - offset.X, layout.Position.Y - offset.Y);
                        group.ChildShapes.Add(shape);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a DrawingML or VML element name to a new shape object and returns null for any other
    /// name, so callers can skip content they do not recognise. Group-like elements recurse back
    /// through pxc, so nested groups are built depth first.
    /// </summary>
    ShapeBase? yba(XElement element)
    {
        switch (element.Name.LocalName)
        {
            case "grpSp":
            case "group":
                {
                    // The group starts at position (0,0) with zero size; pxc then fills in its
                    // children.
                    var group = new ShapeGroup(pvs, new GroupLayout(new(0, 0), new(0, 0)));
                    pxc(element, group);
                    return group;
                }
            case "csp":
            case "pic":
                {
                    var shape = new Shape(pvs, new GroupLayout(new(0, 0), new(0, 0)));
                    // The outline fill is cleared before the element's properties are read, so the
                    // shape starts with no outline fill.
                    shape.Outline.Fill.SetEmpty();
                    pxd(element, shape);
                    return shape;
                }
            case "pict":
                {
                    var picture = new Picture(pvs, new GroupLayout(new(0, 0), new(0, 0)));
                    pxc(element, picture);
                    return picture;
                }
        }
        return null;
    }

    /// <summary>
    /// Builds one shape from a drawing element and returns null when the element has no child or no
    /// recognised graphic content. The first child decides the layout: an anchor gives a
    /// FloatingLayout that collects position, wrapping, distances and effects from the wp elements,
    /// and anything else gives an inline layout. The final size comes from the extent, adjusted to
    /// keep the created shape's aspect ratio.
    /// </summary>
    ShapeBase? pxd(XElement element)
    {
        var first = element.Elements().FirstOrDefault();
        // An empty drawing element yields no shape.
        if (first is null) return null;

        FloatingLayout? floating = null;
        bool useSimplePosition = false;
        if (first.Name.LocalName == "anchor")
        {
            floating = new FloatingLayout(new(), new(), new());
            floating.AllowOverlap
                = DocXProperty.GetAttr<bool>(first, "allowOverlap");
            // This wrapping style is only a default; a wrapSquare, wrapThrough, wrapTight or
            // wrapTopAndBottom element read later replaces it.
            if (DocXProperty.GetAttr<bool>(first, "behindDoc"))
            {
                floating.WrappingStyle = WrappingStyle.BehindText;
            }
            else
            {
                floating.WrappingStyle = WrappingStyle.InFrontOfText;
            }
            floating.LayoutInCell
                = DocXProperty.GetAttr<bool>(first, "layoutInCell");
            floating.ZOrder
                = DocXProperty.GetAttr<int>(first, "relativeHeight");

            // This attribute decides whether the simplePos element, if present, sets the position.
            useSimplePosition = DocXProperty.GetAttr<bool>(first, "simplePos");
            // The four distances from the text are converted from EMUs to points; each long
            // attribute is cast to int before the conversion.
            var distanceTop = LengthUnitConverter.ToPoint(
                (int)DocXProperty.GetAttr<long>(first, "distT"),
                LengthUnit.Emu);
            var distanceLeft = LengthUnitConverter.ToPoint(
                (int)DocXProperty.GetAttr<long>(first, "distL"),
                LengthUnit.Emu);
            var distanceRight = LengthUnitConverter.ToPoint(
                (int)DocXProperty.GetAttr<long>(first, "distR"),
                LengthUnit.Emu);
            var distanceBottom = LengthUnitConverter.ToPoint(
                (int)DocXProperty.GetAttr<long>(first, "distB"),
                LengthUnit.Emu);
            // The constructor receives the distances in the order left, bottom, right, top.
            floating.DistanceFromText = new(distanceLeft, distanceBottom, distanceRight, distanceTop);
        }

        ShapeBase? shape = null;
        var size = new Size(0, 0);
        string? description = null;

        // Walks the anchor or inline children iteratively, keeping an explicit stack of parents.
        // The walk only descends into the chosen branch of an AlternateContent element; the
        // children of other elements are not visited by this loop.
        XNode? node = first.FirstNode;
        var parents = new Stack<XNode>();
        while (true)
        {
            // Text, comment and other non-element nodes are skipped.
            while (node != null && node is not XElement)
            {
                node = node.NextNode;
            }
            // When a sibling list is exhausted, the walk ends if no parent is pending; otherwise
            // it resumes after the AlternateContent element it had entered.
            if (node is null)
            {
                if (0 == parents.Count) break;
                node = parents.Peek().NextNode;
                parents.Pop();
                continue;
            }

            var child = (XElement)node;
            if (child.Name.Namespace.Equals(xmlns.wp))
            {
                switch (child.Name.LocalName)
                {
                    case "simplePos":
                        // The simple position is page-relative and applies only when the anchor's
                        // simplePos flag is set. A positionH or positionV that follows in the
                        // markup replaces it, because those cases assign unconditionally.
                        if (floating is not null && useSimplePosition)
                        {
                            var simpleX = LengthUnitConverter.ToPoint(
                                DocXProperty.GetAttr<int>(child, "x"), LengthUnit.Emu);
                            var simpleHorizontal = new HorizontalPosition(simpleX,
                                LengthUnit.Point, HorizontalPositionAnchor.Page);

                            var simpleY = LengthUnitConverter.ToPoint(
                                DocXProperty.GetAttr<int>(child, "y"), LengthUnit.Emu);
                            var simpleVertical = new VerticalPosition(simpleY,
                                LengthUnit.Point, VerticalPositionAnchor.Page);

                            floating.HorizontalPosition = simpleHorizontal;
                            floating.VerticalPosition = simpleVertical;
                        }
                        break;
                    case "positionH":
                        if (floating is null) break;
                        // A missing relativeFrom attribute makes the page the reference.
                        var horizontalAnchor = DocXProperty.GetAttr<HorizontalPositionAnchor?>(child,
                                "relativeFrom")
                            ?? HorizontalPositionAnchor.Page;
                        HorizontalPositionType? horizontalAlignment = null;
                        double horizontalOffset = 0;
                        {
                            // Only the first child is examined. If it is neither align nor
                            // posOffset, the offset stays 0 and the position becomes offset 0 from
                            // the anchor.
                            var horizontalChild = child.Elements().FirstOrDefault();
                            if (horizontalChild is not null)
                            {
                                if ("align" == horizontalChild.Name.LocalName)
                                {
                                    horizontalAlignment = DocXProperty.StringAsT<HorizontalPositionType?>(
                                        horizontalChild.Value);
                                }
                                else if ("posOffset" == horizontalChild.Name.LocalName)
                                {
                                    horizontalOffset = LengthUnitConverter.ToPoint(
                                        DocXProperty.StringAsT<int>(child.Value), LengthUnit.Emu);
                                }
                            }
                        }
                        // An alignment takes precedence; otherwise the position is the offset in
                        // points from the anchor.
                        if (horizontalAlignment is not null)
                        {
                            floating.HorizontalPosition = new(
                                horizontalAlignment.Value, horizontalAnchor);
                        }
                        else
                        {
                            floating.HorizontalPosition = new(horizontalOffset,
                                LengthUnit.Point, horizontalAnchor);
                        }
                        break;
                    case "positionV":
                        if (floating is null) break;

                        // The vertical position follows the same rules as positionH: the page is
                        // the default reference, the first child is either an alignment or an
                        // offset, and an alignment wins.
                        var verticalAnchor = DocXProperty.GetAttr<VerticalPositionAnchor?>(child, "relativeFrom")
                            ?? VerticalPositionAnchor.Page;
                        VerticalPositionType? verticalAlignment = null;
                        var verticalOffset = 0.0;
                        {
                            var verticalChild = child.Elements().FirstOrDefault();
                            if (verticalChild is not null)
                            {
                                if ("align" == verticalChild.Name.LocalName)
                                {
                                    verticalAlignment = DocXProperty.StringAsT<VerticalPositionType?>(
                                        verticalChild.Value);
                                }
                                else if ("posOffset" == verticalChild.Name.LocalName)
                                {
                                    verticalOffset = LengthUnitConverter.ToPoint(
                                        DocXProperty.StringAsT<int>(child.Value), LengthUnit.Emu);
                                }
                            }
                        }
                        if (verticalAlignment is not null)
                        {
                            floating.VerticalPosition = new(
                                verticalAlignment.Value, verticalAnchor);
                        }
                        else
                        {
                            floating.VerticalPosition = new(verticalOffset,
                                LengthUnit.Point, verticalAnchor);
                        }
                        break;
                    // The extent is read for inline drawings too, and later steps may adjust it to
                    // keep the aspect ratio.
                    case "extent":
                        var width = LengthUnitConverter.ToPoint(
                            DocXProperty.GetAttr<int>(child, "cx"), LengthUnit.Emu);
                        var height = LengthUnitConverter.ToPoint(
                            DocXProperty.GetAttr<int>(child, "cy"), LengthUnit.Emu);
                        size = new(width, height);
                        break;
                    case "effectExtent":
                        // Effect extents apply only to anchors.
                        if (floating is null) break;

                        var effectLeft = LengthUnitConverter.ToPoint(
                            DocXProperty.GetAttr<int>(child, "l"), LengthUnit.Emu);
                        var effectRight = LengthUnitConverter.ToPoint(
                            DocXProperty.GetAttr<int>(child, "r"), LengthUnit.Emu);
                        var effectBottom = LengthUnitConverter.ToPoint(
                            DocXProperty.GetAttr<int>(child, "b"), LengthUnit.Emu);
                        var effectTop = LengthUnitConverter.ToPoint(
                            DocXProperty.GetAttr<int>(child, "t"), LengthUnit.Emu);
                        // The order here is left, right, bottom, top, which differs from the order
                        // used for DistanceFromText.
                        floating.Effects = new(effectLeft, effectRight, effectBottom, effectTop);
                        break;
                    case "docPr":
                        // The description is applied to the shape only at the end, and only if the
                        // attribute was present.
                        description = DocXProperty.GetAttr<string>(child, "descr");
                        break;
                    case "wrapSquare":
                        if (floating is null) break;

                        floating.WrappingStyle = WrappingStyle.Square;
                        // A missing wrapText attribute means text wraps on both sides; the same
                        // default holds for each wrap element below.
                        floating.WrapSide = DocXProperty.GetAttr<WrapSide?>(child,
                            "wrapText") ?? WrapSide.Both;
                        break;
                    case "wrapThrough":
                        if (floating is null) break;

                        floating.WrappingStyle = WrappingStyle.Through;
                        floating.WrapSide = DocXProperty.GetAttr<WrapSide?>(child,
                            "wrapText") ?? WrapSide.Both;
                        break;
                    case "wrapTight":
                        if (floating is null) break;

                        floating.WrappingStyle = WrappingStyle.Tight;
                        floating.WrapSide = DocXProperty.GetAttr<WrapSide?>(child,
                            "wrapText") ?? WrapSide.Both;
                        {
                            // The polygon is looked up by name, and the first wrapPoint child is
                            // used if there is no wrapPolygon. If neither is found, the break
                            // leaves WrapPolygon unset.
                            var polygon = Extensions.Element_withoutNS(child,
                                XName.Get("wrapPolygon", xmlns.wp.NamespaceName));
                            polygon ??= child.Elements().FirstOrDefault(
                                x => "wrapPoint" == x.Name.LocalName);
                            if (polygon is null) break;

                            // The polygon element is converted by the pxc overload that takes a
                            // single element.
                            floating.WrapPolygon = pxc(polygon);
                        }
                        break;
                    case "wrapTopAndBottom":
                        if (floating is null) break;

                        floating.WrappingStyle = WrappingStyle.TopAndBottom;
                        floating.WrapSide = DocXProperty.GetAttr<WrapSide?>(child,
                            "wrapText") ?? WrapSide.Both;
                        break;
                    case "cNvGraphicFramePr":
                        if (floating is null) break;
                        // Only the aspect-lock flag is taken from the frame locks.
                        var frameLocks = Extensions.Element_withoutNS(child,
                            XName.Get("graphicFrameLocks", xmlns.a.NamespaceName));
                        if (frameLocks is not null)
                        {
                            floating.AspectRatioLocked
                                = DocXProperty.GetAttr<bool>(frameLocks, "noChangeAspect");
                        }
                        break;
                }
            }
            else if (child.Name.Namespace.Equals(xmlns.a))
            {
                // Only the first graphic that yields content creates the shape; later graphic
                // elements are ignored once shape is set.
                if (shape is null)
                {
                    var graphic = child.Elements(XName.Get("graphicData", xmlns.a.NamespaceName))
                        .FirstOrDefault();
                    if (graphic is not null)
                    {
                        var content = graphic.Elements().FirstOrDefault();
                        if (content is not null)
                        {
                            shape = yba(content);
                        }
                    }
                }
            }
            else if ("AlternateContent" == child.Name.LocalName)
            {
                // Chooses one branch: the first Choice whose Requires prefix is in
                // SupportedNamespaces, or a Fallback reached before any such Choice. A Choice with
                // an empty or unsupported Requires is skipped. If no branch is chosen, the walk
                // moves on to the next sibling without descending.
                XElement? selected = null;
                foreach (var option in child.Elements())
                {
                    if ("Choice" == option.Name.LocalName)
                    {
                        var requires = DocXProperty.GetAttr<string>(option, "Requires");
                        if (string.IsNullOrEmpty(requires)
                            || !xmlns.SupportedNamespaces.ContainsKey(requires))
                            continue;
                        selected = option;
                        break;
                    }
                    else if ("Fallback" == option.Name.LocalName)
                    {
                        selected = option;
                        break;
                    }
                }
                if (selected is not null)
                {
                    // The AlternateContent element itself is pushed so that, once the chosen
                    // branch is exhausted, the walk continues with its next sibling.
                    parents.Push(child);
                    node = selected.FirstNode;
                    continue;
                }
            }
            node = node.NextNode;
        }

        // Without graphic content there is no shape, even if anchor properties were read.
        if (shape is null)
        {
            return null;
        }
        // Keeps the shape's current aspect ratio by recomputing one side from the extent's shorter
        // side. Example: an extent of 200x100 with a layout size of 50x40 gives a width of
        // 100*50/40=125, so the size is 125x100. If the layout dimension used as the divisor is
        // zero, the extent is kept unchanged.
        var originalSize = shape.Layout.Size;
        if (size.Height < size.Width)
        {
            if (originalSize.Height != 0)
            {
                size = new(
                    size.Height * originalSize.Width / originalSize.Height,
                    size.Height);
            }
        }
        else
        {
            if (originalSize.Width != 0)
            {
                size = new(
                    size.Width,
                    size.Width * originalSize.Height / originalSize.Width);
            }
        }
        // An anchor gets the adjusted size on its FloatingLayout; an inline drawing gets a new
        // InlineLayout of that size.
        if (floating is not null)
        {
            floating.Size = size;
            shape.Layout = floating;
        }
        else
        {
            shape.Layout = new InlineLayout(size);
        }
        if (description is not null)
        {
            shape.Description = description;
        }
        return shape;
    }

    /// <summary>
    /// Looks up a theme color in pwt and returns null when there is no theme attribute or no pwt
    /// entry, so callers can fall back to a literal color attribute. The tint is applied first and
    /// scales luminance by value/255. The shade is applied next and moves luminance toward 1 by
    /// L*f+(1-f). Example: if the parsed value is 128, f is about 0.502, and a luminance of 0.4
    /// becomes about 0.699.
    /// </summary>
    Color? ybb(XElement element)
    {
        var themeColor = DocXProperty.GetAttr<ST_ThemeColor?>(element, xmlns.w,
            "themeTint");
        Color color;
        if (themeColor is not null
            && pwt.TryGetValue(themeColor.Value, out color))
        {
            double hue, saturation, luminance;

            var tint = DocXProperty.GetAttr<string>(element, xmlns.w,
                "themeTint");
            if (!string.IsNullOrEmpty(tint))
            {
                var factor = DocXProperty.ST_HexNumber_R(tint) / 255.0;
                ColorConverter.ColorToHSL(color, out hue, out saturation, out luminance);
                luminance *= factor;
                color = ColorConverter.HSLToRGB(hue, saturation, luminance);
            }

            var shade = DocXProperty.GetAttr<string>(element, xmlns.w,
                "themeShade");
            if (!string.IsNullOrEmpty(shade))
            {
                var factor = DocXProperty.ST_HexNumber_R(shade) / 255.0;
                ColorConverter.ColorToHSL(color, out hue, out saturation, out luminance);
                luminance = luminance * factor + (1.0 - factor);
                color = ColorConverter.HSLToRGB(hue, saturation, luminance);
            }

            return color;
        }
        return null;
    }

    /// <summary>
    /// Works like ybb but reads the themeColor, themeTintLum and themeShadeLum attributes. The same
    /// luminance formulas apply, with the tint before the shade when both are present.
    /// </summary>
    Color? ybn(XElement element)
    {
        var themeColor = DocXProperty.GetAttr<ST_ThemeColor?>(element, xmlns.w,
            "themeColor");
        Color color;
        if (themeColor is not null
            && pwt.TryGetValue(themeColor.Value, out color))
        {
            double hue, saturation, luminance;

            var tint = DocXProperty.GetAttr<string>(element, xmlns.w,
                "themeTintLum");
            if (!string.IsNullOrEmpty(tint))
            {
                var factor = DocXProperty.ST_HexNumber_R(tint) / 255.0;
                ColorConverter.ColorToHSL(color, out hue, out saturation, out luminance);
                luminance *= factor;
                color = ColorConverter.HSLToRGB(hue, saturation, luminance);
            }

            var shade = DocXProperty.GetAttr<string>(element, xmlns.w,
                "themeShadeLum");
            if (!string.IsNullOrEmpty(shade))
            {
                var factor = DocXProperty.ST_HexNumber_R(shade) / 255.0;
                ColorConverter.ColorToHSL(color, out hue, out saturation, out luminance);
                luminance = luminance * factor + (1.0 - factor);
                color = ColorConverter.HSLToRGB(hue, saturation, luminance);
            }

            return color;
        }
        return null;
    }

    /// <summary>
    /// Converts one DrawingML color element, returning Color.Empty for a null element or an
    /// unrecognised name. Modifier children are then applied in document order, each one
    /// recomputing from the current color, so reordering them changes the result. Modifiers are
    /// skipped when the base color is empty.
    /// </summary>
    Color pxc(XElement? element,
        XNamespace ns, bool invertAlpha)
    {
        if (element is null) return Color.Empty;
        var color = Color.Empty;
        switch (element.Name.LocalName)
        {
            case "schemeClr":
                color = new(
                    (byte)(255 * (int)(DocXProperty.GetAttr<ST_Percentage?>(element, ns,
                        "red") ?? 0) / 100d),
                    (byte)(255 * (int)(DocXProperty.GetAttr<ST_Percentage?>(element, ns,
                        "green") ?? 0) / 100d),
                    (byte)(255 * (int)(DocXProperty.GetAttr<ST_Percentage?>(element, ns,
                        "sat") ?? 0) / 100d));
                break;
            case "srgbClr":
                color = DocXProperty.GetValAttr<Color?>(element, ns) ?? Color.Empty;
                break;
            case "hslClr":
                // The hue is turned into a fraction of a turn, and saturation and luminance are
                // turned into fractions. Example: hue 120, sat 50 and lum 25 give 0.333, 0.5 and
                // 0.25.
                var hue = DocXProperty.GetAttr<double>(element, ns,
                    "hue") / 360;
                var saturation = (double)(DocXProperty.GetAttr<ST_Percentage?>(element, ns,
                    "sat") ?? 0) / 100;
                var luminance = (double)(DocXProperty.GetAttr<ST_Percentage?>(element, ns,
                    "lum") ?? 0) / 100;
                color = ColorConverter.HSLToRGB(hue, saturation, luminance);
                break;
            case "prstClr":
                color = DocXProperty.GetAttr<Color?>(element, ns,
                    "val") ?? Color.Empty;
                break;
            case "scrgbClr":
                // A missing val attribute makes the pwt lookup use ST_ThemeColor.None.
                var theme = DocXProperty.GetValAttr<ST_ThemeColor?>(element, ns) ?? ST_ThemeColor.None;
                pwt.TryGetValue(theme, out color);
                break;
            default:
                return Color.Empty;
        }
        if (!color.IsEmpty)
        {
            foreach (var modifier in element.Elements())
            {
                switch (modifier.Name.LocalName)
                {
                    case "alpha":
                        {
                            var tintFactor = (double)(DocXProperty.GetValAttr<ST_Percentage?>(modifier, ns) ?? 0) / 100;
                            ColorConverter.ColorToHSL(color, out var tintHue, out var tintSaturation, out var tintLuminance);
                            tintLuminance = tintLuminance * tintFactor + (1.0 - tintFactor);
                            color = ColorConverter.HSLToRGB(tintHue, tintSaturation, tintLuminance);
                            break;
                        }
                    case "alphaMod":
                        // The percentage becomes the alpha byte, inverted when invertAlpha is set.
                        // Example: 60 gives 0.6 and an alpha of 153, or 0.4 and 102 when inverted.
                        var alpha = (double)(DocXProperty.GetValAttr<ST_Percentage?>(modifier, ns) ?? 0) / 100;
                        if (invertAlpha) alpha = 1.0 - alpha;
                        color = new((byte)(255.0 * alpha),
                            color.R,
                            color.G,
                            color.B);
                        break;
                    case "lumMod":
                    case "satMod":
                        var modulation = (double)(DocXProperty.GetValAttr<ST_Percentage?>(modifier, ns) ?? 0) / 100;
                        ColorConverter.ColorToHSL(color, out var modHue, out var modSaturation, out var modLuminance);
                        modLuminance *= modulation;
                        color = ColorConverter.HSLToRGB(modHue, modSaturation, modLuminance);
                        break;
                    case "lumOff":
                        // The offset is added as a fraction of luminance and capped at 1.0.
                        // Example: 0.7 plus an offset of 40 gives 1.1, which is capped to 1.0.
                        var luminanceOffset = (double)(DocXProperty.GetValAttr<ST_Percentage?>(modifier, ns) ?? 0) / 100;
                        ColorConverter.ColorToHSL(color, out var offHue, out var offSaturation, out var offLuminance);

                        offLuminance += luminanceOffset;
                        if (offLuminance > 1.0) offLuminance = 1.0;
                        color = ColorConverter.HSLToRGB(offHue, offSaturation, offLuminance);
                        break;
                    default: break;
                }
            }
        }
        return color;
    }

    /// <summary>
    /// Computes a shading color from a foreground, a fill and a pattern percentage. An empty fill
    /// returns the foreground unchanged, and an auto fill is treated as black. "pctNN" gives NN
    /// percent, "nil" gives 100, and any other pattern or an unparsable number gives 0.
    /// </summary>
    Color ybc(XElement element)
    {
        // The theme lookups from ybn and ybb take priority over the literal color attribute and
        // the literal shd attribute.
        Color foreground = ybn(element) ?? DocXProperty.GetAttr<Color?>(element, xmlns.w,
            "color") ?? Color.Empty;
        Color fill = ybb(element) ?? DocXProperty.GetAttr<Color?>(element, xmlns.w,
            "shd") ?? Color.Empty;
        if (fill.IsEmpty)
        {
            return foreground;
        }
        if (fill.IsAuto) fill = Color.Black;
        var pattern = DocXProperty.GetValAttr<string>(element, xmlns.w);
        var percent = 0;
        if (!string.IsNullOrEmpty(pattern))
        {
            if (pattern.StartsWith("pct"))
            {
                pattern = pattern.Substring(3);
                int.TryParse(pattern,
                    out percent);
            }
            else if ("nil" == pattern)
            {
                percent = 100;
            }
            else
            {
                percent = 0;
            }
        }

        // With no usable foreground, the fill is lightened toward white by the pattern percentage.
        // Example: pct10 on black gives a luminance of 0*0.1+0.9=0.9. A pattern of 0 gives a
        // luminance of 1.
        if (foreground.IsEmpty || foreground.IsAuto || Color.White == foreground)
        {
            var factor = (double)percent / 100;
            double hue, saturation, luminance;
            ColorConverter.ColorToHSL(fill, out hue, out saturation, out luminance);
            luminance = luminance * factor + (1.0 - factor);
            return ColorConverter.HSLToRGB(hue, saturation, luminance);
        }
        // Otherwise the fill and the foreground are mixed, with the pattern percentage as a
        // fraction.
        return PrivovanSoft.Utils.ColorUtils.Blend(
            fill, foreground, (double)percent / 100);
    }

    /// <summary>
    /// Builds a border from a border element. With a style, the width is sz clamped to 2..96 and
    /// divided by 8: sz 4 gives 0.5, sz 200 gives 12 and sz 0 gives 0.25, while None gives 0.
    /// Without a style, Single is used and sz is clamped to 1..31; anything above 1 moves into
    /// space and the width becomes 1. Example: sz 5 gives a width of 1 and a space of 4, and a
    /// space attribute of 2 then makes it 6.
    /// </summary>
    SingleBorder ybd(XElement element)
    {
        double width;
        double space;
        var style = DocXProperty.GetValAttr<BorderStyle?>(element, xmlns.w);
        var color = ybb(element) ?? DocXProperty.GetAttr<Color?>(element, xmlns.w,
            "shd") ?? Color.Empty;
        int size = DocXProperty.GetAttr<int?>(element, xmlns.w,
            "sz") ?? 0;
        space = 0;
        if (style is not null)
        {
            width = style.Value != BorderStyle.None
                ? System.Math.Max(System.Math.Min(size, 96), 2) / 8d
                : 0d;
        }
        else
        {
            style = BorderStyle.Single;
            width = System.Math.Max(1, System.Math.Min(31, size));
            if (width > 1.0)
            {
                space = width - 1;
                width = 1;
            }
        }
        // The explicit space attribute is added to any space carried over from sz.
        space += DocXProperty.GetAttr<int?>(element, xmlns.w,
            "space") ?? 0;
        return new(style ?? BorderStyle.Single, color, width, space);
    }
}

}

#pragma warning restore CS8775
#nullable disable
