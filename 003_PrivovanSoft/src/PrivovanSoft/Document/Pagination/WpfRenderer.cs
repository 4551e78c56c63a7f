/*
 * Paints a paginated page into a WPF DrawingVisual through the IRenderer callbacks. Render opens a
 * DrawingContext, stores it in _drawing for every callback, runs page.Render and then flushes.
 * DrawChar buffers consecutive characters that share a font, colour, hidden flag and transform,
 * and DrawRun emits them as one GlyphRun. Every other drawing or clipping call flushes that buffer
 * first, so painting order is kept. Shapes, paths and clips become PathGeometry with document
 * matrices mapped to MatrixTransform. All drawing state lives in fields, so calls on one instance
 * must not interleave between pages.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;

using PrivovanSoft.Document.Drawing;
using DrawingContext = System.Windows.Media.DrawingContext;
using Point = PrivovanSoft.Document.Drawing.Point;
using Matrix = PrivovanSoft.Document.Drawing.Matrix;
using Brush = System.Windows.Media.Brush;
using SolidColorBrush = PrivovanSoft.Document.Drawing.SolidColorBrush;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Defines rendering functionality for a DOM-tree.
    /// </summary>
    internal sealed class WpfRenderer : IRenderer
    {
        #region Statics

        /// <summary>
        /// Copies X and Y one to one; an empty array gives an empty array.
        /// </summary>
        public static System.Windows.Point[] GetPoints(Point[] points)
        {
            var convertedPoints = new System.Windows.Point[points.Length];

            for (int i = 0; i < points.Length; i++)
            {
                convertedPoints[i] = new System.Windows.Point(points[i].X, points[i].Y);
            }
            return convertedPoints;
        }

        private static MatrixTransform GetMatrix(Matrix matrix)
        {
            // Arguments go in MatrixTransform's constructor order: M11, M12, M21, M22, OffsetX,
            // OffsetY.
            return new MatrixTransform(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
        }

        /// <summary>
        /// Builds a polyline figure. Fewer than two points give an empty geometry. The figure is
        /// closed only when the last point repeats the first, as in a rectangle given as five
        /// points.
        /// </summary>
        private static PathGeometry PathGeometry(Point[] points)
        {
            var geometry = new PathGeometry();
            if (points.Length > 1)
            {
                var figure = new PathFigure();
                geometry.Figures.Add(figure);
                figure.StartPoint = new System.Windows.Point(points[0].X, points[0].Y);
                for (int i = 1; i < points.Length; i++)
                {
                    figure.Segments.Add(new LineSegment(new System.Windows.Point(points[i].X, points[i].Y), true));
                }
                figure.IsClosed = points[0] == points[points.Length - 1];
            }
            return geometry;
        }

        private static PathFigure AddPathFigure(PathGeometry geo, Point startPoint)
        {
            var figure = new PathFigure();
            figure.StartPoint = new System.Windows.Point(startPoint.X, startPoint.Y);
            geo.Figures.Add(figure);
            
            return figure;
        }

        /// <summary>
        /// Walks the path while tracking the current point. A drawing element before any MoveTo
        /// opens a figure at the current point, which starts at (0,0).
        /// </summary>
        private static PathGeometry PathGeometry(CustomPath path)
        {
            var geometry = new PathGeometry();

            PathFigure figure = null;
            var curPoint = new Point(0, 0);
            foreach (var element in path)
            {
                switch (element.ElementType)
                {
                    case PathElementType.MoveTo:
                        curPoint = ((PathMoveTo)element).Point;
                        figure = AddPathFigure(geometry, curPoint);
                        break;
                    case PathElementType.LineTo:
                        if (figure == null)
                            figure = AddPathFigure(geometry, curPoint);
                        curPoint = ((PathLineTo) element).Point;
                        figure.Segments.Add(new LineSegment(new System.Windows.Point(curPoint.X, curPoint.Y), true));
                        break;
                    case PathElementType.Close:
                        // A Close with no open figure is ignored.
                        if (figure != null)
                            figure.IsClosed = true;
                        break;
                    
                    case PathElementType.ArcTo:
                        {
                            if (figure == null)
                                figure = AddPathFigure(geometry, curPoint);
                            var arcElem = (PathArcTo) element;
                            // The points come back as a start point followed by groups of three
                            // Bezier points, which the loop below reads as i, i+1 and i+2.
                            Point[] arcPoints = GraphicsUtils.ArcToBezierCurves(
                                arcElem.ArcWidthRadius,
                                arcElem.ArcHeightRadius,
                                arcElem.ArcStartAngle,
                                arcElem.ArcSwingAngle);
                            if (arcPoints.Length > 0)
                            {
                                //correct points based on the start point of the line this arc to
                                Matrix m = new Matrix();
                                // Moves the arc so its first point sits on the current point: an
                                // arc starting at (5,0) with the current point at (10,10) is
                                // shifted by (5,10).
                                m.Translate((-arcPoints[0].X + curPoint.X), (-arcPoints[0].Y + curPoint.Y));
                                arcPoints = m.Transform(arcPoints);
                                for (int i = 1; i < arcPoints.Length; i += 3)
                                {
                                    figure.Segments.Add(new BezierSegment(
                                        new System.Windows.Point(arcPoints[i].X, arcPoints[i].Y),
                                        new System.Windows.Point(arcPoints[i + 1].X, arcPoints[i + 1].Y),
                                        new System.Windows.Point(arcPoints[i + 2].X, arcPoints[i + 2].Y), true));
                                }
                                // Later segments continue from the arc's end.
                                curPoint = arcPoints[arcPoints.Length - 1];
                            }
                            break;
                        }
                    
                    case PathElementType.CubicBezierTo:
                        {
                            if (figure == null)
                                figure = AddPathFigure(geometry, curPoint);
                            var cBezier = (PathCubicBezierTo) element;
                            Point cp1 = cBezier.ControlPoint1;
                            Point cp2 = cBezier.ControlPoint2;
                            Point cp3 = cBezier.EndPoint;
                            figure.Segments.Add(new BezierSegment(
                                                    new System.Windows.Point(cp1.X, cp1.Y),
                                                    new System.Windows.Point(cp2.X, cp2.Y),
                                                    new System.Windows.Point(cp3.X, cp3.Y),
                                                    true));
                            curPoint = cp3;
                            break;
                        }
                    case PathElementType.QuadBezierTo:
                        {
                            if (figure == null)
                                figure = AddPathFigure(geometry, curPoint);
                            var cBezier = (PathQuadBezierTo) element;
                            Point cp1 = cBezier.ControlPoint;
                            Point cp2 = cBezier.EndPoint;
                            // WPF has a quadratic segment, so the curve maps onto it directly.
                            figure.Segments.Add(new QuadraticBezierSegment(
                                                    new System.Windows.Point(cp1.X, cp1.Y),
                                                    new System.Windows.Point(cp2.X, cp2.Y),
                                                    true));
                            // The end point becomes the start of the next segment.
                            curPoint = cp2;
                            break;
                        }
                }
            }

            return geometry;
        }

        private static System.Windows.Media.Color GetColor(Color color, Color emptyOrAuto)
        {
            // Empty or auto colours take the caller's fallback (white for fills, black for strokes
            // and text).
            color = (color.IsEmpty || color.IsAuto) ? emptyOrAuto : color;
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Solid brushes map to SolidColorBrush and picture fills to an ImageBrush decoded from the
        /// image stream. An empty stream or any other brush type gives null, which WPF draws as no
        /// fill or no stroke.
        /// </summary>
        private static Brush GetBrush(Drawing.Brush brush, Color emptyOrAuto)
        {
            if (brush is SolidColorBrush)
            {
                var solidBrush = brush as SolidColorBrush;
                var brushColor = solidBrush.Color;
                return new System.Windows.Media.SolidColorBrush(GetColor(brushColor, emptyOrAuto));
            }
            if (brush is PictureFillBrush)
            {
                var imageSource = (PictureFillBrush)brush;
                var rawImage = imageSource.ImageData.GetStream();
                if (rawImage.Length == 0)
                    return null;

                var img = new BitmapImage();
                img.BeginInit();
                img.StreamSource = rawImage;
                img.EndInit();
                
                return new System.Windows.Media.ImageBrush(img);
            }
            return null;
        }

        private static System.Windows.Media.Pen GetPen(Drawing.Pen pen, Brush brush)
        {
            // Pen width carries over. Unlisted cap, dash and join styles fall back to Flat, Solid
            // and Miter.
            var result = new System.Windows.Media.Pen(brush, pen.Width);
            switch (pen.CapStyle)
            {
                case LineCapStyle.Round:
                    result.StartLineCap = result.EndLineCap = PenLineCap.Round;
                    break;
                case LineCapStyle.Square:
                    result.StartLineCap = result.EndLineCap = PenLineCap.Square;
                    break;
                default:
                    result.StartLineCap = result.EndLineCap = PenLineCap.Flat;
                    break;
            }

            switch (pen.DashStyle)
            {
                case LineDashStyle.Dash:
                    result.DashStyle = DashStyles.Dash;
                    break;
                case LineDashStyle.DashDot:
                    result.DashStyle = DashStyles.DashDot;
                    break;
                case LineDashStyle.DashDotDot:
                    result.DashStyle = DashStyles.DashDotDot;
                    break;
                case LineDashStyle.Dot:
                    result.DashStyle = DashStyles.Dot;
                    break;
                default:
                    result.DashStyle = DashStyles.Solid;
                    break;
            }

            switch (pen.JoinStyle)
            {
                case LineJoinStyle.Bevel:
                    result.LineJoin = PenLineJoin.Bevel;
                    break;
                case LineJoinStyle.Round:
                    result.LineJoin = PenLineJoin.Round;
                    break;
                default:
                    result.LineJoin = PenLineJoin.Miter;
                    break;
            }
            return result;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Number of clips pushed on _drawing, so PopClip never pops more than was pushed.
        /// </summary>
        int _clippingStack;
        /// <summary>
        /// Code points of the pending text run.
        /// </summary>
        List<int> _textBuffer;
        /// <summary>
        /// Format and metrics of the last buffered character; DrawChar compares against them to
        /// decide whether a new run starts.
        /// </summary>
        CharacterFormatData _format;
        CharMetrics _charMetrics;
        /// <summary>
        /// Transform of the pending run; null after a flush.
        /// </summary>
        Matrix _tm;
        /// <summary>
        /// Per-glyph offsets for the pending run, one per buffered character.
        /// </summary>
        List<System.Windows.Point> _glyphOffsets;
        /// <summary>
        /// Accumulated horizontal gap, in unscaled units, between the characters' real positions
        /// and the positions their advances give.
        /// </summary>
        double _glyphXOffset;
        /// <summary>
        /// X origin of the pending run in unscaled units.
        /// </summary>
        double _textDisplacement;
        /// <summary>
        /// Right edge of the last buffered character, in the same space as rect.
        /// </summary>
        double _lastCharX;
        private DrawingContext _drawing;
        /// <summary>
        /// False only while a failed draw is being retried with a substitute font.
        /// </summary>
        private bool _firstTryDrawRun = true;

        #endregion

        #region Utils

        private void DrawRun()
        {
            // Nothing buffered, nothing to draw.
            if (_textBuffer.Count == 0)
                return;

            try
            {
                #region Locals

                var documentFont = _charMetrics.Font;
                // On the retry, glyphs come from a Times New Roman lookup; the run is dropped if
                // that font has no file.
                if (!_firstTryDrawRun)
                {
                    //try find Times New Roman font
                    documentFont = DocumentCore.InstalledFonts.FindOrDefault("Times New Roman",
                        documentFont.IsBold, documentFont.IsItalic, true, true, DocumentCore.InstalledFonts.DefaultFonts);

                    if (documentFont.FontUri == null)
                        return;
                }
                // A font without a file is looked up again among installed fonts by family, style
                // and weight; if still unresolved, the run is dropped.
                if (documentFont.FontUri == null)
                {
                    documentFont = DocumentCore.InstalledFonts.FindOrDefault(documentFont.FontFamily,
                        documentFont.IsBold, documentFont.IsItalic, true, true, DocumentCore.InstalledFonts.DefaultFonts);

                    if (documentFont.FontUri == null)
                        return;
                }

                int count = _textBuffer.Count;

                ushort[] glyphIndices = new ushort[count];
                double[] advanceWidths = new double[count];
                // Metrics are in thousandths of an em, so 600 becomes 0.6. Advances come from the
                // run's own font even when a substitute supplies the glyphs, so layout positions
                // are kept. A character with no metrics gets glyph 0 and an advance of 0.65.
                for (int i = 0; i < count; i++)
                {
                    int metric;
                    int charNumber = _textBuffer[i];
                    var metricsArray = documentFont.GetMetrics(charNumber);
                    if (metricsArray != null)
                    {
                        glyphIndices[i] = (ushort)metricsArray[0];
                        metric = metricsArray[1];
                        if (documentFont == _charMetrics.Font)
                        {
                            advanceWidths[i] = (metric / 1000.0);
                        }
                        else
                        {
                            metricsArray = _charMetrics.Font.GetMetrics(charNumber);
                            if (metricsArray != null)
                                advanceWidths[i] = (metricsArray[1] / 1000.0);
                            else
                                advanceWidths[i] = 0.65;
                        }
                    }
                    else
                    {
                        glyphIndices[i] = 0;
                        advanceWidths[i] = 0.65;
                    }
                }

                #endregion

                // The em size is 1 and advances are in ems, so glyph size comes only from _tm. The
                // baseline origin is the run's displacement.
                var glyphRun = new GlyphRun(new GlyphTypeface(documentFont.FontUri),
                    0, false, 1,
                    glyphIndices,
                    new System.Windows.Point(_textDisplacement, 0),
                    advanceWidths,
                    _glyphOffsets.ToArray(),
                    null, null, null, null, null);

                _drawing.PushTransform(GetMatrix(_tm));
                // An empty or auto font colour draws black.
                var brush = new System.Windows.Media.SolidColorBrush(GetColor(_format.FontColor.Value, Color.Black));
                _drawing.DrawGlyphRun(brush, glyphRun);
                _drawing.Pop();
            }
            catch (System.Exception)
            {
                // The first failure retries once with the substitute font while the buffer is
                // still full; a second failure is swallowed. The retry's own finally block resets
                // the flag.
                if (_firstTryDrawRun)
                {
                    _firstTryDrawRun = false;
                    DrawRun();        //try draw one more time
                }
            }
            finally
            {
                // Runs after success or failure, so every flush starts the next run from empty
                // state.
                _textDisplacement = 0;
                _lastCharX = 0;
                _glyphXOffset = 0;

                _tm = null;
                _textBuffer.Clear();
                _glyphOffsets.Clear();
                _firstTryDrawRun = true;
            }
        }

        #endregion

        #region IRenderer Implementation

        void IRenderer.DrawChar(int c, CharacterFormatData format, CharMetrics metrics, Rectangle rect, Matrix tm)
        {
            // Cloned and then scaled by the character's horizontal and vertical scale, so the
            // caller's matrix stays untouched.
            tm = tm.Clone();
            tm.Multiply(new Matrix(metrics.HScale, 0, 0, metrics.VScale, 0, 0), false);
            // A new run starts when the transform differs, or when the metrics object changed
            // together with the font, colour or hidden flag; otherwise the character joins the
            // pending run.
            if ((metrics != _charMetrics && (_format == null || _charMetrics == null
                || format.FontColor != _format.FontColor
                || format.Hidden != _format.Hidden
                || metrics.Font != _charMetrics.Font))
                || !tm.Equals(_tm))
            {
                DrawRun();
                _tm = tm;
                // Run origin in unscaled units: rect.Left 30 with HScale 2 gives 15.
                _textDisplacement = rect.Left / metrics.HScale;
            }
            else
            {
                //make offset
                _glyphXOffset += ((rect.Left - _lastCharX) / metrics.HScale);
            }
            //add this char to buffer
            _glyphOffsets.Add(new System.Windows.Point(_glyphXOffset, - (rect.Top / metrics.VScale)));
            // The Y offset is the negated top, scaled by VScale; it is stored with the character.
            _textBuffer.Add(c);
            _lastCharX = rect.Left + rect.Width;

            _format = format;
            _charMetrics = metrics;
        }

        void IRenderer.DrawPolygon(Point[] points, Drawing.Pen pen, Drawing.Brush fill, Matrix tm)
        {
            DrawRun();
            var geometry = PathGeometry(points);
            geometry.Transform = GetMatrix(tm);
            // Fills fall back to white and strokes to black. With a fill but no pen, the outline
            // is drawn 1 unit wide in the fill brush.
            var fillBrush = fill != null ? GetBrush(fill, Color.White) : null;
            var wpfPen = (pen != null) ?
                GetPen(pen, GetBrush(pen.Fill, Color.Black))
                : (fillBrush != null ? new System.Windows.Media.Pen(fillBrush, 1.0) : null);
            _drawing.DrawGeometry(fillBrush, wpfPen, geometry);
        }

        void IRenderer.DrawPath(CustomPath path, Drawing.Pen pen, Drawing.Brush fill, Matrix tm)
        {
            DrawRun();
            var geometry = PathGeometry(path);
            tm = tm.Clone();
            // Path coordinates live in a Size-sized space and are scaled to a unit square before
            // tm applies. A size of 200×100 scales by 0.005 and 0.01; a size of zero or less
            // counts as 1.
            tm.Scale(1.0/(path.Size.Width <= 0 ? 1 : path.Size.Width), 1.0/(path.Size.Height <= 0 ? 1 : path.Size.Height));
            geometry.Transform = GetMatrix(tm);
            var fillBrush = fill != null ? GetBrush(fill, Color.White) : null;
            var wpfPen = (pen != null) ?
                GetPen(pen, GetBrush(pen.Fill, Color.Black))
                : (fillBrush != null ? new System.Windows.Media.Pen(fillBrush, 1.0) : null);
            _drawing.DrawGeometry(fillBrush, wpfPen, geometry);
        }

        void IRenderer.DrawImage(Drawing.ImageData image, Rectangle rect, Matrix tm)
        {
            DrawRun();

            // EMF and WMF pictures are skipped; other formats are decoded by BitmapImage, and an
            // empty stream is skipped.
            if (image.Format == PictureFormat.Emf || image.Format == PictureFormat.Wmf)
                return;

            var rawImage = image.GetStream();
            if (rawImage.Length == 0)
                return;
            _drawing.PushTransform(GetMatrix(tm));
            var img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = rawImage;
            img.EndInit();
            // Drawn at the origin with the rect's size; its position comes only from tm.
            _drawing.DrawImage(img, new System.Windows.Rect(0,0,rect.Width,rect.Height));
            _drawing.Pop();
        }

        /// <summary>
        /// Element boundaries need no work in this renderer.
        /// </summary>
        void IRenderer.BeginElement(Element element)
        {
        }

        void IRenderer.EndElement(Rectangle rect, Matrix tm)
        {
        }

        /// <summary>
        /// Each push is counted so PopClip can match it.
        /// </summary>
        void IRenderer.PushClip(Point[] points, Matrix tm)
        {
            DrawRun();
            var geometry = PathGeometry(points);
            geometry.Transform = GetMatrix(tm);
            _drawing.PushClip(geometry);
            _clippingStack++;
        }

        void IRenderer.PushClip(CustomPath path, Matrix tm)
        {
            DrawRun();
            var geometry = PathGeometry(path);
            tm = tm.Clone();
            // Sizes below 1 are clamped to 1 before scaling the path to a unit square.
            tm.Scale(1.0 / Math.Max(1, path.Size.Width), 1.0 / Math.Max(1, path.Size.Height));
            geometry.Transform = GetMatrix(tm);

            _drawing.PushClip(geometry);
            _clippingStack++;
        }

        void IRenderer.PopClip()
        {
            DrawRun();
            // A PopClip with no counted push only flushes text.
            if (_clippingStack > 0)
            {
                _drawing.Pop();
                _clippingStack--;
            }
        }

        public FrameworkElement Render(Page page)
        {
            var drawingVisual = new DrawingVisual();
            // The context is kept in _drawing so every IRenderer callback draws into the same
            // visual.
            using (DrawingContext dc = _drawing = drawingVisual.RenderOpen())
            {
                var rs = new RenderState()
                             {
                                 Options = new PaginatorOptions() { UpdateFields = true },
                                 Document = page.ParentElement as DocumentCore,
                                 Page = page
                             };
                _clippingStack = 0;
                page.Render(this, rs, new Matrix());
                // Flushes text still buffered after the last character, before the context closes.
                DrawRun();
                _drawing.Close();
            }
            return new WpfPage(drawingVisual);
        }

        #endregion

        public WpfRenderer()
        {
            // Starting with no format, metrics or transform makes the first DrawChar begin a fresh
            // run.
            _format = null;
            _charMetrics = null;
            _tm = null;
            _clippingStack = 0;
            _textDisplacement = 0;
            _textBuffer = new List<int>();
            _glyphOffsets = new List<System.Windows.Point>();
        }
    }
}
