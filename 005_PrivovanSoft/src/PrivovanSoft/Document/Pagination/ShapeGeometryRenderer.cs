/*
 * Records a shape's geometry as point polygons instead of drawing it, so the shape's outline and
 * extent can be measured. Render clears earlier results and has the shape draw itself into this
 * renderer. DrawPolygon and DrawPath store transformed points, and other drawing calls are
 * ignored. Each stored polygon has a matching stroke width at the same index, which GetBounds uses
 * to widen the box by the outline.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// This IRenderer implementation vectorizes the shape as polygons for hit-testing operations.
    /// </summary>
    internal sealed class ShapeGeometryRenderer : IRenderer
    {
        /// <summary>
        /// Parallel lists: _polygonLineWidths[i] is the stroke width of _polygons[i]. Both draw
        /// methods add to both lists so the indexes stay aligned.
        /// </summary>
        private List<Drawing.Point[]> _polygons;
        private List<double> _polygonLineWidths;

        public ShapeGeometryRenderer()
        {
            _polygons = new List<Drawing.Point[]>();
            _polygonLineWidths = new List<double>();
        }

        /// <summary>
        /// Gets a list of polygons.
        /// </summary>
        public Drawing.Point[][] GetPolygons()
        {
            return _polygons.ToArray(); // original points
        }

        /// <summary>
        /// Transforms a list of polygons using a given transform, and returns them.
        /// </summary>
        public Drawing.Point[][] GetPolygons(Drawing.Matrix transform)
        {
            // ToArray copies the list, so replacing entries with transformed arrays leaves the
            // stored polygons in place.
            Drawing.Point[][] points = _polygons.ToArray();
            for (int i = 0; i < points.Length; i++)
                points[i] = transform.Transform(points[i]);
            return points;
        }

        /// <summary>
        /// Computes boundaries of the shape.
        /// </summary>
        public Drawing.Rectangle GetBounds()
        {
            // Seeds for the running minimum and maximum.
            double left = double.MaxValue;
            double top = double.MaxValue;
            double right = double.MinValue;
            double bottom = double.MinValue;

            for (int i = 0; i < _polygons.Count; i++)
            {
                // Each polygon's box accounts for its stroke width before it is merged into the
                // overall bounds.
                Drawing.Rectangle bounds = GraphicsUtils.ComputeBounds(_polygons[i], _polygonLineWidths[i]);
                left = Math.Min(left, bounds.Left);
                right = Math.Max(right, bounds.Right);
                top = Math.Min(top, bounds.Top);
                bottom = Math.Max(bottom, bounds.Bottom);
            }

            return new Drawing.Rectangle(left, top, right - left, bottom - top);
        }

        void IRenderer.DrawChar(int charCode, CharacterFormatData fontFormat, CharMetrics metrics, Drawing.Rectangle box, Drawing.Matrix transform) { }

        void IRenderer.DrawPolygon(Drawing.Point[] points, Drawing.Pen border, Drawing.Brush fill, Drawing.Matrix transform)
        {
            _polygons.Add(transform.Transform(points));

            // Only a border with a non-empty fill adds width. Otherwise 0 is recorded so the
            // indexes stay paired.
            if (border != null && !border.Fill.IsEmpty)
                _polygonLineWidths.Add(border.Width);
            else
                _polygonLineWidths.Add(0);
        }

        void IRenderer.DrawPath(Drawing.CustomPath path, Drawing.Pen border, Drawing.Brush fill, Drawing.Matrix transform)
        {
            transform = transform.Clone();
            // Scales by the reciprocal of the path size, with a size of 0 or less treated as 1.
            // Example: a 200 x 100 path is scaled by 0.005 and 0.01.
            transform.Scale(1.0 / (path.Size.Width <= 0 ? 1 : path.Size.Width), 1.0 / (path.Size.Height <= 0 ? 1 : path.Size.Height));
            _polygons.Add(transform.Transform(GraphicsUtils.VectorizePath(path)));

            if (border != null && !border.Fill.IsEmpty)
                _polygonLineWidths.Add(border.Width);
            else
                _polygonLineWidths.Add(0);
        }

        void IRenderer.DrawImage(Drawing.ImageData image, Drawing.Rectangle box, Drawing.Matrix transform) { }
        void IRenderer.BeginElement(Element element) { }
        void IRenderer.EndElement(Drawing.Rectangle box, Drawing.Matrix transform) { }
        void IRenderer.PushClip(Drawing.Point[] polygon, Drawing.Matrix transform) { }
        void IRenderer.PushClip(Drawing.CustomPath path, Drawing.Matrix transform) { }
        void IRenderer.PopClip() { }

        /// <summary>
        /// Renders a given shape and fills itself with polygons.
        /// </summary>
        public void Render(Drawing.ShapeBase shape, RenderState state, Drawing.Matrix transform)
        {
            // Clearing first means the results always describe only the shape from the latest
            // call.
            _polygons.Clear();
            _polygonLineWidths.Clear();
            shape.Render(this, state, shape.Layout.Size, transform);
        }

        /// <summary>
        /// Renders a given shape and fills itself with polygons.
        /// </summary>
        public void Render(Drawing.ShapeBase shape, Drawing.Matrix transform)
        {
            // Supplies a minimal render state with field updating turned off.
            RenderState state = new RenderState { Options = new PaginatorOptions { UpdateFields = false }, Document = shape.Document };
            Render(shape, state, transform);
        }
    }
}
