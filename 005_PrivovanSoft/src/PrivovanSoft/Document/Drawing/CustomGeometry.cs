/*
 * Holds a shape's geometry as an ordered list of custom paths and draws them through a renderer
 * with the owning shape's fill and outline. Render handles each path in turn, and in clipping mode
 * a path only becomes a clip region. Otherwise the fill is chosen per path: none, a picture
 * clipped to the path, or a solid colour adjusted by the path's fill mode. The path is then
 * stroked, and when the outline has head or tail ends the decorations are drawn and the line is
 * shortened. Paths are added through AddPath and enumerated in insertion order.
 */
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Pdf;
using PrivovanSoft.Utils;

namespace PrivovanSoft.Document.Drawing
{
    internal sealed class CustomGeometry : Geometry, IEnumerable<CustomPath>
    {
        /// <summary>
        /// Paths in drawing order; Render walks them first to last.
        /// </summary>
        List<CustomPath> pathList;
        /// <summary>
        /// Optional text area, null until set.
        /// </summary>
        Rectangle? textBoundingBox;

        internal CustomGeometry(Shape shape)
            : base(shape)
        {
            this.pathList = new List<CustomPath>();
        }

        internal CustomGeometry(Shape shape, Dictionary<string, double> adjusters)
            : base(shape, adjusters)
        {
            this.pathList = new List<CustomPath>();
        }

        public Rectangle? TextBoundingBox
        {
            get { return this.textBoundingBox; }
            set { this.textBoundingBox = value; }
        }

        /// <summary>
        /// Gets the number of paths in the current instance.
        /// </summary>
        public int Count
        {
            get { return pathList.Count; }
        }

        /// <summary>
        /// Gets a path at the specified index.
        /// </summary>
        public CustomPath this[int index]
        {
            get { return pathList[index]; }
        }

        internal void AddPath(CustomPath path)
        {
            this.pathList.Add(path);
        }

        /// <summary>
        /// Creates a new empty path and appends it to the current instance.
        /// </summary>
        public CustomPath AddPath(Size pathSize)
        {
            var path = new CustomPath(pathSize);
            pathList.Add(path);
            return path;
        }

        /// <summary>
        /// Creates a new path from the specified points and appends it to the current instance.
        /// </summary>
        public CustomPath AddPath(Size pathSize, Point[] points)
        {
            var path = new CustomPath(pathSize, points);
            pathList.Add(path);
            return path;
        }

        /// <summary>
        /// Creates a new path from the specified points and closable flag and appends it to the current instance.
        /// </summary>
        public CustomPath AddPath(Size pathSize, Point[] points, bool closed)
        {
            var path = new CustomPath(pathSize, points, closed);
            pathList.Add(path);
            return path;
        }

        #region IEnumerable<CustomPath> Members

        /// <summary>
        /// Both enumerators expose pathList directly, so adding a path while enumerating throws.
        /// </summary>
        public new IEnumerator<CustomPath> GetEnumerator()
        {
            return this.pathList.GetEnumerator();
        }

        #endregion IEnumerable<CustomPath> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.pathList.GetEnumerator();
        }

        #endregion IEnumerable Members

        internal override void Render(IRenderer renderer, Matrix ctm, bool clipping)
        {
            foreach (var path in this.pathList)
            {

                // In clipping mode each path is pushed as a clip and nothing is drawn; no PopClip
                // happens here, so the caller owns the pushed clips.
                if (clipping)
                {
                    renderer.PushClip(path, ctm);
                    continue;
                }

                // With neither an outline brush nor a fill brush set, the unit square 0..1 is
                // drawn through ctm once per path instead of the path itself.
                if (_shape.Outline.Fill.IsEmpty && _shape.Fill.IsEmpty)
                {
                    // By default if no line and fill properties are set fill the shape
                    Point[] corners = new Point[]
                            {
                                new Point(0, 0),
                                new Point(0, 1),
                                new Point(1, 1),
                                new Point(1, 0)
                            };
                    renderer.DrawPolygon(corners, _shape.Outline, _shape.Fill, ctm);
                    continue;
                }

                Brush fill = _shape.Fill;
                SolidColorBrush solidFill;

                // None clears the fill, so the path is at most stroked.
                if (path.FillMode == PathFillMode.None)
                {
                    fill = null;
                }
                else if (fill is PictureFillBrush)
                {
                    // The picture is stretched over the unit rectangle, which ctm maps onto the
                    // shape, and clipped to the path, and the clip is popped right away. The fill
                    // is then cleared, so DrawPath only strokes.
                    renderer.PushClip(path, ctm);
                    renderer.DrawImage(
                        ((PictureFillBrush)(fill)).ImageData,
                        new Rectangle(0, 0, 1, 1),
                        ctm);
                    renderer.PopClip();
                    fill = null;
                }
                else if (fill is SolidColorBrush && path.FillMode != PathFillMode.Normal)
                {
                    // A non-normal fill mode swaps in a new solid brush with scaled brightness:
                    // Darken gives 0.5 of the shape's colour, DarkenLess 0.75, Lighten 1.5 and
                    // LightenLess 1.25. The shape's own brush is left unchanged.
                    Color color = ((SolidColorBrush)(fill)).Color;
                    solidFill = new SolidColorBrush(_shape);
                    fill = solidFill;
                    switch (path.FillMode)
                    {
                        case PathFillMode.Darken:
                            solidFill.Color = ColorUtils.ModifyBrightness(color, 0.5);
                            break;
                        case PathFillMode.DarkenLess:
                            solidFill.Color = ColorUtils.ModifyBrightness(color, 0.75);
                            break;
                        case PathFillMode.Lighten:
                            solidFill.Color = ColorUtils.ModifyBrightness(color, 1.5);
                            break;
                        case PathFillMode.LightenLess:
                            solidFill.Color = ColorUtils.ModifyBrightness(color, 1.25);
                            break;
                    }
                }

                // Arrow ends need the path in final coordinates, so this branch flattens the path,
                // places the decorations, trims the line and draws it with an identity matrix.
                if (path.Stroke && (_shape.Outline.HeadEnd > 0 || _shape.Outline.TailEnd > 0))
                {
                    var pathCtm = ctm.Clone();
                    // pathCtm, a copy so that ctm stays as it was for later paths, maps the path's
                    // own size onto the unit square before the shape transform.
                    pathCtm.Scale(1 / (path.Size.Width > 0 ? path.Size.Width : 1), 1 / (path.Size.Height > 0 ? path.Size.Height : 1));
                    // A path sized 21600 by 21600 gets a scale of 1/21600 on each axis, and a zero
                    // size uses 1; VectorizePath flattens the path to points, which pathCtm then
                    // maps.
                    var pathPoints = pathCtm.Transform(GraphicsUtils.VectorizePath(path));
                    // An empty point list returns from Render, so the remaining paths are not
                    // drawn.
                    if (pathPoints.Length == 0)
                        return;
                    double headLenToLineWidth = 0.0;
                    double tailLenToLineWidth = 0.0;
                    // The decoration is generated with its length relative to the line width and
                    // placed at the path's start by a transform. It is scaled to the decoration's
                    // size and filled with the outline brush, with no outline of its own.
                    if (_shape.Outline.HeadEnd > 0)
                    {
                        CustomPath headCap = GraphicsUtils.GenerateLineEndDecoration(true, _shape.Outline, out headLenToLineWidth);
                        Matrix headTransform = GraphicsUtils.GetHeadEndTransform(pathPoints, headLenToLineWidth);
                        headTransform.Scale(headCap.Size.Width, headCap.Size.Height);
                        renderer.DrawPath(headCap, null, _shape.Outline.Fill, headTransform);
                    }
                    if (_shape.Outline.TailEnd > 0)
                    {
                        CustomPath tailCap = GraphicsUtils.GenerateLineEndDecoration(false, _shape.Outline, out tailLenToLineWidth);
                        Matrix tailTransform = GraphicsUtils.GetTailEndTransform(pathPoints, tailLenToLineWidth);
                        tailTransform.Scale(tailCap.Size.Width, tailCap.Size.Height);
                        renderer.DrawPath(tailCap, null, _shape.Outline.Fill, tailTransform);
                    }
                    // A length ratio stays 0 when its end has no decoration, so that end is not
                    // trimmed; trimming runs after both ends are placed from the untrimmed points.
                    if (headLenToLineWidth != 0)
                        pathPoints = GraphicsUtils.TruncateHeadEnd(pathPoints, headLenToLineWidth);
                    if (tailLenToLineWidth != 0)
                        pathPoints = GraphicsUtils.TruncateTailEnd(pathPoints, tailLenToLineWidth);
                    // Trimming can consume every point on a short line, and then Render returns
                    // here as well.
                    if (pathPoints.Length == 0)
                        return;

                    // The trimmed line is closed only if the source path ends with PathClose. Its
                    // points are already in final coordinates, hence the 1 by 1 size and the
                    // identity matrix.
                    bool thisPartIsClosed = path.LastOrDefault() is PathClose;
                    var truncatedPath = new CustomPath(new Size(1, 1), pathPoints, thisPartIsClosed) { Stroke = true, FillMode = path.FillMode };
                    renderer.DrawPath(truncatedPath, _shape.Outline, fill, new Matrix());
                }
                else
                {
                    // Paths without arrow ends are drawn as they are through ctm. The outline is
                    // passed only when the path is stroked, and fill may be null from the choices
                    // above.
                    renderer.DrawPath(path, path.Stroke ? _shape.Outline : null, fill, ctm);
                }
            }
        }
    }
}
