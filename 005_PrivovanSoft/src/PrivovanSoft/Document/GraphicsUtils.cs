using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Geometry helpers shared by the readers and renderers: arcs as Bézier curves, flattened
    /// paths, bounds, and the arrowheads drawn at the ends of lines.
    /// </summary>
    internal static class GraphicsUtils
    {
        /// <summary>
        /// Number of straight pieces one Bézier segment is flattened into.
        /// </summary>
        private const int CurveSteps = 16;

        /// <summary>
        /// Arc of the ellipse with the given radii centred on the origin, from startAngle over
        /// swingAngle degrees (positive turns from +x towards +y). The first point is the start of
        /// the arc; each following group of three points is one cubic segment (control, control,
        /// end). A zero swing gives the start point only.
        /// </summary>
        public static Point[] ArcToBezierCurves(double radiusX, double radiusY, double startAngle, double swingAngle)
        {
            double start = startAngle * Math.PI / 180.0;
            double swing = swingAngle * Math.PI / 180.0;
            List<Point> points = new List<Point>();
            points.Add(new Point(radiusX * Math.Cos(start), radiusY * Math.Sin(start)));
            if (swing == 0 || double.IsNaN(swing))
                return points.ToArray();

            int segments = (int)Math.Ceiling(Math.Abs(swing) / (Math.PI / 2) - 1e-9);
            double step = swing / segments;
            double k = 4.0 / 3.0 * Math.Tan(step / 4.0);
            double t = start;
            for (int i = 0; i < segments; i++)
            {
                double t2 = t + step;
                double cos1 = Math.Cos(t), sin1 = Math.Sin(t), cos2 = Math.Cos(t2), sin2 = Math.Sin(t2);
                points.Add(new Point(radiusX * (cos1 - k * sin1), radiusY * (sin1 + k * cos1)));
                points.Add(new Point(radiusX * (cos2 + k * sin2), radiusY * (sin2 - k * cos2)));
                points.Add(new Point(radiusX * cos2, radiusY * sin2));
                t = t2;
            }
            return points.ToArray();
        }

        /// <summary>
        /// Smallest rectangle holding the points, grown by half the line width on every side so
        /// that a stroke along them fits too. No points give an empty rectangle at the origin.
        /// </summary>
        public static Rectangle ComputeBounds(Point[] points, double lineWidth)
        {
            if (points == null || points.Length == 0)
                return new Rectangle(0, 0, 0, 0);

            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
            foreach (Point p in points)
            {
                left = Math.Min(left, p.X);
                top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            double half = Math.Max(lineWidth, 0) / 2.0;
            return new Rectangle(left - half, top - half, right - left + 2 * half, bottom - top + 2 * half);
        }

        /// <summary>
        /// The path as one polyline in its own coordinates: curves and arcs are flattened, and a
        /// close step returns to the start of its figure.
        /// </summary>
        public static Point[] VectorizePath(CustomPath path)
        {
            List<Point> points = new List<Point>();
            Point current = new Point(0, 0);
            Point figureStart = current;
            foreach (PathElement element in path)
            {
                switch (element.ElementType)
                {
                    case PathElementType.MoveTo:
                        current = figureStart = ((PathMoveTo)element).Point;
                        points.Add(current);
                        break;
                    case PathElementType.LineTo:
                        current = ((PathLineTo)element).Point;
                        points.Add(current);
                        break;
                    case PathElementType.QuadBezierTo:
                        {
                            PathQuadBezierTo quad = (PathQuadBezierTo)element;
                            // A quadratic segment is the cubic with controls two thirds of the way
                            // to its control point.
                            Point c1 = new Point(current.X + 2.0 / 3.0 * (quad.ControlPoint.X - current.X), current.Y + 2.0 / 3.0 * (quad.ControlPoint.Y - current.Y));
                            Point c2 = new Point(quad.EndPoint.X + 2.0 / 3.0 * (quad.ControlPoint.X - quad.EndPoint.X), quad.EndPoint.Y + 2.0 / 3.0 * (quad.ControlPoint.Y - quad.EndPoint.Y));
                            AddCubic(points, current, c1, c2, quad.EndPoint);
                            current = quad.EndPoint;
                            break;
                        }
                    case PathElementType.CubicBezierTo:
                        {
                            PathCubicBezierTo cubic = (PathCubicBezierTo)element;
                            AddCubic(points, current, cubic.ControlPoint1, cubic.ControlPoint2, cubic.EndPoint);
                            current = cubic.EndPoint;
                            break;
                        }
                    case PathElementType.ArcTo:
                        {
                            PathArcTo arc = (PathArcTo)element;
                            Point[] curves = ArcToBezierCurves(arc.ArcWidthRadius, arc.ArcHeightRadius, arc.ArcStartAngle, arc.ArcSwingAngle);
                            // The arc is moved so that it starts at the current point.
                            double dx = current.X - curves[0].X, dy = current.Y - curves[0].Y;
                            for (int i = 1; i + 2 < curves.Length; i += 3)
                            {
                                Point end = new Point(curves[i + 2].X + dx, curves[i + 2].Y + dy);
                                AddCubic(points, current, new Point(curves[i].X + dx, curves[i].Y + dy), new Point(curves[i + 1].X + dx, curves[i + 1].Y + dy), end);
                                current = end;
                            }
                            break;
                        }
                    case PathElementType.Close:
                        current = figureStart;
                        points.Add(current);
                        break;
                }
            }
            return points.ToArray();
        }

        /// <summary>
        /// Arrowhead for the head (start) or tail (end) of a line drawn with the pen, pointing
        /// along +x with its tip at the origin, in points. lengthToLineWidth is how far the head
        /// reaches back along the line, in points; the line is shortened by it. No line end gives
        /// an empty path and 0.
        /// </summary>
        public static CustomPath GenerateLineEndDecoration(bool head, Pen pen, out double lengthToLineWidth)
        {
            LineEndType type = head ? pen.HeadEnd : pen.TailEnd;
            double lineWidth = Math.Max(pen.Width, 1.0);
            double width = EndFactor(head ? pen.HeadEndWidth : pen.TailEndWidth) * lineWidth;
            double length = EndFactor(head ? pen.HeadEndLength : pen.TailEndLength) * lineWidth;

            CustomPath cap = new CustomPath(new Size(1, 1));
            lengthToLineWidth = 0;
            switch (type)
            {
                case LineEndType.Arrow:
                case LineEndType.TriangleArrow:
                    cap.MoveTo(new Point(0, 0));
                    cap.AddLine(new Point(-length, width / 2));
                    cap.AddLine(new Point(-length, -width / 2));
                    cap.ClosePath();
                    lengthToLineWidth = length;
                    break;
                case LineEndType.StealthArrow:
                    cap.MoveTo(new Point(0, 0));
                    cap.AddLine(new Point(-length, width / 2));
                    cap.AddLine(new Point(-length * 0.6, 0));
                    cap.AddLine(new Point(-length, -width / 2));
                    cap.ClosePath();
                    lengthToLineWidth = length * 0.6;
                    break;
                case LineEndType.Diamond:
                    cap.MoveTo(new Point(length / 2, 0));
                    cap.AddLine(new Point(0, width / 2));
                    cap.AddLine(new Point(-length / 2, 0));
                    cap.AddLine(new Point(0, -width / 2));
                    cap.ClosePath();
                    break;
                case LineEndType.Oval:
                    cap.MoveTo(new Point(length / 2, 0));
                    cap.AddArc(width / 2, 0, 360, length / 2);
                    cap.ClosePath();
                    break;
            }
            return cap;
        }

        /// <summary>
        /// Places a line-end path at the first point, pointing away from the line.
        /// </summary>
        public static Matrix GetHeadEndTransform(Point[] points, double lengthToLineWidth)
        {
            return GetEndTransform(points.Length > 1 ? points[1] : points[0], points[0]);
        }

        /// <summary>
        /// Places a line-end path at the last point, pointing away from the line.
        /// </summary>
        public static Matrix GetTailEndTransform(Point[] points, double lengthToLineWidth)
        {
            int last = points.Length - 1;
            return GetEndTransform(points[last > 0 ? last - 1 : 0], points[last]);
        }

        /// <summary>
        /// The polyline with its start shortened by the given length in points.
        /// </summary>
        public static Point[] TruncateHeadEnd(Point[] points, double lengthToLineWidth)
        {
            return Truncate(points, lengthToLineWidth);
        }

        /// <summary>
        /// The polyline with its end shortened by the given length in points.
        /// </summary>
        public static Point[] TruncateTailEnd(Point[] points, double lengthToLineWidth)
        {
            Point[] reversed = (Point[])points.Clone();
            Array.Reverse(reversed);
            Point[] result = Truncate(reversed, lengthToLineWidth);
            Array.Reverse(result);
            return result;
        }

        private static double EndFactor(LineEndLength size)
        {
            switch (size)
            {
                case LineEndLength.Small:
                    return 2;
                case LineEndLength.Large:
                    return 5;
                default:
                    return 3;
            }
        }

        private static Matrix GetEndTransform(Point from, Point tip)
        {
            Matrix matrix = new Matrix();
            // Translate and Rotate prepend, so points are rotated first and then moved to the tip.
            matrix.Translate(tip.X, tip.Y);
            matrix.Rotate(Math.Atan2(tip.Y - from.Y, tip.X - from.X) * 180.0 / Math.PI);
            return matrix;
        }

        /// <summary>
        /// Walks from the first point, dropping points until the given length is used up; the
        /// point reached becomes the new start. A line shorter than the length gives no points.
        /// </summary>
        private static Point[] Truncate(Point[] points, double length)
        {
            if (points.Length < 2 || length <= 0)
                return points;

            for (int i = 0; i < points.Length - 1; i++)
            {
                double dx = points[i + 1].X - points[i].X, dy = points[i + 1].Y - points[i].Y;
                double segment = Math.Sqrt(dx * dx + dy * dy);
                if (segment > length)
                {
                    List<Point> result = new List<Point>();
                    result.Add(new Point(points[i].X + dx * length / segment, points[i].Y + dy * length / segment));
                    for (int j = i + 1; j < points.Length; j++)
                        result.Add(points[j]);
                    return result.ToArray();
                }
                length -= segment;
            }
            return new Point[0];
        }

        private static void AddCubic(List<Point> points, Point p0, Point c1, Point c2, Point p1)
        {
            for (int i = 1; i <= CurveSteps; i++)
            {
                double t = (double)i / CurveSteps, u = 1 - t;
                double x = u * u * u * p0.X + 3 * u * u * t * c1.X + 3 * u * t * t * c2.X + t * t * t * p1.X;
                double y = u * u * u * p0.Y + 3 * u * u * t * c1.Y + 3 * u * t * t * c2.Y + t * t * t * p1.Y;
                points.Add(new Point(x, y));
            }
        }
    }
}
