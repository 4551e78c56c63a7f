/*
 * Turns the VML child elements of a node into drawing shapes, yielding one ShapeBase per
 * recognized element in document order. Arc, curve, oval, rect and roundrect are parsed by
 * ParseVMLShape and then given a preset geometry. Polyline and line build a custom path from their
 * coordinate attributes and size their layout from the path's bounds. Shape templates go into the
 * reader's _vmlShapeTemplates map instead of being yielded, and groups are handed to
 * ParseVMLShapeGroup. Because the method is an iterator, nothing is parsed or registered until the
 * caller enumerates the result.
 */
namespace PrivovanSoft.Document.DocX
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using PrivovanSoft.Document.Drawing;

    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// childOffs is passed unchanged to every ParseVMLShape and ParseVMLShapeGroup call, so
        /// each child of this node is parsed against the same offset.
        /// </summary>
        private IEnumerable<ShapeBase> GetShape(XElement node, Point? childOffs = null)
        {
            foreach (XElement xChildShape in node.Elements())
            {
                ShapeBase shape = null;
                switch (xChildShape.Name.LocalName)
                {
                    case "shapetype":
                        //a shape template
                        var sId = DocXProperty.GetAttr<string>(xChildShape, "id");
                        // A template with no id is dropped, and a repeated id replaces the earlier
                        // entry, so the last template in document order wins.
                        if (!string.IsNullOrEmpty(sId))
                            _vmlShapeTemplates[sId] = xChildShape;
                        break;
                    case "arc":
                        // The second ParseVMLShape argument is true only for the five
                        // preset-figure cases: arc, curve, oval, rect and roundrect.
                        var arc = ParseVMLShape(xChildShape, true, childOffs);
                        arc.Geometry.SetPreset(Figure.Arc);
                        shape = arc;
                        break;
                    case "curve":
                        var curve = ParseVMLShape(xChildShape, true, childOffs);
                        // A curve gets the rectangle preset; no path attributes of the curve are
                        // read here.
                        curve.Geometry.SetPreset(Figure.Rectangle);
                        shape = curve;
                        break;
                    case "oval":
                        var oval = ParseVMLShape(xChildShape, true, childOffs);
                        oval.Geometry.SetPreset(Figure.Ellipse);
                        shape = oval;
                        break;
                    case "rect":
                        var rect = ParseVMLShape(xChildShape, true, childOffs);
                        rect.Geometry.SetPreset(Figure.Rectangle);
                        shape = rect;
                        break;
                    case "roundrect":
                        var rctRnd = ParseVMLShape(xChildShape, true, childOffs);
                        rctRnd.Geometry.SetPreset(Figure.RoundRectangle);
                        shape = rctRnd;
                        break;
                    case "polyline":
                        var polyline = ParseVMLShape(xChildShape, false, childOffs);
                        var points = DocXProperty.GetAttr<string>(xChildShape, "points");
                        // If points is missing or blank, the polyline keeps whatever geometry
                        // ParseVMLShape gave it.
                        if (!string.IsNullOrWhiteSpace(points))
                        {
                            // Coordinates may be split by spaces or commas, so "0,0 10,20" gives
                            // four tokens and two points; empty tokens from adjacent separators
                            // are dropped and take no slot in the pairing.
                            var pts = points.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                            // At least two tokens are needed to form one point. With an odd count
                            // the loop condition drops the last lone token, so "0 0 5" yields only
                            // the point (0,0).
                            if (pts.Length > 1)
                            {
                                List<Point> paths = new List<Point>();
                                for (int i = 0; i + 1 < pts.Length; i += 2)
                                {
                                    var srcX = DocXProperty.ST_UniversalMeasure_R(pts[i]);
                                    var srcY = DocXProperty.ST_UniversalMeasure_R(pts[i + 1]);
                                    paths.Add(new Point(srcX, srcY));
                                }

                                var geo = new CustomGeometry(polyline);
                                polyline.Geometry = geo;
                                Point[] path = paths.ToArray();
                                // The bounds include the outline width, so the stroke thickness
                                // counts toward the size. The path is transformed by a matrix
                                // built from the bounds' left and top, and the layout size is set
                                // to the bounds size. The path is then stored against that size.
                                var bnds = GraphicsUtils.ComputeBounds(path, polyline.Outline.Width);
                                new Matrix(bnds.Left, bnds.Top).Transform(path);
                                polyline.Layout.Size = new Size(bnds.Width, bnds.Height);
                                geo.AddPath(polyline.Layout.Size, path);
                            }
                        }
                        shape = polyline;
                        break;
                    case "line":
                        var line = ParseVMLShape(xChildShape, false, childOffs);
                        Point? offsetFrom = null, offsetTo = null;
                        var srcFrom = DocXProperty.GetAttr<string>(xChildShape, "from");
                        if (!string.IsNullOrEmpty(srcFrom))
                        {
                            // StringSplitOptions.None keeps empty tokens, so each coordinate is
                            // taken by its position. A missing or blank coordinate stays 0, so a
                            // value of "12pt" alone gives the point (12pt converted, 0).
                            var fromSplit = srcFrom.Split(new char[] { ',', ' ' }, StringSplitOptions.None);
                            var sX = 0d;
                            var sY = 0d;
                            if (fromSplit.Length >= 1 && !string.IsNullOrWhiteSpace(fromSplit[0]))
                                sX = DocXProperty.ST_UniversalMeasure_R(fromSplit[0]);
                            if (fromSplit.Length >= 2 && !string.IsNullOrWhiteSpace(fromSplit[1]))
                                sY = DocXProperty.ST_UniversalMeasure_R(fromSplit[1]);
                            offsetFrom = new Point(sX, sY);
                        }
                        var srcTo = DocXProperty.GetAttr<string>(xChildShape, "to");
                        if (!string.IsNullOrEmpty(srcTo))
                        {
                            // The to attribute is read the same way as from, with missing
                            // coordinates defaulting to 0.
                            var toSplit = srcTo.Split(new char[] { ',', ' ' }, StringSplitOptions.None);
                            var sX = 0d;
                            var sY = 0d;
                            if (toSplit.Length >= 1 && !string.IsNullOrWhiteSpace(toSplit[0]))
                                sX = DocXProperty.ST_UniversalMeasure_R(toSplit[0]);
                            if (toSplit.Length >= 2 && !string.IsNullOrWhiteSpace(toSplit[1]))
                                sY = DocXProperty.ST_UniversalMeasure_R(toSplit[1]);
                            offsetTo = new Point(sX, sY);
                        }
                        // A custom two-point path is built only when both from and to are present.
                        // Otherwise the line keeps the geometry ParseVMLShape produced. The bounds
                        // and transform steps match the polyline case.
                        if (offsetFrom != null && offsetTo != null)
                        {
                            var geo = new CustomGeometry(line);
                            line.Geometry = geo;
                            var path = new[] { offsetFrom.Value, offsetTo.Value };
                            var bnds = GraphicsUtils.ComputeBounds(path, line.Outline.Width);
                            new Matrix(bnds.Left, bnds.Top).Transform(path);
                            line.Layout.Size = new Size(bnds.Width, bnds.Height);
                            geo.AddPath(line.Layout.Size, path);
                        }
                        shape = line;
                        break;
                    case "shape":
                        // A generic shape gets no preset here; its geometry comes entirely from
                        // ParseVMLShape.
                        shape = ParseVMLShape(xChildShape, false, childOffs);
                        break;
                    case "group":
                        shape = ParseVMLShapeGroup(xChildShape, childOffs);
                        break;
                }

                // Shapetype and unrecognized elements leave shape null, so they produce no output.
                if (shape != null)
                    yield return shape;
            }
        }
    }
}
