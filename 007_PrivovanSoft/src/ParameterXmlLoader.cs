/*
 * Reads a geometry description from XML into an ElementGroup: guide formulas from avLst, path
 * lists from ahLst, and a rectangle from rect that becomes the group's bounds. Guides are stored
 * unevaluated and resolved lazily by Resolve and Evaluate. These recurse through earlier guide
 * definitions, group variables and built-in names derived from the current width and height. For
 * each path, ReadPaths sets that size, clears the token cache, gets a sink from the group and
 * feeds it the commands read by ReadPath and ReadPoints. Load reads the guides before the paths
 * and rect so their tokens can refer to guides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class ParameterXmlLoader
{
    private readonly ElementGroup group;
    /// <summary>
    /// Maps each guide name to its definitions in document order, each stored as a pair of accepted
    /// position and formula text. A name defined twice keeps both entries.
    /// </summary>
    private readonly Dictionary<string, List<object[]>> guides;
    /// <summary>
    /// Memoizes resolved arguments by token text for one path size in a Load call; a token's first value is reused
    /// even if a later guide redefines the name.
    /// </summary>
    private readonly Dictionary<string, double> cache;
    /// <summary>
    /// Shape size in EMU used by the built-in names. ReadPaths sets it for each path and Load does
    /// not reset it, so rect uses the last path's size, or the previous Load's size, or 0.
    /// </summary>
    private double width;
    private double height;
    public ParameterXmlLoader(ElementGroup group)
    {
        this.group = group;
        guides = new Dictionary<string, List<object[]>>();
        cache = new Dictionary<string, double>();
    }
    private void ReadGuides(XElement element)
    {
        // Only guides with both name and fmla are counted, so skipped entries take no position.
        var position = 0;
        foreach (var attr in element.Elements().Where(e => e.Name.LocalName == "gd"))
        {
            var name = XmlAttributeConverter.ReadAttributeByName<string>(attr, "name");
            var formula = XmlAttributeConverter.ReadAttributeByName<string>(attr, "fmla");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(formula))
            {
                continue;
            }
            if (!guides.ContainsKey(name))
            {
                var entries = new List<object[]>();
                entries.Add(new object[] { position, formula });
                guides.Add(name, entries);
            }
            else
            {
                guides[name].Add(new object[] { position, formula });
            }
            position++;
        }
    }
    private double Evaluate(int index, string formula)
    {
        IList<string> tokens = formula.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (tokens.Count == 0)
        {
            return 0;
        }
        var args = new double[3];
        //读取操作符后面的三个参数，不足时自动读取0、过多时自动忽略
        for (var j = 0; j < Math.Min(3, tokens.Count - 1); j++)
        {
            var argument = tokens[j + 1];
            if (!cache.TryGetValue(argument, out var x))
            {
                x = Resolve(index, argument);
                cache[argument] = x;
            }
            args[j] = x;
        }
        var first = args[0];
        var second = args[1];
        var third = args[2];

        var op = tokens[0];
        switch (op)
        {
            case "val":
                return first;
            case "*/":
                return first * second / third;
            case "+-":
                return first + second - third;
            case "+/":
                return (first + second) / third;
            case "?:":
                // Picks second only when first is positive, so a first of zero selects third.
                return first > 0 ? second : third;
            case "abs":
                return Math.Abs(first);
            case "at2":
                // Returns the angle in the same 60000ths of a degree: "at2 1 1" gives 45 * 60000 =
                // 2700000.
                return Math.Atan2(second, first) * 180.0 / Math.PI * 60000.0;
            case "cat2":
                return first * Math.Cos(Math.Atan2(third, second));
            case "cos":
                return first * Math.Cos(second / 60000.0 * Math.PI / 180.0);
            case "max":
                return Math.Max(first, second);
            case "min":
                return Math.Min(first, second);
            case "mod":
                // Length of the vector (first, second, third): "mod 3 4 0" gives 5.
                return Math.Sqrt(first * first + second * second + third * third);
            case "pin":
                // Clamps second into the range from first to third: "pin 0 15 10" gives 10 and
                // "pin 0 -5 10" gives 0.
                return second < first ? first : (second > third ? third : second);
            case "sat2":
                return first * Math.Sin(Math.Atan2(third, second));
            case "sin":
                return first * Math.Sin(second / 60000.0 * Math.PI / 180.0);
            case "sqrt":
                return Math.Sqrt(first);
            case "tan":
                return first * Math.Tan(second / 60000.0 * Math.PI / 180.0);
        }
        // An unrecognized operator yields 0.
        return 0;
    }
    /// <summary>
    /// Lookup order is integer literal, then group variable, then guide, then built-in name, and
    /// finally 0. For a guide, the last definition whose position is below index is evaluated at
    /// its own position, so it sees only earlier guides and each recursion moves to a smaller
    /// position. Example: with "a" at 0 and again at 2, resolving "a" from position 3 uses the
    /// second definition, from 1 the first, and from 0 neither, returning 0. int.MaxValue selects
    /// the latest definition.
    /// </summary>
    private double Resolve(int index, string name)
    {
        {
            // Only whole numbers parse here; a decimal token goes on to the name lookups.
            if (int.TryParse(name, out var number))
            {
                return number;
            }
            if (group.GetVariables().ContainsKey(name))
            {
                return group.GetVariables()[name];
            }
            if (guides.ContainsKey(name))
            {
                var entry = guides[name].LastOrDefault(e => (int)e[0] < index);
                if (entry == null)
                {
                    return 0;
                }
                return Evaluate((int)entry[0], (string)entry[1]);
            }
            switch (name)
            {
                // These names map to the current width and height in EMU: edges, fractions of each
                // side, ss and ls as the shorter and longer side, and ctrX and ctrY as the centre.
                case "w":
                case "r": return width;
                case "h":
                case "b": return height;
                case "l":
                case "t": return 0.0;
                case "wd2": return width / 2;
                case "wd3": return width / 3;
                case "wd4": return width / 4;
                case "wd5": return width / 5;
                case "wd6": return width / 6;
                case "wd8": return width / 8;
                case "wd10": return width / 10;
                case "wd32": return width / 32;
                case "hd2": return height / 2;
                case "hd3": return height / 3;
                case "hd4": return height / 4;
                case "hd5": return height / 5;
                case "hd6": return height / 6;
                case "hd8": return height / 8;
                case "hd10": return height / 10;
                case "hd32": return height / 32;

                case "ls": return Math.Max(width, height);
                case "ssd2": return Math.Min(width, height) / 2;
                case "ssd4": return Math.Min(width, height) / 4;
                case "ssd6": return Math.Min(width, height) / 6;
                case "ssd8": return Math.Min(width, height) / 8;
                case "ssd10": return Math.Min(width, height) / 10;
                case "ssd16": return Math.Min(width, height) / 16;
                case "ssd32": return Math.Min(width, height) / 32;
                case "ctrX": return width / 2;
                case "ctrY": return height / 2;
                case "ss": return Math.Min(width, height);
                // Fixed angles in the 60000ths-of-a-degree units used above; cd2 is 10800000,
                // which is 180 degrees.
                case "cd2": return 10800000;
                case "cd4": return 10800000 / 2;
                case "cd6": return 21600000 / 3;
                case "cd8": return 10800000 / 4;
                case "3cd4": return 10800000 / 2 * 3;
                case "3cd8": return 10800000 / 4 * 3;
                case "5cd8": return 10800000 / 4 * 5;
                case "7cd8": return 10800000 / 4 * 7;
            }
            return 0;
        }
    }
    /// <summary>
    /// Resolves each pt's x and y at int.MaxValue and converts them from EMU to points. A pt
    /// missing either attribute is skipped, but the array keeps its full length, so a slot at its
    /// end stays the default Point2D.
    /// </summary>
    private Point2D[] ReadPoints(XElement element)
    {
        var points = element.Elements().Where(e => e.Name.LocalName == "pt");
        var count = points.Count();
        if (count == 0)
        {
            return new Point2D[0];
        }
        var result = new Point2D[count]; var position = 0;
        foreach (var point in points)
        {
            var xText = XmlAttributeConverter.ReadAttributeByName<string>(point, "x");
            var yText = XmlAttributeConverter.ReadAttributeByName<string>(point, "y");
            if (string.IsNullOrEmpty(xText) || string.IsNullOrEmpty(yText))
            {
                continue;
            }
            var x = UnitConverter2.ToPoints(Resolve(int.MaxValue, xText), UnitKind.Emu);
            var y = UnitConverter2.ToPoints(Resolve(int.MaxValue, yText), UnitKind.Emu);
            var item = new Point2D(x, y);
            result[position++] = item;
        }
        return result;
    }
    /// <summary>
    /// Dispatches each child by local name. moveTo and lnTo need exactly one point, quadBezTo two
    /// and cubicBezTo three, otherwise the command is dropped; unknown children are ignored.
    /// </summary>
    private void ReadPath(XElement element, IElementSink sink)
    {
        var name = "";

        foreach (var attr in element.Elements())
        {
            name = attr.Name.LocalName;
            if (name.Equals("close"))
            {
                sink.u();
                continue;
            }
            if (name.Equals("moveTo"))
            {
                //M
                var points = ReadPoints(attr);
                if (points.Length == 1)
                {
                    sink.Z(points[0]);
                }
                continue;
            }
            if (name.Equals("lnTo"))
            {
                //L
                var points = ReadPoints(attr);
                if (points.Length == 1)
                {
                    sink.u(points[0]);
                }
                continue;
            }
            if (name.Equals("arcTo"))
            {
                //A
                var widthRadius = XmlAttributeConverter.ReadAttributeByName<string>(attr, "wR");
                var heightRadius = XmlAttributeConverter.ReadAttributeByName<string>(attr, "hR");
                var startAngle = XmlAttributeConverter.ReadAttributeByName<string>(attr, "stAng");
                var sweepAngle = XmlAttributeConverter.ReadAttributeByName<string>(attr, "swAng");
                if (string.IsNullOrEmpty(widthRadius) || string.IsNullOrEmpty(heightRadius) || string.IsNullOrEmpty(startAngle) || string.IsNullOrEmpty(sweepAngle))
                {
                    continue;
                }
                // Dividing by 60000 turns the angles into degrees, and the sink receives the
                // height radius before start, sweep and width radius.
                var start = Resolve(int.MaxValue, startAngle) / 60000;
                var sweep = Resolve(int.MaxValue, sweepAngle) / 60000;
                sink.Z(UnitConverter2.ToPoints(Resolve(int.MaxValue, heightRadius), UnitKind.Emu), start, sweep, UnitConverter2.ToPoints(Resolve(int.MaxValue, widthRadius), UnitKind.Emu));
                continue;
            }
            if (name.Equals("quadBezTo"))
            {
                //Q
                var points = ReadPoints(attr);
                if (points.Length == 2)
                {
                    sink.Z(points[0], points[1]);
                }
                continue;
            }
            if (name.Equals("cubicBezTo"))
            {
                //C
                var points = ReadPoints(attr);
                if (points.Length == 3)
                {
                    sink.Z(points[0], points[1], points[2]);
                }
                continue;
            }
        }
    }
    private void ReadPaths(XElement element)
    {
        foreach (var attr in element.Elements().Where(e => e.Name.LocalName == "ahXY"))
        {
            var widthText = XmlAttributeConverter.ReadAttributeByName<string>(attr, "gdRefX");
            var heightText = XmlAttributeConverter.ReadAttributeByName<string>(attr, "gdRefY");
            // If either reference is missing, the size comes from the group's context, converted
            // from points to EMU, or is a 1-point square when there is no context.
            if (string.IsNullOrEmpty(widthText) || string.IsNullOrEmpty(heightText))
            {
                if (((ExpressionBase2)group).GetContext() != null)
                {
                    width = UnitConverter2.ConvertUnits(((ExpressionBase2)group).GetContext().mnh().nvl().u(), UnitKind.Point, UnitKind.Emu);
                    height = UnitConverter2.ConvertUnits(((ExpressionBase2)group).GetContext().mnh().nvl().Z(), UnitKind.Point, UnitKind.Emu);
                }
                else
                {
                    width = height = UnitConverter2.ConvertUnits(1d, UnitKind.Point, UnitKind.Emu);
                }
            }
            else
            {
                width = Resolve(int.MaxValue, widthText);
                height = Resolve(int.MaxValue, heightText);
            }

            // Cached tokens such as w depend on the size just set, so the cache is cleared before
            // any point of this path is resolved.
            cache.Clear();
            var sink = group.AddItem(new SizeD(UnitConverter2.ToPoints(width, UnitKind.Emu), UnitConverter2.ToPoints(height, UnitKind.Emu)));
            // gdRefX and gdRefY are read again, as a flag and as a ControlPointMode. Each falls
            // back to the drawing-namespace attribute and then to true or Auto.
            var flag = XmlAttributeConverter.ReadAttributeByName<bool?>(attr, "gdRefX");
            if (flag == null)
            {
                flag = XmlAttributeConverter.ReadAttribute<bool?>(attr, XmlNamespaces.DrawNamespace, "gdRefX");
            }
            sink.Z(flag ?? true);
            var mode = XmlAttributeConverter.ReadAttributeByName<ControlPointMode?>(attr, "gdRefY");
            if (mode == null)
            {
                mode = XmlAttributeConverter.ReadAttribute<ControlPointMode?>(attr, XmlNamespaces.DrawNamespace, "gdRefY");
            }
            sink.Z(mode ?? ControlPointMode.Auto);
            ReadPath(attr, sink);
        }
    }
    public void Load(XElement element)
    {
        // Both stores are reset so that a reused loader does not see the previous element's
        // guides.
        cache.Clear();
        guides.Clear();
        var guideList = element.Elements().FirstOrDefault(e => e.Name.LocalName == "avLst");
        if (guideList != null)
        {
            ReadGuides(guideList);
        }
        var pathList = element.Elements().FirstOrDefault(e => e.Name.LocalName == "ahLst");
        if (pathList != null)
        {
            ReadPaths(pathList);
        }
        // Rect tokens resolve against the latest guides and the size from the last path. The
        // bounds' width and height are right - left and bottom - top.
        var rect = element.Elements().FirstOrDefault(e => e.Name.LocalName == "rect");
        if (rect != null)
        {
            var left = UnitConverter2.ToPoints(Resolve(int.MaxValue, XmlAttributeConverter.ReadAttributeByName<string>(rect, "l")), UnitKind.Emu);
            var top = UnitConverter2.ToPoints(Resolve(int.MaxValue, XmlAttributeConverter.ReadAttributeByName<string>(rect, "t")), UnitKind.Emu);
            var right = UnitConverter2.ToPoints(Resolve(int.MaxValue, XmlAttributeConverter.ReadAttributeByName<string>(rect, "r")), UnitKind.Emu);
            var bottom = UnitConverter2.ToPoints(Resolve(int.MaxValue, XmlAttributeConverter.ReadAttributeByName<string>(rect, "b")), UnitKind.Emu);
            group.SetBounds(new Bounds(left, top, right - left, bottom - top));
        }
    }
    public static void LoadConstants(XElement element, ExpressionBase2 target, bool overwrite)
    {
        foreach (var attr in element.Elements().Where(e => e.Name.LocalName == "gd"))
        {
            var name = XmlAttributeConverter.ReadAttributeByName<string>(attr, "name");
            var formula = XmlAttributeConverter.ReadAttributeByName<string>(attr, "fmla");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(formula))
            {
                continue;
            }
            if (!overwrite && target.GetVariables().ContainsKey(name))
            {
                continue;
            }
            var parts = formula.Split(' ');
            if (parts.Count() < 2)
            {
                continue;
            }
            if (int.TryParse(parts[1], out var number))
            {
                target.GetVariables()[name] = number;
            }
        }
    }
}
