/*
 * Turns a DrawingML custom geometry element into paths on a CustomGeometry. The guide list is read
 * first into named formulas, then each path's commands are converted to points, and last the text
 * rectangle is computed. Guide formulas are not evaluated when read. CalcExpr and CalcGuide
 * evaluate them on demand whenever a path point, arc parameter or rectangle edge names them,
 * resolving a name as an integer literal, an adjust value, a guide or a built-in shape constant.
 * Coordinates are in EMU until converted to points, and angles are in 60000ths of a degree. The
 * width and height used by built-ins are shared fields set per path, so guides must be read before
 * paths and paths before the text rectangle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using System.Linq;

using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// One instance serves one geometry: the guide table and the current width and height stay set
    /// across the private calls made by Parse.
    /// </summary>
    internal sealed class DMLGeometryParser
    {
        CustomGeometry _geo;
        /// <summary>
        /// Maps each guide name to every definition of it, as pairs of the definition's position in
        /// the guide list and its formula text. A name may be defined more than once, and each
        /// reference picks a definition by position.
        /// </summary>
        Dictionary<string, List<object[]>> _guides;
        /// <summary>
        /// Width and height, in EMU, of the path being parsed. Built-in names such as w, hc and ss
        /// read them, and they stay 0 until ParsePathList sets them.
        /// </summary>
        double _w;
        double _h;

        public DMLGeometryParser(CustomGeometry geo)
        {
            _geo = geo;
            _guides = new Dictionary<string, List<object[]>>();
        }

        /// <summary>
        /// Records gd children in document order without evaluating them. The order counter only
        /// advances for entries that have both a name and a formula, so skipped entries take no
        /// position.
        /// </summary>
        void ParseGuideList(XElement node)
        {
            int order = 0;
            foreach (var gdLst in node.Elements().Where(e => e.Name.LocalName == "gd"))
            {
                string name = DocXProperty.GetAttr<string>(gdLst, "name");
                string fmla = DocXProperty.GetAttr<string>(gdLst, "fmla");
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(fmla))
                {
                    if (!_guides.ContainsKey(name))
                    {
                        List<Object[]> guideList = new List<object[]>();
                        guideList.Add(new object[] { order, fmla });
                        _guides.Add(name, guideList);
                    }
                    else
                    {
                        _guides[name].Add(new object[] { order, fmla });
                    }
                    order++;
                }
            }
        }

        /// <summary>
        /// Evaluates one formula made of an operator followed by up to three operands. Each operand
        /// is resolved through CalcExpr with this guide's position, so guide names refer only to
        /// earlier definitions. Missing operands stay 0 and extra tokens are ignored, and an empty
        /// formula or an unknown operator gives 0. For example, "pin 0 150 100" clamps 150 into
        /// 0..100 and returns 100.
        /// </summary>
        double CalcGuide(int order, string formula)
        {
            IList<string> param = formula.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (param.Count == 0)
            {
                return 0;
            }

            double[] operands = new double[3];
            // The count excludes the operator token, and at most three operands are read.
            int operand_count = Math.Min(operands.Length, param.Count - 1);
            for (int i = 0; i < operand_count; i++)
            {
                operands[i] = CalcExpr(order, param[i + 1]);
            }

            double a = operands[0];
            double b = operands[1];
            double c = operands[2];

            switch (param[0])
            {
                case "*/":
                    return a * b / c;
                case "+-":
                    return a + b - c;
                case "+/":
                    return (a + b) / c;
                case "?:":
                    return a > 0 ? b : c;
                case "abs":
                    return Math.Abs(a);
                // The result is an angle in 60000ths of a degree, the unit the cos, sin and tan
                // cases below expect for their angle operand.
                case "at2":
                    return Math.Atan2(b, a) * 180 / Math.PI * 60000;
                case "cat2":
                    return a * Math.Cos(Math.Atan2(c, b));
                case "cos":
                    return a * Math.Cos(b / 60000 * Math.PI / 180);
                case "max":
                    return Math.Max(a, b);
                case "min":
                    return Math.Min(a, b);
                // Length of the vector (a, b, c); for example, "mod 3 4 0" gives 5.
                case "mod":
                    return Math.Sqrt(a * a + b * b + c * c);
                case "pin":
                    return b < a ? a : b > c ? c : b;
                case "sat2":
                    return a * Math.Sin(Math.Atan2(c, b));
                case "sin":
                    return a * Math.Sin(b / 60000 * Math.PI / 180);
                case "sqrt":
                    return Math.Sqrt(a);
                case "tan":
                    return a * Math.Tan(b / 60000 * Math.PI / 180);
                case "val":
                    return a;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Resolves one operand token in a fixed priority: integer literal, adjust value, guide,
        /// then built-in constant. Anything unrecognised, or null, gives 0. Because adjust values
        /// are checked before guides, a guide with the same name as an adjust value is never
        /// reached from here.
        /// </summary>
        double CalcExpr(int order, string value)
        {
            if (value == null)
            {
                return 0;
            }
            int version;
            if (int.TryParse(value, out version))
            {
                return version;
            }
            else if (_geo.AdjustValues.ContainsKey(value))
            {
                return _geo.AdjustValues[value];
            }
            else if (_guides.ContainsKey(value))
            {
                var f = _guides[value].LastOrDefault(o => (int)o[0] < order);
                if (f == null)
                {
                    return 0;
                }
                else
                {
                    return CalcGuide((int)f[0], (string)f[1]);
                }
            }
            else
            {
                switch (value)
                {
                    case "w":
                    case "r":
                        return _w;
                    case "h":
                    case "b":
                        return _h;
                    case "l":
                    case "t":
                        return 0;
                    case "hc":
                        return _w / 2;
                    case "vc":
                        return _h / 2;
                    case "wd2":
                        return _w / 2;
                    case "wd3":
                        return _w / 3;
                    case "wd4":
                        return _w / 4;
                    case "wd5":
                        return _w / 5;
                    case "wd6":
                        return _w / 6;
                    case "wd8":
                        return _w / 8;
                    case "wd10":
                        return _w / 10;
                    case "wd32":
                        return _w / 32;
                    case "hd2":
                        return _h / 2;
                    case "hd3":
                        return _h / 3;
                    case "hd4":
                        return _h / 4;
                    case "hd5":
                        return _h / 5;
                    case "hd6":
                        return _h / 6;
                    case "hd8":
                        return _h / 8;
                    case "hd10":
                        return _h / 10;
                    case "hd32":
                        return _h / 32;
                    case "cd2":
                        // Angle constants are in 60000ths of a degree and use integer arithmetic;
                        // for example, cd4 is 90 * 60000 = 5400000.
                        return 360 / 2 * 60000;
                    case "cd3":
                        return 360 / 3 * 60000;
                    case "cd4":
                        return 360 / 4 * 60000;
                    case "cd8":
                        return 360 / 8 * 60000;
                    case "3cd4":
                        return 360 / 4 * 3 * 60000;
                    case "3cd8":
                        return 360 / 8 * 3 * 60000;
                    case "5cd8":
                        return 360 / 8 * 5 * 60000;
                    case "7cd8":
                        return 360 / 8 * 7 * 60000;
                    case "ss":
                        return Math.Min(_w, _h);
                    case "ssd2":
                        return Math.Min(_w, _h) / 2;
                    case "ssd4":
                        return Math.Min(_w, _h) / 4;
                    case "ssd6":
                        return Math.Min(_w, _h) / 6;
                    case "ssd8":
                        return Math.Min(_w, _h) / 8;
                    case "ssd10":
                        return Math.Min(_w, _h) / 10;
                    case "ssd16":
                        return Math.Min(_w, _h) / 16;
                    case "ssd32":
                        return Math.Min(_w, _h) / 32;
                    case "ls":
                        return Math.Max(_w, _h);
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Reads pt children and converts each x and y expression from EMU to points. Evaluating
        /// with Int32.MaxValue makes guide names resolve to their last definition. The array has
        /// one slot per pt element, so callers check its length against the number of points their
        /// command needs.
        /// </summary>
        Point[] ParsePathPoints(XElement node)
        {
            var ptList = node.Elements().Where(e => e.Name.LocalName == "pt");
            int ptCount = ptList.Count();
            if (ptCount == 0)
            {
                return new Point[0];
            }

            Point[] points = new Point[ptCount];

            int i = 0;
            foreach (var pt in ptList)
            {
                string x = DocXProperty.GetAttr<string>(pt, "x");
                string y = DocXProperty.GetAttr<string>(pt, "y");
                if (!string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                {
                    double xv = LengthUnitConverter.ToPoint(CalcExpr(order: Int32.MaxValue, value: x), LengthUnit.Emu);
                    double yv = LengthUnitConverter.ToPoint(CalcExpr(order: Int32.MaxValue, value: y), LengthUnit.Emu);
                    points[i++] = new Point(xv, yv);
                }
            }

            return points;
        }

        /// <summary>
        /// Replays the path's child commands in document order onto path. A command with the wrong
        /// point count (one for moveTo and lnTo, two for quadBezTo, three for cubicBezTo), or an
        /// arcTo missing any attribute, is skipped, and unknown elements are ignored.
        /// </summary>
        void ParsePath(XElement node, CustomPath path)
        {
            foreach (var e in node.Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "close":
                        path.ClosePath();
                        break;
                    case "moveTo":
                        {
                            var g = ParsePathPoints(e);
                            if (g.Length == 1)
                            {
                                path.MoveTo(g[0]);
                            }
                            break;
                        }
                    case "lnTo":
                        {
                            var g = ParsePathPoints(e);
                            if (g.Length == 1)
                            {
                                path.AddLine(g[0]);
                            }
                            break;
                        }
                    case "arcTo":
                        {
                            string wR = DocXProperty.GetAttr<string>(e, "wR");
                            string hR = DocXProperty.GetAttr<string>(e, "hR");
                            string stAng = DocXProperty.GetAttr<string>(e, "stAng");
                            string swAng = DocXProperty.GetAttr<string>(e, "swAng");

                            if (!string.IsNullOrEmpty(wR) && !string.IsNullOrEmpty(hR) && !string.IsNullOrEmpty(stAng) && !string.IsNullOrEmpty(swAng))
                            {
                                // Angles arrive in 60000ths of a degree and are passed on in
                                // degrees; for example, 5400000 becomes 90.
                                double startAngle = CalcExpr(order: Int32.MaxValue, value: stAng) / 60000;
                                double sweepAngle = CalcExpr(order: Int32.MaxValue, value: swAng) / 60000;
                                path.AddArc(
                                    LengthUnitConverter.ToPoint(CalcExpr(Int32.MaxValue, hR), LengthUnit.Emu), startAngle, sweepAngle, LengthUnitConverter.ToPoint(CalcExpr(Int32.MaxValue, wR), LengthUnit.Emu));
                            }
                        }
                        break;
                    case "quadBezTo":
                        {
                            var g = ParsePathPoints(e);
                            if (g.Length == 2)
                            {
                                path.AddQuadBezier(g[0], g[1]);
                            }
                        }
                        break;
                    case "cubicBezTo":
                        {
                            var g = ParsePathPoints(e);
                            if (g.Length == 3)
                            {
                                path.AddCubicBezier(g[0], g[1], g[2]);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Creates one geometry path per path element. It sets the shared width and height before
        /// that path's commands are parsed, so built-in names inside the path see its coordinate
        /// space. When both w and h are given, they are evaluated as expressions. Otherwise the
        /// size comes from the owning shape's layout size converted from points to EMU, or a
        /// 1-point square when there is no shape.
        /// </summary>
        void ParsePathList(XElement node)
        {
            var pathList = node.Elements().Where(e => e.Name.LocalName == "path");
            foreach (var pathNode in pathList)
            {
                string xs = DocXProperty.GetAttr<string>(pathNode, "w");
                string ys = DocXProperty.GetAttr<string>(pathNode, "h");
                if (string.IsNullOrEmpty(xs) || string.IsNullOrEmpty(ys))
                {
                    if (_geo.Shape != null)
                    {
                        _w = LengthUnitConverter.Convert(_geo.Shape.Layout.Size.Width, LengthUnit.Point, LengthUnit.Emu);
                        _h = LengthUnitConverter.Convert(_geo.Shape.Layout.Size.Height, LengthUnit.Point, LengthUnit.Emu);
                    }
                    else
                    {
                        _w = LengthUnitConverter.Convert(1, LengthUnit.Point, LengthUnit.Emu);
                        _h = LengthUnitConverter.Convert(1, LengthUnit.Point, LengthUnit.Emu);
                    }
                }
                else
                {
                    _w = CalcExpr(order: Int32.MaxValue, value: xs);
                    _h = CalcExpr(order: Int32.MaxValue, value: ys);
                }

                var path = _geo.AddPath(new Size(LengthUnitConverter.ToPoint(_w, LengthUnit.Emu), LengthUnitConverter.ToPoint(_h, LengthUnit.Emu)));

                // Each attribute is looked up unqualified first, then in the a namespace. When
                // both are absent, the path is stroked and filled normally.
                path.Stroke = DocXProperty.GetAttr<bool?>(pathNode, "stroke") ?? DocXProperty.GetAttr<bool?>(pathNode, xmlns.a, "stroke") ?? true;
                path.FillMode = DocXProperty.GetAttr<PathFillMode?>(pathNode, "fill") ?? DocXProperty.GetAttr<PathFillMode?>(pathNode, xmlns.a, "fill") ?? PathFillMode.Normal;

                ParsePath(pathNode, path);
            }
        }

        /// <summary>
        /// Guides are recorded before paths so that path expressions can reference them. The text
        /// rectangle is evaluated last, so its built-in names use the width and height of the final
        /// path, or 0 when there was none.
        /// </summary>
        public void Parse(XElement geoNode)
        {
            var gdLst = geoNode.Elements().FirstOrDefault(e => e.Name.LocalName == "gdLst");
            if (gdLst != null)
            {
                ParseGuideList(gdLst);
            }

            var pathLst = geoNode.Elements().FirstOrDefault(e => e.Name.LocalName == "pathLst");
            if (pathLst != null)
            {
                ParsePathList(pathLst);
            }

            var rect = geoNode.Elements().FirstOrDefault(e => e.Name.LocalName == "rect");
            if (rect != null)
            {
                var l = CalcExpr(order: Int32.MaxValue, value: DocXProperty.GetAttr<string>(rect, "l"));
                var t = CalcExpr(order: Int32.MaxValue, value: DocXProperty.GetAttr<string>(rect, "t"));
                var r = CalcExpr(order: Int32.MaxValue, value: DocXProperty.GetAttr<string>(rect, "r"));
                var b = CalcExpr(order: Int32.MaxValue, value: DocXProperty.GetAttr<string>(rect, "b"));
                double lp = LengthUnitConverter.ToPoint(l, LengthUnit.Emu), tp = LengthUnitConverter.ToPoint(t, LengthUnit.Emu);
                double rp = LengthUnitConverter.ToPoint(r, LengthUnit.Emu), bp = LengthUnitConverter.ToPoint(b, LengthUnit.Emu);
                // Right and bottom edges become width and height; for example, l = 10 and r = 50
                // points give a width of 40.
                _geo.TextBoundingBox = new Rectangle(lp, tp, rp - lp, bp - tp);
            }
        }

        /// <summary>
        /// Reads adjust values from gd entries, taking the second space-separated token of the
        /// formula as an integer, so "val 25000" stores 25000. Existing values are kept unless
        /// overrideValues is set. A formula whose second token is not an integer is ignored, and so
        /// is one with a doubled space, because empty tokens are kept by this split.
        /// </summary>
        public static void ParseAdjustValues(XElement node, Geometry geometry, bool overrideValues)
        {
            var gdLst = node.Elements().Where(e => e.Name.LocalName == "gd");
            foreach (var gd in gdLst)
            {
                string name = DocXProperty.GetAttr<string>(gd, "name");
                string fmla = DocXProperty.GetAttr<string>(gd, "fmla");
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(fmla))
                {
                    if (overrideValues || !geometry.AdjustValues.ContainsKey(name))
                    {
                        var param = fmla.Split(new char[] { ' ' });
                        if (param.Count() >= 2)
                        {
                            int v;
                            if (int.TryParse(param[1], out v))
                            {
                                geometry.AdjustValues[name] = v;
                            }
                        }
                    }
                }
            }
        }
    }
}
