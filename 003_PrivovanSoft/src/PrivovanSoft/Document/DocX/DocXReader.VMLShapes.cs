/*
 * Converts VML drawing markup from the package part being read into the document model's shapes,
 * groups, pictures, brushes and pens. ParseVMLGraphics walks a drawing element's children lazily
 * and passes each recognized VML element to ParseVMLShape or ParseVMLShapeGroup, and groups
 * recurse through GetShape with their own child offset. ParseVMLShape first sets defaults, then
 * applies a shape template found in _vmlShapeTemplates, then the element's own style, fill, pen
 * and geometry, so each later step overrides the earlier ones. Geometry comes from evaluating the
 * VML formula list against adjust values and a coordinate size before VMLPathParser reads the
 * path. The image, color and theme-color helpers read the reader's current part, options and
 * mapping tables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Evaluates the v:formulas list of a shape or template in document order and returns one
        /// integer per evaluated formula. Each operand goes through GetVMLOperandValue, which
        /// receives the list of results computed so far together with the adjust values, coordinate
        /// size and stroke/fill flags. The position of a value in the returned array therefore
        /// depends on how many earlier formulas were added. The array is later passed to
        /// VMLPathParser.
        /// </summary>
        private int[] ParseVMLFormulas(XElement node, int[] adjValues, PrivovanSoft.Document.Drawing.Size coordSize, bool hasStroke, bool hasFill)
        {
            // Only the first v:formulas child is used. If there is none, an empty array is
            // returned.
            node = node.Elements(XName.Get("formulas", xmlns.v.NamespaceName)).FirstOrDefault();
            if (node == null)
            {
                return new int[0];
            }

            // Results are gathered in a list that grows as formulas are evaluated. The same list
            // is passed to every operand lookup, so later formulas are resolved with earlier
            // results already present.
            var result = new List<int>();
            foreach (var formula in node.Elements(XName.Get("f", xmlns.v.NamespaceName)))
            {
                var eqn = DocXProperty.GetAttr<string>(formula, "eqn");

                if (!string.IsNullOrEmpty(eqn))
                {
                    // An equation is a space-separated operator followed by operands. Repeated
                    // spaces are dropped, so "sum  a b c" still splits into four parts.
                    var parts = eqn.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // An equation made of only an operator, or a missing or empty eqn, adds
                    // nothing to the result list. Every other equation adds exactly one value,
                    // even if its operator is unknown.
                    if (parts.Length > 1)
                    {
                        // Unknown operators, and known operators given the wrong number of
                        // operands, leave this value at 0. The formula still takes its slot in the
                        // result list.
                        double value = 0;
                        try
                        {
                            // The switch key is the first four characters of the operator at most.
                            // "val" only matches a three-letter token, while a longer token such
                            // as "atan2" is cut to "atan" before matching.
                            switch (parts[0].Substring(0, Math.Min(4, parts[0].Length)))
                            {
                                case "val":
                                    value = GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill);
                                    break;
                                // Computes a + b - c, rounding halves away from zero. For example,
                                // operands resolving to 10, 20 and 5 give 25, and a sum of 2.5
                                // becomes 3.
                                case "sum":
                                    if (parts.Length == 4)
                                    {
                                        value = Math.Round(
                                            GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) + 
                                            GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill) - 
                                            GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill), MidpointRounding.AwayFromZero);
                                    }
                                    break;
                                case "prod":
                                    if (parts.Length == 4)
                                    {
                                        // Computes a * b / c. Math.Round with zero digits uses the
                                        // default to-even rule, so 3 * 5 / 2 = 7.5 gives 8, but 5
                                        // * 5 / 10 = 2.5 gives 2. A divisor of zero produces an
                                        // infinite or NaN double rather than an exception.
                                        value = Math.Round(
                                            (GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) * 
                                            GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill) / 
                                            GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill)), 0);
                                    }
                                    break;
                                case "mid":
                                    if (parts.Length == 3)
                                    {
                                        // Averages two operands and floors the result, so 3 and 4
                                        // give 3, and -3 and -4 give -4.
                                        value = Math.Floor((GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) + GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill)) / 2.0);
                                    }
                                    break;
                                case "abs":
                                    // Takes only the first operand. Extra operands are ignored,
                                    // and no count check is made beyond the outer requirement of
                                    // at least one operand.
                                    value = Math.Abs(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill));
                                    break;
                                case "min":
                                    if (parts.Length == 3)
                                    {
                                        // Min and max are not rounded, so a fractional operand is
                                        // truncated toward zero by the final int cast.
                                        value = Math.Min(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill), GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill));
                                    }
                                    break;
                                case "max":
                                    if (parts.Length == 3)
                                    {
                                        value = Math.Max(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill), GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill));
                                    }
                                    break;
                                case "if":
                                    if (parts.Length == 4)
                                    {
                                        // Chooses the second operand when the first is strictly
                                        // greater than zero and the third otherwise. A first
                                        // operand of exactly 0 therefore selects the third.
                                        value = GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) > 0 ? 
                                            GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill) : 
                                            GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill);
                                    }
                                    break;
                                case "mod":
                                    if (parts.Length == 4)
                                    {
                                        // Computes the floored length of a three-component vector.
                                        // For example, 3, 4 and 0 give 5.
                                        value = Math.Floor(
                                            Math.Sqrt(
                                                Math.Pow(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill), 2) + 
                                                Math.Pow(GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill), 2) + 
                                                Math.Pow(GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill), 2)));
                                    }
                                    break;
                                case "atan":  // This is atan2 actually.
                                    if (parts.Length == 3)
                                    {
                                        // The first operand is the x argument and the second is
                                        // the y argument of Atan2. The angle is returned in
                                        // degrees scaled by 65536, so atan 1 1 gives 45 * 65536 =
                                        // 2949120.
                                        value = Math.Atan2(GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill), GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill));
                                        value = Math.Floor(value * (180.0 / Math.PI) * (1 << 16));  // from radians to fixed
                                    }
                                    break;
                                case "sin":
                                    if (parts.Length == 3)
                                    {
                                        var angle2 = GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill);
                                        // The angle operand is in degrees scaled by 65536. For
                                        // example, 5898240 is 90 degrees, so sin 100 5898240 gives
                                        // 100.
                                        angle2 = angle2 / (1 << 16) * (Math.PI / 180.0); // from fixed to radians
                                        value = Math.Floor(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) * Math.Sin(angle2));
                                    }
                                    break;
                                case "cos":
                                    if (parts.Length == 3)
                                    {
                                        // Same fixed-point angle handling as sin. For example, cos
                                        // 100 0 gives 100 and cos 100 5898240 floors to 0.
                                        var angle3 = GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill);
                                        angle3 = angle3 / (1 << 16) * (Math.PI / 180.0); // from fixed to radians
                                        value = Math.Floor(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) * Math.Cos(angle3));
                                    }
                                    break;
                                case "cosa":
                                    if (parts.Length == 4)
                                    {
                                        // Operands are r, x, y, and the result is r times the
                                        // cosine of the direction of (x, y), floored. For example,
                                        // cosa 10 3 4 gives floor(10 * 0.6) = 6.
                                        var y = GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill);
                                        var x = GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill);
                                        var r = GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill);
                                        value = Math.Atan2(y, x);
                                        value = Math.Floor(r * Math.Cos(value));
                                    }
                                    break;
                                case "sina":
                                    if (parts.Length == 4)
                                    {
                                        // The sine counterpart of cosa with the same operand
                                        // order. For example, sina 10 3 4 gives floor(10 * 0.8) =
                                        // 8.
                                        value = Math.Atan2(GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill), GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill));
                                        value = Math.Floor(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) * Math.Sin(value));
                                    }
                                    break;
                                case "sqrt":
                                    // Takes one operand and floors its square root, so 10 gives 3.
                                    // A negative operand yields NaN, and the int cast then turns
                                    // it into an unspecified integer.
                                    value = Math.Floor(Math.Sqrt(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill)));
                                    break;
                                case "suma":
                                    if (parts.Length == 4)
                                    {
                                        // Computes a + b * 65536 - c * 65536 without rounding, so
                                        // the int cast truncates any fraction. A large product can
                                        // fall outside the int range before the cast.
                                        var fraction3 = 65536.0;
                                        value =
                                            GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) + 
                                            GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill) * fraction3 - 
                                            GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill) * fraction3;
                                    }
                                    break;
                                case "elli":
                                    if (parts.Length == 4)
                                    {
                                        // Operands are a, b, c, and the result is floor(c * sqrt(1
                                        // - (a / b)^2)). For example, elli 3 5 10 gives floor(10 *
                                        // 0.8) = 8. When |a| > |b|, the square root is NaN.
                                        var numerator = GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill);
                                        var denominator = GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill);
                                        value = Math.Floor(GetVMLOperandValue(parts[3], result, adjValues, coordSize, hasStroke, hasFill) * Math.Sqrt(1 - Math.Pow(numerator / denominator, 2)));
                                    }
                                    break;
                                case "tan":
                                    if (parts.Length == 3)
                                    {
                                        // Uses the same fixed-point angle as sin and cos. An angle
                                        // near 90 degrees makes the tangent very large before
                                        // flooring.
                                        var angle4 = GetVMLOperandValue(parts[2], result, adjValues, coordSize, hasStroke, hasFill);
                                        angle4 = angle4 / (1 << 16) * (Math.PI / 180.0); // from fixed to radians
                                        value = Math.Floor(GetVMLOperandValue(parts[1], result, adjValues, coordSize, hasStroke, hasFill) * Math.Tan(angle4));
                                    }
                                    break;
                            }
                        }
                        catch
                        {
                            // Any exception from an operator or operand lookup turns this formula
                            // into 0, so one bad formula does not stop the rest from being
                            // evaluated.
                            value = 0;
                        }
                        // The int cast truncates toward zero, which matters for the operators
                        // above that are not floored or rounded.
                        result.Add((int)value);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads the comma-separated adj attribute into nullable integers, keeping one slot per
        /// comma position. Empty or unparsable entries become null so callers can tell a missing
        /// value from 0. A missing or blank attribute gives an empty array.
        /// </summary>
        private int?[] ParseVMLAdjustValues(XElement node)
        {
            var adjAttr = DocXProperty.GetAttr<string>(node, "adj");
            if (string.IsNullOrWhiteSpace(adjAttr))
            {
                return new int?[0];
            }

            // Empty entries are kept on purpose. "100,,200" becomes [100, null, 200], and the
            // middle slot can then be filled from a template by ParseVMLShape.
            var adjParts = adjAttr.Split(new char[] { ',' });
            var result = new int?[adjParts.Length];
            for (int i = 0; i < adjParts.Length; i++)
            {
                string s = adjParts[i];
                int value;
                if (string.IsNullOrWhiteSpace(s) || !int.TryParse(s, out value))
                {
                    result[i] = null;
                }
                else
                {
                    result[i] = value;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a CustomGeometry for the shape from a VML element and returns true only when it
        /// assigned one. Otherwise the shape's current geometry is left untouched, which lets
        /// ParseVMLShape keep a template's geometry when the element itself has none. Formulas are
        /// evaluated with the current fill and outline state, so fill and pen must be parsed before
        /// this is called.
        /// </summary>
        private bool ParseVMLGeometry(Shape shape, XElement node, int[] adjValues, bool topLevel)
        {
            // With no adjust values from the caller, the element's own adj attribute is used, and
            // missing slots become 0. For example, ",5" gives [0, 5].
            if (adjValues == null || adjValues.Length == 0)
            {
                var adjParts = ParseVMLAdjustValues(node);
                adjValues = new int[adjParts.Length];
                for (int i = 0; i < adjParts.Length; i++)
                {
                    adjValues[i] = adjParts[i] ?? 0;
                }
            }

            // The coordinate space defaults to 1000 by 1000 when coordsize is absent or does not
            // have exactly two comma-separated parts. A part that fails to parse becomes 0 rather
            // than keeping the default.
            var coordSize = new PrivovanSoft.Document.Drawing.Size(1000.0, 1000.0);
            var coordSizeAtr = DocXProperty.GetAttr<string>(node, "coordsize");
            if (!string.IsNullOrWhiteSpace(coordSizeAtr))
            {
                var parts = coordSizeAtr.Split(new char[] { ',' });
                if (parts.Length == 2)
                {
                    int height;
                    if (!int.TryParse(parts[0], out height))
                    {
                        height = 0;
                    }

                    int width;
                    if (!int.TryParse(parts[1], out width))
                    {
                        width = 0;
                    }

                    coordSize = new PrivovanSoft.Document.Drawing.Size(height, width);
                }
            }

            // The last two arguments tell formula evaluation whether the shape currently has a
            // visible outline and a fill.
            var formula = ParseVMLFormulas(
                node, 
                adjValues, 
                coordSize, 
                !shape.Outline.Fill.IsEmpty, 
                !shape.Fill.IsEmpty);

            // Geometry sources are tried in a fixed order: the path attribute, then the v
            // attribute of a v:path child, then points. The first one present wins and returns
            // immediately.
            var path = DocXProperty.GetAttr<string>(node, "path");
            if (!string.IsNullOrWhiteSpace(path))
            {
                var geometry = new CustomGeometry(shape);
                shape.Geometry = geometry;
                var parser = new VMLPathParser(path, geometry, formula, coordSize);
                parser.Parse();
                return true;
            }

            // Only the first v:path child is consulted, and it is used only when its v attribute
            // is not blank.
            var vmlPathNode = node.Elements(XName.Get("path", xmlns.v.NamespaceName)).FirstOrDefault();
            if (vmlPathNode != null)
            {
                var d = DocXProperty.GetAttr<string>(vmlPathNode, "v");
                if (!string.IsNullOrWhiteSpace(d))
                {
                    var geometry = new CustomGeometry(shape);
                    shape.Geometry = geometry;
                    var parser = new VMLPathParser(d, geometry, formula, coordSize);
                    parser.Parse();
                    return true;
                }
            }

            // The points attribute is only read when topLevel is false. Callers pass false when
            // they have a shape offset, that is, when the shape sits inside a group.
            if (!topLevel)
            {
                var pointsAttr = DocXProperty.GetAttr<string>(node, "points");
                if (!string.IsNullOrWhiteSpace(pointsAttr))
                {
                    // Coordinates may be separated by spaces, commas or both, so "0,0 10pt,20pt"
                    // yields four numbers.
                    var parts = pointsAttr.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 1)
                    {
                        var points = new System.Collections.Generic.List<PrivovanSoft.Document.Drawing.Point>();
                        // Numbers are taken in x, y pairs, and a trailing unpaired number is
                        // ignored. Each value is converted by ST_UniversalMeasure_R, so unit
                        // suffixes are handled there.
                        for (int i = 0; i + 1 < parts.Length; i += 2)
                        {
                            var x = DocXProperty.ST_UniversalMeasure_R(parts[i]);
                            var y = DocXProperty.ST_UniversalMeasure_R(parts[i + 1]);
                            points.Add(new PrivovanSoft.Document.Drawing.Point(x, y));
                        }

                        var geometry = new CustomGeometry(shape);
                        shape.Geometry = geometry;
                        geometry.AddPath(coordSize, points.ToArray());

                        return true;
                    }
                }
            }

            // Reaching here means no geometry source was found. The caller's shape keeps whatever
            // geometry it already had.
            return false;
        }
        
        /// <summary>
        /// Turns a VML color string into a Color. Hex forms with "#" are decoded here as opaque
        /// colors, and everything else is looked up by name in ColorMap.
        /// </summary>
        private Color ParseVMLColor(string s)
        {
            // Only spaces are trimmed. Other leading whitespace would make the later StartsWith
            // check fail.
            s = s.Trim(new char[] { ' ' });

            // Cut off text following the actual named color constant when possible to simplify parsing.
            var indexOfSpace = s.IndexOf(' ');
            if (indexOfSpace > 0)
            {
                s = s.Substring(0, indexOfSpace);
            }

            // See http://www.w3schools.com/w3css/w3css_colors.asp for the list of colors.
            // See also http://www.w3schools.com/colors/colors_names.asp for the complete list.
            if (s.StartsWith("#"))
            {
                // Every leading "#" is removed, so "##fff" is read the same as "#fff".
                s = s.TrimStart(new char[] { '#' });

                if (s.Length == 3)  // short form
                {
                    int r, g, b;
                    if (int.TryParse(s[0].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r))
                    {
                        if (int.TryParse(s[1].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g))
                        {
                            if (int.TryParse(s[2].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                            {
                                // Each short-form digit is multiplied by 17 to widen it to a full
                                // byte, since 0xF * 17 = 0xFF. Adding -16777216 (0xFF000000 as a
                                // signed int) sets full alpha. For example, "#13c" becomes
                                // 0xFF1133CC.
                                return new Color((-16777216 + ((r * 17) << 16) + ((g * 17) << 8) + (b * 17)));
                            }
                        }
                    }

                    // A three-character value with any non-hex digit gives Color.Empty instead of
                    // falling through to the named lookup.
                    return Color.Empty;
                }

                int color;
                // Any other length is parsed as one hex number and made opaque the same way, so
                // "#1133cc" becomes 0xFF1133CC. If it does not parse, the text without "#" goes to
                // the named-color lookup.
                if (int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out color))
                {
                    return new Color(-16777216 + color);
                }
            }

            return ColorMap.GetColor(s);
        }

        /// <summary>
        /// Loads the picture referenced by the element's r:id relationship on the current part and
        /// returns it, or null when no usable image results. Internal targets are read from the
        /// package, and external targets are read only when they are absolute file URIs. Crop
        /// attributes are then applied to raster formats.
        /// </summary>
        private ImageData ParseVMLImageData(XElement node)
        {
            ImageData image = null;

            var relationship = DocXProperty.GetAttr<string>(node, xmlns.r, "id");
            // A missing id, or an id with no relationship on _currentPart, skips loading entirely,
            // and the method ends up returning null.
            if (!string.IsNullOrEmpty(relationship) && _currentPart.RelationshipExists(relationship))
            {
                var rel = _currentPart.GetRelationship(relationship);
                if (rel.TargetMode == TargetMode.Internal)
                {
                    // The picture format is chosen from the target URI's extension, and the part
                    // stream is disposed as soon as loading finishes.
                    using (var stream = this.GetPackagePart(rel.TargetUri).GetStream())
                    {
                        image = ImageData.Load(stream, PrivovanSoft.Document.Drawing.ImageData.Ext2PictureFormat(rel.TargetUri.OriginalString));
                    }
                }
                else
                {
                    // External targets that are not absolute file URIs, such as web addresses, are
                    // not loaded. Load errors from local files are swallowed, so image stays null.
                    if (rel.TargetUri.IsAbsoluteUri && rel.TargetUri.IsFile)
                    {
                        try
                        {
                            image = ImageData.Load(rel.TargetUri.LocalPath, !_options.EmbedExternalImages);
                        }
                        catch
                        {
                        }
                    }
                }

                // With PreserveUnsupportedFeatures set, the relationship id is recorded whether or
                // not the image loaded.
                if (_options.PreserveUnsupportedFeatures)
                {
                    _removedRelationships.Add(relationship);
                }
            }

            // An image whose format could not be identified is treated as absent.
            if (image == null || image.Format == PrivovanSoft.Document.Drawing.PictureFormat.Unknown)
            {
                return null;
            }

            double? left = (double)DocXProperty.GetAttr<ST_Percentage?>(node, "cropleft").GetValueOrDefault();
            double? top = (double)DocXProperty.GetAttr<ST_Percentage?>(node, "croptop").GetValueOrDefault();
            double? right = (double)DocXProperty.GetAttr<ST_Percentage?>(node, "cropright").GetValueOrDefault();
            double? bottom = (double)DocXProperty.GetAttr<ST_Percentage?>(node, "cropbottom").GetValueOrDefault();
            if (left.HasValue || top.HasValue || right.HasValue || bottom.HasValue)
            {
                // Cropping is skipped for WMF and EMF images. Crop failures are ignored, and the
                // uncropped image is returned.
                if (image.Format != PrivovanSoft.Document.Drawing.PictureFormat.Wmf && image.Format != PrivovanSoft.Document.Drawing.PictureFormat.Emf)
                {
                    try
                    {
                        image.Crop(new Padding(left, top, right, bottom));
                    }
                    catch
                    {
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Applies a VML fill or stroke element to an existing brush. Frame and pattern types take
        /// a picture, and every other type takes a solid color. If nothing usable is found, the
        /// brush keeps its previous setting.
        /// </summary>
        private void ParseVMLBrush(XElement node, Brush brush)
        {
            var type = DocXProperty.GetAttr<string>(node, "type");
            // The type comparison is case-sensitive. When the image cannot be loaded, the brush is
            // not changed and the color attribute is not consulted.
            if (type == "frame" || type == "pattern")
            {
                var image = ParseVMLImageData(node);
                if (image != null)
                {
                    brush.SetPicture(image);
                }
            }
            else
            {
                // A blank color, or one that ParseVMLColor cannot resolve to a non-empty Color,
                // leaves the brush as it was.
                var colorAtr = DocXProperty.GetAttr<string>(node, "color");
                if (!string.IsNullOrWhiteSpace(colorAtr))
                {
                    var color = ParseVMLColor(colorAtr);
                    if (!color.IsEmpty)
                    {
                        brush.SetSolid(color);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a VML arrowhead name to a LineEndType without regard to case. Unknown names,
        /// including "none", give LineEndType.None.
        /// </summary>
        private LineEndType ParseLineEndType(string lineEnd)
        {
            switch (lineEnd.ToLower())
            {
                case "block":
                    return LineEndType.TriangleArrow;
                case "open":
                    return LineEndType.Arrow;
                case "classic":
                    return LineEndType.StealthArrow;
                case "diamond":
                    return LineEndType.Diamond;
                case "oval":
                    return LineEndType.Oval;
            }

            return LineEndType.None;
        }

        /// <summary>
        /// Maps VML arrowhead width words to sizes: "narrow" to Small and "wide" to Large. Anything
        /// else, including "medium", gives Medium.
        /// </summary>
        private LineEndLength ParseLineWidth(string lineWidth)
        {
            switch (lineWidth.ToLower())
            {
                case "narrow":
                    return LineEndLength.Small;
                case "wide":
                    return LineEndLength.Large;
            }

            return LineEndLength.Medium;
        }

        /// <summary>
        /// Maps VML arrowhead length words to sizes: "short" to Small and "long" to Large. Anything
        /// else gives Medium.
        /// </summary>
        private LineEndLength ParseLineLength(string lineLength)
        {
            switch (lineLength.ToLower())
            {
                case "short":
                    return LineEndLength.Small;
                case "long":
                    return LineEndLength.Large;
            }

            return LineEndLength.Medium;
        }

        /// <summary>
        /// Applies a v:stroke element to a pen on top of whatever ParseVMLShapePen already set.
        /// Each attribute overrides the pen only when it is present and non-blank.
        /// </summary>
        private void ParseVMLStroke(XElement stroke, Pen pen)
        {
            // The stroke's color, or its frame or pattern picture, is applied to the pen's brush
            // through the same logic used for fills.
            ParseVMLBrush(stroke, pen.Fill);

            var strokeWeight = DocXProperty.GetAttr<string>(stroke, "weight");
            if (!string.IsNullOrWhiteSpace(strokeWeight))
            {
                pen.Width = DocXProperty.ST_UniversalMeasure_R(strokeWeight);
            }

            var st_StrokeLinecap = DocXProperty.GetAttr<string>(stroke, "endcap");
            if (!string.IsNullOrWhiteSpace(st_StrokeLinecap))
            {
                // Unrecognized endcap values fall to the default branch, so the cap becomes Flat
                // rather than staying unchanged.
                switch (st_StrokeLinecap.ToLower())
                {
                    case "round":
                        pen.CapStyle = LineCapStyle.Round;
                        break;
                    case "square":
                        pen.CapStyle = LineCapStyle.Square;
                        break;
                    case "flat":
                    default:
                        pen.CapStyle = LineCapStyle.Flat;
                        break;
                }
            }

            var dashStyle = DocXProperty.GetAttr<string>(stroke, "dashstyle");
            if (!string.IsNullOrWhiteSpace(dashStyle))
            {
                // Several VML dash names collapse into the four dashed styles. Any other value,
                // including "solid", sets a solid line.
                switch (dashStyle.ToLower())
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
                    case "shortdashdot":
                    case "dashdot":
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

            // The head-end properties come from the start* attributes and the tail-end properties
            // from the end* attributes. Each is parsed separately, so a length can be set without
            // an arrow type.
            var startArrow = DocXProperty.GetAttr<string>(stroke, "startarrow");
            if (!string.IsNullOrWhiteSpace(startArrow))
            {
                pen.HeadEnd = ParseLineEndType(startArrow);
            }

            var startLength = DocXProperty.GetAttr<string>(stroke, "startarrowlength");
            if (!string.IsNullOrWhiteSpace(startLength))
            {
                pen.HeadEndLength = ParseLineLength(startLength);
            }

            var startWidth = DocXProperty.GetAttr<string>(stroke, "startarrowwidth");
            if (!string.IsNullOrWhiteSpace(startWidth))
            {
                pen.HeadEndWidth = ParseLineWidth(startWidth);
            }

            var endArrow = DocXProperty.GetAttr<string>(stroke, "endarrow");
            if (!string.IsNullOrWhiteSpace(endArrow))
            {
                pen.TailEnd = ParseLineEndType(endArrow);
            }

            var endLength = DocXProperty.GetAttr<string>(stroke, "endarrowlength");
            if (!string.IsNullOrWhiteSpace(endLength))
            {
                pen.TailEndLength = ParseLineLength(endLength);
            }

            var endWidth = DocXProperty.GetAttr<string>(stroke, "endarrowwidth");
            if (!string.IsNullOrWhiteSpace(endWidth))
            {
                pen.TailEndWidth = ParseLineWidth(endWidth);
            }
        }

        /// <summary>
        /// Applies fill settings from a VML shape or template element to the shape's fill. The
        /// fillcolor attribute is applied first, and a v:fill child then overrides it.
        /// </summary>
        private void ParseVMLShapeFill(PrivovanSoft.Document.Drawing.Shape shape, XElement node)
        {
            // filled="f"
            var filledAttr = DocXProperty.GetAttr<string>(node, "filled");
            // Any value starting with lowercase "f", such as "f" or "false", empties the fill and
            // returns at once, so fillcolor and v:fill are ignored.
            if (!string.IsNullOrWhiteSpace(filledAttr) && filledAttr.StartsWith("f"))
            {
                shape.Fill.SetEmpty();
                return;
            }

            // fillcolor="#13c"
            var colorAttr = DocXProperty.GetAttr<string>(node, "fillcolor");
            // The parsed color is set even when it resolves to Color.Empty.
            if (!string.IsNullOrWhiteSpace(colorAttr))
            {
                shape.Fill.SetSolid(ParseVMLColor(colorAttr));
            }

            // <v:fill ... />
            var fill = node.Elements(XName.Get("fill", xmlns.v.NamespaceName)).FirstOrDefault();
            if (fill != null)
            {
                ParseVMLBrush(fill, shape.Fill);
            }
        }

        /// <summary>
        /// Applies outline settings from a VML shape or template element to the shape's pen. The
        /// strokecolor and strokeweight attributes are applied first, and a v:stroke child then
        /// refines them.
        /// </summary>
        private void ParseVMLShapePen(PrivovanSoft.Document.Drawing.Shape shape, XElement node)
        {
            // stroked="f"
            var strokedAttr = DocXProperty.GetAttr<string>(node, "stroked");
            // As with filled, a value starting with lowercase "f" empties the outline brush and
            // skips all other stroke attributes. The width is left as it was.
            if (!string.IsNullOrWhiteSpace(strokedAttr) && strokedAttr.StartsWith("f"))
            {
                shape.Outline.Fill.SetEmpty();
                return;
            }

            var strokeColorAttr = DocXProperty.GetAttr<string>(node, "strokecolor");
            if (!string.IsNullOrWhiteSpace(strokeColorAttr))
            {
                shape.Outline.Fill.SetSolid(ParseVMLColor(strokeColorAttr));
            }

            var strokeWeight = DocXProperty.GetAttr<string>(node, "strokeweight");
            if (!string.IsNullOrWhiteSpace(strokeWeight))
            {
                // The width is converted by ST_UniversalMeasure_R, so values with unit suffixes
                // are handled there.
                shape.Outline.Width = DocXProperty.ST_UniversalMeasure_R(strokeWeight);
            }

            var stroke = node.Elements(XName.Get("stroke", xmlns.v.NamespaceName)).FirstOrDefault();
            if (stroke != null)
            {
                ParseVMLStroke(stroke, shape.Outline);
            }
        }

        /// <summary>
        /// Creates one shape from a VML element. It sets defaults, applies any referenced template,
        /// then the element's own style, fill, pen and geometry, and finally its textbox and wrap
        /// children. presetGeometry skips all geometry and template parsing for elements whose
        /// caller sets a preset figure afterwards. shapeOffs is passed to style parsing, and its
        /// presence marks the shape as inside a group.
        /// </summary>
        private PrivovanSoft.Document.Drawing.Shape ParseVMLShape(XElement node, bool presetGeometry, PrivovanSoft.Document.Drawing.Point? shapeOffs)
        {
            var isPicture = false;
            ImageData image = null;
            // A loadable v:imagedata child makes the result a Picture. Otherwise a plain Shape
            // with an inline zero-size layout is created, and a failed image load leaves no trace
            // on the result.
            var imageData = node.Elements(XName.Get("imagedata", xmlns.v.NamespaceName)).FirstOrDefault();
            if (imageData != null)
            {
                image = ParseVMLImageData(imageData);
                isPicture = image != null;
            }

            PrivovanSoft.Document.Drawing.Shape shape;
            if (isPicture)
            {
                shape = new Picture(_document, image);
            }
            else
            {
                shape = new PrivovanSoft.Document.Drawing.Shape(
                    _document,
                    new InlineLayout(new PrivovanSoft.Document.Drawing.Size(0.0, 0.0)));
            }
            // These defaults are a black outline 0.75 wide and a white fill. They are set before
            // template and element attributes so that either can override them.
            shape.Outline.Fill.SetSolid(Color.Black);
            shape.Outline.Width = 0.75;
            shape.Fill.SetSolid(Color.White);
            // Stays empty when there is no usable template. ParseVMLGeometry then falls back to
            // reading the element's own adj attribute.
            var adjustValues = new int[0];

            if (!presetGeometry)
            {
                var typeRef = DocXProperty.GetAttr<string>(node, "type");
                if (!string.IsNullOrEmpty(typeRef))
                {
                    typeRef = typeRef.TrimStart(new char[] { '#' });
                    // Template ids are looked up with any leading "#" removed. An unknown id is
                    // ignored, and the shape is built from the element alone.
                    if (_vmlShapeTemplates.TryGetValue(typeRef, out XElement template))
                    {
                        ParseVMLShapeFill(shape, template);
                        ParseVMLShapePen(shape, template);

                        // Adjust values are merged slot by slot: the shape's own value first, then
                        // the template's, then 0. For example, shape adj ",500" with template
                        // "100,200,300" gives [100, 500, 300].
                        var shapeAdjustValues = ParseVMLAdjustValues(node);
                        var templateAdjustValues = ParseVMLAdjustValues(template);
                        adjustValues = new int[Math.Max(shapeAdjustValues.Length, templateAdjustValues.Length)];
                        for (int i = 0; i < adjustValues.Length; i++)
                        {
                            var value = 0;
                            if (i < shapeAdjustValues.Length && shapeAdjustValues[i] != null)
                            {
                                value = shapeAdjustValues[i].Value;
                            }
                            else if (i < templateAdjustValues.Length && templateAdjustValues[i] != null)
                            {
                                value = templateAdjustValues[i].Value;
                            }
                            adjustValues[i] = value;
                        }

                        // The template's geometry is built first. The element's geometry call
                        // below replaces it only if the element has its own path or points.
                        ParseVMLGeometry(shape, template, adjustValues, !shapeOffs.HasValue);
                    }
                }
            }

            // Order matters here. Fill and pen must come before geometry because formula
            // evaluation reads whether the outline and fill are empty.
            ParseVMLShapeStyle(shape, node, shapeOffs);
            ParseVMLShapeFill(shape, node);
            ParseVMLShapePen(shape, node);
            if (!presetGeometry)
            {
                ParseVMLGeometry(shape, node, adjustValues, !shapeOffs.HasValue);
            }

            // Child elements are matched by local name only, regardless of namespace.
            foreach (XElement element in node.Elements())
            {
                XName name = element.Name;
                switch (name.LocalName)
                {
                    case "textbox":
                        {
                            // The text box is configured in a fixed sequence: rotation is
                            // disabled, then style, then margins, then content.
                            shape.Text.RotateWithShape = false;
                            ParseVMLTextBoxStyle(shape.Text, element);
                            ParseVMLTextBoxMargins(shape.Text, element);
                            ParseShapeTextContent(element, shape.Text);
                            break;
                        }
                    case "wrap":
                        {
                            // Wrap settings apply only when style parsing has given the shape a
                            // FloatingLayout. Only "square" and "tight" change the wrapping style,
                            // and other values leave it as it was.
                            if (shape.Layout is FloatingLayout)
                            {
                                var layout = (FloatingLayout)shape.Layout;
                                switch (DocXProperty.GetAttr<string>(element, "type"))
                                {
                                    case "square":
                                        layout.WrappingStyle = PrivovanSoft.Document.Drawing.WrappingStyle.Square;
                                        break;
                                    // Around (Tight)
                                    case "tight":
                                        layout.WrappingStyle = PrivovanSoft.Document.Drawing.WrappingStyle.Tight;
                                        break;
                                }
                            }
                            break;
                        }
                }
            }

            return shape;
        }

        /// <summary>
        /// Creates a group from a VML group element. It applies its style, reads its child
        /// coordinate space, and adds the children produced by GetShape in document order.
        /// </summary>
        private ShapeGroup ParseVMLShapeGroup(XElement node, PrivovanSoft.Document.Drawing.Point? shapeOffs)
        {
            var group = new ShapeGroup(_document, new InlineLayout(new PrivovanSoft.Document.Drawing.Size(0.0, 0.0)));
            ParseVMLShapeStyle(group, node, shapeOffs);

            // The child coordinate space defaults to 1000 by 1000. An unparsable part of coordsize
            // becomes 0, and a value without exactly two parts keeps the default.
            group.ChildSize = new PrivovanSoft.Document.Drawing.Size(1000.0, 1000.0);
            var coordSizeAtr = DocXProperty.GetAttr<string>(node, "coordsize");
            if (!string.IsNullOrWhiteSpace(coordSizeAtr))
            {
                var parts = coordSizeAtr.Split(new char[] { ',' });
                if (parts.Length == 2)
                {
                    int height;
                    if (!int.TryParse(parts[0], out height))
                    {
                        height = 0;
                    }

                    int width;
                    if (!int.TryParse(parts[1], out width))
                    {
                        width = 0;
                    }

                    group.ChildSize = new PrivovanSoft.Document.Drawing.Size(height, width);
                }
            }

            // coordorigin gives the offset passed down to children, defaulting to (0, 0). Its
            // first number becomes the point's first coordinate, and an unparsable part becomes 0.
            var childOffset = new PrivovanSoft.Document.Drawing.Point(0.0, 0.0);
            var coordOriginAtr = DocXProperty.GetAttr<string>(node, "coordorigin");
            if (!string.IsNullOrWhiteSpace(coordOriginAtr))
            {
                var parts = coordOriginAtr.Split(new char[] { ',' });
                if (parts.Length == 2)
                {
                    int y;
                    if (!int.TryParse(parts[0], out y))
                    {
                        y = 0;
                    }

                    int x;
                    if (!int.TryParse(parts[1], out x))
                    {
                        x = 0;
                    }

                    childOffset = new PrivovanSoft.Document.Drawing.Point(y, x);
                }
            }

            // Children are always given a non-null offset, which ParseVMLShape treats as being
            // inside a group.
            foreach (var child in GetShape(node, childOffset))
            {
                group.ChildShapes.Add(child);
            }

            return group;
        }

        /// <summary>
        /// Lazily yields one shape or group for each recognized VML child of the node. Parsing
        /// happens during enumeration, so nothing is read until the caller iterates. Unrecognized
        /// elements produce nothing.
        /// </summary>
        private IEnumerable<ShapeBase> ParseVMLGraphics(XElement node, PrivovanSoft.Document.Drawing.Point? childOffs)
        {
            foreach (var element in node.Elements())
            {
                // Skip commented nodes.
                if (element.NodeType == System.Xml.XmlNodeType.Comment)
                {
                    continue;
                }

                // See http://msdn.microsoft.com/en-us/library/ee944052(v=office.12).aspx
                switch (element.Name.LocalName)
                {
                    case "line":
                        {
                            // Lines, arcs, polylines and curves parse their geometry and template
                            // first, then get their figure overwritten by the call below.
                            var shape = ParseVMLShape(element, false, childOffs);
                            shape.Geometry.SetPreset(Figure.Line);
                            yield return shape;
                            continue;
                        }
                    case "oval":
                        {
                            // Ovals, rectangles and rounded rectangles skip template and geometry
                            // parsing entirely, and rely only on the preset figure set here.
                            var shape = ParseVMLShape(element, true, childOffs);
                            shape.Geometry.SetPreset(Figure.Ellipse);
                            yield return shape;
                            continue;
                        }
                    case "rect":
                        {
                            var shape = ParseVMLShape(element, true, childOffs);
                            shape.Geometry.SetPreset(Figure.Rectangle);
                            yield return shape;
                            continue;
                        }
                    case "arc":
                        {
                            var shape = ParseVMLShape(element, false, childOffs);
                            shape.Geometry.SetPreset(Figure.Arc);
                            yield return shape;
                            continue;
                        }
                    case "polyline":
                        {
                            var shape = ParseVMLShape(element, false, childOffs);
                            // A polyline keeps the custom geometry built from its points, which
                            // are only read when the shape has an offset.
                            shape.Geometry.SetCustom();
                            yield return shape;
                            continue;
                        }
                    case "curve":
                        {
                            var shape = ParseVMLShape(element, false, childOffs);
                            // A curve element is given the rectangle preset after parsing.
                            shape.Geometry.SetPreset(Figure.Rectangle);
                            yield return shape;
                            continue;
                        }
                    case "roundrect":
                        {
                            var shape = ParseVMLShape(element, true, childOffs);
                            shape.Geometry.SetPreset(Figure.RoundRectangle);
                            yield return shape;
                            continue;
                        }
                    case "shape":
                        {
                            // A generic shape keeps whatever geometry its template or its own path
                            // produced.
                            yield return ParseVMLShape(element, false, childOffs);
                            continue;
                        }
                    case "group":
                        {
                            // Groups recurse through ParseVMLShapeGroup and GetShape.
                            yield return ParseVMLShapeGroup(element, childOffs);
                            continue;
                        }
                }
            }
        }

        /// <summary>
        /// Resolves a w:themeColor attribute through _themeColorMappings and adjusts its luminosity
        /// with themeShade or themeTint. Returns null when the attribute is missing or has no
        /// mapping, so callers can fall back to other color attributes.
        /// </summary>
        private Color? GetThemeColor(XElement node)
        {
            var tColor = DocXProperty.GetAttr<ST_ThemeColor?>(node, xmlns.w, "themeColor");
            if (tColor != null && _themeColorMappings.TryGetValue(tColor.Value, out var color))
            {
                // shade cannot exist with tint
                var shade = DocXProperty.GetAttr<string>(node, xmlns.w, "themeShade");
                if (!string.IsNullOrEmpty(shade))
                {
                    // The shade value from ST_HexNumber_R is divided by 255 and scales luminosity
                    // down. For example, 128 gives a factor of about 0.502, turning a luminosity
                    // of 0.6 into about 0.301.
                    double shadeValue = DocXProperty.ST_HexNumber_R(shade) / 255.0;
                    ColorConverter.ColorToHSL(color, out var hue, out var saturation, out var luminosity);
                    luminosity = luminosity * shadeValue;
                    color = ColorConverter.HSLToRGB(hue, saturation, luminosity);
                }

                var tint = DocXProperty.GetAttr<string>(node, xmlns.w, "themeTint");
                // The tint is checked after the shade, so if both are present it is applied to the
                // already shaded color.
                if (!string.IsNullOrEmpty(tint))
                {
                    double tintValue = DocXProperty.ST_HexNumber_R(tint) / 255.0;
                    ColorConverter.ColorToHSL(color, out var hue, out var saturation, out var luminosity);
                    // The tint moves luminosity toward 1. For example, a factor of 0.6 (153 / 255)
                    // turns a luminosity of 0.5 into 0.5 * 0.6 + 0.4 = 0.7, and a factor of 1
                    // leaves it unchanged.
                    luminosity = (luminosity * tintValue) + (1.0 - tintValue);
                    color = ColorConverter.HSLToRGB(hue, saturation, luminosity);
                }

                return color;
            }

            return null;
        }
    }

}
