internal sealed partial class XmlStyleLoader : ParserBase {
    /// <summary>
    /// Reads the container's child elements lazily and turns each recognized local name into a
    /// scene node, skipping names it does not recognize. Results come out in element order, and the
    /// transform is passed unchanged to every ReadElement and ReadCanvas call.
    /// </summary>
    private System.Collections.Generic.IEnumerable<SceneNode2> ReadShapes(System.Xml.Linq.XElement container, System.Nullable<AffineMatrix> transform) {
        foreach (System.Xml.Linq.XElement element in container.Elements()) {
            string name = element.Name.LocalName;
            if (name == null) {
                continue;
            }
            if (name == EmbeddedStrings.GetString(-1351920023)) {
                // Elements of this kind yield nothing. They are stored in elementCache under their
                // id, a later one with the same id replaces an earlier one, and this happens only
                // when the enumeration reaches them.
                string id = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352025579));
                if (!string.IsNullOrEmpty(id)) {
                    elementCache[id] = element;
                }
            } else if (name == EmbeddedStrings.GetString(-1351919991)) {
                // The five kinds starting here get the flag true and a fixed AutoFitKind;
                // polylines, lines and the untagged kind below get the flag false.
                DrawableShape arc = ReadElement(element, true, transform);
                arc.Context2().GetOrCreateOk(AutoFitKind.Arc);
                yield return arc;
            } else if (name == EmbeddedStrings.GetString(-1351919937)) {
                DrawableShape curve = ReadElement(element, true, transform);
                // This kind is tagged Rectangle, the same as the rectangle branch below.
                curve.Context2().GetOrCreateOk(AutoFitKind.Rectangle);
                yield return curve;
            } else if (name == EmbeddedStrings.GetString(-1351914379)) {
                DrawableShape oval = ReadElement(element, true, transform);
                oval.Context2().GetOrCreateOk(AutoFitKind.Ellipse);
                yield return oval;
            } else if (name == EmbeddedStrings.GetString(-1352018882)) {
                DrawableShape rectangle = ReadElement(element, true, transform);
                rectangle.Context2().GetOrCreateOk(AutoFitKind.Rectangle);
                yield return rectangle;
            } else if (name == EmbeddedStrings.GetString(-1351919975)) {
                DrawableShape roundRectangle = ReadElement(element, true, transform);
                roundRectangle.Context2().GetOrCreateOk(AutoFitKind.RoundRectangle);
                yield return roundRectangle;
            } else if (name == EmbeddedStrings.GetString(-1351919961)) {
                DrawableShape polyline = ReadElement(element, false, transform);
                string pointsText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351919914));
                if (!string.IsNullOrWhiteSpace(pointsText)) {
                    // Spaces and commas both separate, so "1,2 3,4" gives four numbers; doubled
                    // separators give no empty parts.
                    string[] parts = pointsText.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    // Coordinates are paired in order and an odd last number is dropped. "1,2 3,4
                    // 5" gives five parts and the points (1,2) and (3,4). A single number builds
                    // no geometry, but the shape is still returned.
                    if (parts.Length > 1) {
                        System.Collections.Generic.List<Point2D> pointList = new System.Collections.Generic.List<Point2D>();
                        for (int index = 0; index + 1 < parts.Length; index = index + 2) {
                            double x = XmlAttributeConverter.ParseDoubleWithUnit(parts[index]);
                            double y = XmlAttributeConverter.ParseDoubleWithUnit(parts[index + 1]);
                            pointList.Add(new Point2D(x, y));
                        }
                        ElementGroup geometry = new ElementGroup(polyline);
                        polyline.Style(geometry);
                        Point2D[] vertices = pointList.ToArray();
                        // Bounds come from the vertices widened by the line width. The vertex
                        // array is transformed by a matrix built from the bounds' X and Y, the
                        // shape is sized to the bounds' width and height, and that size goes into
                        // the geometry along with the vertices.
                        Bounds bounds = ArcApproximator.GetBounds(vertices, polyline.Paint().GetLineWidth());
                        new AffineMatrix(bounds.GetX(), bounds.GetY()).TransformAll(vertices);
                        polyline.GetOwner().SetSize(new SizeD(bounds.GetWidth(), bounds.GetHeight()));
                        geometry.AddItem(polyline.GetOwner().GetSize(), vertices);
                    }
                }
                yield return polyline;
            } else if (name == EmbeddedStrings.GetString(-1352009178)) {
                DrawableShape line = ReadElement(element, false, transform);
                System.Nullable<Point2D> start = null;
                System.Nullable<Point2D> end = null;
                string startText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352009687));
                if (!string.IsNullOrEmpty(startText)) {
                    // Unlike the points split, empty parts are kept and only the first two parts
                    // are read. A blank or missing coordinate stays 0, so "10,20" gives (10,20)
                    // and "5" gives (5,0).
                    string[] startParts = startText.Split(new char[] { ',', ' ' }, System.StringSplitOptions.None);
                    double startX = 0d;
                    double startY = 0d;
                    if (startParts.Length >= 1 && !string.IsNullOrWhiteSpace(startParts[0])) {
                        startX = XmlAttributeConverter.ParseDoubleWithUnit(startParts[0]);
                    }
                    if (startParts.Length >= 2 && !string.IsNullOrWhiteSpace(startParts[1])) {
                        startY = XmlAttributeConverter.ParseDoubleWithUnit(startParts[1]);
                    }
                    start = new Point2D(startX, startY);
                }
                // The end point is parsed by the same rules as the start point.
                string endText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352009636));
                if (!string.IsNullOrEmpty(endText)) {
                    string[] endParts = endText.Split(new char[] { ',', ' ' }, System.StringSplitOptions.None);
                    double endX = 0d;
                    double endY = 0d;
                    if (endParts.Length >= 1 && !string.IsNullOrWhiteSpace(endParts[0])) {
                        endX = XmlAttributeConverter.ParseDoubleWithUnit(endParts[0]);
                    }
                    if (endParts.Length >= 2 && !string.IsNullOrWhiteSpace(endParts[1])) {
                        endY = XmlAttributeConverter.ParseDoubleWithUnit(endParts[1]);
                    }
                    end = new Point2D(endX, endY);
                }
                // Geometry is built only when both points were given; otherwise the line is
                // returned as ReadElement left it.
                if (start.HasValue && end.HasValue) {
                    ElementGroup geometry = new ElementGroup(line);
                    line.Style(geometry);
                    Point2D[] vertices = new Point2D[] { start.Value, end.Value };
                    Bounds bounds = ArcApproximator.GetBounds(vertices, line.Paint().GetLineWidth());
                    new AffineMatrix(bounds.GetX(), bounds.GetY()).TransformAll(vertices);
                    line.GetOwner().SetSize(new SizeD(bounds.GetWidth(), bounds.GetHeight()));
                    geometry.AddItem(line.GetOwner().GetSize(), vertices);
                }
                yield return line;
            } else if (name == EmbeddedStrings.GetString(-1352026023)) {
                // This kind is read with the flag false and gets no AutoFitKind.
                yield return ReadElement(element, false, transform);
            } else if (name == EmbeddedStrings.GetString(-1351919949)) {
                // Canvas elements are handed whole to ReadCanvas, together with the same
                // transform.
                yield return ReadCanvas(element, transform);
            }
        }
    }
}
