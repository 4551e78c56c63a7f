/*
 * Reads the child elements of a chart XML node in document order and turns each recognised one
 * into a shape block, yielding them lazily. A listEntry element is not yielded; it is stored in
 * aalm under a key read from one of its attributes. Every other known kind is built by aamw, and
 * several get a dj kind tag through WithKind. Image and voiceover elements also read coordinate
 * text, parse it into asd points and hand them to ApplyPoints, which attaches geometry and sizes
 * the shape from the points' bounds. Element names not listed in the switch produce nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed partial class ChartXmlReader : cxa
{
    /// <summary>
    /// Because this is an iterator, no element is read and nothing is written to aalm until the
    /// caller enumerates the result.
    /// </summary>
    public IEnumerable<bim> ParseElements(XElement elements, Context context)
    {
        foreach (var element in elements.Elements())
        {
            var name = element.Name.LocalName;
            switch (name)
            {
                case "listEntry":
                {
                    var key = bmf.qou<string>(element, TextLookup.olx(-2073740073));
                    // An entry with a missing or empty key is dropped, and a repeated key
                    // overwrites the element stored earlier.
                    if (!string.IsNullOrEmpty(key))
                        aalm[key] = element;
                    break;
                }
                case "ellipse":
                    yield return WithKind(aamw(element, true, context), dj.Ellipse);
                    break;
                case "page":
                    yield return WithKind(aamw(element, true, context), dj.Page);
                    break;
                case "presentationObject":
                    yield return WithKind(aamw(element, true, context), dj.PresentationObject);
                    break;
                // quizPage gets the same dj.Page tag as page, so the two are not told apart after
                // this point.
                case "quizPage":
                    yield return WithKind(aamw(element, true, context), dj.Page);
                    break;
                case "group":
                    yield return WithKind(aamw(element, true, context), dj.Group);
                    break;
                case "image":
                {
                    var shape = aamw(element, false, context);
                    var points = bmf.qou<string>(element, TextLookup.olx(-2073648422));
                    if (!string.IsNullOrWhiteSpace(points))
                    {
                        // Commas and spaces both separate values and empty pieces are removed, so
                        // "0,0 10 5" gives the parts 0, 0, 10 and 5, which form the points (0,0)
                        // and (10,5).
                        var parts = points.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        // A single number gives no points and the shape is returned without
                        // geometry; with an odd count such as "1 2 3" the loop makes (1,2) and
                        // drops the trailing 3.
                        if (parts.Length > 1)
                        {
                            var list = new List<asd>();
                            for (var i = 0; i + 1 < parts.Length; i += 2)
                                list.Add(new asd(bmf.qop(parts[i]), bmf.qop(parts[i + 1])));
                            ApplyPoints(shape, list.ToArray());
                        }
                    }
                    yield return shape;
                    break;
                }
                case "voiceover":
                {
                    var line = aamw(element, false, context);
                    var start = ParsePoint(bmf.qou<string>(element, TextLookup.olx(-2073723151)));
                    var end = ParsePoint(bmf.qou<string>(element, TextLookup.olx(-2073723158)));
                    // Geometry is applied only when both attributes parse; if either is missing or
                    // empty the line is yielded as aamw built it.
                    if (start.HasValue && end.HasValue)
                        ApplyPoints(line, new[] { start.Value, end.Value });
                    yield return line;
                    break;
                }
                case "box":
                    yield return aamw(element, false, context);
                    break;
                case "grid":
                    yield return aamw(element, context);
                    break;
            }
        }
    }

    private static Block WithKind(Block block, dj kind)
    {
        block.xhw().oom(kind);
        return block;
    }

    /// <summary>
    /// Returns null for null or empty text. Empty pieces are kept here, so "3, 4" splits into "3",
    /// "" and "4", and y stays 0 because the second piece is blank; "7" gives (7,0).
    /// </summary>
    private static asd? ParsePoint(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        var parts = value.Split(new[] { ',', ' ' }, StringSplitOptions.None);
        var x = 0d;
        var y = 0d;
        if (parts.Length >= 1 && !string.IsNullOrWhiteSpace(parts[0]))
            x = bmf.qop(parts[0]);
        if (parts.Length >= 2 && !string.IsNullOrWhiteSpace(parts[1]))
            y = bmf.qop(parts[1]);
        return new asd(x, y);
    }

    /// <summary>
    /// Attaches a new cnd geometry to the shape, computes bounds from the points together with
    /// agdq().aese(), passes the points to a dgm built from the bounds, sets the size from the
    /// bounds, and only then gives the points to the geometry.
    /// </summary>
    private static void ApplyPoints(Block shape, asd[] points)
    {
        var geometry = new cnd(shape);
        shape.xhw((bcx)geometry);
        var bounds = bai.oem((IEnumerable<asd>)points, shape.agdq().aese());
        new dgm(bounds.qbj(), bounds.qbl()).zkf(points);
        shape.afek().lma(new cfn(bounds.qbn(), bounds.qbo()));
        geometry.waa(shape.afek().aeom(), points);
    }
}
