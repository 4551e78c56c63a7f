/*
 * Reads the VML child elements of a parent lazily and turns them into shapes by comparing each
 * element's local name with the values from t.ani. One name only stores the element in
 * shapeTypesById under its id attribute; this happens during enumeration, so entries exist only
 * for elements already passed. Several names go through ReadVmlShape and then have a preset figure
 * set. Two names build a custom geometry from coordinate attributes, another returns the
 * ReadVmlShape result unchanged, and one goes to ReadVmlGroup. Names that match none of these are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        private IEnumerable<Drawing.ShapeBase> ReadVmlShapes(XElement parent, PackagePart part)
        {
            foreach (XElement element in parent.Elements())
            {
                string name = element.Name.LocalName;

                // A later element with the same id overwrites the stored element, and elements
                // without an id are not stored.
                if (name == t.ani(-1437745721))
                {
                    string id = DocXProperty.GetAttr<string>(element, t.ani(-1438019314));

                    if (!string.IsNullOrEmpty(id))
                    {
                        shapeTypesById[id] = element;
                    }
                }
                else if (name == t.ani(-1437745689))
                {
                    // The second argument to ReadVmlShape is true for the branches that set a
                    // preset figure and false for the rest.
                    Drawing.Shape arc = ReadVmlShape(element, true, part);
                    arc.Geometry.SetPreset(Drawing.Figure.Arc);
                    yield return arc;
                }
                else if (name == t.ani(-1437745775))
                {
                    Drawing.Shape curve = ReadVmlShape(element, true, part);
                    curve.Geometry.SetPreset(Drawing.Figure.Rectangle);
                    yield return curve;
                }
                else if (name == t.ani(-1438047108))
                {
                    Drawing.Shape oval = ReadVmlShape(element, true, part);
                    oval.Geometry.SetPreset(Drawing.Figure.Ellipse);
                    yield return oval;
                }
                else if (name == t.ani(-1437931679))
                {
                    Drawing.Shape rect = ReadVmlShape(element, true, part);
                    rect.Geometry.SetPreset(Drawing.Figure.Rectangle);
                    yield return rect;
                }
                else if (name == t.ani(-1437745673))
                {
                    Drawing.Shape roundRect = ReadVmlShape(element, true, part);
                    roundRect.Geometry.SetPreset(Drawing.Figure.RoundRectangle);
                    yield return roundRect;
                }
                else if (name == t.ani(-1437745735))
                {
                    Drawing.Shape polyline = ReadVmlShape(element, false, part);
                    string pointsValue = DocXProperty.GetAttr<string>(element, t.ani(-1437745738));

                    if (!string.IsNullOrWhiteSpace(pointsValue))
                    {
                        // Spaces and commas both separate values and empty entries are dropped, so
                        // coordinates are read in x,y pairs. For example, "1 2 3" gives the single
                        // point (1,2), and the trailing 3 is ignored.
                        string[] coords = pointsValue.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

                        // A single value gives no point, so the shape keeps the geometry it got
                        // from ReadVmlShape.
                        if (coords.Length > 1)
                        {
                            List<Drawing.Point> pointList = new List<Drawing.Point>();

                            for (int i = 0; i + 1 < coords.Length; i += 2)
                            {
                                double x = DocXProperty.ST_UniversalMeasure_R(coords[i]);
                                double y = DocXProperty.ST_UniversalMeasure_R(coords[i + 1]);
                                pointList.Add(new Drawing.Point(x, y));
                            }

                            var geometry = new Drawing.CustomGeometry(polyline);
                            polyline.Geometry = geometry;
                            Drawing.Point[] points = pointList.ToArray();
                            // Bounds are computed with the outline width. The points are then
                            // transformed by a matrix built from the bounds' Left and Top, and the
                            // layout size is set from the bounds before the path is added with
                            // that size.
                            Drawing.Rectangle bounds = GraphicsUtils.ComputeBounds(points, polyline.Outline.Width);
                            new Drawing.Matrix(bounds.Left, bounds.Top).Transform(points);
                            polyline.Layout.Size = new Drawing.Size(bounds.Width, bounds.Height);
                            geometry.AddPath(polyline.Layout.Size, points);
                        }
                    }

                    yield return polyline;
                }
                else if (name == t.ani(-1437748689))
                {
                    Drawing.Shape line = ReadVmlShape(element, false, part);
                    Drawing.Point? from = null;
                    Drawing.Point? to = null;

                    string fromValue = DocXProperty.GetAttr<string>(element, t.ani(-1438040484));

                    if (!string.IsNullOrEmpty(fromValue))
                    {
                        // Empty entries are kept here, so a missing or blank coordinate stays 0.
                        // For example, ",5" gives x 0 and y read from "5", and "7" gives x from
                        // "7" and y 0.
                        string[] fromCoords = fromValue.Split(new[] { ',', ' ' }, StringSplitOptions.None);
                        double fromX = 0d;
                        double fromY = 0d;

                        if (fromCoords.Length >= 1 && !string.IsNullOrWhiteSpace(fromCoords[0]))
                        {
                            fromX = DocXProperty.ST_UniversalMeasure_R(fromCoords[0]);
                        }

                        if (fromCoords.Length >= 2 && !string.IsNullOrWhiteSpace(fromCoords[1]))
                        {
                            fromY = DocXProperty.ST_UniversalMeasure_R(fromCoords[1]);
                        }

                        from = new Drawing.Point(fromX, fromY);
                    }

                    string toValue = DocXProperty.GetAttr<string>(element, t.ani(-1438040509));

                    if (!string.IsNullOrEmpty(toValue))
                    {
                        string[] toCoords = toValue.Split(new[] { ',', ' ' }, StringSplitOptions.None);
                        double toX = 0d;
                        double toY = 0d;

                        if (toCoords.Length >= 1 && !string.IsNullOrWhiteSpace(toCoords[0]))
                        {
                            toX = DocXProperty.ST_UniversalMeasure_R(toCoords[0]);
                        }

                        if (toCoords.Length >= 2 && !string.IsNullOrWhiteSpace(toCoords[1]))
                        {
                            toY = DocXProperty.ST_UniversalMeasure_R(toCoords[1]);
                        }

                        to = new Drawing.Point(toX, toY);
                    }

                    // A custom geometry is built only when both end attributes are present.
                    // Otherwise the line keeps whatever geometry ReadVmlShape gave it.
                    if (from.HasValue && to.HasValue)
                    {
                        var geometry = new Drawing.CustomGeometry(line);
                        line.Geometry = geometry;
                        Drawing.Point[] points = new[] { from.Value, to.Value };
                        Drawing.Rectangle bounds = GraphicsUtils.ComputeBounds(points, line.Outline.Width);
                        new Drawing.Matrix(bounds.Left, bounds.Top).Transform(points);
                        line.Layout.Size = new Drawing.Size(bounds.Width, bounds.Height);
                        geometry.AddPath(line.Layout.Size, points);
                    }

                    yield return line;
                }
                else if (name == t.ani(-1438037591))
                {
                    yield return ReadVmlShape(element, false, part);
                }
                else if (name == t.ani(-1437745779))
                {
                    yield return ReadVmlGroup(element, part);
                }
            }
        }
    }
}
