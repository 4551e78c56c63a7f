/*
 * Converts VML drawing markup from a Word package into the document model's Shape, Picture and
 * ShapeGroup objects. EnumerateShapes walks an element's children lazily: it records shapetype
 * templates in elementCache, sends groups to ParseShapeGroup and sends shapes to ParseShape.
 * ParseShape layers settings in a fixed order: built-in defaults, then the referenced template's
 * fill, outline and geometry, then the element's own style, fill, outline and geometry, then child
 * textbox, wrap and textpath elements. Colors, brushes and pens are read through ParseColor,
 * ApplyFill and ApplyLineStyle. Pictures come from LoadImageData, which resolves package
 * relationships and applies crop attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Globalization;
using SkiaSharp;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using System.IO.Packaging;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Reads the comma-separated "adj" attribute into one slot per item, keeping empty or
    /// non-numeric items as null so positions line up. For example, "5400,,21600" gives [5400,
    /// null, 21600]. A missing or blank attribute gives an empty array.
    /// </summary>
    private int?[] ParseIntList(XElement element)
    {
        string value = ValueConverter.ReadAttributeByName<string>(element, "adj");
        if (string.IsNullOrWhiteSpace(value))
            return new int?[0];

        string[] parts = value.Split(',');
        int?[] result = new int?[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            int number;
            if (string.IsNullOrWhiteSpace(part) || !int.TryParse(part, out number))
                result[i] = null;
            else
                result[i] = number;
        }
        return result;
    }

    /// <summary>
    /// Builds custom geometry for the shape from, in order of preference, the "path" attribute, the
    /// pathLst of a child path element, or (when not top-level) the "points" attribute. Returns
    /// true as soon as one of them produced a path, and false when none applies.
    /// </summary>
    private bool ApplyShapeGeometry(Shape shape, XElement element, int[] coordinates, bool topLevel)
    {
        // With no adjust values supplied, the element's own "adj" list is used, and its null slots
        // become 0.
        if (coordinates == null || coordinates.Length == 0)
        {
            int?[] values = ParseIntList(element);
            coordinates = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
                coordinates[i] = values[i] ?? 0;
        }
        // The origin keeps (0,0) unless the attribute has exactly two items; a single unparsable
        // item becomes 0 while the other is kept.
        string attrOrigin = ValueConverter.ReadAttributeByName<string>(element, "coordorigin");
        Point origin = new Point(0, 0);
        if (!string.IsNullOrWhiteSpace(attrOrigin))
        {
            string[] parts = attrOrigin.Split(',');
            if (parts.Length == 2)
            {
                int x;
                if (!int.TryParse(parts[0], out x))
                    x = 0;
                int y;
                if (!int.TryParse(parts[1], out y))
                    y = 0;
                origin = new Point(x, y);
            }
        }

        // A missing or malformed coordsize falls back to a 1000 by 1000 coordinate space.
        // Unparsable halves become 0, so "abc,500" gives a width of 0 and a height of 500.
        Size childSize = new Size(1000, 1000);
        string attrSize = ValueConverter.ReadAttributeByName<string>(element, "coordsize");
        if (!string.IsNullOrWhiteSpace(attrSize))
        {
            string[] parts = attrSize.Split(',');
            if (parts.Length == 2)
            {
                int width;
                if (!int.TryParse(parts[0], out width))
                    width = 0;
                int height;
                if (!int.TryParse(parts[1], out height))
                    height = 0;
                childSize = new Size(width, height);
            }
        }
        // EvaluateGuides receives whether the outline and the fill are non-empty. ApplyShapeFill
        // and ApplyShapeOutline must therefore run before this method for those flags to reflect
        // the shape.
        int[] guides = EvaluateGuides(element, coordinates, childSize, !shape.Outline.Fill.IsEmpty, !shape.Fill.IsEmpty);

        string path = ValueConverter.ReadAttributeByName<string>(element, "path");
        if (!string.IsNullOrWhiteSpace(path))
        {
            CustomGeometry customGeometry = new CustomGeometry(shape);
            shape.Z(customGeometry);
            CustomPathBuilder mainPath = new CustomPathBuilder(path, customGeometry, guides, origin, childSize);
            mainPath.BuildPath();
            return true;
        }
        // Checked only when the element has no usable "path" attribute.
        XElement geometryPath = XmlHelper.jhz(element, XName.Get("path", WordNamespaces.I.NamespaceName));
        if (geometryPath != null)
        {
            string pathList = ValueConverter.ReadAttributeByName<string>(geometryPath, "pathLst");
            if (!string.IsNullOrWhiteSpace(pathList))
            {
                CustomGeometry customGeometry = new CustomGeometry(shape);
                shape.Z(customGeometry);
                CustomPathBuilder mainPath = new CustomPathBuilder(pathList, customGeometry, guides, origin, childSize);
                mainPath.BuildPath();
                return true;
            }
        }
        // Polygon points are honoured only for shapes inside a group; ParseShape passes topLevel
        // as true when it has no origin.
        if (!topLevel)
        {
            string points = ValueConverter.ReadAttributeByName<string>(element, "points");
            if (!string.IsNullOrWhiteSpace(points))
            {
                // Spaces and commas both separate values. For example, "0,0 10,0 10,10" gives six
                // parts and three points.
                string[] parts = points.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    List<Point> polygon = new List<Point>();
                    // Values are taken in pairs, so an odd trailing value is dropped. Each value
                    // goes through ParseLength rather than int parsing, so unit suffixes are
                    // allowed.
                    for (int v = 0; v + 1 < parts.Length; v += 2)
                    {
                        double x = ValueConverter.ParseLength(parts[v]);
                        double y = ValueConverter.ParseLength(parts[v + 1]);
                        polygon.Add(new Point(x, y));
                    }
                    CustomGeometry customGeometry = new CustomGeometry(shape);
                    shape.Z(customGeometry);
                    customGeometry.AddPath(childSize, polygon.ToArray());
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Turns a VML color string into a Color. "#rgb" and "#rrggbb" forms are read as hex, and
    /// anything else is passed to NamedColorTable.Lookup.
    /// </summary>
    private Color ParseColor(string value)
    {
        value = value.Trim(' ');
        // Only the text before the first inner space is used, so "#ff0000 [10]" is read as
        // "#ff0000".
        int spaceIndex = value.IndexOf(' ');
        if (spaceIndex > 0)
            value = value.Substring(0, spaceIndex);
        // For the first, try to parse hex.
        if (value.StartsWith("#"))
        {
            value = value.TrimStart('#');
            int rgb;
            // Each single hex digit is widened by multiplying by 17, which repeats the digit. For
            // example, "f" gives 15 × 17 = 255 and "8" gives 136.
            if (value.Length == 3)
            {   // Extend 3-digit color to 6-digit
                char digit = value[0];
                int red;
                if (int.TryParse(digit + "", NumberStyles.HexNumber, CultureInfo.InvariantCulture, out red))
                {
                    digit = value[1];
                    int green;
                    if (int.TryParse(digit + "", NumberStyles.HexNumber, CultureInfo.InvariantCulture, out green))
                    {
                        digit = value[2];
                        int blue;
                        if (int.TryParse(digit + "", NumberStyles.HexNumber, CultureInfo.InvariantCulture, out blue))
                        {
                            // Adding -16777216 sets the top byte of the packed int to 0xFF, so the
                            // color is fully opaque. For example, "#f00" becomes 0xFFFF0000.
                            return new Color(-16777216 + ((red * 17) << 16) + ((green * 17) << 8) + (blue * 17));
                        }
                    }
                }
                // A three-character value with a non-hex digit returns Empty and is never tried as
                // a color name.
                return Color.Empty;
            }
            else if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
            {
                // Longer hex values are packed as RGB with full alpha. A '#' value that fails to
                // parse falls through to the name lookup with the '#' already stripped.
                return new Color(-16777216 + rgb);
            }
        }
        // Can not parse as hex... try as a color name (e.g. silver, black, etc)
        return NamedColorTable.Lookup(value);
    }

    /// <summary>
    /// Loads the picture named by the element's relationship id and crops it. Returns null when no
    /// image could be read or its format is Unknown.
    /// </summary>
    private ImageData LoadImageData(XElement element)
    {
        ImageData imageData = null;
        PackageRelationship relationship;
        string id = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gjg, "id");
        // The id must exist as a relationship of documentPart; otherwise no image is loaded.
        if (!string.IsNullOrEmpty(id) && documentPart.RelationshipExists(id))
        {
            relationship = documentPart.GetRelationship(id);
            if (relationship.TargetMode == TargetMode.Internal)
            {
                // Internal targets are read from the package part, and the stream is disposed once
                // ImageData.Z has consumed it.
                using (Stream stream = ResolvePart(relationship.TargetUri).GetStream())
                    imageData = ImageData.Z(stream);
            }
            else
            if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
            {
                // Local image file with absolute path.
                try
                {
                    // External absolute file URIs are read from disk, with the second argument set
                    // from the negated EmbedExternalImages option. Any exception here leaves
                    // imageData null, and the method then returns null.
                    imageData = ImageData.Z(relationship.TargetUri.LocalPath, !loadOptions.EmbedExternalImages);
                }
                catch
                {
                    // Don't crash on malformed/unsupported images, etc.
                }
            }
            // The id is preserved whenever the option is set, even if the image failed to load.
            if (loadOptions.PreserveUnsupportedFeatures)
                preservedRelationshipIds.Add(id);
        }
        if (imageData == null || imageData.Format == PictureFormat.Unknown)
            return null;

        // Each crop side defaults to 0 when absent. The values are later treated as percentages of
        // the image size.
        double? leftCrop = (double)ValueConverter.ReadAttributeByName<MeasureValue?>(element, "cropleft").GetValueOrDefault((MeasureValue)0);
        double? topCrop = (double)ValueConverter.ReadAttributeByName<MeasureValue?>(element, "croptop").GetValueOrDefault((MeasureValue)0);
        double? rightCrop = (double)ValueConverter.ReadAttributeByName<MeasureValue?>(element, "cropright").GetValueOrDefault((MeasureValue)0);
        double? bottomCrop = (double)ValueConverter.ReadAttributeByName<MeasureValue?>(element, "cropbottom").GetValueOrDefault((MeasureValue)0);

        Padding cropPadding = new Padding(leftCrop, topCrop, rightCrop, bottomCrop);
        // Cropping runs only if at least one side is non-zero. Any exception inside it is
        // swallowed, and whatever imageData holds at that moment is returned.
        if (cropPadding.Left != 0 || cropPadding.Right != 0 || cropPadding.Top != 0 || cropPadding.Bottom != 0)
        { // Cropping is applied directly to the picture data.
            try
            {
                Size? savedSize = imageData.u();
                // The value from imageData.u() is captured before re-encoding so that it can be
                // handed to the new data afterwards. TIFF data is converted to PNG first so
                // SkiaSharp can decode it.
                if (imageData.Format == PictureFormat.Tiff)
                {
                    imageData = ImageExtensions.ConvertFormat(imageData, PictureFormat.Png, 100);
                }
                // Vector formats are returned uncropped, with the crop values stored on Padding
                // instead.
                if (imageData.Format == PictureFormat.Emf || imageData.Format == PictureFormat.Wmf)
                {
                    // We don't have the Cropping for these formats.
                    imageData.Padding = new Padding(cropPadding.Left, cropPadding.Top, cropPadding.Right, cropPadding.Bottom);
                    return imageData;
                }
                using (MemoryStream ms = imageData.GetStream())
                using (SKBitmap image = SKBitmap.Decode(ms))
                {
                    // If SkiaSharp cannot decode the data, image is null and the uncropped data is
                    // returned.
                    if (image != null)
                    {
                        Size size = imageData.Z().GetValueOrDefault();

                        // The crop amounts are percentages of the size from imageData.Z(). For
                        // example, cropleft 10 on a 200-wide image gives 10 / 100.0 × 200 = 20,
                        // truncated to an int.
                        using (SKBitmap croppedImage = BitmapEncoder.Z(image,
                                (int)(cropPadding.Left / 100.0 * size.Width),
                                (int)(cropPadding.Top / 100.0 * size.Height),
                                (int)(cropPadding.Right / 100.0 * size.Width),
                                (int)(cropPadding.Bottom / 100.0 * size.Height)))
                        {
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                BitmapEncoder.u(croppedImage, memoryStream, 100);
                                imageData = ImageData.Z(memoryStream);
                                // The re-encoded image replaces imageData and receives the value
                                // captured before cropping.
                                imageData.u(savedSize);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        return imageData;
    }

    /// <summary>
    /// Configures a brush from a VML fill or stroke element. Pattern and tile fills use the
    /// referenced image; other fills use "color" and then "opacity".
    /// </summary>
    private void ApplyFill(XElement element, Brush brush)
    {
        string type = ValueConverter.ReadAttributeByName<string>(element, "type");

        if (type == "pattern" || type == "tile")
        {
            ImageData imageData = LoadImageData(element);
            if (imageData != null)
                brush.Z(imageData);
        }
        else
        {
            string attrFillcolor = ValueConverter.ReadAttributeByName<string>(element, "color");
            // An unrecognised color returns Empty, and the brush is then left as it was.
            if (!string.IsNullOrWhiteSpace(attrFillcolor))
            {
                Color color = ParseColor(attrFillcolor);
                if (!color.IsEmpty)
                    brush.SetSolid(color);
            }
            string attrFillopacity = ValueConverter.ReadAttributeByName<string>(element, "opacity");
            if (!string.IsNullOrWhiteSpace(attrFillopacity))
            {
                double result;
                // An unparsable opacity becomes 1, which resets the alpha to fully opaque.
                if (!double.TryParse(attrFillopacity, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    result = 1;
                }
                // Out-of-range values are ignored. Opacity only takes effect when the brush is
                // already a SolidColorBrush, so it depends on a color having been set earlier.
                if (result >= 0 && result <= 1)
                {
                    if (brush is SolidColorBrush)
                    {
                        Color color1 = (brush as SolidColorBrush).Color;
                        // The alpha is truncated. For example, opacity 0.5 gives 127.5, which
                        // becomes 127.
                        Color color = new Color((byte)(result * 255), color1.R, color1.G, color1.B);
                        brush.SetSolid(color);
                    }
                }
            }

        }
    }
    /// <summary>
    /// Maps an arrowhead name, case-insensitively, to a LineEndType; unknown names give None.
    /// </summary>
    private LineEndType ParseLineEndType(string value)
    {
        switch (value.ToLower())
        {
            case "triangle":
                return LineEndType.TriangleArrow;
            case "arrow":
                return LineEndType.Arrow;
            case "stealth":
                return LineEndType.StealthArrow;
            case "diamond":
                return LineEndType.Diamond;
            case "oval":
                return LineEndType.Oval;
            case "none":
            default:
                return LineEndType.None;
        }
    }

    /// <summary>
    /// "sm" and "lg" map to Small and Large; anything else, including "med", gives Medium.
    /// </summary>
    private LineEndLength ParseLineEndWidth(string value)
    {
        switch (value.ToLower())
        {
            case "sm":
                return LineEndLength.Small;
            case "lg":
                return LineEndLength.Large;
            default:
                return LineEndLength.Medium;
        }
    }

    private LineEndLength ParseLineEndLength(string value)
    {
        switch (value.ToLower())
        {
            case "sm":
                return LineEndLength.Small;
            case "lg":
                return LineEndLength.Large;
            default:
                return LineEndLength.Medium;
        }

    }

    /// <summary>
    /// Applies a VML stroke element to a pen. Each attribute is applied only when present, so
    /// absent ones keep the pen's current values, such as those set from a shapetype.
    /// </summary>
    private void ApplyLineStyle(XElement element, Pen pen)
    {
        // Stroke color and opacity are read with the same logic as fills, targeting the pen's
        // brush.
        this.ApplyFill(element, pen.Fill);

        string attrWeight = ValueConverter.ReadAttributeByName<string>(element, "weight");
        if (!string.IsNullOrWhiteSpace(attrWeight))
            pen.Width = ValueConverter.ParseLength(attrWeight);

        string attrEndcap = ValueConverter.ReadAttributeByName<string>(element, "endcap");
        if (!string.IsNullOrWhiteSpace(attrEndcap))
        {
            // Any endcap value other than round or square, including an unrecognised one, gives a
            // Flat cap.
            switch (attrEndcap.ToLower())
            {
                case "round":
                    pen.CapStyle = LineCapStyle.Round;
                    break;
                case "square":
                    pen.CapStyle = LineCapStyle.Square;
                    break;
                default:
                    pen.CapStyle = LineCapStyle.Flat;
                    break;
            }
        }

        string attrDashstyle = ValueConverter.ReadAttributeByName<string>(element, "dashstyle");
        if (!string.IsNullOrWhiteSpace(attrDashstyle))
        {
            // Short and long variants are merged into the nearest LineDashStyle; unrecognised
            // values give Solid.
            switch (attrDashstyle.ToLower())
            {
                case "dot":
                case "shortdot":
                    pen.DashStyle = LineDashStyle.Dot;
                    break;
                case "dash":
                case "shortdash":
                case "longdash":
                    pen.DashStyle = LineDashStyle.Dash;
                    break;
                case "dashdot":
                case "shortdashdot":
                case "longdashdot":
                    pen.DashStyle = LineDashStyle.DashDot;
                    break;
                case "shortdashdotdot":
                case "longdashdotdot":
                    pen.DashStyle = LineDashStyle.DashDotDot;
                    break;
                default:
                    pen.DashStyle = LineDashStyle.Solid;
                    break;
            }
        }

        // Head-end settings come from the "start" arrow attributes and tail-end settings from the
        // "end" attributes.
        string attrHeadendType = ValueConverter.ReadAttributeByName<string>(element, "startarrow");
        if (!string.IsNullOrWhiteSpace(attrHeadendType))
            pen.HeadEnd = this.ParseLineEndType(attrHeadendType);

        string attrHeadendLength = ValueConverter.ReadAttributeByName<string>(element, "startarrowlength");
        if (!string.IsNullOrWhiteSpace(attrHeadendLength))
            pen.HeadEndLength = ParseLineEndLength(attrHeadendLength);

        string attrHeadendWidth = ValueConverter.ReadAttributeByName<string>(element, "startarrowwidth");
        if (!string.IsNullOrWhiteSpace(attrHeadendWidth))
            pen.HeadEndWidth = ParseLineEndWidth(attrHeadendWidth);

        string attrTailendType = ValueConverter.ReadAttributeByName<string>(element, "endarrow");
        if (!string.IsNullOrWhiteSpace(attrTailendType))
            pen.TailEnd = this.ParseLineEndType(attrTailendType);

        string attrTailendLength = ValueConverter.ReadAttributeByName<string>(element, "endarrowlength");
        if (!string.IsNullOrWhiteSpace(attrTailendLength))
            pen.TailEndLength = this.ParseLineEndLength(attrTailendLength);

        string attrTailendWidth = ValueConverter.ReadAttributeByName<string>(element, "endarrowwidth");
        if (!string.IsNullOrWhiteSpace(attrTailendWidth))
            pen.TailEndWidth = this.ParseLineEndWidth(attrTailendWidth);
    }

    /// <summary>
    /// Sets the shape's fill from VML attributes. Called first for the shapetype and then for the
    /// shape, so the shape's own values win.
    /// </summary>
    private void ApplyShapeFill(Shape shape, XElement element)
    {
        string attrFilled = ValueConverter.ReadAttributeByName<string>(element, "filled");
        // Any value starting with "f" turns the fill off and skips both fillcolor and the child
        // fill element.
        if (!string.IsNullOrWhiteSpace(attrFilled) && attrFilled.StartsWith("f"))
        {
            shape.Fill.SetEmpty();
            return;
        }
        string attrFillcolor = ValueConverter.ReadAttributeByName<string>(element, "fillcolor");
        if (!string.IsNullOrWhiteSpace(attrFillcolor))
            shape.Fill.SetSolid(ParseColor(attrFillcolor));

        // The child fill element is applied after fillcolor, so its color, type and opacity
        // override the attribute.
        XElement fill = XmlHelper.jhz(element, XName.Get("fill", WordNamespaces.I.NamespaceName));
        if (fill != null)
            this.ApplyFill(fill, shape.Fill);
    }
    /// <summary>
    /// Mirrors ApplyShapeFill for the outline. "stroked" starting with "f" clears it; otherwise
    /// strokecolor and strokeweight are applied, followed by any child stroke element.
    /// </summary>
    private void ApplyShapeOutline(Shape shape, XElement element)
    {
        string attrStroked = ValueConverter.ReadAttributeByName<string>(element, "stroked");
        if (!string.IsNullOrWhiteSpace(attrStroked) && attrStroked.StartsWith("f"))
        {
            shape.Outline.Fill.SetEmpty();
            return;
        }
        string attrStrokeColor = ValueConverter.ReadAttributeByName<string>(element, "strokecolor");
        if (!string.IsNullOrWhiteSpace(attrStrokeColor))
            shape.Outline.Fill.SetSolid(ParseColor(attrStrokeColor));


        string attrWeight = ValueConverter.ReadAttributeByName<string>(element, "strokeweight");

        if (!string.IsNullOrWhiteSpace(attrWeight))
            shape.Outline.Width = ValueConverter.ParseLength(attrWeight);

        XElement stroke = XmlHelper.jhz(element, XName.Get("stroke", WordNamespaces.I.NamespaceName));
        if (stroke != null)
        {
            ApplyLineStyle(stroke, shape.Outline);
        }
    }

    /// <summary>
    /// Builds character formatting from a CSS-like VML style string. Unrecognised declarations are
    /// ignored, and an empty style gives a default CharacterFormat.
    /// </summary>
    private CharacterFormat ParseCharacterFormat(string style)
    {
        if (string.IsNullOrWhiteSpace(style))
            return new CharacterFormat();
        // Entity-escaped double quotes become single quotes, so font names quoted that way keep
        // their quotes.
        style = style.Replace("&quot;", "'");

        CharacterFormat characterFormat = new CharacterFormat();
        string[] declarations = style.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in declarations)
        {
            // A declaration whose value itself contains ':' splits into more than two items and is
            // skipped. Keys and values are compared exactly, without trimming or case folding.
            string[] pair = str.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (pair.Length == 2)
            {
                string key = pair[0];
                string val = pair[1];
                switch (key)
                {
                    case "font-family":
                        characterFormat.FontName = val.Trim(new[] { ' ', '"' });
                        break;
                    case "font-size":
                        characterFormat.Size = ValueConverter.ParseLength(val);
                        break;

                    case "font-weight":
                        characterFormat.Bold = (val == "bold" || val == "bolder");
                        break;
                    case "font-style":
                        characterFormat.Italic = (val == "italic" || val == "oblique");
                        break;
                    case "font-variant":
                        characterFormat.SmallCaps = (val == "small-caps");
                        break;
                    case "text-decoration":
                        if (val.Contains("underline"))
                            characterFormat.UnderlineStyle = UnderlineType.Single;
                        if (val.Contains("line-through"))
                            characterFormat.Strikethrough = true;
                        break;
                    case "font":
                        // The shorthand is read positionally as style, variant, weight, size and
                        // family, for example "italic normal bold 12pt Arial". It needs at least
                        // five space-separated items, and only the fifth is taken as the family.
                        string[] fontParts = val.Split(' ');
                        if (fontParts.Length >= 5)
                        {
                            characterFormat.Italic = (fontParts[0] == "italic" || fontParts[0] == "oblique");
                            characterFormat.SmallCaps = (fontParts[1] == "small-caps");
                            characterFormat.Bold = (fontParts[2] == "bold" || fontParts[2] == "bolder");
                            characterFormat.Size = ValueConverter.ParseLength(fontParts[3]);
                            characterFormat.FontName = fontParts[4].Trim(new[] { ' ', '"' });
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        return characterFormat;
    }

    /// <summary>
    /// Builds one shape. It uses a Picture when an imagedata child yields an image and a plain
    /// Shape otherwise, then layers template and own settings. isPreset skips the template lookup
    /// and the geometry; origin is non-null only inside a group.
    /// </summary>
    private Shape ParseShape(XElement element, bool isPreset, Point? origin)
    {
        ImageData imageData = null;
        XElement imageElement = XmlHelper.jhz(element, XName.Get("imagedata", WordNamespaces.I.NamespaceName));
        if (imageElement != null)
        {
            imageData = LoadImageData(imageElement);
        }

        Shape shape;
        if (imageData != null) {
            shape = new Picture(document, imageData);
        } else { 
            shape = new Shape(document, new InlineLayout(new Size(0, 0)));
        }
        // Defaults match a black 0.75-wide outline with a white fill; later attributes override
        // them.
        shape.Outline.Fill.SetSolid(Color.Black);
        shape.Outline.Width = 0.75f;
        shape.Fill.SetSolid(Color.White);//default fillcolor.

        int[] cord = new int[0];
        if (!isPreset)
        {
            // The "type" reference finds a shapetype only if EnumerateShapes has already cached
            // it, so the template must come earlier in document order. An unknown reference is
            // silently ignored.
            string shapeType = ValueConverter.ReadAttributeByName<string>(element, "type");
            if (!string.IsNullOrEmpty(shapeType))
            {
                shapeType = shapeType.TrimStart('#');
                if (elementCache.TryGetValue(shapeType, out XElement typeElement)) {
                    ApplyShapeFill(shape, typeElement);
                    this.ApplyShapeOutline(shape, typeElement);

                    int?[] ownValues = ParseIntList(element);
                    int?[] typeValues = ParseIntList(typeElement);
                    // Adjust values are merged slot by slot, with the shape's own values winning.
                    // For example, own "5400" and template "1000,2000" give [5400, 2000].
                    cord = new int[Math.Max(ownValues.Length, typeValues.Length)];
                    for (int i = 0; i < cord.Length; i++)
                    {
                        int val = 0;
                        if (i < ownValues.Length && ownValues[i] != null)
                            val = (int)ownValues[i];
                        else if (i < typeValues.Length && typeValues[i] != null)
                            val = (int)typeValues[i];
                        cord[i] = val;
                    }
                    // The template's geometry is built with the merged values. The shape's own
                    // geometry call below builds again with the same values if the shape supplies
                    // its own path or points.
                    this.ApplyShapeGeometry(shape, typeElement, cord, origin == null);
                }
            }
        }
        
        // Style runs before fill and outline, and those run before geometry, because
        // ApplyShapeGeometry reads whether the fill and outline are empty.
        ApplyStyle((ShapeBase)shape, element, origin);
        this.ApplyShapeFill(shape, element);
        this.ApplyShapeOutline(shape, element);
        if (!isPreset)
        {
            this.ApplyShapeGeometry(shape, element, cord, origin == null);
        }
        foreach (XElement child in element.Elements())
        {
            switch (child.Name.LocalName)
            {
                // Text box contents do not rotate with the shape, unlike text from a textpath.
                case "textbox":
                    shape.Text.RotateWithShape = false;
                    ReadTextBodyProperties(shape.Text, child);
                    ReadTextMargins(shape.Text, child);
                    ReadTextBoxContent(child, shape.Text);
                    break;

                case "wrap":
                    // Wrapping is set only when the shape's layout is a FloatingLayout. Unlisted
                    // wrap types leave the current wrapping style.
                    if (shape.Layout is FloatingLayout)
                    {
                        FloatingLayout layout = (FloatingLayout)shape.Layout;
                        string attrWrap = ValueConverter.ReadAttributeByName<string>(child, "type");

                        if (string.IsNullOrEmpty(attrWrap))
                            break;
                        switch (attrWrap)
                        {
                            case "square":
                                layout.WrappingStyle = WrappingStyle.Square;
                                break;
                            case "tight":
                                layout.WrappingStyle = WrappingStyle.Tight;
                                break;
                            case "through":
                                layout.WrappingStyle = WrappingStyle.Through;
                                break;
                            case "topAndBottom":
                                layout.WrappingStyle = WrappingStyle.TopAndBottom;
                                break;
                        }
                    }
                    break;

                case "textpath":
                    // A textpath with a non-empty string becomes one run in one paragraph. Its
                    // line spacing is set exactly to the font size, and there is no space before
                    // or after.
                    string text = ValueConverter.ReadAttributeByName<string>(child, "string");
                    if (!string.IsNullOrEmpty(text))
                    {
                        CharacterFormat format = ParseCharacterFormat(ValueConverter.ReadAttributeByName<string>(child, "style"));

                        // Text on a path takes its color from a solid shape fill; other brush
                        // types leave the font color unset.
                        if (!shape.Fill.IsEmpty)
                        { // Use Brush.Color as FontColor.
                            if (shape.Fill is SolidColorBrush)
                                format.FontColor = (shape.Fill as SolidColorBrush).Color;
                        }
                        Paragraph paragraph = new Paragraph(document, new Inline[] { new Run(document, text, format) })
                        {
                            ParagraphFormat = new ParagraphFormat {
                                LineSpacingRule = LineSpacingRule.Exactly,
                                LineSpacing = format.Size,
                                SpaceBefore = 0.0,
                                SpaceAfter = 0.0
                            }
                        };
                        shape.Text.Blocks.Add(paragraph);

                        // The text is set to fit the shape, anchored at the top with zero margins,
                        // and it rotates with the shape.
                        shape.Text.AutoFit = ShapeAutoFit.FitTextToShape;
                        shape.Text.Anchoring = TextAnchoringType.Top;
                        shape.Text.Margins = new Padding(new double?(0.0));
                        shape.Text.RotateWithShape = true;
                    }
                    break;

            }
        }

        return shape;
    }


    /// <summary>
    /// Builds a group and its children. The group's coordsize becomes ChildSize, with 1000 by 1000
    /// as the default, and its coordorigin is passed down as the children's origin.
    /// </summary>
    private ShapeGroup ParseShapeGroup(XElement element, Point? origin)
    {
        ShapeGroup shapeGroup = new ShapeGroup(document, new InlineLayout(new Size(0, 0)));
        ApplyStyle((ShapeBase)shapeGroup, element, origin);
        shapeGroup.ChildSize = new Size(1000, 1000);
        string attrCoordsize = ValueConverter.ReadAttributeByName<string>(element, "coordsize");
        if (!string.IsNullOrWhiteSpace(attrCoordsize))
        {
            string[] parts = attrCoordsize.Split(',');
            if (parts.Length == 2)
            {
                int width;
                if (!int.TryParse(parts[0], out width))
                    width = 0;
                int height;
                if (!int.TryParse(parts[1], out height))
                    height = 0;
                shapeGroup.ChildSize = new Size(width, height);
            }
        }

        Point point = new Point(0, 0);
        string attrCoordorigin = ValueConverter.ReadAttributeByName<string>(element, "coordorigin");
        if (!string.IsNullOrWhiteSpace(attrCoordorigin))
        {
            string[] parts = attrCoordorigin.Split(',');
            if (parts.Length == 2)
            {
                int x;
                if (!int.TryParse(parts[0], out x))
                    x = 0;
                int y;
                if (!int.TryParse(parts[1], out y))
                    y = 0;
                point = new Point(x, y);
            }
        }

        // Passing a non-null origin marks every child as non-top-level, which enables "points"
        // geometry for them. Nested groups receive their own origin in turn.
        foreach (ShapeBase childShape in EnumerateShapes(element, new Point?(point)))
            shapeGroup.ChildShapes.Add(childShape);

        return shapeGroup;
    }


    /// <summary>
    /// Lazily yields the shapes and groups under an element. shapetype elements yield nothing and
    /// are only added to elementCache, so they affect the shapes that come after them in the
    /// iteration.
    /// </summary>
    private IEnumerable<ShapeBase> EnumerateShapes(XElement element, Point? origin)
    {
        XName name = XName.Get("shape", WordNamespaces.I.NamespaceName);
        string[] array = new string[3] { "shapetype", "shapegroup", "group" };
        foreach (XElement item in element.Elements())
        {
            string localName = item.Name.LocalName;
            if (localName == "shapetype")
            {
                string attrType = ValueConverter.ReadAttributeByName<string>(item, "id");
                // A leading '#' is removed so the key matches the stripped form ParseShape looks
                // up.
                if (!string.IsNullOrWhiteSpace(attrType) && attrType.StartsWith("#"))
                    attrType = attrType.Substring(1);
                elementCache.Add(attrType, item);
            }
            else if (localName == "shapegroup")
            {
                yield return ParseShapeGroup(item, origin);
            }
            else if (localName == "group")
            {
                yield return ParseShapeGroup(item, origin);
            }
            else if (
                item.Name == name ||
                Vml8CustomShapeType.iqm.ContainsKey(localName) ||
                array.Contains(localName)
                )
            {
                // Elements other than "shape", such as names found in Vml8CustomShapeType.iqm, are
                // parsed with isPreset set. They get no template lookup and no geometry from
                // ApplyShapeGeometry.
                yield return ParseShape(item, localName != "shape", origin);
            }
        }
        yield break;
    }

    /// <summary>
    /// Reports whether mainPart has a relationship with the given id.
    /// </summary>
    private bool HasContentRelationship(string id)
    {
        return mainPart.RelationshipExists(id);
    }

    /// <summary>
    /// Reports whether mainPart has a relationship with the given id.
    /// </summary>
    private bool HasRelationshipInPart(string id)
    {
        return mainPart.RelationshipExists(id);
    }



}
