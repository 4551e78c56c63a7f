using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// One path of a custom geometry: a list of move, line, arc, Bézier and close steps in a
    /// coordinate space of the given Size, which renderers scale to the shape. A new path is
    /// stroked and filled normally.
    /// </summary>
    internal sealed class CustomPath : IEnumerable<PathElement>
    {
        private readonly Size size;
        private readonly List<PathElement> elements;

        public CustomPath(Size size)
        {
            this.size = size;
            this.elements = new List<PathElement>();
            this.Stroke = true;
            this.FillMode = PathFillMode.Normal;
        }

        /// <summary>
        /// The first point starts the figure and each further point adds a line to it.
        /// </summary>
        public CustomPath(Size size, Point[] points)
            : this(size, points, false)
        {
        }

        public CustomPath(Size size, Point[] points, bool closed)
            : this(size)
        {
            for (int i = 0; i < points.Length; i++)
            {
                if (i == 0)
                    MoveTo(points[i]);
                else
                    AddLine(points[i]);
            }
            if (closed && points.Length > 0)
                ClosePath();
        }

        public Size Size
        {
            get { return this.size; }
        }

        /// <summary>
        /// Number of steps in the path.
        /// </summary>
        public int Count
        {
            get { return this.elements.Count; }
        }

        public bool Stroke { get; set; }

        public PathFillMode FillMode { get; set; }

        public void MoveTo(Point point)
        {
            this.elements.Add(new PathMoveTo(point));
        }

        public void AddLine(Point point)
        {
            this.elements.Add(new PathLineTo(point));
        }

        public void AddQuadBezier(Point controlPoint, Point endPoint)
        {
            this.elements.Add(new PathQuadBezierTo(controlPoint, endPoint));
        }

        public void AddCubicBezier(Point controlPoint1, Point controlPoint2, Point endPoint)
        {
            this.elements.Add(new PathCubicBezierTo(controlPoint1, controlPoint2, endPoint));
        }

        /// <summary>
        /// The height radius comes first and the width radius last, as the DrawingML reader
        /// passes them.
        /// </summary>
        public void AddArc(double heightRadius, double startAngle, double swingAngle, double widthRadius)
        {
            this.elements.Add(new PathArcTo(widthRadius, heightRadius, startAngle, swingAngle));
        }

        public void ClosePath()
        {
            this.elements.Add(new PathClose());
        }

        /// <summary>
        /// The steps are immutable, so the copy shares them; adding to either path leaves the
        /// other unchanged.
        /// </summary>
        public CustomPath Clone()
        {
            CustomPath copy = new CustomPath(this.size) { Stroke = this.Stroke, FillMode = this.FillMode };
            copy.elements.AddRange(this.elements);
            return copy;
        }

        public IEnumerator<PathElement> GetEnumerator()
        {
            return this.elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.elements.GetEnumerator();
        }
    }
}
